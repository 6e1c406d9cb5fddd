// The host's part of the Unity project: the Loading and GAME scenes and their prefabs, built in code with every
// field that the game's code reads set as the scene would set it. Art and sounds are blank named placeholders.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Indexed in step with the template slots built in BuildGame: slot 0 is the rainbow ball, and
    /// slot i (1 to 7) is TYPE_i, tinted with ballColors[i - 1].
    /// </summary>
    public static readonly BallType[] BallTypes = { BallType.RAINBOW, BallType.TYPE_1, BallType.TYPE_2, BallType.TYPE_3, BallType.TYPE_4, BallType.TYPE_5, BallType.TYPE_6, BallType.TYPE_7 };
    /// <summary>
    /// One value per level, copied into AllLevelStates[level].CurrentLevelSpawnTime: level 0 gets 5
    /// and level 5 gets 2.5. Its length of six matches the six level states.
    /// </summary>
    public static readonly float[] RowIntervals = { 5f, 4.5f, 4f, 3.5f, 3f, 2.5f };

    // Registers both scenes and loads Loading, whose own coroutine loads GAME.
    public static void Launch()
    {
        UnityHost.RegisterScene("Loading", () => new GameObject("LoadingSceneManager", typeof(LoadingSceneManager)));
        UnityHost.RegisterScene("GAME", BuildGame);
        UnityHost.LoadScene("Loading");
    }

    /// <summary>
    /// Creates a named object with the given components. With a null parent it stays at the root,
    /// as the managers, walls and templates do.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Adds RectTransform ahead of T, so every UI element gets a rect transform, and returns the T
    /// component.
    /// </summary>
    static T UI<T>(string name, Transform parent) where T : Component => Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
    static RectTransform Rect(string name, Transform parent) => (RectTransform)Make(name, parent, typeof(RectTransform)).transform;
    /// <summary>
    /// Sprites carry only a name. Program.Show prints an image's sprite by that name in brackets,
    /// so the name is what tells images apart.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };
    /// <summary>
    /// Clips carry only a name, and the sounds line of Program.Show lists that name.
    /// </summary>
    static AudioClip Sound(string name) => new AudioClip { name = name };

    static Text Label(string name, Transform parent, string text)
    {
        var label = UI<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, Sprite sprite)
    {
        var image = UI<Image>(name, parent);
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// Templates are left unparented and inactive. Program.Show lists only objects active in the
    /// hierarchy, so a template never shows up among the balls or effects.
    /// </summary>
    static Transform Prefab(string name, int layer, params Type[] types)
    {
        var go = Make(name, null, types);
        go.layer = layer;
        go.SetActive(false);
        return go.transform;
    }

    static Transform BallPrefab(BallType type, Sprite sprite, Color color, Gradient trail)
    {
        // The name is Ball_ plus the enum name, for example Ball_RAINBOW. Every ball template
        // starts on the attached-ball layer.
        var ball = Prefab("Ball_" + type, Enums.LAYER_ATTACHEDBALL, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(TrailRenderer), typeof(SetTrailRendererLayer), typeof(Ball));
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        ball.GetComponent<CircleCollider2D>().radius = 0.4f;
        // Item templates pass null here, so only the eight coloured kinds get a trail gradient.
        ball.GetComponent<TrailRenderer>().colorGradient = trail;
        ball.GetComponent<Ball>().myBallType = type;
        // The sprite and tint sit on a BallBody child, and the ball's root object has no renderer
        // of its own.
        var body = Make("BallBody", ball, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        body.sprite = sprite;
        body.color = color;
        return ball;
    }

    /// <summary>
    /// Side walls and the ceiling keep the defaults: layer 0 and a solid, non-trigger collider.
    /// </summary>
    static Transform Wall(string name, Vector2 position, Vector2 size, int layer = 0, bool trigger = false)
    {
        var wall = Make(name, null, typeof(BoxCollider2D));
        wall.layer = layer;
        wall.transform.position = position;
        wall.GetComponent<BoxCollider2D>().size = size;
        wall.GetComponent<BoxCollider2D>().isTrigger = trigger;
        return wall.transform;
    }

    public static void BuildGame()
    {
        // Balls on the dropping layer pass through flying balls, attached balls and one another.
        // Their collisions with other layers, such as the paddle's, are left on.
        Physics2D.IgnoreLayerCollision(Enums.LAYER_DROPINGBALL, Enums.LAYER_FLYINGBALL);
        Physics2D.IgnoreLayerCollision(Enums.LAYER_DROPINGBALL, Enums.LAYER_ATTACHEDBALL);
        Physics2D.IgnoreLayerCollision(Enums.LAYER_DROPINGBALL, Enums.LAYER_DROPINGBALL);

        // managers: DataManager and GameManager wake before ADManager reads their values
        Make("DataManager", null, typeof(DataManager));
        // Kept so that the canvas built below can be handed to GameManager.
        var game = Make("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
        var sound = Make("SoundManager", null, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
        // The ticking plays on its own child source, separate from SoundManager's AudioSource.
        // Program.Show reports ticking only while this source plays unmuted.
        sound.tictokSource = Make("TicTok", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sound.ShootPlayerMissileClip = Sound("shoot"); sound.DropClip = Sound("drop"); sound.HitDropItemClip = Sound("hit_item");
        sound.HitnonDropClip = Sound("hit"); sound.Skill_Grow = Sound("grow"); sound.Skill_Laser = Sound("laser");
        sound.UI_Button = Sound("button"); sound.UI_StartButton = Sound("start"); sound.PlayerDeadFirst = Sound("dead");
        sound.PlayerDeadSecond = Sound("dead2"); sound.OnPlayerLevelUpClip = Sound("levelup"); sound.EndRing = Sound("ring");

        // camera, paddle, walls, bottom trigger, sea, score
        var cameraObject = Make("Main Camera", null, typeof(Camera), typeof(MainCameraMovements));
        // At y 9.6 with an orthographic size of 11, the view spans y -1.4 to 20.6. That covers
        // everything from the DownWall at y 0 to 1 up to the ceiling's lower face at y 20.
        cameraObject.transform.position = new Vector3(0f, 9.6f, -10f);
        var camera = cameraObject.GetComponent<Camera>();
        // This is half the view height in world units, so the screen is 22 units tall.
        // Program.Drag turns units into pixels with Screen.height / 22, which gives about 87.3
        // pixels per unit on a screen 1920 pixels high.
        camera.orthographicSize = 11f;

        var player = Make("Player", null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerController));
        player.layer = Enums.LAYER_PLAYERPADDLE;
        player.transform.position = Enums.PlayerDefaultPosition;
        player.GetComponent<Rigidbody2D>().isKinematic = true;
        // A 2.4 by 0.4 box. Program.Show prints the paddle width as this size times the x scale,
        // which is 2.40 at scale 1.
        player.GetComponent<BoxCollider2D>().size = new Vector2(2.4f, 0.4f);
        var paddle = player.GetComponent<PlayerController>();
        paddle.mainCam = camera;
        paddle.PlayerHalo = Make("PlayerHalo", player.transform, typeof(SpriteRenderer)).transform;
        paddle.PlayerHalo.localScale = new Vector2(0.86f, 0f);
        paddle.BUFF_BARBIGGER = Make("BuffBigger", player.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        paddle.BUFF_SHOOTBALL = Make("BuffShoot", player.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();

        // The side walls' inner faces sit at x = ±6.1 and run from y -5 to 25. With the ball
        // radius of 0.4, a ball's centre stays within ±5.7.
        Wall("LeftWall", new Vector2(-6.6f, 10f), new Vector2(1f, 30f));
        Wall("RightWall", new Vector2(6.6f, 10f), new Vector2(1f, 30f));
        Wall("Ceiling", new Vector2(0f, 20.5f), new Vector2(16f, 1f));
        // A trigger 20 wide covering y 0 to 1 on its own layer, so whatever reaches the bottom
        // overlaps it instead of bouncing off.
        Wall("DownWall", new Vector2(0f, 0.5f), new Vector2(20f, 1f), Enums.LAYER_DOWNWALL, true);

        var sea = Make("Sea", null, typeof(SeaObjectManager)).GetComponent<SeaObjectManager>();
        sea.transformsFront = Make("SeaFront", sea.transform, typeof(SpriteRenderer), typeof(SeaObject)).GetComponent<SeaObject>();
        sea.transformsBack = Make("SeaBack", sea.transform, typeof(SpriteRenderer), typeof(SeaObject)).GetComponent<SeaObject>();
        sea.transformsFront.transform.position = new Vector2(0f, 1f);
        // The back layer starts half a unit right of and above the front one. Program.Show prints
        // both x positions.
        sea.transformsBack.transform.position = new Vector2(0.5f, 1.5f);

        var score = Make("ScoreText", null, typeof(MeshRenderer), typeof(TextMesh), typeof(TextMeshLayer));
        // The score is world-space TextMesh text at y 12, not a canvas element. It becomes
        // UIManager.ScoreText below.
        score.transform.position = new Vector2(0f, 12f);

        // canvas and panels: a panel is shown under its OnParent and hidden under the inactive OffParent
        var canvas = Rect("Canvas", null);
        canvas.sizeDelta = new Vector2(1080, 1920);
        game.canvas = canvas;
        var off = Rect("OffPanels", canvas);
        // Every panel is created under this inactive parent, so all three start hidden. ShowUI in
        // Program skips inactive children, so the panels print nothing until one is moved under
        // the canvas.
        off.gameObject.SetActive(false);
        var ui = Make("UIManager", null, typeof(UIManager)).GetComponent<UIManager>();
        ui.MainBackgroundImage = UI<Image>("Background", canvas);
        // The panel order fixed here (title 0, in-game 1, result 2) is what the Panels indices
        // below rely on.
        ui.Panels = new UIPanels[3];
        var names = new[] { "TitlePanel", "InGamePanel", "ResultPanel" };
        for (int i = 0; i < 3; i++)
        {
            ui.Panels[i] = Make(names[i], off, typeof(RectTransform), typeof(UIPanels)).GetComponent<UIPanels>();
            ui.Panels[i].OnParent = canvas;
            ui.Panels[i].OffParent = off;
        }

        var title = ui.Panels[0].transform;
        ui.MAIN_StartButton = (RectTransform)Make("StartButton", title, typeof(RectTransform), typeof(Button), typeof(Rigidbody2D)).transform;
        ui.MAIN_StartButtonRig = ui.MAIN_StartButton.GetComponent<Rigidbody2D>();
        ui.BEST_SCORE_TEXT = Label("BestScore", title, "0");
        ui.Main_Rotation_Images = new[] { Picture("TitleBall1", title, Art("title_ball")), Picture("TitleBall2", title, Art("title_ball")), Picture("TitleBall3", title, Art("title_ball")) };
        ui.NoADSButton = UI<Button>("NoAdsButton", title).transform;
        // Slot 0 is sound_on and slot 1 is sound_off, and the sound button starts on slot 0.
        ui.soundIcons = new[] { Art("sound_on"), Art("sound_off") };
        ui.SoundImage = Picture("SoundButton", title, ui.soundIcons[0]);
        // The first two entries are the start and no-ads buttons, which are also held in their own
        // fields. The other six exist only in this array.
        ui.mainButtons = new[] { ui.MAIN_StartButton.GetComponent<Button>(), ui.NoADSButton.GetComponent<Button>(), UI<Button>("LeaderboardButton", title),
            UI<Button>("CreditButton", title), UI<Button>("FacebookButton", title), UI<Button>("YoutubeButton", title), UI<Button>("MoreGamesButton", title), UI<Button>("RestoreButton", title) };

        var inGame = ui.Panels[1].transform;
        ui.Ingame_UI_Box = Rect("InGameBox", inGame);
        ui.LevelBallImages = new Image[7];
        for (int i = 0; i < 7; i++) ui.LevelBallImages[i] = Picture("LevelBall" + (i + 1), ui.Ingame_UI_Box, Art("ball" + (i + 1)));
        ui.WatchObject = Rect("Watch", ui.Ingame_UI_Box);
        ui.WatchProgress = Picture("WatchProgress", ui.WatchObject, Art("watch"));
        ui.COUNT_TIME_TEXT = Label("Clock", ui.WatchObject, "60");
        ui.INGAME_BUFF_GROW = Rect("BuffGrow", inGame);
        ui.INGAME_BUFF_GROW_PROGRESS = Picture("BuffGrowProgress", ui.INGAME_BUFF_GROW, Art("buff_grow"));
        ui.INGAME_BUFF_GROW_PROGRESS_TEXT = Label("BuffGrowTime", ui.INGAME_BUFF_GROW, "0.0");
        ui.INGAME_BUFF_SHOOT = Rect("BuffShoot", inGame);
        ui.INGAME_BUFF_SHOOT_PROGRESS = Picture("BuffShootProgress", ui.INGAME_BUFF_SHOOT, Art("buff_shoot"));
        ui.INGAME_BUFF_SHOOT_PROGRESS_TEXT = Label("BuffShootTime", ui.INGAME_BUFF_SHOOT, "0.0");
        ui.TutorialImage = (RectTransform)Picture("Tutorial", inGame, Art("tutorial_hand")).transform;
        // The tutorial hand starts hidden, so Program.Show does not list it until something
        // activates it.
        ui.TutorialImage.gameObject.SetActive(false);
        ui.ScoreText = score.GetComponent<TextMesh>();

        var result = ui.Panels[2].transform;
        ui.RESULT_BOX = Rect("ResultBox", result);
        ui.RESULT_SCORE_TEXT = Label("Score", ui.RESULT_BOX, "0");
        ui.RESULT_BESTSCORE = Label("BestScore", ui.RESULT_BOX, "0");
        // The result panel has its own LeaderboardButton, so two objects share that name.
        // Program.Show tells them apart only by indentation.
        ui.resultButtons = new[] { UI<Button>("BackToTitleButton", ui.RESULT_BOX), UI<Button>("LeaderboardButton", ui.RESULT_BOX) };

        ui.QuitPanel = Rect("QuitPanel", canvas);
        // The quit button is kept in no field, and the panel holding it starts hidden.
        UI<Button>("QuitButton", ui.QuitPanel);
        ui.QuitPanel.gameObject.SetActive(false);
        ui.CreditPanel = Rect("CreditPanel", canvas);
        ui.CreditPanelBox = (RectTransform)Picture("CreditBox", ui.CreditPanel, Art("credits")).transform;
        ui.CreditPanel.gameObject.SetActive(false);

        var ads = Make("ADManager", null, typeof(ADManager)).GetComponent<ADManager>();
        ads.LoadingPanel = Picture("PurchaseLoading", canvas, Art("loading")).transform;
        ads.LoadingPanelBall = Picture("PurchaseLoadingBall", canvas, Art("loading_ball")).transform;
        ads.LoadingPanel.gameObject.SetActive(false);
        ads.LoadingPanelBall.gameObject.SetActive(false);
        Make("PlayGameServiceManager", null, typeof(PlayGameServiceManager));

        // prefabs, sprites, colours, trails and level states
        var stage = Make("StageManager", null, typeof(StageManager)).GetComponent<StageManager>();
        stage.playerController = paddle;
        stage.mainCam = cameraObject.GetComponent<MainCameraMovements>();
        stage.BallSprite = Art("ball");
        stage.RainbowSprite = Art("rainbow_ball");
        // Seven tints for TYPE_1 to TYPE_7. The rainbow ball is not tinted and uses white.
        stage.ballColors = new[] { new Color(1, 0.2f, 0.2f), new Color(1, 0.6f, 0), new Color(1, 0.9f, 0), new Color(0.2f, 0.8f, 0.2f), new Color(0.2f, 0.5f, 1), new Color(0.5f, 0.2f, 0.9f), new Color(1, 0.4f, 0.8f) };
        stage.BallTrailRendererColors = new Gradient[8];
        var balls = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            stage.BallTrailRendererColors[i] = new Gradient();
            // Slot 0 is the rainbow ball with its own sprite. Slot i takes BallTypes[i], the
            // shared ball sprite and ballColors[i - 1], so slot 3 is TYPE_3 tinted (1, 0.9, 0).
            balls[i] = i == 0 ? BallPrefab(BallType.RAINBOW, stage.RainbowSprite, Color.white, stage.BallTrailRendererColors[0])
                : BallPrefab(BallTypes[i], stage.BallSprite, stage.ballColors[i - 1], stage.BallTrailRendererColors[i]);
        }
        // The three item templates are white, have no trail gradient and are kept apart from the
        // level lists built below.
        stage.itemBallObjects = new[] { BallPrefab(BallType.ITEM_BAR_GROW, Art("item_grow"), Color.white, null), BallPrefab(BallType.ITEM_CUTTER, Art("item_cutter"), Color.white, null),
            BallPrefab(BallType.ITEM_RANDOMSHOOT, Art("item_shoot"), Color.white, null) };
        stage.AllLevelStates = new LevelState[6];
        for (int level = 0; level < 6; level++)
            stage.AllLevelStates[level] = new LevelState { currentLevelBalls = balls[..(level + 3)], CurrentLevelSpawnTime = RowIntervals[level] };
        // The starting set is level 0's own array object, not a copy.
        stage.ballObjects = stage.AllLevelStates[0].currentLevelBalls;

        var missile = Prefab("PlayerMissile", Enums.LAYER_PLAYERMISSILE, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerMissile));
        missile.GetComponent<Rigidbody2D>().isKinematic = true;
        missile.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.6f);
        // A kinematic trigger, so the missile reports overlaps rather than being pushed by what it
        // hits.
        missile.GetComponent<BoxCollider2D>().isTrigger = true;
        stage.playerMissileObject = missile.GetComponent<PlayerMissile>();
        // The template names PlayerMissile, HitParticle and CutLine are the ones Program.Show maps
        // to missile, hit and beam. Each effect template here carries an AutoDespawn of 0.5.
        stage.PlayerLaserHitParticle = Prefab("HitParticle", 0, typeof(SpriteRenderer), typeof(AutoDespawn));
        stage.PlayerLaserHitParticle.GetComponent<AutoDespawn>().DespawnTime = 0.5f;
        stage.CutLineObject = Prefab("CutLine", 0, typeof(SpriteRenderer), typeof(AutoDespawn));
        stage.CutLineObject.GetComponent<AutoDespawn>().DespawnTime = 0.5f;
    }
}
