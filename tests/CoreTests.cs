/*
 * Exercises the game's helper components in a live test scene: each test builds its objects with
 * Make, advances time with Frames and then asserts on what changed. The checks pin down both
 * results and timing counted in frames. Probe is the one local helper; it logs the static
 * justPressed flag once per frame, so a test can see the frame in which a press becomes visible.
 * The cases fix behaviour that callers rely on, from lookup order and angle ranges to how many
 * frames a fade, a lifetime or a queued message takes.
 */
using System.Collections.Generic;
using EventExtensions;
using H.Games.SlingDrift;
using H.Games.SlingDrift.Misc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class CoreTests : Scene
    {
        private class Probe : MonoBehaviour
        {
            public List<bool> seen = new List<bool>();

            private void Update() => seen.Add(InputController.justPressed);
        }

        [Fact]
        public void RegFindsInactiveObjectsInScenesButNotPrefabs()
        {
            GameObject root = new GameObject("root");
            ObjectPool hidden = Make<ObjectPool>("hidden", p => p.prefab = Engine.Prefab("p"), root.transform);
            // Deactivated after creation so the lookups below must reach an inactive object; the
            // pool added to the prefab next is the one they must skip.
            hidden.gameObject.SetActive(false);
            Engine.Prefab("prefab").AddComponent<ObjectPool>();

            Assert.Equal(new[] { hidden }, Reg.FindObjectsOfTypeAll<ObjectPool>());
            Assert.Same(hidden, Reg.FindObjectOfTypeAll<ObjectPool>());
            Assert.Null(Reg.FindObjectOfTypeAll<InputController>());
            // The ordinary engine search finds neither pool, neither the inactive one in the scene
            // nor the prefab's.
            Assert.Empty(Object.FindObjectsOfType<ObjectPool>());

            GameObject first = new GameObject("a");
            first.transform.SetParent(root.transform);
            GameObject deep = new GameObject("target");
            deep.transform.SetParent(first.transform);
            new GameObject("target").transform.SetParent(root.transform);
            // Deep is expected although the other target sits nearer the root, so a nearer match
            // does not beat one reached through the earlier child a.
            Assert.Same(deep, Reg.FindInChildrenIncludingInactive(root, "target"));
            // A search from deep looks only below it and not at deep itself, so its own name gives
            // no match.
            Assert.Null(Reg.FindInChildrenIncludingInactive(deep, "target"));
            Assert.Same(deep, Reg.FindIncludingInactive("target"));
        }

        [Fact]
        public void RegAngleAndListHelpers()
        {
            // WrapAngle brings angles into the range around zero, with 180 kept as it is: 270
            // gives -90 and 370 gives 10. UnwrapAngle maps back into 0 to 360, so -90 gives 270.
            Assert.Equal(-90f, Reg.WrapAngle(270));
            Assert.Equal(10f, Reg.WrapAngle(370));
            Assert.Equal(180f, Reg.WrapAngle(180));
            Assert.Equal(270f, Reg.UnwrapAngle(-90));
            Assert.Equal(45f, Reg.UnwrapAngle(45));

            List<string> list = new List<string> { "a", null, "b" };
            Assert.Equal(new[] { "a", "b" }, Reg.RemoveAllNulls(list));
            // RemoveAllNulls hands back a new list and leaves the input untouched, still holding
            // three items including its null.
            Assert.Equal(3, list.Count);

            Assert.Equal(2f, Reg.GetAverage(new List<float> { 1, 3 }));
            // An empty list gives NaN rather than zero.
            Assert.True(float.IsNaN(Reg.GetAverage(new List<float>())));
            Vector3 average = Reg.GetAverage(new List<Vector3> { new Vector3(0, 2, 4), new Vector3(2, 0, 0) });
            // Component by component the mean is (0+2)/2, (2+0)/2 and (4+0)/2, which gives (1, 1,
            // 2).
            Assert.Equal((1f, 1f, 2f), (average.x, average.y, average.z));
        }

        [Fact]
        public void ObjectPoolHandsOutFixedCopiesAndTakesThemBackAfterLifetime()
        {
            GameObject prefab = Engine.Prefab("dot");
            ObjectPool pool = Make<ObjectPool>("pool", p => { p.prefab = prefab; p.numberOfCopies = 2; p.lifetime = 0.5f; });

            // Both copies already exist as children of the pool right after it is made, before any
            // request.
            Assert.Equal(2, pool.transform.childCount);
            GameObject a = pool.GetFreeObject();
            GameObject b = pool.GetFreeObject();
            Assert.NotSame(a, b);
            Assert.True(a.activeSelf && b.activeSelf);
            // With both copies out, the pool hands back null rather than making a third.
            Assert.Null(pool.GetFreeObject());

            // The two checks bracket the 0.5 s lifetime: a copy is still out after 29 frames and
            // back after 31.
            Frames(29);
            Assert.True(a.activeSelf);
            Frames(2);
            Assert.False(a.activeSelf || b.activeSelf);
            // The first copy handed out is again the first free one.
            Assert.Same(a, pool.GetFreeObject());
        }

        [Fact]
        public void PopMessageFadesInStaysFadesOutAndQueues()
        {
            TextMeshProUGUI text = Make<TextMeshProUGUI>("text");
            PopMessage message = text.gameObject.AddComponent<PopMessage>();
            Frames(1);

            message.Show("one");
            Frames(10);
            Assert.Equal("one", text.text);
            // Ten frames in, the text is part way through its fade in and still growing, with both
            // alpha and scale between their end values.
            Assert.InRange(text.alpha, 0.1f, 0.9f);
            Assert.InRange(text.transform.localScale.x, 0.71f, 0.99f);
            Frames(11);
            // By 21 frames the fade in is done and the text is fully opaque.
            Assert.Equal(1f, text.alpha);
            Frames(65);
            // About 86 frames in, the fade out has begun; 20 more frames finish it and leave the
            // text hidden at zero alpha.
            Assert.True(text.alpha < 1f && message.IsVisible());
            Frames(20);
            Assert.False(message.IsVisible());
            Assert.Equal(0f, text.alpha);

            message.Show("one");
            Frames(5);
            message.Show("two");
            // A Show while a message is up queues rather than replacing: the text still reads one
            // right after the call, and two is on screen within 21 frames.
            Assert.Equal("one", text.text);
            Frames(21);
            Assert.Equal("two", text.text);
            Assert.True(message.IsVisible());

            message.Show("three", true);
            // Passing true puts the message up without waiting behind the queue: three already
            // reads after a single frame.
            Frames(1);
            Assert.Equal("three", text.text);

            message.Hide();
            // Hide takes effect within the call itself, with no fade frames.
            Assert.False(message.IsVisible());
            Assert.Equal(0f, text.alpha);
        }

        [Fact]
        public void PopMessageFadesOutAtItsOwnSpeed()
        {
            TextMeshProUGUI text = Make<TextMeshProUGUI>("text");
            PopMessage message = text.gameObject.AddComponent<PopMessage>();
            message.messageOutSpeed = 1f;
            Frames(1);

            message.Show("slow");
            // With messageOutSpeed at 1 the fade out is slower than in the test above. The text is
            // still visible at 125 frames and gone by 150, while the default had finished by about
            // 106.
            Frames(85);
            Assert.True(message.IsVisible() && text.alpha < 1f);
            Frames(40);
            Assert.True(message.IsVisible());
            Frames(25);
            Assert.False(message.IsVisible());
        }

        [Fact]
        public void AudioManagerRestartsOnlyOneShotsAndPausesWhatPlays()
        {
            AudioManager audio = null;
            Make<AudioManager>("audio", a =>
            {
                audio = a;
                // Engine and music loop, and beep is a one-shot source.
                a.sfxEngine = Make<AudioSource>("engine", s => s.loop = true, a.transform);
                a.sfxBeep = Make<AudioSource>("beep", null, a.transform);
                a.music = Make<AudioSource>("music", s => s.loop = true, a.transform);
            });

            audio.PlaySound(AudioManager.Sfx.Engine);
            audio.PlaySound(AudioManager.Sfx.Beep);
            Frames(10);
            audio.PlaySound(AudioManager.Sfx.Engine);
            audio.PlaySound(AudioManager.Sfx.Beep);
            // A second PlaySound leaves the looping engine running from where it was, still past
            // 0.1 s, while the one-shot beep starts over at zero.
            Assert.True(audio.sfxEngine.time > 0.1f);
            Assert.Equal(0f, audio.sfxBeep.time);

            audio.SetPause(true);
            Assert.False(audio.sfxEngine.isPlaying || audio.sfxBeep.isPlaying);
            audio.PlaySound(AudioManager.Sfx.Beep);
            audio.PlayMusic();
            // While paused, PlaySound does not start the beep.
            Assert.False(audio.sfxBeep.isPlaying);
            audio.music.Stop();
            audio.SetPause(false);
            Assert.True(audio.sfxEngine.isPlaying && audio.sfxBeep.isPlaying);
            // Unpausing resumes the engine and the beep, which were playing when the pause began.
            // The music was stopped during the pause, so it stays silent. The engine keeps its
            // earlier time.
            Assert.False(audio.music.isPlaying);
            Assert.True(audio.sfxEngine.time > 0.1f);
        }

        [Fact]
        public void InputControllerKeepsAPressJustPressedForOneFrame()
        {
            InputController input = Make<InputController>("input");
            Probe probe = Make<Probe>("probe");
            Frames(1);

            input.OnPointerDown(new PointerEventData { pointerId = 1, position = new Vector2(540, 480) });
            Frames(2);
            // The probe logs one value per frame: false from the frame before the press, true only
            // in the first frame after it, then false again.
            Assert.Equal(new[] { false, true, false }, probe.seen);
            Assert.True(InputController.pressed && InputController.touches[1].pressed);
            Assert.Equal(0.25f, InputController.touches[1].positionNormalized.y);
            Assert.Equal(1, InputController.lastTouch.id);

            input.OnPointerUp(new PointerEventData { pointerId = 7 });
            // A release from pointer 7, which never pressed, still sets the global released flag
            // and clears pressed. Pointer 1's own touch stays pressed and remains the last touch.
            Assert.True(InputController.justReleased);
            Assert.False(InputController.pressed);
            Assert.True(InputController.touches[1].pressed);
            Assert.Equal(1, InputController.lastTouch.id);
        }

        [Fact]
        public void FireCallsASetDelegateWithItsArgumentsAndSkipsANullOne()
        {
            EventDelegate<int, string> none = null;
            // Firing a null delegate must not throw; Fire is an extension method, so it can be
            // called on a null reference.
            none.Fire(1, "a");

            List<object> calls = new List<object>();
            EventDelegate zero = () => calls.Add("zero");
            EventDelegate<int> one = a => calls.Add(a);
            EventDelegate<int, string> two = (a, b) => calls.Add(a + b);
            EventDelegate<int, string, bool> three = (a, b, c) => calls.Add(a + b + c);
            zero.Fire();
            one.Fire(1);
            two.Fire(2, "b");
            three.Fire(3, "c", true);
            // Each overload passes its arguments in order; for example 3 + "c" + true concatenates
            // to "3cTrue".
            Assert.Equal(new object[] { "zero", 1, "2b", "3cTrue" }, calls);
        }

        [Fact]
        public void SimpleMoveBouncesPulsesSpinsAndComesToRest()
        {
            SimpleMove move = Make<SimpleMove>("move", m =>
            {
                m.transform.localPosition = new Vector3(1, 2, 0);
                m.bounce = true;
                m.bounceAmplitude = 1;
                m.bounceSpeed = Mathf.PI;
                m.bounceScale = true;
                m.scaleAmplitude = new Vector3(0.5f, 0.5f, 0);
                m.rotate = true;
                m.rotationSpeed = new Vector3(0, 0, 90);
            });

            // The ranges fit a frame of 1/60 s. After 31 frames t is about 0.517 s, so sin(PI t)
            // is about 0.999. That puts y at about 2.999 and scale x at about 1 + 0.5 × 0.999, and
            // 90 degrees a second gives about 46.5 degrees.
            Frames(31);
            Vector3 pos = move.transform.localPosition;
            // Bouncing moves only y, so x keeps its 1.
            Assert.Equal(1f, pos.x);
            Assert.InRange(pos.y, 2.99f, 3f);
            Assert.InRange(move.transform.localScale.x, 1.49f, 1.5f);
            Assert.InRange(move.transform.rotation.eulerAngles.z, 46f, 47f);

            move.Pause();
            Frames(10);
            // Pause freezes the motion where it stands, and Play starts it again from there.
            Assert.Equal(pos.y, move.transform.localPosition.y);
            move.Play();
            Frames(1);
            Assert.NotEqual(pos.y, move.transform.localPosition.y);

            move.Stop();
            // Stop puts the object back at its starting y of 2 at once.
            Assert.Equal(2f, move.transform.localPosition.y);

            move.Play();
            Frames(15);
            // LerpToDefault eases the object back to its rest position over 0.25 s. Sixteen frames
            // later y is at 2, and five more frames show that it stays there.
            move.LerpToDefault(0.25f);
            Frames(16);
            Assert.Equal(2f, move.transform.localPosition.y, 4);
            Frames(5);
            Assert.Equal(2f, move.transform.localPosition.y, 4);
        }

        [Fact]
        public void InstantiatePrefabReplacesThePlaceholderWithACopy()
        {
            GameObject prefab = Engine.Prefab("coin");
            new GameObject("shine").transform.SetParent(prefab.transform);
            GameObject parent = new GameObject("parent");
            InstantiatePrefab placeholder = Make<InstantiatePrefab>("placeholder", p =>
            {
                p.prefab = prefab;
                p.transform.position = new Vector3(3, 4, 0);
                p.transform.rotation = Quaternion.Euler(0, 0, 90);
            }, parent.transform);
            Frames(1);

            // After one frame the placeholder has been destroyed, which Unity's bool conversion of
            // a destroyed object reports as false.
            Assert.False(placeholder);
            Transform copy = parent.transform.GetChild(0);
            Assert.Equal(1, parent.transform.childCount);
            Assert.Equal("shine", copy.GetChild(0).gameObject.name);
            // The copy takes the placeholder's place under parent, with its position and rotation,
            // and carries the prefab's child shine.
            Assert.Equal((3f, 4f), (copy.position.x, copy.position.y));
            Assert.Equal(90f, copy.rotation.eulerAngles.z);
            // The prefab itself gains no children from the copying.
            Assert.Equal(0, prefab.transform.GetChild(0).childCount);
        }
    }
}
