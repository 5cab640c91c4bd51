/*
 * Static helpers for the game: tag names for the car's colliders, two static values, searches
 * through scene hierarchies that also reach inactive objects, angle conversions between signed and
 * unsigned degrees, and small list utilities. The searches start from scene root objects and walk
 * down into their children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using HFramework.Config;

namespace H.Games.SlingDrift
{
    /// <summary>
    /// Common tags used in project
    /// </summary>
    public class Reg : MonoBehaviour
    {
        // Car tags
        public const string TAG_CAR = "Car";
        public const string TAG_CAR_BODY_FRONT = "CarBodyMain";
        public const string TAG_CAR_BODY_BACK = "CarBodyBack";

        public static int currentCarSkin = 0;

        public static bool firstSession = true;

        /// <summary>
        /// Appends every T found under the roots of each loaded scene, including inactive objects
        /// because of the true argument. Passing results lets a caller reuse one list.
        /// </summary>
        public static List<T> FindObjectsOfTypeAll<T>(List<T> results = null)
        {
            if (results == null)
            {
                results = new List<T>();
            }

            // unity does have methods for this for gameobjects, but not for all components.
            int sceneCount = SceneManager.sceneCount;
            for (int i = 0; i < sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                // Scenes counted by SceneManager but not yet loaded are skipped.
                if (!scene.isLoaded)
                {
                    continue;
                }
                GameObject[] rootGameObjects = scene.GetRootGameObjects();
                int rootGameObjectsLength = rootGameObjects.Length;

                for (int j = 0; j < rootGameObjectsLength; j++)
                {
                    results.AddRange(rootGameObjects[j].GetComponentsInChildren<T>(true));
                }
            }
            return results;
        }

        /// <summary>
        /// Builds the full list, then returns its first match in scene and hierarchy order, or
        /// default(T) when there is none.
        /// </summary>
        public static T FindObjectOfTypeAll<T>()
        {
            List<T> result = FindObjectsOfTypeAll<T>();
            if (result.Count > 0)
                return result[0];
            return default(T);
        }

        /// <summary>
        /// Depth-first search by exact name. A match deep under child 0 wins over child 1 with the
        /// same name, and go itself is never compared.
        /// </summary>
        public static GameObject FindInChildrenIncludingInactive(GameObject go, string name) {
			for (int i = 0; i < go.transform.childCount; i++) {
				if (go.transform.GetChild(i).gameObject.name == name) {
					return go.transform.GetChild(i).gameObject;
				}

				GameObject child = Reg.FindInChildrenIncludingInactive (go.transform.GetChild(i).gameObject, name);
				if (child != null) {
					return child;
				}
			}

			return null;
		}

		/// <summary>
		/// Searches only the active scene, unlike FindObjectsOfTypeAll. Returns null when no object
		/// has that name.
		/// </summary>
		public static GameObject FindIncludingInactive(string name) {
			Scene activeScene = SceneManager.GetActiveScene ();
			List<GameObject> rootObjs = new List<GameObject> ();
			activeScene.GetRootGameObjects (rootObjs);

			foreach (GameObject obj in rootObjs) {
				GameObject foundObject = Reg.FindInChildrenIncludingInactive(obj, name);
				if (foundObject) {
					return foundObject;
				}
			}

			return null;
		}

        /// <summary>
        /// For non-negative input the result lies in (-180, 180]: 270 gives -90, and 540 gives 180.
        /// C# % keeps the sign of the dividend, so negative input stays in (-360, 0], and -270
        /// comes back as -270.
        /// </summary>
        public static float WrapAngle(float angle)
        {
            angle %= 360;
            if (angle > 180)
                return angle - 360;

            return angle;
        }

        /// <summary>
        /// Maps negative angles into (0, 360]: -90 gives 270, and -360 gives 360 - 0 = 360.
        /// Non-negative values are returned unchanged, even above 360.
        /// </summary>
        public static float UnwrapAngle(float angle)
        {
            if (angle >= 0)
                return angle;

            angle = -angle % 360;

            return 360 - angle;
        }

        /// <summary>
        /// Copies the non-null items into a new list in order and leaves the input list untouched.
        /// </summary>
        public static List<T> RemoveAllNulls<T>(List<T> list)
        {
            List<T> result = new List<T>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                    result.Add(list[i]);
            }
            return result;
        }

        /// <summary>
        /// Divides the float sum by Count, so an empty list gives 0/0, which is NaN. The Vector3
        /// overload below does the same per component.
        /// </summary>
        public static float GetAverage(List<float> list)
        {
            float result = 0;
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                result += list[i];
            }
            result /= count;
            return result;
        }

        public static Vector3 GetAverage(List<Vector3> list)
        {
            Vector3 result = Vector3.zero;
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                result += list[i];
            }
            result /= count;
            return result;
        }
    }
}
