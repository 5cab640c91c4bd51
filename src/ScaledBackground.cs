using UnityEngine;
using H.Games.SlingDrift.Roads;

namespace H.Games.SlingDrift
{
    public class ScaledBackground : MonoBehaviour
    {
        private Camera cam;

        // Use this for initialization
        void Start()
        {
            cam = Camera.main;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            Vector3 camPosition = cam.transform.position;
            // Keeps the background on the z=0 plane instead of at the camera's depth.
            camPosition.z = 0;
            transform.position = camPosition;
        }
    }
}
