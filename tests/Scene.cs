using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts each test on an empty engine and builds objects the way a scene is loaded: fields
    /// set first, then the object comes alive.
    /// </summary>
    public abstract class Scene
    {
        protected Scene()
        {
            Engine.Reset();
        }

        protected static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            T c = go.AddComponent<T>();
            setup?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        protected static void Frames(int count, float seconds = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame(seconds);
            }
        }
    }
}
