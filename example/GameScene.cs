using System.Collections.Generic;
using H.Games.SlingDrift;
using H.Games.SlingDrift.Misc;
using H.Games.SlingDrift.Roads;
using HFramework.API;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game scene and the tweens scene from the project's scripts, as the engine
    /// would load them: every object is made with its fields set, then the roots come alive in
    /// order. The road is made of square tiles, TILE wide, with a road ROAD wide through them.
    /// </summary>
    public class GameScene
    {
        public const float TILE = 10f;
        public const float ROAD = 6f;
        private const float WALL = 0.5f;

        public GameController game;
        public CarController car;
        public InputController input;
        public AudioManager audio;
        public GameUiController ui;
        public TrackBuilder track;
        public StartCountdown startCountdown;
        public Transform cubeA;
        public Transform cubeB;
        public Transform sequenceTarget;

        private readonly List<GameObject> roots = new List<GameObject>();

        private GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        private static GameObject Node(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        private static BoxCollider2D Box(GameObject go, float width, float height, bool trigger, string tag = null)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
            if (tag != null)
            {
                go.tag = tag;
            }
            return box;
        }

        private static SpriteRenderer Sprite(GameObject go, string name)
        {
            SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
            sprite.sprite = new Sprite(name);
            return sprite;
        }

        private static ObjectPool Pool(GameObject go, GameObject prefab, int copies, float lifetime = 0)
        {
            ObjectPool pool = go.AddComponent<ObjectPool>();
            pool.prefab = prefab;
            pool.numberOfCopies = copies;
            pool.lifetime = lifetime;
            return pool;
        }

        private void Start()
        {
            foreach (GameObject root in roots)
            {
                root.SetActive(true);
            }
        }

        /// <summary>
        /// The platform as it stands before the game scene: gameplay, an economy with the active
        /// car, and the game's config with its own defaults.
        /// </summary>
        public static void SetUpPlatform(SlingDriftCustomConfig config = null)
        {
            HApi.Gameplay = new HGameplay();
            HApi.Economy = new HEconomy();
            HApi.Economy.ActivateItem("Cars", "red");
            HApi.Utils = new HUtils();
            HApi.Utils.RegisterConfig(config ?? ScriptableObject.CreateInstance<SlingDriftCustomConfig>());
        }

        public static GameScene Tweens()
        {
            GameScene scene = new GameScene();
            GameObject root = scene.Root("Tweens");
            scene.cubeA = Node("Cube A", root.transform, -2, 0).transform;
            scene.cubeB = Node("Cube B", root.transform, 2, 0).transform;
            scene.sequenceTarget = Node("Target", root.transform).transform;
            Basics basics = root.AddComponent<Basics>();
            basics.cubeA = scene.cubeA;
            basics.cubeB = scene.cubeB;
            root.AddComponent<Sequences>().target = scene.sequenceTarget;
            scene.Start();
            return scene;
        }

        public static GameScene Game()
        {
            GameScene scene = new GameScene();
            scene.BuildGame();
            scene.Start();
            return scene;
        }

        private void BuildGame()
        {
            GameObject cameraObject = Root("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            CameraController follow = cameraObject.AddComponent<CameraController>();

            InfiniteBackground tiles = Root("Background").AddComponent<InfiniteBackground>();
            tiles.sprite = new Sprite("background", 1, 1);
            tiles.scale = 10;
            GameObject scaled = Root("Scaled Background");
            Sprite(scaled, "vignette");
            scaled.AddComponent<ScaledBackground>();

            GameObject audioObject = Root("Audio");
            audio = audioObject.AddComponent<AudioManager>();
            AudioSource Sound(string name, bool loop = false)
            {
                AudioSource source = Node(name, audioObject.transform).AddComponent<AudioSource>();
                source.loop = loop;
                source.clip = AudioClip.Create(name, 22050, 1, 44100, false);
                return source;
            }
            audio.music = Sound("Music", true);
            audio.sfxEngine = Sound("Engine", true);
            audio.sfxDrift = Sound("Drift");
            audio.sfxCrash = Sound("Crash");
            audio.sfxBeep = Sound("Beep");
            audio.sfxBeepHigh = Sound("BeepHigh");
            audio.sfxSlide = Sound("Slide");
            audio.sfxBoost = Sound("Boost");
            audio.sfxIntroEngine = Sound("IntroEngine");
            audio.sfxCoin = Sound("Coin");
            audio.sfxStageCompleted = Sound("StageCompleted");

            input = Root("Input").AddComponent<InputController>();

            GameObject uiObject = Root("UI");
            ui = uiObject.AddComponent<GameUiController>();
            PopMessage Text(string name)
            {
                GameObject go = Node(name, uiObject.transform);
                go.AddComponent<TextMeshProUGUI>();
                return go.AddComponent<PopMessage>();
            }
            ui.textMessage = Text("Message");
            ui.scoreCounter = Text("Counter");
            ui.particlesFire = new[] { Node("Fire", uiObject.transform).AddComponent<ParticleSystem>() };
            ui.particlesFlash = new[] { Node("Flash", uiObject.transform).AddComponent<ParticleSystem>() };
            ui.imageTutorial = Node("Tutorial", uiObject.transform).AddComponent<Image>();
            ui.imageTutorial.gameObject.SetActive(false);
            uiObject.AddComponent<CountdownController>();
            GameObject countdownImages = Node("Countdown", uiObject.transform);
            StartCountdown images = startCountdown = countdownImages.AddComponent<StartCountdown>();
            images.countdownImages = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                images.countdownImages[i] = Node((3 - i).ToString(), countdownImages.transform);
                images.countdownImages[i].AddComponent<Image>();
            }

            GameObject flash = Engine.Prefab("Flash Effect");
            flash.AddComponent<ParticleSystem>();
            ObjectPool flashPool = Pool(Root("Flash Effects"), flash, 5, 1f);

            GameObject controller = Root("Game");
            game = controller.AddComponent<GameController>();
            game.stagesColors = new[] { new Color(0.2f, 0.6f, 0.3f), new Color(0.8f, 0.7f, 0.4f), new Color(0.3f, 0.4f, 0.8f), new Color(0.7f, 0.3f, 0.3f) };
            game.flashEffectPool = flashPool;

            game.car = car = BuildCar();
            follow.target = car;

            GameObject trackObject = Root("Track");
            track = trackObject.AddComponent<TrackBuilder>();
            game.trackBuilder = track;
            track.segmentsToleranceRadius = TILE / 2;
            ObjectPool Segments(GameObject prefab, int copies) => Pool(Node(prefab.name + " Pool", trackObject.transform), prefab, copies);
            track.segmentPoolStart = Segments(StartSegment(), 1);
            track.segmentPoolStraight = Segments(StraightSegment(), 12);
            track.segmentPools = new[] { Segments(TurnSegment(1), 10), Segments(TurnSegment(-1), 10) };
            track.segmentPoolLoops = Segments(LoopSegment(), 3);
            track.segmentPoolFinish = Segments(FinishSegment(), 2);
        }

        private CarController BuildCar()
        {
            GameObject root = Root("Car");
            root.tag = Reg.TAG_CAR;
            root.transform.position = new Vector3(0, -TILE / 4, 0);
            Rigidbody2D body = root.AddComponent<Rigidbody2D>();
            body.drag = 1;
            root.AddComponent<DistanceJoint2D>();
            Box(root, 0.2f, 0.2f, true);
            CarController controller = root.AddComponent<CarController>();

            controller.carBody = Node("Body", root.transform);
            controller.spriteCar = Sprite(controller.carBody, "car");
            Box(Node("Front", controller.carBody.transform), 0.4f, 0.4f, false, Reg.TAG_CAR_BODY_FRONT).offset = new Vector2(0, 0.3f);
            Box(Node("Back", controller.carBody.transform), 1.4f, 0.6f, true, Reg.TAG_CAR_BODY_BACK).offset = new Vector2(0, -0.2f);
            controller.tires = new[] { Node("Tire L", controller.carBody.transform, -0.2f, -0.3f).transform, Node("Tire R", controller.carBody.transform, 0.2f, -0.3f).transform };
            controller.spriteShadow = Sprite(Node("Shadow", root.transform, 0.1f, -0.1f), "car");

            GameObject line = Node("Sling Line", root.transform);
            Sprite(line, "line");
            controller.slingLine = line.AddComponent<SlingLine>();
            controller.slingLine.parent = root.transform;

            controller.comboTrail = Node("Combo Trail", root.transform);
            controller.particlesFriction = Node("Friction", root.transform).AddComponent<ParticleSystem>();
            controller.particlesExplosion = Node("Explosion", root.transform);
            controller.particlesExplosion.SetActive(false);
            controller.particlesDriftSmoke = new[] { Node("Smoke L", root.transform).AddComponent<ParticleSystem>(), Node("Smoke R", root.transform).AddComponent<ParticleSystem>() };
            controller.particlesBoost = new[] { Node("Boost", root.transform).AddComponent<ParticleSystem>() };
            controller.particlesSpeed = Node("Speed", root.transform);

            GameObject trail = Engine.Prefab("Tire Trail");
            trail.AddComponent<TrailRenderer>();
            controller.tireTrailsPool = Pool(Root("Tire Trails"), trail, 10, 3f);

            controller.carSkins = new[]
            {
                new CarController.CarSkin { id = "red", sprite = new Sprite("car-red") },
                new CarController.CarSkin { id = "blue", sprite = new Sprite("car-blue") },
            };
            return controller;
        }

        /// <summary>
        /// A tile whose road comes in at Begin, at the bottom, with a trigger over it all.
        /// </summary>
        private static (GameObject, RoadSegment) Segment(string name, RoadSegment.Direction direction, float endX, float endY)
        {
            GameObject root = Engine.Prefab(name);
            RoadSegment segment = root.AddComponent<RoadSegment>();
            segment.direction = direction;
            Box(root, TILE, TILE, true);
            Sprite(Node("Road", root.transform), "road");
            Node("Begin", root.transform, 0, -TILE / 2);
            Node("End", root.transform, endX, endY);
            return (root, segment);
        }

        /// <summary>
        /// A solid wall, from (x0, y0) to (x1, y1).
        /// </summary>
        private static void Wall(GameObject segment, float x0, float y0, float x1, float y1)
        {
            GameObject wall = Node("Wall", segment.transform, (x0 + x1) / 2, (y0 + y1) / 2);
            Box(wall, Mathf.Abs(x1 - x0), Mathf.Abs(y1 - y0), false);
            Sprite(wall, "wall");
            wall.AddComponent<RoadCollider>();
        }

        private static void SideWalls(GameObject segment)
        {
            float h = ROAD / 2;
            Wall(segment, -h - WALL, -TILE / 2, -h, TILE / 2);
            Wall(segment, h, -TILE / 2, h + WALL, TILE / 2);
        }

        private static PivotPointController Pivot(GameObject segment, float x, float y)
        {
            GameObject go = Node("Pivot", segment.transform, x, y);
            go.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            Sprite(go, "pivot");
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            Node("Sparks", go.transform).AddComponent<ParticleSystem>();
            return go.AddComponent<PivotPointController>();
        }

        private static GameObject StartSegment()
        {
            (GameObject root, _) = Segment("Start", RoadSegment.Direction.Up, 0, TILE / 2);
            SideWalls(root);
            GameObject boost = Node("Boost", root.transform, 0, -TILE / 4);
            Box(boost, ROAD, 1, true);
            boost.AddComponent<RoadSpeedBoost>();
            GameObject arrows = Node("Arrows", boost.transform);
            arrows.AddComponent<BoostArrows>();
            for (int i = 0; i < 3; i++)
            {
                Sprite(Node("Arrow", arrows.transform, 0, i), "arrow");
            }
            GameObject boostEnd = Node("Boost End", root.transform, 0, TILE / 2 - 1);
            Box(boostEnd, ROAD, 0.5f, true);
            boostEnd.AddComponent<RoadSpeedBoost>().startBoost = false;
            return root;
        }

        private static GameObject StraightSegment()
        {
            (GameObject root, RoadSegment segment) = Segment("Straight", RoadSegment.Direction.Up, 0, TILE / 2);
            segment.coinsChance = 50;
            SideWalls(root);
            GameObject coins = Node("Coins", root.transform);
            coins.AddComponent<CoinSet>();
            for (int i = -1; i <= 1; i++)
            {
                GameObject coin = Node("Coin", coins.transform, 0, i * 3);
                Box(coin, 0.5f, 0.5f, true);
                Sprite(coin, "coin");
                coin.AddComponent<Coin>();
            }
            return root;
        }

        /// <summary>
        /// A quarter turn to the right (side 1) or to the left (side -1). The pivot stands at the
        /// inner corner, and the car swings round it from the middle of the road in to the
        /// middle of the road out; the combo checkpoint lies half way along that arc.
        /// </summary>
        private static GameObject TurnSegment(int side)
        {
            float h = ROAD / 2;
            float t = TILE / 2;
            (GameObject root, RoadSegment segment) = Segment(side > 0 ? "Right" : "Left", side > 0 ? RoadSegment.Direction.Right : RoadSegment.Direction.Left, side * t, 0);
            segment.isCheckpoint = true;
            Wall(root, -side * h, -t, -side * (h + WALL), h + WALL);
            Wall(root, -side * (h + WALL), h, side * t, h + WALL);
            Wall(root, side * h, -t, side * t, -h);
            Pivot(root, side * h, -h);
            float arc = h - h / Mathf.Sqrt(2);
            GameObject checkpoint = Node("Combo Checkpoint", root.transform, side * arc, -arc);
            Box(checkpoint, 0.4f, 0.4f, true);
            checkpoint.AddComponent<ComboCheckpoint>();
            return root;
        }

        /// <summary>
        /// A straight road with room on the right for a full circle round its pivot.
        /// </summary>
        private static GameObject LoopSegment()
        {
            float h = ROAD / 2;
            float t = TILE / 2;
            const float r = 2f;
            const float room = 3.8f;
            (GameObject root, _) = Segment("Loop", RoadSegment.Direction.Up, 0, t);
            Wall(root, -h - WALL, -t, -h, t);
            Wall(root, h, -t, h + WALL, -room);
            Wall(root, h, room, h + WALL, t);
            Wall(root, h, -room - WALL, t + WALL, -room);
            Wall(root, h, room, t + WALL, room + WALL);
            Wall(root, t, -room, t + WALL, room);
            Pivot(root, r, 0);
            return root;
        }

        private static GameObject FinishSegment()
        {
            (GameObject root, _) = Segment("Finish", RoadSegment.Direction.Up, 0, TILE / 2);
            SideWalls(root);
            GameObject line = Node("Finish Line", root.transform);
            Box(line, ROAD, 0.5f, true);
            line.AddComponent<RoadFinish>();
            return root;
        }
    }
}
