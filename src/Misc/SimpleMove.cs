/*
 * Animates a transform around its starting pose with a sine bob on local y, a sine pulse of scale
 * and a steady rotation. Each effect is switched separately, and all share one timer. Pause
 * freezes everything, Stop also snaps y back to its base, and LerpToDefault eases y to the base
 * before stopping.
 */
using UnityEngine;

namespace H.Games.SlingDrift.Misc
{
    public class SimpleMove : MonoBehaviour
    {
        public Vector3 rotationSpeed = Vector3.zero;

        public bool bounce;
        public float bounceAmplitude;
        public float bounceSpeed;
        /// <summary>
        /// Starting phase in radians; π/2 starts the bob at its top.
        /// </summary>
        public float bounceInitialTime;

        public bool rotate;

        public bool bounceScale;
        public Vector3 scaleAmplitude = Vector3.zero;
        
        /// <summary>
        /// Base y captured in Start and reset by ZeroPosition; the bob and the stops measure from
        /// it.
        /// </summary>
        private float positionY;
        private float bounceTimer;
        private Vector3 scale;

        private bool stopped;

        void Start()
        {
            bounceTimer = bounceInitialTime;
            positionY = transform.localPosition.y;

            scale = transform.localScale;
        }
        
        void Update ()
        {
            if (stopped)
            {
                return;
            }
            
            // The timer doesn't advance while stopped, so Play resumes the wave where it paused.
            bounceTimer += Time.deltaTime * bounceSpeed; 
            if (bounce)
            {
                Vector3 pos = transform.localPosition;
                pos.y = positionY;
                pos.y += Mathf.Sin(bounceTimer) * bounceAmplitude;
                transform.localPosition = pos;
            }

            if (bounceScale)
            {
                Vector3 newScale = scale + scaleAmplitude * Mathf.Sin(bounceTimer);
                transform.localScale = newScale;
            }
            
            if(rotate)
            {
                // Rotate takes Euler degrees, so rotationSpeed is in degrees per second.
                transform.Rotate(rotationSpeed * Time.deltaTime);
            }
        }
        
        public void Play()
        {
            stopped = false;
        }

        public void Pause()
        {
            stopped = true;
        }

        public void ZeroPosition()
        {
            transform.localPosition = Vector3.zero;
            positionY = transform.localPosition.y;
        }

        public void Stop()
        {
            stopped = true;
            Vector3 pos = transform.localPosition;
            pos.y = positionY;
            transform.localPosition = pos;
        }
        
        public void LerpToDefault(float time)
        {
            StartCoroutine(CLerpToDefault(time));
        }

        private System.Collections.IEnumerator CLerpToDefault(float time)
        {
            stopped = true;
            float progress = 0;

            do
            {
                progress += Time.deltaTime;
                float v = progress / time;
                
                if (v > 1)
                {
                    v = 1;
                }
                
                var defaultPos = this.transform.localPosition;
                var currentPos = this.transform.localPosition;
                defaultPos.y = positionY;
                
                // Both vectors start from the current position, so each frame closes fraction v of
                // the remaining y gap. v reaches 1 on the last frame, which lands exactly on the
                // base.
                Vector3 newPosition = Vector3.Lerp(currentPos, defaultPos, v);
                this.transform.localPosition = newPosition;
                
                yield return null;

            } while (progress < time);

            Stop();
        }
    }
}
