using System;
using System.IO;
using System.Linq;
using Example;
using H.Games.SlingDrift;
using H.Games.SlingDrift.Roads;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Plays the example's game scene through its typed commands, with a driver that swings
    /// round each lit pivot the way a player would.
    /// </summary>
    public class Play
    {
        public readonly Session session;
        public readonly StringWriter output = new StringWriter();

        public Play(int seed = 1, string kind = "game")
        {
            Reg.firstSession = true;
            session = new Session(kind, seed, output);
            session.scene.input?.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
        }

        public GameScene Scene => session.scene;
        public CarController Car => Scene.car;
        public Vector2 Velocity => Car.GetComponent<Rigidbody2D>().velocity;
        public bool Holding => Car.GetComponent<DistanceJoint2D>().enabled;

        public void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                session.Run(command);
            }
        }

        /// <summary>
        /// Runs frames until the condition holds; false if it did not within max frames.
        /// </summary>
        public bool Until(Func<bool> condition, int max = 1200)
        {
            for (int i = 0; i < max; i++)
            {
                if (condition())
                {
                    return true;
                }
                Do("wait 1");
            }
            return condition();
        }

        /// <summary>
        /// Taps to start and waits for the car to drive.
        /// </summary>
        public void Start()
        {
            Do("press", "wait 1", "release");
            Until(() => Car.running);
        }

        public PivotPointController NextPivot() => UnityEngine.Object.FindObjectsOfType<PivotPointController>().FirstOrDefault(p => p.active && !p.used);

        /// <summary>
        /// Presses as soon as the next pivot lights up, or `late` frames after, and releases on
        /// the segment's way out once the car has swung away from it; returns when the car has
        /// left the segment and what that shows has come up.
        /// </summary>
        public RoadSegment Turn(int late = 0, Action holding = null)
        {
            PivotPointController pivot = null;
            Until(() => (pivot = NextPivot()) != null);
            Do("wait " + late, "press");
            RoadSegment segment = pivot.GetComponentInParent<RoadSegment>();
            Vector2 way = Heading(segment);
            Until(() => Holding);
            holding?.Invoke();
            Until(() => Angle(way) > (segment.direction == RoadSegment.Direction.Up ? 150f : 0f));
            Until(() => Angle(way) < 60f);
            float last = 180f;
            // The release takes hold in the next frame, which turns the car on by about a frame's worth.
            Until(() => Angle(way) < Velocity.magnitude / Car.GetComponent<DistanceJoint2D>().distance * Mathf.Rad2Deg / 60f || Angle(way) > (last = System.Math.Min(last, Angle(way))));
            Do("release");
            Until(() => !pivot.active);
            Do("wait 2");
            return segment;
        }

        private float Angle(Vector2 way) => Vector2.Angle(Velocity, way);

        public static Vector2 Heading(RoadSegment segment)
        {
            return TrackBuilder.GetRotatedDirection(segment) switch
            {
                RoadSegment.Direction.Up => new Vector2(0, 1),
                RoadSegment.Direction.Down => new Vector2(0, -1),
                RoadSegment.Direction.Left => new Vector2(-1, 0),
                _ => new Vector2(1, 0),
            };
        }
    }
}
