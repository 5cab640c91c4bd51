/*
 * On load, replaces itself with a prefab copy at the same position, rotation and parent.
 */
using UnityEngine;

namespace H.Games.SlingDrift.Misc
{
    public class InstantiatePrefab : MonoBehaviour
    {
        public GameObject prefab;
        
        void Awake()
        {
            Instantiate(prefab, transform.position, transform.rotation, transform.parent);
            Destroy(gameObject);
        }
    }
}
