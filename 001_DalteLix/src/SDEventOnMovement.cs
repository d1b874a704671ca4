using UnityEngine;
using FMODUnity;
using UnityEngine.Events;

	/// <summary>
	/// Fires the start and stop callbacks and drives the emitter when the watched RectTransform
	/// starts or stops moving, measured frame to frame.
	/// </summary>
	public class SDEventOnMovement : MonoBehaviour
	{
        public RectTransform transformMoving;
		private Vector3 		lastPosition;
		private bool 			isMoving;
		private bool 			hasStartedMoving;
		/// <summary>
		/// Starts true, so the first stop cannot fire before any start. Each flag is cleared
		/// when the opposite callback fires, so start and stop callbacks alternate.
		/// </summary>
		private bool 			hasStoppedMoving = true;

    public StudioEventEmitter eventEmitter;
    [Header("Events")]
    public UnityEvent onStartMoving;
    public UnityEvent onStopMoving;

    [SerializeField, Tooltip("Minimum position change to consider the object moving")]
    private float movementThreshold = 0.01f;

    void Start()
		{
			lastPosition = transformMoving.position;
		}

		void Update()
		{
      // Distance per frame, so the threshold depends on frame rate. At 0.01 units per frame, 60
      // fps needs at least 0.6 units per second to count as moving.
      float movementDistance = Vector3.Distance(transformMoving.position, lastPosition);
      Debug.Log(movementDistance);
			if (movementDistance> movementThreshold)
			{
				if (!isMoving)
				{
					isMoving = true;
					Debug.Log($"[{gameObject.name}] Started moving");
				}

        // Only invoke callback and output string once when movement begins
        if (!hasStartedMoving)
        {
          hasStartedMoving = true;
          hasStoppedMoving = false;
          onStartMoving?.Invoke();

          // segway to start moving 
          FmodWrapper.Wrapper.playSpecificEmitter(eventEmitter, "");
        }
			}
			else if (isMoving)
			{
				isMoving = false;
				Debug.Log($"[{gameObject.name}] Stopped moving");

        // Only invoke callback and output string once when movement stops
        if (!hasStoppedMoving)
        {
          hasStoppedMoving = true;
          hasStartedMoving = false;
          onStopMoving?.Invoke();

          // segway to stop moving 
          FmodWrapper.Wrapper.keyOffSpecificEmitter(eventEmitter);

        }


      }

			// Updated every frame, so movement is measured per frame and not from the starting
			// point.
			lastPosition = transformMoving.position;
		}
	}
