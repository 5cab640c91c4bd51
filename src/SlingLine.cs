/*
 * Draws a sprite line from parent toward a connected transform and grows it over time. Connect
 * chooses a target and restarts the growth, Update repositions and rescales the line every frame,
 * and Disconnect hides the object. A disabled object gets no Update, so the line only animates
 * while it is connected.
 */
using UnityEngine;
using HFramework.API;

namespace H.Games.SlingDrift
{
    public class SlingLine : MonoBehaviour
    {
        public float stretchSpeed = 10.0f;

        public float lineScale = 9.0f;

        public Transform parent;

        private float stretchTimer = 0.0f;

        private Transform connectedTransform = null;

        // Use this for initialization
        void Start()
        {
            // The null-conditional means the inspector value of stretchSpeed stays in place when
            // no config is available.
            var config = HApi.Utils?.GetConfig<SlingDriftCustomConfig>();
            if (config != null)
            {
                stretchSpeed = config.slingLineAnimationSpeed;
            }

            Disconnect();
        }

        // Update is called once per frame
        void Update()
        {            
            UpdateStretch();
        }

        /// <summary>
        /// Connects this line to newTransform after animating
        /// </summary>
        /// <returns>true if connected, false if this line is already connected to newTransform</returns>
        public bool Connect(Transform newTransform)
        {
            // Connecting again to the current target returns false and does not restart the
            // animation.
            if (newTransform != connectedTransform)
            {
                connectedTransform = newTransform;
                stretchTimer = 0;
                // Positioning the line before it is enabled makes it appear at its new short start
                // rather than where it was drawn last time.
                UpdateStretch();
                gameObject.SetActive(true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disconnects this line and hides it
        /// </summary>
        public void Disconnect()
        {
            stretchTimer = 0;
            connectedTransform = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Updating the stretch animation
        /// </summary>
        private void UpdateStretch()
        {
			

            if (connectedTransform != null)
            {
                // stretchTimer moves toward 1 at stretchSpeed per second and sets what fraction of
                // the distance the line covers. The distance is read again each frame, so the line
                // follows a moving target.
                stretchTimer = Mathf.MoveTowards(stretchTimer, 1, Time.deltaTime * stretchSpeed);
                Vector2 scale = transform.localScale;
                Vector2 position = parent.position;

                Vector2 positionDif = connectedTransform.position - parent.position;
                float magnitude = positionDif.magnitude;

                float stretchedMagnitude = magnitude * stretchTimer;

                positionDif.Normalize();
                // The sprite is centred on the midpoint of the covered part and scaled on Y. For a
                // target 4 units away with the timer at 0.5, the length is 2, the centre is 1 unit
                // out, and scale.y is 2*9 = 18.
                position = position + positionDif * stretchedMagnitude * 0.5f;
                scale.y = stretchedMagnitude * lineScale;

                float angle = Mathf.Atan2(positionDif.y, positionDif.x) * Mathf.Rad2Deg;

                // Atan2 measures from +X, and adding 90 degrees lines the sprite's Y axis, the
                // axis scaled below, up with the direction to the target.
                Quaternion newRotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
                transform.localRotation = newRotation;

                transform.position = position;
                transform.localScale = scale;
            }
        }
    }
}
