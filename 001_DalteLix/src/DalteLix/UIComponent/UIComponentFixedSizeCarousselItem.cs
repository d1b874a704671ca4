/*
 * Moves one carousel item's angle, kept in (-π, π], toward a target set by SetRelativePosition,
 * stepping speed radians per second each frame. The angle drives every position animation through
 * a progress from 0 to 1. Items beyond ±π/2 are hidden unless their target is exactly at that
 * edge.
 */
namespace DalteLix.UIComponent
{
    using Cysharp.Threading.Tasks;
    using DalteLix.Animotion;
    using UnityEngine;

    public class UIComponentFixedSizeCarousselItem : UIComponentComposite
    {
        #region Inspector Fields

        [Header("Components")]
        public UIComponentItem content;

        [Header("Parameters")]
        [Min(0f)]
        public float speed = 1f;

        [SerializeField]
        private ControllableAnimotionController[] positionAnims;

        [SerializeField]
        private ClipAnimotionController hideAnim;

        #endregion Inspector Fields

        #region Private Fields

        private float targetAngle;
        private float angle;
        private const float PI_DIV_2 = Mathf.PI / 2f;

        #endregion Private Fields

        #region Public Methods

        public override void Init()
        {
            AddChild(content);

            // Starts just off the default target of 0, so Update runs at least once and pushes an
            // initial progress to the animations.
            angle = -0.01f;
            base.Init();
        }

        public bool InPlace()
        {
            // An exact comparison works here because MoveTowards lands exactly on the target.
            return angle == targetAngle;
        }

        public void SetRelativePosition(float angle)
        {
            // The parameter hides the field; only targetAngle is written. C# % keeps the sign, so
            // both ends are wrapped and results fall in (-π, π]. Example: 4 becomes about -2.28.
            angle = angle % (Mathf.PI * 2);
            if (angle > Mathf.PI)
            {
                angle = angle - (Mathf.PI * 2);
            }
            else if (angle <= -Mathf.PI)
            {
                angle = angle + (Mathf.PI * 2);
            }

            targetAngle = angle;
        }

        private void Update()
        {
            if (angle == targetAngle) return;

            // Takes the short way round across ±π: from 3 toward -3 the gap is 6, which is more
            // than 2π - 6, so the angle jumps to 3 - 2π (about -3.28) and moves the remaining
            // 0.28.
            if (ShouldLoop())
            {
                angle += Mathf.Sign(angle) >= 0f ? -2 * Mathf.PI : 2 * Mathf.PI;
            }

            angle = Mathf.MoveTowards(angle, targetAngle, Time.deltaTime * speed);

            var progress = AngleToProgress(angle);
            foreach (var anim in positionAnims)
            {
                anim.SetProgress(progress);
            }

            MakeVisibleBasedOn(angle);
        }

        private bool ShouldLoop()
        {
            var distance = Mathf.Abs(angle - targetAngle);
            return distance > (2 * Mathf.PI) - distance;
        }

        private float AngleToProgress(float angle)
        {
            if (angle >= PI_DIV_2) return 1f;
            if (angle <= -PI_DIV_2) return 0f;

            // Within ±π/2 the 0.85 factor keeps the curve short of 0 and 1, while angle 0 gives
            // 0.5.
            return (Mathf.Sin(angle * 0.85f) + 1f) * 0.5f;
        }

        private void MakeVisibleBasedOn(float angle)
        {
            if (angle >= -PI_DIV_2 && angle <= PI_DIV_2 || targetAngle == PI_DIV_2 || targetAngle == -PI_DIV_2)
            {
                hideAnim.Rewind();
            }
            else
            {
                hideAnim.Play();
            }
        }

        #endregion Public Methods
    }
}
