/*
 * Checks the tween examples by stepping frames at 60 a second and sampling position, rotation and
 * scale within 0.01. Make assigns the targets before the component activates, so the example
 * starts its tweens on the objects the test holds.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TweenTests : Scene
    {
        private static void Near(float expected, float actual) => Assert.Equal(expected, actual, 0.01f);

        [Fact]
        public void BasicsMovesBothCubesToTheRelativeTargetAndBack()
        {
            Transform a = new GameObject("A").transform;
            Transform b = new GameObject("B").transform;
            a.position = new Vector3(1, 0, 0);
            b.position = new Vector3(0, 1, 0);
            Make<Basics>("basics", s => { s.cubeA = a; s.cubeB = b; });

            // After 30 frames A has gone three quarters of the way from (1, 0) to (-1, 2), so its
            // motion is eased, not linear.
            Frames(30);
            Near(-0.5f, a.position.x);
            Near(1.5f, a.position.y);
            Near(-1.5f, b.position.x);
            Frames(30);
            Near(-1f, a.position.x);
            Near(2f, a.position.y);
            Near(3f, b.position.y);
            // Sixty more frames bring A back to (1, 0) and B back to y = 1.
            Frames(60);
            Near(1f, a.position.x);
            Near(0f, a.position.y);
            Near(1f, b.position.y);
            // Thirty more send B up again to 2.5, three quarters of the way to 3, so B repeats its
            // move.
            Frames(30);
            Near(2.5f, b.position.y);
        }

        [Fact]
        public void SequencesRunsItsStepsAtTheirTimesAndYoyosFourTimes()
        {
            Transform target = new GameObject("target").transform;
            Make<Sequences>("sequences", s => s.target = target);

            Frames(60);
            Near(3f, target.position.x);
            Near(2f, target.position.y);
            Near(135f, target.rotation.eulerAngles.y);
            Near(1f, target.localScale.y);
            // The second second moves on to x = 4 and squashes scale y to 0.2.
            Frames(60);
            Near(4f, target.position.x);
            Near(0.2f, target.localScale.y);
            // The third second plays that step backwards.
            Frames(60);
            Near(3f, target.position.x);
            Near(1f, target.localScale.y);
            Near(2f, target.position.y);
            Frames(60);
            Near(0f, target.position.x);
            Near(0f, target.position.y);
            // Four more seconds later everything rests at the start: origin, no rotation, scale 1.
            Frames(240);
            Near(0f, target.position.x);
            Near(0f, target.position.y);
            Near(0f, target.rotation.eulerAngles.y);
            Near(1f, target.localScale.y);
        }
    }
}
