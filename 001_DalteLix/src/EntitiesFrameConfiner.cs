/*
 * Keeps four box colliders on the edges of the parent camera's visible frame. They are rebuilt
 * when the confiner is activated and when the field of view changes. Camera movement alone does
 * not rebuild them.
 */
using UnityEngine;

public class EntitiesFrameConfiner : MonoBehaviour
{
    [SerializeField] private BoxCollider2D left;
    [SerializeField] private BoxCollider2D right;
    [SerializeField] private BoxCollider2D top;
    [SerializeField] private BoxCollider2D bottom;

    public bool startActive;
    private Camera cam;
    private float previousFOV;

    void Awake()
    {
        cam = GetComponentInParent<Camera>();
        // Deactivating its own GameObject also stops Update, so FOV changes are tracked only while
        // the confiner is active.
        SetActive(startActive);
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
        
        if (value)
        {
            previousFOV = cam.fieldOfView;
            UpdateColliders(); 
        }
    }
    
    void Update()
    {
        if (previousFOV == cam.fieldOfView)
            return;
        
        UpdateColliders();
        previousFOV = cam.fieldOfView;
    }

    private void UpdateColliders()
    {
        // The local names are used as they stand: z holds the camera's x, and x holds the camera's
        // z.
        float z = cam.transform.position.x;
        float y = cam.transform.position.y;
        float x = cam.transform.position.z;
        
        // The viewport depth is -x; for a camera at z = -10, the frame corners are taken 10 units
        // from the camera.
        Vector3 bottomLeft = cam.ViewportToWorldPoint(new Vector3(0, 0, -x));
        Vector3 topRight = cam.ViewportToWorldPoint(new Vector3(1, 1, -x));

        float distanceHorizontal = topRight.x - bottomLeft.x;
        float distanceVertical = topRight.y - bottomLeft.y;
        
        left.transform.position = new Vector3(bottomLeft.x, y, -x);
        // Scaling the side walls by the frame height makes them span it vertically; the top and
        // bottom walls are scaled by the frame width.
        left.transform.localScale = new Vector3(1f, distanceVertical, 1f);
        
        right.transform.position = new Vector3(topRight.x, y, -x);
        right.transform.localScale = new Vector3(1f, distanceVertical, 1f);
        
        top.transform.position = new Vector3(z, topRight.y, -x);
        top.transform.localScale = new Vector3(distanceHorizontal, 1f, 1f);
        
        bottom.transform.position = new Vector3(z, bottomLeft.y, -x);
        bottom.transform.localScale = new Vector3(distanceHorizontal, 1f, 1f);
    }
}
