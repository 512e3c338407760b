/*
 * Builds in code the objects the game's scripts load and instantiate. Register first makes the
 * inactive, persistent root that Make parents objects to and sets two physics rules. It then
 * builds the effects, pickups, managers and level pieces, registering the named ones with Engine,
 * and registers the "Forest" and "titles" scenes. It ends with BuildLevel, which fills the static
 * templates that Forest copies. Room lays out 9 x 9 rooms on two tilemap layers, and Enemies
 * dresses each enemy type on the common body from Enemy<T>.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The game's assets as code: the prefabs, Resources and scene that Unity keeps as editor files.
/// Every prefab lives under one inactive root that survives scene loads; sounds are blank clips and
/// there is no art.
/// </summary>
public static class Prefabs {
    /// <summary>
    /// Parent of every object Make builds without a parent given; copies made from its children by
    /// Instantiate with no parent come out active.
    /// </summary>
    static Transform root;
    /// <summary>
    /// Layer indices are looked up once, when the class is first used; NameToLayer gives -1 for a
    /// layer the project does not define.
    /// </summary>
    static int characters = LayerMask.NameToLayer("Characters");
    static int ignoreRaycast = LayerMask.NameToLayer("Ignore Raycast");

    /// <summary>
    /// Parents to root when no parent is given; passing false to SetParent keeps the new object's
    /// local transform at its defaults.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, params System.Type[] types) {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent ?? root, false);
        return go;
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition) {
        var go = Make(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// A one-sample, one-channel, non-streamed clip at 44100 Hz.
    /// </summary>
    static AudioClip Clip(string name) {
        return AudioClip.Create(name, 1, 1, 44100, false);
    }

    /// <summary>
    /// With a single clip, SoundProvider's random pick of an index from 0 to Length - 1 always
    /// returns it.
    /// </summary>
    static SoundProvider Sounds(GameObject go, string name) {
        var provider = go.AddComponent<SoundProvider>();
        provider.clips = new[] { Clip(name) };
        return provider;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false) {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static T Child<T>(GameObject parent, string name) where T : Component {
        return Make(name, parent.transform).AddComponent<T>();
    }

    /// <summary>
    /// The names match those passed to Resources.Load elsewhere, such as "Coin", "Smash", "Sparks",
    /// and "CanPickupUI" through PrefabSingleton.
    /// </summary>
    static GameObject Asset(string name) {
        var go = Make(name);
        Engine.Register(name, go);
        return go;
    }

    /// <summary>
    /// Effects that remove themselves after a second.
    /// </summary>
    static GameObject Shlarm(string name) {
        // Each effect gets one child particle system as its only emitter.
        var go = Asset(name);
        go.AddComponent<LuckyShlarm>().emitters = new[] { Child<ParticleSystem>(go, "Particles") };
        return go;
    }

    /// <summary>
    /// Builds every asset, registers the Resources the scripts load, the "Forest" scene and the
    /// "titles" placeholder.
    /// </summary>
    public static void Register() {
        // The root must exist before the first Make call, or objects would land at the scene's top
        // level instead.
        root = new GameObject("Prefabs").transform;
        // Inactive, so nothing built under it runs Awake, Start or Update as a template.
        root.gameObject.SetActive(false);
        // Kept across scene loads, so templates built once survive every scene change.
        Object.DontDestroyOnLoad(root.gameObject);
        // The project's physics settings: queries miss triggers, lunging enemies pass through characters.
        Physics.queriesHitTriggers = false;
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("IgnoreCharacters"), characters);

        Shlarm("LuckyShlarms");
        Shlarm("Sparks");
        // Smash's Start hurts players within range as soon as a copy is made.
        Shlarm("Smash").AddComponent<Smash>();

        // The coin's trigger box is 1 unit a side, and Ignore Raycast keeps it off default
        // raycasts.
        var coin = Asset("Coin");
        coin.layer = ignoreRaycast;
        Box(coin, Vector3.zero, Vector3.one, true);
        coin.AddComponent<Coin>();
        coin.AddComponent<SpinSlowly>();

        var laserObject = Asset("Laser");
        var laser = laserObject.AddComponent<Laser>();
        laser.lineRenderer = laserObject.AddComponent<LineRenderer>();
        laser.audio = laserObject.AddComponent<AudioSource>();
        laser.system = Child<ParticleSystem>(laserObject, "Particles");
        laser.charge = Clip("Laser charge");
        laser.Fire = Clip("Laser fire");
        laser.loop = Clip("Laser loop");

        var fx = Asset("FreakFX").AddComponent<FreakFX>();
        fx.Rectangles = new[] { Child<Image>(fx.gameObject, "Top"), Child<Image>(fx.gameObject, "Bottom") };
        fx.text = Child<Text>(fx.gameObject, "Slogan");
        fx.source = fx.gameObject.AddComponent<AudioSource>();
        fx.clip = Clip("Freak");

        var widescreen = Asset("Widescreen").AddComponent<Widescreen>();
        widescreen.topBar = (RectTransform)Make("Top Bar", widescreen.transform, typeof(RectTransform)).transform;
        widescreen.bottomBar = (RectTransform)Make("Bottom Bar", widescreen.transform, typeof(RectTransform)).transform;

        // Named CanPickupUI so that PrefabSingleton, which loads by the type name, finds it.
        var canUI = Asset("CanPickupUI").AddComponent<CanPickupUI>();
        canUI.title = Child<Text>(canUI.gameObject, "Title");
        canUI.description = Child<Text>(canUI.gameObject, "Description");

        var transition = Asset("Transition Manager").AddComponent<TransitionManager>();
        transition.animator = transition.gameObject.AddComponent<Animator>();
        transition.text = Child<Hypnotext>(transition.gameObject, "Hypnotext");
        transition.text.source = transition.text.gameObject.AddComponent<AudioSource>();
        transition.text.text = transition.text.gameObject.AddComponent<Text>();
        transition.text.Hypnosound = Clip("Hypnosound");

        var soundtrack = Asset("Soundtrack Manager").AddComponent<SoundtrackManager>();
        soundtrack.soundtrackSource = soundtrack.gameObject.AddComponent<AudioSource>();
        soundtrack.soundeffectSource = soundtrack.gameObject.AddComponent<AudioSource>();
        soundtrack.soundtrackMixer = new AudioMixer { name = "Soundtrack" };
        soundtrack.normalState = new AudioMixerSnapshot { name = "Normal" };
        soundtrack.stopTrack = new AudioMixerSnapshot { name = "Stop Track" };

        Asset("EndGameManager").AddComponent<EndGameManager>();
        Asset("Input Manager").AddComponent<Rewired.InputManager>();

        // The club is built with Make, not Asset, so it is reachable only through WeaponProvider's
        // list; it has a thin solid box and a 2-unit trigger box.
        var club = Make("Club");
        club.layer = ignoreRaycast;
        var weapon = club.AddComponent<Weapon>();
        weapon.collisions = Box(club, Vector3.zero, new Vector3(0.2f, 1, 0.2f));
        weapon.rigidbody = club.AddComponent<Rigidbody>();
        Box(club, Vector3.zero, new Vector3(2, 2, 2), true);
        Asset("Weapon Provider").AddComponent<WeaponProvider>().weapons = new[] { weapon };

        // Likewise unregistered: the vending machine's cans list is its only reference.
        var can = Make("Blue Feeling Can");
        can.layer = ignoreRaycast;
        Box(can, Vector3.up, new Vector3(2, 2, 2), true);
        var blueFeeling = can.AddComponent<BlueFeelingCan>();
        blueFeeling.Title = "BLUE FEELING";
        blueFeeling.Description = "ONE MORE CAN TO FILL";
        blueFeeling.CanObject = Make("Can", can.transform, Vector3.up);
        blueFeeling.CanObject.AddComponent<Renderer>();
        blueFeeling.CanObject.AddComponent<Hover>().amount = 0.2f;

        // Registered as an asset and also placed by the 'O' tile in BuildLevel.
        var portal = Asset("Portal");
        portal.layer = ignoreRaycast;
        Box(portal, new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2), true);
        var portalScript = portal.AddComponent<Portal>();
        portalScript.portalMat = new Material { name = "Portal" };
        portalScript.portalMat.SetColor("_TintColor", new Color(1, 1, 1, 0.8f));
        portalScript.arm = Child<Animator>(portal, "Arm");
        var fixedZone = Make("Camera Zone", portal.transform);
        Box(fixedZone, Vector3.up, new Vector3(6, 3, 6), true);
        // The camera zone, 6 x 3 x 6, points at a spot 6 up and 6 back from the portal.
        fixedZone.AddComponent<FixedCameraPositionZone>().target = Make("Camera Spot", portal.transform, new Vector3(0, 6, -6)).transform;

        var machine = Make("Vending Machine");
        machine.layer = ignoreRaycast;
        // An outer 4 x 3 x 4 trigger around a solid 1.5 x 3 x 1.5 body on a child.
        Box(machine, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4), true);
        Box(Make("Body", machine.transform), new Vector3(0, 1.5f, 0), new Vector3(1.5f, 3, 1.5f));
        var vending = machine.AddComponent<VendingMachine>();
        vending.outOfOrderSign = Make("Out Of Order", machine.transform, new Vector3(0, 2.5f, 0));
        vending.outOfOrderSign.AddComponent<Renderer>();
        vending.canDispenseTarget = Make("Tray", machine.transform, new Vector3(0, 0, 1.5f)).transform;
        vending.cans = new Can[] { blueFeeling };
        var focusZone = Make("Focus Zone", machine.transform);
        focusZone.layer = ignoreRaycast;
        // The focus zone reaches 8 x 3 x 8, wider than the machine's own trigger.
        Box(focusZone, Vector3.up, new Vector3(8, 3, 8), true);
        focusZone.AddComponent<CameraFocusZone>().target = machine.transform;

        // Forest reads the static templates only when it is called, so they need only be set by
        // then; BuildLevel sets them at the end of this method.
        Engine.RegisterScene("Forest", Forest);
        // The title screen's scene and art are not part of the scripts: a blank placeholder.
        Engine.RegisterScene("titles", () => {
            // Only a camera tagged MainCamera, so lookups by that tag find one.
            var titleCamera = new GameObject("Main Camera", typeof(Camera));
            titleCamera.tag = "MainCamera";
        });
        BuildLevel(portal, machine);
    }

    /// <summary>
    /// Templates filled by BuildLevel and copied by Forest; they stay under the inactive root.
    /// </summary>
    static GameObject player, mainCamera, hud, dungeon;

    /// <summary>
    /// The level's scene: player, camera, pathfinding, HUD and the dungeon that generates itself.
    /// </summary>
    static void Forest() {
        // The camera copy is pointed at the player copy, not at the template.
        var camera = Object.Instantiate(mainCamera).GetComponent<ThirdPersonCamera>();
        camera.player = Object.Instantiate(player).transform;
        // The pathfinding object is built fresh on each call, not copied from a template.
        new GameObject("Pathfinding", typeof(AstarPath));
        Object.Instantiate(hud);
        Object.Instantiate(dungeon);
    }

    static void BuildLevel(GameObject portal, GameObject machine) {
        player = Make("Player");
        player.tag = "Player";
        player.layer = characters;
        // The controller's centre is raised 1 unit, and the body child sits at the same height.
        player.AddComponent<CharacterController>().center = Vector3.up;
        var controller = player.AddComponent<ThirdPersonController>();
        controller.jumpHeight = 5;
        controller.XZAcceleration = 100;
        controller.XZDrag = 0.3f;
        controller.XZMaxSpeed = 6;
        var body = Make("Body", player.transform, Vector3.up).AddComponent<Renderer>();
        var flicker = player.AddComponent<FlickerController>();
        // One material is shared by the body renderer and the flicker controller.
        flicker.mat = body.sharedMaterial = new Material { name = "Player" };
        var actions = player.AddComponent<CharacterActionController>();
        actions.hand = Make("Hand", player.transform, new Vector3(0.4f, 1, 0.4f)).transform;
        actions.flicker = flicker;
        var footsteps = player.AddComponent<FootstepSoundPlayer>();
        footsteps.source = player.AddComponent<AudioSource>();
        footsteps.provider = Sounds(player, "Footstep");

        // The MainCamera tag goes on the Lens child, which holds the Camera, not on the rig that
        // holds ThirdPersonCamera.
        mainCamera = Make("Camera Rig");
        var lens = Make("Lens", mainCamera.transform);
        lens.tag = "MainCamera";
        lens.AddComponent<Camera>();
        var follow = mainCamera.AddComponent<ThirdPersonCamera>();
        follow.viewingAngleDrag = new Vector2(0.1f, 0.1f);
        follow.viewingAngleAcceleration = new Vector2(2, 0.2f);
        follow.viewingHeightMinMax = new Vector2(2, 8);
        follow.FollowDistance = 8;
        mainCamera.AddComponent<FocusZoomExtension>();
        mainCamera.AddComponent<WidescreenCameraExtension>();

        var healthBar = (hud = Make("HUD")).AddComponent<HealthBar>();
        healthBar.layout = hud.AddComponent<GridLayoutGroup>();
        healthBar.cans = new GameObject[0];
        healthBar.fullCan = Make("Full Can", null, typeof(Image));
        healthBar.halfCan = Make("Half Can", null, typeof(Image));
        healthBar.emptyCan = Make("Empty Can", null, typeof(Image));

        var floor = Make("Floor");
        // The floor box spans y -1 to 0, so its top is at ground level; the wall box spans -1 to
        // 2.
        Box(floor, new Vector3(0, -0.5f, 0), new Vector3(2, 1, 2));
        var wall = Make("Wall");
        Box(wall, new Vector3(0, 0.5f, 0), new Vector3(2, 3, 2));
        var spawn = Make("Player Spawn");
        spawn.AddComponent<PlayerSpawn>();
        // Keys are the characters of Room's layout strings; '.' is a RandomizedTile with one floor
        // choice and quantized rotation.
        var tiles = new Dictionary<char, Tile> {
            ['#'] = new Tile { prefab = wall },
            ['.'] = new RandomizedTile { possibleGameObjects = new[] { floor }, QuantizeRotation = true },
            ['D'] = new DungeonDoorTile { prefab = floor },
            ['S'] = new DungeonSpawnTile { prefab = floor },
            ['P'] = new Tile { prefab = spawn },
            ['O'] = new Tile { prefab = portal },
            ['V'] = new Tile { prefab = machine },
        };

        dungeon = Make("Dungeon");
        var theme = dungeon.AddComponent<DungeonHallwayTheme>();
        // The hallway theme shares the room wall and floor tiles; Program.Map tells walls apart by
        // comparing with this WallTile.
        theme.WallTile = tiles['#'];
        theme.FloorTile = tiles['.'];
        var door = Make("Door");
        door.layer = ignoreRaycast;
        Box(door, new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2), true);
        var doorScript = door.AddComponent<Door>();
        // The door has a 2 x 3 x 2 trigger and a solid blocker of the same size on a child; the
        // blocker starts disabled, so doors start open.
        doorScript.blocker = Box(Make("Blocker", door.transform), new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2));
        doorScript.blocker.enabled = false;

        var level = dungeon.AddComponent<Dungeon>();
        level.numRoomsToSpawn = 6;
        level.hallwayTheme = theme;
        level.doorPrefab = doorScript;
        level.soundtrack = Clip("Forest");
        // The map list starts empty; Program.Map answers "no map" while it stays so.
        level.map = new List<Tilemap>();
        var enemy = Enemies();
        // Required rooms carry no enemies; their Push values are 8 units apart.
        level.requiredRooms = new[] {
            Room("Start Room", tiles, new Enemy[0], "...P...", new Vector2(0, 0)),
            Room("Exit Room", tiles, new Enemy[0], "...O...", new Vector2(8, 8)),
        };
        // An enemy array may repeat one template, as with three Bastards; 'S' marks the spawn
        // tiles in the middle row.
        level.optionalRooms = new[] {
            Room("Bastard Room", tiles, new[] { enemy["Bastard"], enemy["Bastard"], enemy["Bastard"] }, "..S.S..", new Vector2(8, 0)),
            Room("BigThumps Room", tiles, new[] { enemy["BigThumps"], enemy["BigThumps"] }, "..S.S..", new Vector2(0, 8)),
            Room("Bruser Room", tiles, new[] { enemy["Bruser"] }, "...S...", new Vector2(-8, 0)),
            Room("Shop", tiles, new Enemy[0], "...V...", new Vector2(0, -8)),
        };
    }

    /// <summary>
    /// A 9 x 9 room walled round with a door tile in the middle of each side; the middle row, between
    /// its doors, holds what makes the room: spawn tiles, or a tile on the second layer over floor.
    /// </summary>
    static DungeonRoom Room(string name, Dictionary<char, Tile> tiles, Enemy[] enemies, string middle, Vector2 push) {
        // Rows are written top to bottom; middle must be 7 characters so that the door row is 9
        // wide.
        var rows = new[] { "####D####", "#.......#", "#.......#", "#.......#", "D" + middle + "D", "#.......#", "#.......#", "#.......#", "####D####" };
        var room = Make(name).AddComponent<DungeonRoom>();
        room.enemies = enemies;
        room.Push = push;
        room.SizeX = 9;
        room.SizeY = 9;
        room.layers.Add(new Tilemap(9, 9, 0, 0));
        room.layers.Add(new Tilemap(9, 9, 0, 0));
        for (int y = 0; y < 9; y++) {
            for (int x = 0; x < 9; x++) {
                // rows[8 - y] flips the strings, so the first one is row y = 8 and the last is y =
                // 0.
                char c = rows[8 - y][x];
                // P, O and V go on layer 1 above a floor tile; in "...P..." the P lands at x = 4,
                // y = 4, the room's centre.
                bool onTop = "POV".IndexOf(c) >= 0;
                room.layers[0].PutTile(tiles[onTop ? '.' : c], x, y, false);
                if (onTop) room.layers[1].PutTile(tiles[c], x, y, false);
            }
        }
        return room;
    }

    /// <summary>
    /// Each enemy comes from Enemy&lt;T&gt; and then gets its own parts; Bastard and Bruser use the
    /// base DeathController, which removes them at once, while BigThumps has its own death
    /// controller.
    /// </summary>
    static Dictionary<string, Enemy> Enemies() {
        var bastard = Enemy<Bastard>("Bastard");
        var go = bastard.gameObject;
        go.AddComponent<DeathController>();
        bastard.idleloop = Clip("Bastard idle");
        bastard.hitSounds = Sounds(go, "Bastard hit");
        var bastardAnimation = go.AddComponent<BastardAnimationController>();
        // Reuses the CharacterController that Enemy<T> added.
        bastardAnimation.controller = go.GetComponent<CharacterController>();
        bastardAnimation.animator = go.AddComponent<Animator>();
        bastardAnimation.enemy = bastard;
        go.AddComponent<BastardActionController>().anim = bastardAnimation;
        go.AddComponent<BastardAI>();

        var thumps = Enemy<BigThumps>("BigThumps");
        go = thumps.gameObject;
        thumps.hand = Make("Hand", go.transform, new Vector3(0.3f, 1.2f, 0.3f)).transform;
        var thumpsAnimation = go.AddComponent<BigThumpsAnimationController>();
        thumpsAnimation.animator = go.AddComponent<Animator>();
        thumpsAnimation.enemy = thumps;
        var thumpsActions = thumps.actions = go.AddComponent<BigThumpsActionController>();
        thumpsActions.enemy = thumps;
        thumpsActions.animationController = thumpsAnimation;
        // The AudioSource added by Enemy<T> is shared by the action, AI and death controllers.
        thumpsActions.source = thumps.GetComponent<AudioSource>();
        thumpsActions.AttackSoundProvider = Sounds(go, "BigThumps attack");
        thumpsActions.ChargeSoundProvider = Sounds(go, "BigThumps charge");
        thumpsActions.HurtSoundProvider = Sounds(go, "BigThumps hurt");
        var thumpsAI = go.AddComponent<BigThumpsAIController>();
        thumpsAI.actionController = thumpsActions;
        thumpsAI.source = thumpsActions.source;
        thumpsAI.IdleSoundProvider = Sounds(go, "BigThumps idle");
        thumpsAI.AlertSoundProvider = Sounds(go, "BigThumps alert");
        var thumpsDeath = go.AddComponent<BigThumpsDeathController>();
        thumpsDeath.animationController = thumpsAnimation;
        thumpsDeath.source = thumpsActions.source;
        thumpsDeath.DeathSoundProvider = Sounds(go, "BigThumps dies");

        var bruser = Enemy<Bruser>("Bruser");
        go = bruser.gameObject;
        go.AddComponent<DeathController>();
        bruser.animator = go.AddComponent<Animator>();
        bruser.smashSound = Clip("Smash");
        bruser.laserSource = Make("Laser Source", go.transform, new Vector3(0, 1.5f, 0)).transform;
        bruser.health = 5;
        go.AddComponent<BruserAI>();

        return new Dictionary<string, Enemy> { ["Bastard"] = bastard, ["BigThumps"] = thumps, ["Bruser"] = bruser };
    }

    /// <summary>
    /// The body shared by all enemies: Characters layer, a CharacterController raised 1 unit,
    /// Seeker, Targetable, AudioSource and a body child; death and block sounds are named after the
    /// enemy.
    /// </summary>
    static T Enemy<T>(string name) where T : Enemy {
        var go = Make(name);
        go.layer = characters;
        go.AddComponent<CharacterController>().center = Vector3.up;
        go.AddComponent<Seeker>();
        // Without Targetable, the player's Attack skips the enemy.
        go.AddComponent<Targetable>();
        go.AddComponent<AudioSource>();
        Make("Body", go.transform, Vector3.up).AddComponent<Renderer>();
        var enemy = go.AddComponent<T>();
        enemy.MaxSpeed = 6;
        enemy.DeathsoundProvider = Sounds(go, name + " death");
        enemy.BlocksoundProvider = Sounds(go, name + " block");
        return enemy;
    }
}
