/*
 * Fades the child sprites' alpha as a moving sine wave. Each sprite's phase is offset by its index
 * times step, so the glow appears to travel along them.
 */
using UnityEngine;

namespace H.Games.SlingDrift.Roads
{
    public class BoostArrows : MonoBehaviour
    {
        public float speed = 1.0f;
        public float step = 1.0f;

        private SpriteRenderer[] sprites;
        private float timer;

        void Start()
        {
            sprites = GetComponentsInChildren<SpriteRenderer>();
        }

        void Update()
        {
            timer += Time.deltaTime * speed;
            for (int i = 0; i < sprites.Length; i++)
            {
                Color color = sprites[i].color;
                // The sine peaks at 0.6, and its negative half is clamped to 0, so each sprite
                // stays dark for half of every cycle.
                color.a = Mathf.Sin(timer + i * step) * 0.6f;
                if (color.a < 0)
                    color.a = 0;
                sprites[i].color = color;
            }
        }
    }
}
