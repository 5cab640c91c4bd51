/*
 * Plays the slingshot driving game end to end through Play, which feeds a Session typed commands
 * such as "press", "wait N", "continue" or "skin blue" and collects what the scene reports in a
 * text log. Each test builds a fresh Play, drives it with Start, Turn and Until, then checks log
 * lines, Time.timeScale, the car's rigidbody, the scene's audio sources and the platform API's
 * score and currency. Play's constructor sets Reg.firstSession to true, so a test that wants no
 * first-run tutorial clears it afterwards. Config tests register their config before any wait
 * command.
 */
using System.Linq;
using Example;
using H.Games.SlingDrift;
using HFramework.API;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the game does, played through the example's scene and its typed commands.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// The whole log so far; tests search it with Contains, so a line logged in any earlier
        /// frame still matches.
        /// </summary>
        private static string Output(Play play) => play.output.ToString();

        /// <summary>
        /// True only when a child AudioSource of the scene's audio object with exactly this name is
        /// playing now; a sound that already finished does not count.
        /// </summary>
        private static bool Playing(Play play, string sound) => play.Scene.audio.GetComponentsInChildren<AudioSource>().Any(s => s.name == sound && s.isPlaying);

        [Fact]
        public void ATapCountsDownASecondAStepThenTheCarDrives()
        {
            Play play = new Play();
            // Thirty frames with no input leave the game waiting for a tap.
            play.Do("wait 30");
            Assert.Equal(GameController.State.PreStart, play.Scene.game.currentState);

            // A one-frame tap, then 130 frames: the countdown images are logged 60 frames apart,
            // one second a step at 60 frames a second, with "Beep" on 3 and "BeepHigh" on 1.
            play.Do("press", "wait 1", "release", "wait 130");
            string output = Output(play);
            foreach (string line in new[] { "frame 38: countdown image 3", "frame 38: sound Beep", "frame 98: countdown image 2", "frame 158: countdown image 1", "frame 158: sound BeepHigh", "Message " })
            {
                Assert.Contains(line, output);
            }
            // The newline matters, since "frame 158: sound BeepHigh" also begins with "frame 158:
            // sound Beep"; only a plain Beep line at the last step fails this.
            Assert.DoesNotContain("frame 158: sound Beep\n", output);
            Assert.True(play.Car.running && Playing(play, "Music") && Playing(play, "Engine"));
            // An upward speed above 1 means the car is driving up the screen.
            Assert.True(play.Velocity.y > 1);
        }

        [Fact]
        public void EachStageTrackAlternatesItsTurnsAndEndsWithTheFinish()
        {
            // A fresh Play per seed, so each seed gets its own generated track.
            for (int seed = 1; seed <= 5; seed++)
            {
                Play play = new Play(seed);
                play.Do("wait 1");
                string[] track = play.session.Track().ToArray();
                string[] kinds = track.Select(l => l.Split(' ')[0]).ToArray();

                Assert.Equal("Start", kinds.First());
                Assert.Equal("Finish", kinds.Last());
                // Skip(1).Zip pairs each piece's kind with the kind before it; no two neighbours
                // may match, so left and right turns alternate.
                Assert.All(kinds.Skip(1).Zip(kinds), pair => Assert.NotEqual(pair.First, pair.Second));
                // No piece may head down the screen.
                Assert.DoesNotContain(track, l => l.Contains("heading Down"));
                // Splitting on "pivot" gives one more part than there are matches, so a line with
                // one "pivot" gives 2 - 1 = 1; the sum must equal the track length.
                Assert.Equal(play.Scene.track.length, track.Sum(l => l.Split("pivot").Length - 1));
                Vector3[] places = Object.FindObjectsOfType<H.Games.SlingDrift.Roads.RoadSegment>().Select(s => s.transform.position).ToArray();
                // Each segment may be the only one within one tile of its own position, itself
                // included, so no two road pieces overlap.
                Assert.All(places, a => Assert.Equal(1, places.Count(b => Vector3.Distance(a, b) < GameScene.TILE)));
            }
        }

        [Fact]
        public void HoldingSwingsTheCarRoundThePivotAndScoresWhenTheCounterHasGone()
        {
            Play play = new Play();
            play.Start();
            PivotPointController pivot = null;
            // Until assigns the lit pivot to the captured variable as a side effect, so pivot is
            // set when the loop stops.
            play.Until(() => (pivot = play.NextPivot()) != null);
            Assert.Equal(Color.white, pivot.GetComponent<SpriteRenderer>().color);
            // Turn runs this callback once the joint has engaged and before it waits for the swing
            // round, so these checks see the car mid-swing.
            play.Turn(holding: () =>
            {
                float radius = Vector3.Distance(play.Car.transform.position, pivot.transform.position);
                play.Do("wait 10");
                Assert.True(play.Car.slingLine.gameObject.activeSelf);
                // The rope holds the car at the radius measured ten frames earlier, within 0.05.
                Assert.Equal(radius, Vector3.Distance(play.Car.transform.position, pivot.transform.position), 0.05f);
                Assert.True(play.Velocity.x < -1);
            });
            // After the release the rope line is hidden and the car heads left.
            Assert.False(play.Car.slingLine.gameObject.activeSelf);
            Assert.Equal(new Vector2(-1, 0), play.Car.GetCurrentDirection());
            play.Turn();
            Assert.Equal(new Vector2(0, 1), play.Car.GetCurrentDirection());
            Assert.Contains("Counter +1", Output(play));
            // The turn logs "Counter +1" but the platform score stays 0 until the UI counter stops
            // running, and is 1 one frame after.
            Assert.Equal(0, HApi.Gameplay.currentScore);
            play.Until(() => !play.Scene.ui.IsCounterRunning());
            play.Do("wait 1");
            Assert.Equal(1, HApi.Gameplay.currentScore);
            // After two turns the car sits within half a unit of x = -20.
            Assert.InRange(play.Car.transform.position.x, -20.5f, -19.5f);
        }

        [Fact]
        public void PerfectTurnsBuildAComboThatDoublesPointsAndAMissClearsIt()
        {
            Play play = new Play();
            play.Start();
            // Turn with no delay presses the moment a pivot lights, which is rated Perfect.
            play.Turn();
            Assert.Contains("Message Perfect!", Output(play));
            play.Turn();
            Assert.Contains("Message Perfect x 2!", Output(play));
            Assert.True(play.Scene.game.IsComboActive());
            play.Turn();
            // Only the log after "Perfect x 2!" is searched, so this +2 comes from the third turn.
            Assert.Contains("Counter +2", Output(play).Split("Perfect x 2!")[1]);

            // Pressing 25 frames late breaks the streak: once the next pivot lights the combo is
            // 0, and "Perfect x 4!" never showed.
            play.Turn(25);
            play.Until(() => play.NextPivot() != null);
            Assert.Equal(0, play.Scene.game.GetCombo());
            Assert.DoesNotContain("Perfect x 4!", Output(play));
        }

        [Fact]
        public void SlidingTheBackAlongAWallIsANearMiss()
        {
            Play play = new Play();
            // Cleared after construction because Play's constructor sets it, so no first-run
            // tutorial slows the run.
            Reg.firstSession = false;
            play.Start();
            // A press 27 frames late swings the car wide enough to slide along the wall; the first
            // score within 120 frames comes from that slide.
            play.Turn(27);
            play.Until(() => HApi.Gameplay.currentScore > 0, 120);
            play.Do("wait 20");

            // The score equals a single border slide award, so nothing else scored.
            Assert.Equal(play.Scene.game.borderSlideScore, HApi.Gameplay.currentScore);
            // Any of the near-miss messages is accepted.
            Assert.Contains(new[] { "Extreme!", "Woah!", "Close one!", "Nice!", "Damn son!" }, t => Output(play).Contains("Message " + t));
            Assert.True(play.Scene.ui.particlesFlash[0].isPlaying);
            // A slide does not end the run.
            Assert.Equal(GameController.State.Running, play.Scene.game.currentState);
        }

        [Fact]
        public void ACarThatDoesNotTurnCrashesIntoTheWall()
        {
            Play play = new Play();
            play.Start();
            // With no press the car drives straight into the wall.
            play.Until(() => play.Scene.game.currentState == GameController.State.Over);

            Assert.Equal(0.5f, Time.timeScale);
            Assert.False(Playing(play, "Engine"));
            Assert.True(Playing(play, "Crash"));
            // Neither a message nor the tutorial is left on screen.
            Assert.False(play.Scene.ui.textMessage.IsVisible() || play.Scene.ui.IsTutorialActive());
            Assert.False(HApi.Gameplay.gameRunning);
            Assert.True(play.Car.crashed && play.Velocity.magnitude == 0);
        }

        [Fact]
        public void ContinuePutsTheCarBehindItsLastCheckpointAndCountsItIn()
        {
            Play play = new Play();
            play.Start();
            play.Until(() => play.Scene.game.currentState == GameController.State.Over);
            // With no completed turn, continue does not restart the run.
            play.Do("continue", "wait 10");
            Assert.Equal(GameController.State.Over, play.Scene.game.currentState);

            play = new Play();
            play.Start();
            play.Turn();
            play.Until(() => play.Scene.game.currentState == GameController.State.Over);
            play.Do("continue", "wait 1");
            // After one turn continue puts the car at (0, 4, 0), not yet running, with time back
            // at normal speed.
            Assert.Equal(new Vector3(0, 4, 0), play.Car.transform.position);
            Assert.Equal(GameController.State.Running, play.Scene.game.currentState);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(play.Car.running);

            play.Do("wait 240");
            // The last word of each logged message, in order; the countdown shows up as the run
            // "3,2,1,0".
            string messages = string.Join(",", Output(play).Split('\n').Where(l => l.Contains(": Message ")).Select(l => l.Split(' ').Last()));
            Assert.Contains("3,2,1,0", messages);
            // Once counted in, the car drives again past y = 5.
            Assert.True(play.Car.running && play.Car.transform.position.y > 5);
        }

        [Fact]
        public void PauseStopsTimeAndSoundsAndResumeBringsThemBack()
        {
            Play play = new Play();
            play.Start();
            // Thirty frames after pause, time is stopped, no sound plays and the score counter is
            // hidden; further frames leave the car where it is.
            play.Do("wait 10", "pause", "wait 30");
            Vector3 stopped = play.Car.transform.position;
            Assert.Equal(0f, Time.timeScale);
            Assert.DoesNotContain(play.Scene.audio.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
            Assert.False(play.Scene.ui.scoreCounter.gameObject.activeSelf);
            play.Do("wait 30");
            Assert.Equal(stopped, play.Car.transform.position);

            // Two frames after resume, music and engine play again and the car has moved.
            play.Do("resume", "wait 2");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Playing(play, "Music") && Playing(play, "Engine"));
            Assert.True(play.Scene.ui.scoreCounter.gameObject.activeSelf);
            Assert.NotEqual(stopped, play.Car.transform.position);
        }

        [Fact]
        public void TheFinishStartsTheNextStage()
        {
            Play play = new Play();
            play.Start();
            // Turn waits for each pivot to light, so this loop keeps swinging until the second
            // stage starts.
            while (!Output(play).Contains("Stage 2!"))
            {
                play.Turn();
            }
            string stage = Output(play).Split('\n').First(l => l.Contains("Stage 2!"));
            // With default settings the stage message has a second part after " / " starting with
            // a capital letter.
            Assert.Matches("Message Stage 2! / [A-Z]", stage);
            // The car's top speed in stage 2 is 9.
            Assert.Equal(9f, play.Car.maxVelocity);
            string[] track = play.session.Track().ToArray();
            // The new track's first and last lines are both Finish pieces.
            Assert.StartsWith("Finish", track.First());
            Assert.StartsWith("Finish", track.Last());

            play.Do("wait 130");
            // After 130 frames the camera background has the second stage's colour.
            Assert.Equal(play.Scene.game.stagesColors[1], Camera.main.backgroundColor);
            play.Until(() => play.Scene.game.currentState == GameController.State.Over);
            play.Do("continue", "wait 1");
            // Continuing in stage 2 puts the car one step back along its current direction from
            // the "End" child of the first finish found.
            Vector3 end = Object.FindObjectsOfType<H.Games.SlingDrift.Roads.RoadFinish>().Select(f => Reg.FindInChildrenIncludingInactive(f.transform.parent.gameObject, "End").transform.position).First();
            Assert.Equal(end - (Vector3)play.Car.GetCurrentDirection(), play.Car.transform.position);
        }

        [Fact]
        public void TheStartBoostSpeedsTheCarUpForAWhile()
        {
            Play play = new Play();
            play.Start();
            // Past y = 4.5 the start boost is at work.
            play.Until(() => play.Car.transform.position.y > 4.5f);
            float peak = play.Velocity.magnitude;
            // At that point speed exceeds the top speed by more than 4, and the boost particles
            // start more than half opaque.
            Assert.True(peak > play.Car.maxVelocity + 4);
            Assert.True(play.Car.particlesSpeed.activeSelf);
            Assert.True(play.Car.particlesBoost[0].main.startColor.color.a > 0.5f);
            play.Do("wait 10");
            // Ten frames later the speed has dropped below that peak.
            Assert.True(play.Velocity.magnitude < peak);
        }

        [Fact]
        public void DrivingThroughACoinPaysItAndFlashes()
        {
            Play play = new Play();
            play.Start();
            play.Turn();
            // Waits, after one turn, until the first coin is paid.
            play.Until(() => HApi.Economy.softCurrency > 0);

            // A collected coin's object is inactive; the inactive coin nearest the car is taken as
            // the one just driven through.
            Coin coin = Reg.FindObjectsOfTypeAll<Coin>().Where(c => !c.gameObject.activeSelf).OrderBy(c => Vector3.Distance(c.transform.position, play.Car.transform.position)).First();
            Assert.Equal(1, HApi.Economy.softCurrency);
            // A pooled flash effect is playing at that coin's position, within 0.01.
            Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.isPlaying && p.transform.parent == play.Scene.game.flashEffectPool.transform && Vector3.Distance(p.transform.position, coin.transform.position) < 0.01f);
            Assert.True(Playing(play, "Coin"));
        }

        [Fact]
        public void ThePlatformsActiveSkinIsOnTheCarAndChangesAtOnce()
        {
            Play play = new Play();
            play.Do("wait 1");
            // The default skin is "car-red"; "skin blue" swaps the car and shadow sprites without
            // waiting a frame.
            Assert.Equal("car-red", play.Car.spriteCar.sprite.name);
            play.Do("skin blue");
            Assert.Equal("car-blue", play.Car.spriteCar.sprite.name);
            Assert.Equal("car-blue", play.Car.spriteShadow.sprite.name);
        }

        [Fact]
        public void TheFirstRunSlowsTimeAtTheFirstLitPivotUntilAPress()
        {
            Play play = new Play();
            play.Start();
            // The tutorial comes up with a pivot lit and time at the game's tutorial scale.
            play.Until(() => play.Scene.ui.IsTutorialActive());
            Assert.NotNull(play.NextPivot());
            Assert.Equal(play.Scene.game.tutorialTimeScale, Time.timeScale);
            float alpha = play.Scene.ui.imageTutorial.color.a;
            play.Do("wait 10");
            // The tutorial image's alpha changes over ten frames.
            Assert.NotEqual(alpha, play.Scene.ui.imageTutorial.color.a);

            // One press ends the tutorial and restores normal time.
            play.Do("press", "wait 1");
            Assert.False(play.Scene.ui.IsTutorialActive());
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void ThePlatformsConfigIsInForce()
        {
            Play play = new Play();
            SlingDriftCustomConfig config = ScriptableObject.CreateInstance<SlingDriftCustomConfig>();
            config.startSpeed = 5;
            config.borderSlideScore = 7;
            config.length = 4;
            // Registered before any wait, and its values then show up as the car's top speed, the
            // border slide award and the pivot count.
            HApi.Utils.RegisterConfig(config);
            play.Do("wait 1");

            Assert.Equal(5f, play.Car.maxVelocity);
            Assert.Equal(7, play.Scene.game.borderSlideScore);
            // Pivots counted the same way as in the track test.
            Assert.Equal(4, play.session.Track().Sum(l => l.Split("pivot").Length - 1));
        }

        [Fact]
        public void TheConfigSetsTheTutorialTimeScaleAndTheDrivingAdvice()
        {
            Play play = new Play();
            SlingDriftCustomConfig config = ScriptableObject.CreateInstance<SlingDriftCustomConfig>();
            config.tutorialTimeScale = 0.5f;
            config.drivingAdviceEnabled = false;
            HApi.Utils.RegisterConfig(config);
            play.Start();
            play.Until(() => play.Scene.ui.IsTutorialActive());
            // The tutorial runs at the configured 0.5 instead of the game's default.
            Assert.Equal(0.5f, Time.timeScale);

            play.Do("press", "wait 1", "release");
            // Moves the car straight onto the first finish found, skipping the track.
            play.Car.transform.position = Object.FindObjectsOfType<H.Games.SlingDrift.Roads.RoadFinish>()[0].transform.position;
            play.Do("wait 5");
            // With driving advice off the line ends right after "Stage 2!", unlike the " / "
            // suffix checked in TheFinishStartsTheNextStage.
            Assert.Contains("Message Stage 2!\n", Output(play));
        }

        [Fact]
        public void SegmentsColorTintsTheRoadAndKeepsThePivotsWhiteOrGrey()
        {
            Play play = new Play();
            play.Start();
            PivotPointController lit = null;
            play.Until(() => (lit = play.NextPivot()) != null);
            Color red = new Color(1, 0, 0);
            // Tinted after a pivot is lit, so the lit and unlit pivot colours can both be checked.
            play.Scene.track.SetSegmentsColor(red);

            // The finish segment keeps its colour.
            SpriteRenderer[] sprites = Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.GetComponentInParent<H.Games.SlingDrift.Roads.RoadSegment>() is H.Games.SlingDrift.Roads.RoadSegment segment && segment.GetComponentInChildren<H.Games.SlingDrift.Roads.RoadFinish>() == null).ToArray();
            // At least one "Road" sprite took the tint, and every other non-pivot sprite in these
            // segments is red too.
            Assert.Contains(sprites, s => s.name == "Road" && s.color.Equals(red));
            Assert.All(sprites.Where(s => s.GetComponent<PivotPointController>() == null), s => Assert.Equal(red, s.color));
            // Pivots ignore the tint: the lit one stays white and all others grey.
            Assert.All(sprites.Select(s => s.GetComponent<PivotPointController>()).Where(p => p != null),
                p => Assert.Equal(p == lit ? Color.white : Color.gray, p.GetComponent<SpriteRenderer>().color));
        }

        [Fact]
        public void TheTweensSceneMovesItsCubesAndTarget()
        {
            Play play = new Play(kind: "tweens");
            // Two waits of 60 frames; the first two log lines hold the state after one and two
            // seconds.
            play.Do("wait 60", "wait 60");
            string[] lines = Output(play).Split('\n');
            Assert.Contains("Cube A at (-4.00, 2.00, 0.00)", lines[0]);
            Assert.Contains("Cube B at (0.00, 2.00, 0.00)", lines[0]);
            Assert.Contains("Target at (3.00, 2.00, 0.00) rotation (0.00, 135.00, 0.00) scale (1.00, 1.00, 1.00)", lines[0]);
            Assert.Contains("Cube A at (-2.00, 0.00, 0.00)", lines[1]);
            Assert.Contains("Target at (4.00, 2.00, 0.00) rotation (0.00, 135.00, 0.00) scale (1.00, 0.20, 1.00)", lines[1]);
        }
    }
}
