/*
 * Registers one builder per scene name. The gameplay builder makes a camera and the shared
 * managers, then the maze or the circle level according to maze, which is read when the builder
 * runs, not when it is registered. Small helpers create objects at their parent's origin, UI
 * objects that carry a RectTransform, hidden popups placed by anchored position, and numbered
 * sprite sets. The level builders then fill the components' public fields directly, wiring each
 * script to the objects, prefabs and values it reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes as a Unity scene file would hold them: objects, components, the inspector
/// values the scripts read and the prefabs. Blank placeholders stand for sprites and clips.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Which of the two level scenes "MainLevel" is: set by the play command.
    /// </summary>
    public static bool maze = true;

    /// <summary>
    /// Both scene bodies are lambdas, so each load of that name runs them again and builds fresh
    /// objects.
    /// </summary>
    public static void Register()
    {
        // The home scene holds only a camera.
        Engine.RegisterScene(GameManager.SCENE_HOME, () => Obj("Main Camera", null, typeof(Camera)));
        Engine.RegisterScene(GameManager.SCENE_GAMEPLAY, () =>
        {
            // At z = -10 the camera sits in front of the level objects, which stay at z 0, and
            // looks toward them.
            Obj("Main Camera", null, typeof(Camera)).transform.position = new Vector3(0, 0, -10);
            Managers();
            if (maze)
                Maze();
            else
                Circle();
        });
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        // Every object starts at its parent's origin. With a null parent it becomes a root object
        // at the world origin.
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active, params Type[] types)
    {
        // Adding RectTransform gives the object a RectTransform in place of a plain Transform. The
        // (RectTransform) casts in Popup and Maze rely on this.
        List<Type> all = new List<Type>(types) { typeof(RectTransform) };
        GameObject go = Obj(name, parent, all.ToArray());
        // Inactive UI stays hidden until game code activates it.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, bool active = true) => Ui(name, parent, active, typeof(Text)).GetComponent<Text>();

    static RectTransform Popup(string name, Transform parent, float y)
    {
        // Popups always start inactive, carry an Image, and sit at (0, y) from their anchor. The
        // maze passes 1920 and the circle passes 1280.
        RectTransform rt = (RectTransform)Ui(name, parent, false, typeof(Image)).transform;
        rt.anchoredPosition = new Vector2(0, y);
        return rt;
    }

    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite { name = name + i };
        return sprites;
    }

    static GameObject Effect(string name, Transform parent = null)
    {
        // Without a parent, the effect is registered through Engine.Prefab. With a parent, it is a
        // scene instance that starts hidden, as the pooled copies below need.
        GameObject go = parent == null ? Engine.Prefab(name, typeof(SpriteRenderer)) : Obj(name, parent, typeof(SpriteRenderer));
        if (parent != null)
            go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The singletons each level scene holds; the first of each is kept across loads.
    /// </summary>
    static void Managers()
    {
        GameObject sound = Obj("SoundController", null, typeof(AudioSource), typeof(SoundController));
        SoundController soundController = sound.GetComponent<SoundController>();
        // _audio is the object's own AudioSource, and _audioTime is a second source on a child.
        // SoundController therefore holds two independent sources.
        soundController._audio = sound.GetComponent<AudioSource>();
        soundController._audioTime = Obj("AudioTime", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();

        GameObject music = Obj("MusicController", null, typeof(AudioSource), typeof(MusicController));
        music.GetComponent<MusicController>()._audio = music.GetComponent<AudioSource>();

        GameObject loading = Obj("LoadingHandle", null, typeof(LoadingHandle));
        loading.GetComponent<LoadingHandle>().objLoading = Ui("Loading", loading.transform, true, typeof(Image));

        GameObject pooling = Obj("PoolingManager", null, typeof(PoolingManager));
        PoolingManager poolingManager = pooling.GetComponent<PoolingManager>();
        // The pool gets the prefab plus five hidden instances under the pool object.
        poolingManager.prefabFireWorld = Effect("FireWorld");
        for (int i = 0; i < 5; i++)
            poolingManager.listEffectFireWorld.Add(Effect("FireWorld", pooling.transform));
        // Bullets share the Enemies tag with the enemy prefabs below and have a collider of radius
        // 0.15.
        GameObject bullet = Engine.Prefab("BulletTrap", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Bullet));
        bullet.tag = "Enemies";
        bullet.GetComponent<CircleCollider2D>().radius = 0.15f;
        poolingManager.prefabBulletTrap = bullet;
        poolingManager.prefabEffectBullet = Effect("EffectBullet");

        GameObject armor = Obj("PoolArmorCircle", null, typeof(PoolArmorCircle));
        PoolArmorCircle poolArmorCircle = armor.GetComponent<PoolArmorCircle>();
        poolArmorCircle.objBGGamePlay = Obj("BGGamePlay", armor.transform, typeof(SpriteRenderer));
        poolArmorCircle.prefabEffectBall = Effect("EffectBall");
        // Four hidden middle effects under the pool. GetEffectMiddel indexes into this array, so
        // its index must stay below 4.
        poolArmorCircle.objEffectMiddel = new GameObject[4];
        for (int i = 0; i < 4; i++)
            poolArmorCircle.objEffectMiddel[i] = Effect("EffectMiddle" + i, armor.transform);
    }

    static void Maze()
    {
        // The ball, with its direction arrows in DirectionGrid order, its line, collider and body.
        GameObject ballObj = Obj("Ball", null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(Player));
        // The ball collider has radius 0.3, the same as the enemies'.
        ballObj.GetComponent<CircleCollider2D>().radius = 0.3f;
        Player player = ballObj.GetComponent<Player>();
        player.render = ballObj.GetComponent<SpriteRenderer>();
        player.playerSprite = Sprites("Player", 2);
        // The arrows are created hidden in the order Left, Top, Right, Bottom. The same renderers
        // are then assigned to the named fields, so listDir[i] and dirLeft, dirTop and so on refer
        // to the same objects.
        player.listDir = new GameObject[4];
        SpriteRenderer[] arrows = new SpriteRenderer[4];
        string[] dirNames = { "Left", "Top", "Right", "Bottom" };
        for (int i = 0; i < 4; i++)
        {
            player.listDir[i] = Obj("Dir" + dirNames[i], ballObj.transform, typeof(SpriteRenderer));
            player.listDir[i].SetActive(false);
            arrows[i] = player.listDir[i].GetComponent<SpriteRenderer>();
        }
        player.dirLeft = arrows[0];
        player.dirTop = arrows[1];
        player.dirRight = arrows[2];
        player.dirBottom = arrows[3];
        player.lineRender = Obj("Line", ballObj.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();

        // The board: the map root, its container, the level reader and the hint line.
        GameObject mapObj = Obj("MapHandle", null, typeof(ReadMap), typeof(MapHandle));
        MapHandle map = mapObj.GetComponent<MapHandle>();
        // The level reader sits on the same object as MapHandle.
        map.readMap = mapObj.GetComponent<ReadMap>();
        map.tfContainer = Obj("Container", mapObj.transform).transform;
        GameObject help = Obj("LineHelp", mapObj.transform, typeof(LineRenderer), typeof(LineRenderHelp));
        map.lineHelp = help.GetComponent<LineRenderHelp>();
        map.lineHelp.lineRender = help.GetComponent<LineRenderer>();
        // The hint line starts hidden. Host.ShowMaze reads its points only while it is active.
        help.SetActive(false);

        GameObject grid = Engine.Prefab("Grid", typeof(SpriteRenderer), typeof(Grid));
        // The grid prefab carries a four-entry list of nulls from the start, one entry per
        // direction.
        grid.GetComponent<Grid>().bource = new List<Grid> { null, null, null, null };
        map.gridPrefab = grid;
        map.wallPrefab = Engine.Prefab("Wall", typeof(SpriteRenderer));
        // The start prefab is the ball object built above, not a separate prefab.
        map.startPrefab = ballObj;
        map.finishPrefab = Engine.Prefab("Finish", typeof(SpriteRenderer));
        map.icePrefab = Engine.Prefab("Ice", typeof(SpriteRenderer));
        // Five enemy prefabs. Each is tagged Enemies, has a collider of radius 0.3, two animation
        // sprites and a timeAnime of 0.25.
        map.enemiesPrefab = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject enemy = Engine.Prefab("Enemy" + i, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Enemies));
            enemy.tag = "Enemies";
            enemy.GetComponent<CircleCollider2D>().radius = 0.3f;
            Enemies enemies = enemy.GetComponent<Enemies>();
            enemies.render = enemy.GetComponent<SpriteRenderer>();
            enemies.sAnim = Sprites("Enemy" + i + "_", 2);
            enemies.timeAnime = 0.25f;
            map.enemiesPrefab[i] = enemy;
        }
        map.trapPrefab = Engine.Prefab("Trap", typeof(SpriteRenderer), typeof(TrapData));

        // The swipe area under the board, on InputHandle's layer.
        GameObject controller = Obj("GamePlayController", null, typeof(BoxCollider2D), typeof(InputHandle), typeof(GamePlayController));
        // Layer 8 and the mask 1 << 8 (256) must agree so that InputHandle's mask selects this
        // object. The 6.5 by 8 box sets the touch area.
        controller.layer = 8;
        controller.GetComponent<BoxCollider2D>().size = new Vector2(6.5f, 8);
        controller.GetComponent<InputHandle>().touchInputMask = 1 << 8;
        GamePlayController gamePlay = controller.GetComponent<GamePlayController>();
        gamePlay.ball = player;
        gamePlay.mapHandle = map;
        // The player effect is registered as a prefab because no parent is given.
        gamePlay.effectPlayer = Effect("EffectPlayer");

        // The top bar and its popups.
        GameObject canvas = Ui("Canvas", null, true, typeof(HandleTop));
        // All top-bar fields point to children of this canvas. Time, the popup panel and the hint
        // contents start inactive.
        HandleTop top = canvas.GetComponent<HandleTop>();
        Transform tf = canvas.transform;
        top.txtLevel = Label("TxtLevel", tf);
        top.objTime = Ui("Time", tf, false);
        top.txtTime = Label("TxtTime", top.objTime.transform);
        top.txtTimeEffect = Label("TxtTimeEffect", top.objTime.transform, false);
        // This cast holds because Label built the object through Ui, which added a RectTransform.
        top.rtTimeEffect = (RectTransform)top.txtTimeEffect.transform;
        top.objEffectTimeHint = Effect("EffectTimeHint");
        top.objEffectEnemies = Effect("EffectEnemies");
        top.objHint = Ui("ButtonHint", tf, true, typeof(Image));
        top.imgSound = Ui("ButtonSound", tf, true, typeof(Image)).GetComponent<Image>();
        top.sSound = Sprites("Sound", 2);
        top.panelPopup = Ui("PanelPopup", tf, false, typeof(Image));
        Transform panel = top.panelPopup.transform;
        // Pause, retry, win and lose popups start hidden at y 1920 under the popup panel, which is
        // itself inactive.
        top.rtPause = Popup("PopupPause", panel, 1920);
        top.rtReplay = Popup("PopupRetry", panel, 1920);
        top.rtWin = Popup("PopupWin", panel, 1920);
        // The Next button is a child of the win popup, so it is hidden while that popup is.
        top.rtNext = (RectTransform)Ui("ButtonNext", top.rtWin, true, typeof(Image)).transform;
        top.rtLose = Popup("PopupLose", panel, 1920);
        // The hint popup is built without Popup: it has no offset, and its scale starts at zero.
        // Host reports its text only while it is active in the hierarchy.
        top.rtHint = Ui("PopupHint", panel, false, typeof(Image));
        top.rtHint.transform.localScale = Vector3.zero;
        top.txtDescriptionHint = Label("TxtDescription", top.rtHint.transform);
        top.txtCoin = Label("TxtCoin", top.rtHint.transform);
        top.objNoVideo = Ui("NoVideo", top.rtHint.transform, false);
        top.objVideo = Ui("Video", top.rtHint.transform, false);
        // notEnoughtCoin is a Text object that starts hidden, and Host checks it by activeSelf.
        top.notEnoughtCoin = Ui("NotEnoughCoin", top.rtHint.transform, false, typeof(Text));
    }

    static void Circle()
    {
        GameObject root = Obj("LineCreator", null, typeof(LineCreator));
        LineCreator lc = root.GetComponent<LineCreator>();
        // Loads a MapData asset named MapData from Resources.
        lc.mapData = Resources.Load<MapData>("MapData");

        // Segment prefabs: open, armour, then one coloured per mode, as DrawCircle picks them.
        string[] lineNames = { "LineOpen", "LineArmor", "LineClassic", "LineTermination", "LineExpansion", "LineGoRound" };
        // Six prefabs in the order of lineNames. Each Line gets its renderer, its edge collider
        // and a material named LineChange.
        lc.linePrefab = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject line = Engine.Prefab(lineNames[i], typeof(LineRenderer), typeof(EdgeCollider2D), typeof(Line));
            Line l = line.GetComponent<Line>();
            l.lineRenderer = line.GetComponent<LineRenderer>();
            l.edgeCol = line.GetComponent<EdgeCollider2D>();
            l.materialChange = new Material { name = "LineChange" };
            lc.linePrefab[i] = line;
        }
        // The ball has radius 0.15 and mass 0.05, and PlayerCircle.rigid points to this body,
        // which its AddForce pushes.
        GameObject ball = Engine.Prefab("Ball", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(PlayerCircle));
        ball.GetComponent<CircleCollider2D>().radius = 0.15f;
        ball.GetComponent<Rigidbody2D>().mass = 0.05f;
        ball.GetComponent<PlayerCircle>().rigid = ball.GetComponent<Rigidbody2D>();
        lc.playerPrefab = ball;
        lc.shellPrefab = Engine.Prefab("Shell", typeof(ShellObject));
        lc.objEffectLine = new GameObject[4];
        for (int i = 0; i < 4; i++)
            lc.objEffectLine[i] = Effect("EffectLine" + i);

        lc.tfContainer = Obj("Container", root.transform).transform;
        lc.posStartPlayer = Obj("PosStartPlayer", root.transform).transform;
        // The ball starts at (0, -4), straight below the shells' centre at the world origin. This
        // is why ShowCircle reports the segment at 270 degrees.
        lc.posStartPlayer.position = new Vector3(0, -4, 0);
        lc.objBallRotate = Obj("BallRotate", root.transform);
        lc.objBg = Obj("BG", root.transform, typeof(SpriteRenderer));
        // The background is drawn at half scale.
        lc.objBg.transform.localScale = Vector3.one * 0.5f;
        lc.objRotate = Obj("Rotate", root.transform, typeof(SpriteRenderer));
        lc.objRotate.SetActive(false);
        lc.txtExpansion = Obj("TxtExpansion", root.transform, typeof(TextMesh)).GetComponent<TextMesh>();
        lc.txtExpansion.gameObject.SetActive(false);
        GameObject middle = Obj("Middle", root.transform, typeof(SpriteRenderer), typeof(CircleCollider2D));
        // PlayerCircle detects a hit on the middle by comparing the collided object with
        // renderCircleMidle's object, so the middle renderer and this collider must share one
        // object.
        middle.GetComponent<CircleCollider2D>().radius = 0.5f;
        lc.renderCircleMidle = middle.GetComponent<SpriteRenderer>();
        lc.objButtonPlay = Obj("ButtonPlay", root.transform, typeof(SpriteRenderer));
        lc.objButtonPlay.SetActive(false);
        lc.objNext = Obj("Next", root.transform, typeof(BoxCollider2D), typeof(ButtonNext));
        // Next is a hidden 1.5 by 1.5 clickable area with a ButtonNext component.
        lc.objNext.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        lc.objNext.SetActive(false);

        // The canvas: level text, help, pause bar, game-over and rate popups.
        Transform tf = Ui("Canvas", null, true).transform;
        // The level text, help rows and pause bar all sit on this canvas.
        lc.txtLevel = Label("TxtLevel", tf);
        lc.objHelp = Ui("Help", tf, false);
        lc.txtRow_2 = Label("TxtRow2", lc.objHelp.transform);
        lc.txtRow_3 = Label("TxtRow3", lc.objHelp.transform);
        lc.panel = Ui("Panel", tf, false, typeof(Image)).GetComponent<Image>();
        lc.imgtop = Ui("ImgTop", tf, false, typeof(Image)).GetComponent<Image>();
        lc.imgPlay = Ui("ImgPlay", lc.imgtop.transform, true, typeof(Image)).GetComponent<Image>();
        lc.btnHome = Ui("ButtonHome", lc.imgtop.transform, true, typeof(Image)).GetComponent<Image>();
        lc.btnReplay = Ui("ButtonReplay", lc.imgtop.transform, true, typeof(Image)).GetComponent<Image>();
        lc.btnSound = Ui("ButtonSound", lc.imgtop.transform, true, typeof(Image)).GetComponent<Image>();
        // imgSound and btnSound are the same Image, so ShowCircle's sound check reads the button's
        // own sprite.
        lc.imgSound = lc.btnSound;
        lc.sSound = Sprites("Sound", 2);
        // The game-over backdrop sits at y 0. The game-over and rate popups start at y 1280, and
        // all three are hidden.
        lc.rtPanelGameOver = Popup("PanelGameOver", tf, 0);
        lc.rtGameOver = Popup("PopupGameOver", tf, 1280);
        lc.objVideo = Ui("Video", lc.rtGameOver, false);
        lc.objNoVideo = Ui("NoVideo", lc.rtGameOver, false);
        lc.rtRate = Popup("PopupRate", tf, 1280);
    }
}
