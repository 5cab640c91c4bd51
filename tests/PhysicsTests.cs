/*
 * Checks the small trigger behaviours on their own, built from scratch on an engine Scene resets
 * for each test. Each test places a trigger at the origin and sends a driver body up through it,
 * then steps frames. The driver starts at y = -3 moving 6 units a second, so at 60 frames a second
 * it is at the origin after 30 frames and at y = 3, out of the trigger, after 60. Driving the same
 * path untagged and then with the car tag shows the checkpoint counts only the car.
 */
using H.Games.SlingDrift;
using H.Games.SlingDrift.Misc;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PhysicsTests : Scene
    {
        /// <summary>
        /// A body with a small trigger that drives up through y = 0 in one second.
        /// </summary>
        private static Rigidbody2D Driver(string tag)
        {
            // Make sets tag, position and speed while the object is inactive, so it wakes up
            // already moving.
            Rigidbody2D body = Make<Rigidbody2D>("driver", b =>
            {
                b.gameObject.tag = tag;
                b.transform.position = new Vector3(0, -3, 0);
                b.velocity = new Vector2(0, 6);
            });
            // As a trigger the box overlaps without colliding, so the driver passes straight
            // through.
            body.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            return body;
        }

        private static T Trigger<T>() where T : Component
        {
            T behaviour = Make<T>("trigger");
            behaviour.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            return behaviour;
        }

        [Fact]
        public void ComboCheckpointIsScoredOnlyByTheCar()
        {
            ComboCheckpoint checkpoint = Trigger<ComboCheckpoint>();
            // An untagged body crossing the checkpoint does not score it.
            Driver("Untagged");
            Frames(60);
            Assert.False(checkpoint.scored);

            Driver(Reg.TAG_CAR);
            Frames(60);
            Assert.True(checkpoint.scored);
            // Reset clears the scored flag.
            checkpoint.Reset();
            Assert.False(checkpoint.scored);
        }

        [Fact]
        public void ChangeSortingLayerOnEnterSwapsTheLayerWhileTheCarIsInside()
        {
            SpriteRenderer sprite = new GameObject("sprite").AddComponent<SpriteRenderer>();
            sprite.sortingLayerName = "Road";
            ChangeSortingLayerOnEnter swap = Trigger<ChangeSortingLayerOnEnter>();
            swap.sprite = sprite;
            swap.layerName = "Bridge";
            Driver(Reg.TAG_CAR);

            // After 30 frames the car is inside and the layer is swapped; 30 more and it has left,
            // so the layer is back.
            Frames(30);
            Assert.Equal("Bridge", sprite.sortingLayerName);
            Frames(30);
            Assert.Equal("Road", sprite.sortingLayerName);

            // With changeBackOnExit off the layer stays "Bridge" after the car leaves.
            swap.changeBackOnExit = false;
            Driver(Reg.TAG_CAR);
            Frames(60);
            Assert.Equal("Bridge", sprite.sortingLayerName);
        }

        [Fact]
        public void DisableObjectOnEnterHidesItsObjectWhileTheCarIsInside()
        {
            GameObject roof = new GameObject("roof");
            DisableObjectOnEnter hide = Trigger<DisableObjectOnEnter>();
            hide.objectToDisable = roof;
            Driver(Reg.TAG_CAR);

            // The roof is hidden while the car is inside and active again once it has left.
            Frames(30);
            Assert.False(roof.activeSelf);
            Frames(30);
            Assert.True(roof.activeSelf);
        }
    }
}
