using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using H.Games.SlingDrift;
using H.Games.SlingDrift.Roads;
using HFramework.API;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// Does the engine's part for one scene: runs frames, delivers the player's presses and the
    /// platform's buttons, and prints what the game shows.
    /// </summary>
    public class Session
    {
        public const string HELP = "commands: press, release, wait N, pause, resume, continue, skin ID, track";

        public readonly GameScene scene;
        private readonly TextWriter output;
        private readonly Dictionary<Object, string> shown = new Dictionary<Object, string>();
        private readonly Dictionary<AudioSource, float> heard = new Dictionary<AudioSource, float>();

        public Session(string kind, int seed, TextWriter output)
        {
            this.output = output;
            Random.InitState(seed);
            Engine.Reset();
            if (kind == "tweens")
            {
                scene = GameScene.Tweens();
            }
            else
            {
                GameScene.SetUpPlatform();
                scene = GameScene.Game();
            }
        }

        public void Run(string line)
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : string.Empty;
            if (command == "wait" && words.Length == 2 && int.TryParse(words[1], out int frames))
            {
                for (int i = 0; i < frames; i++)
                {
                    Engine.Frame(1f / 60f);
                    Watch();
                }
                output.WriteLine(scene.game != null ? Status() : TweensStatus());
            }
            else if (scene.game != null && (command == "press" || command == "release"))
            {
                PointerEventData press = new PointerEventData { position = new Vector2(Screen.width / 2f, Screen.height / 2f), pointerId = 0 };
                if (command == "press")
                {
                    scene.input.OnPointerDown(press);
                }
                else
                {
                    scene.input.OnPointerUp(press);
                }
            }
            else if (scene.game != null && (command == "pause" || command == "resume"))
            {
                HApi.Gameplay.PressPause(command == "pause");
            }
            else if (scene.game != null && command == "continue")
            {
                HApi.Gameplay.PressContinue();
            }
            else if (scene.game != null && command == "skin" && words.Length == 2)
            {
                HApi.Economy.ActivateItem("Cars", words[1]);
            }
            else if (scene.game != null && command == "track")
            {
                foreach (string segment in Track())
                {
                    output.WriteLine(segment);
                }
            }
            else
            {
                output.WriteLine(scene.game != null ? HELP : "commands: wait N");
            }
        }

        private static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        private static string F(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ")";

        /// <summary>
        /// Prints each text, countdown image and sound as it appears.
        /// </summary>
        private void Watch()
        {
            if (scene.game == null)
            {
                return;
            }
            foreach (PopMessage message in new[] { scene.ui.textMessage, scene.ui.scoreCounter })
            {
                TextMeshProUGUI text = message.GetComponent<TextMeshProUGUI>();
                string now = message.gameObject.activeInHierarchy && text.alpha > 0 ? text.text : null;
                shown.TryGetValue(text, out string before);
                if (now != null && now != before)
                {
                    output.WriteLine("frame " + Time.frameCount + ": " + message.name + " " + now.Replace("\n", " / "));
                }
                shown[text] = now;
            }
            foreach (GameObject image in scene.startCountdown.countdownImages)
            {
                string now = image.activeSelf ? image.name : null;
                shown.TryGetValue(image, out string before);
                if (now != null && before == null)
                {
                    output.WriteLine("frame " + Time.frameCount + ": countdown image " + now);
                }
                shown[image] = now;
            }
            foreach (AudioSource source in scene.audio.GetComponentsInChildren<AudioSource>())
            {
                float time = source.isPlaying ? source.time : -1;
                if (time >= 0 && (!heard.TryGetValue(source, out float before) || before < 0 || time < before))
                {
                    output.WriteLine("frame " + Time.frameCount + ": sound " + source.gameObject.name);
                }
                heard[source] = time;
            }
        }

        public string Status()
        {
            Rigidbody2D body = scene.car.GetComponent<Rigidbody2D>();
            string sounds = string.Join(",", scene.audio.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.gameObject.name));
            return "frame " + Time.frameCount
                + " | state " + scene.game.currentState
                + " | score " + HApi.Gameplay.currentScore + " best " + HApi.Gameplay.bestScore
                + " | coins " + HApi.Economy.softCurrency
                + " | car " + F(scene.car.transform.position)
                + " dir " + F(scene.car.GetCurrentDirection())
                + " speed " + F(body.velocity.magnitude)
                + " pivot " + (scene.car.GetComponent<DistanceJoint2D>().enabled ? "held" : "none")
                + " | timescale " + F(Time.timeScale)
                + " | background " + Camera.main.backgroundColor
                + " | sounds " + (sounds.Length > 0 ? sounds : "none")
                + " | sprite " + scene.car.spriteCar.sprite.name
                + " | tutorial " + (scene.ui.IsTutorialActive() ? "shown" : "hidden");
        }

        private string TweensStatus()
        {
            string F3(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
            string Pose(Transform t) => t.name + " at " + F3(t.position) + " rotation " + F3(t.rotation.eulerAngles) + " scale " + F3(t.localScale);
            return "frame " + Time.frameCount + " | " + Pose(scene.cubeA) + " | " + Pose(scene.cubeB) + " | " + Pose(scene.sequenceTarget);
        }

        /// <summary>
        /// The active segments in order from the one whose Begin meets no other's End.
        /// </summary>
        public List<string> Track()
        {
            List<RoadSegment> segments = Object.FindObjectsOfType<RoadSegment>().ToList();
            bool Meets(Transform a, Transform b) => Vector3.Distance(a.position, b.position) < 0.01f;
            RoadSegment current = segments.FirstOrDefault(s => !segments.Any(o => o != s && Meets(o.GetEndTransform(), s.GetBeginTransform())));
            List<string> lines = new List<string>();
            while (current != null)
            {
                segments.Remove(current);
                string pivots = string.Join(" ", current.GetComponentsInChildren<PivotPointController>(true).Select(p =>
                    "pivot " + F(p.transform.position) + " " + (p.GetComponent<SpriteRenderer>().color.r > 0.9f ? "white" : "grey")));
                lines.Add(current.name.Replace("(Clone)", string.Empty) + " heading " + TrackBuilder.GetRotatedDirection(current)
                    + " begin " + F(current.GetBeginTransform().position) + " end " + F(current.GetEndTransform().position) + (pivots.Length > 0 ? " " + pivots : string.Empty));
                RoadSegment from = current;
                current = segments.FirstOrDefault(s => Meets(from.GetEndTransform(), s.GetBeginTransform()));
            }
            return lines;
        }
    }
}
