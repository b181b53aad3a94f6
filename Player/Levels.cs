// The levels, built in code as Unity would load them from scenes: only the objects, names, tags and
// inspector values that their scripts look up, with blank placeholder art (empty renderers, silent clips).
// Order: the menus up to Game.offsetLevelNum, then the play levels in Game.levelNames order.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A static holder. Register maps level names to builder methods, and each builder fills the
/// current scene with objects and inspector values, using the shared helpers below.
/// </summary>
public static class Levels
{
    /// <summary>
    /// These are the names the scripts load by: Splash in GameManager.LeaveRoom, Garage as
    /// CareerManager.garageLevel, and BioDome as the TEST gate's loadLevelName.
    /// </summary>
    public static void Register()
    {
        Host.RegisterLevel("Splash", Splash);
        Host.RegisterLevel("Garage", Garage);
        Host.RegisterLevel("BioDome", BioDome);
        Host.RegisterLevel("Outpost", Outpost);
        Host.RegisterLevel("Underground", Underground);
        Host.RegisterLevel("TEST", Test);
    }

    // ---- building helpers ----
    static GameObject Obj(string name, Transform parent, Vector3 localPos, params Type[] components)
    {
        // With a null parent, the object stays at the scene root.
        var go = new GameObject(name);
        // The parent is set before localPosition, so the position given is relative to the parent.
        // Setting it the other way round would leave the value as a world position, since Unity
        // keeps the world position when the parent changes.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = localPos;
        // Components go on in the order given, so one that another needs can be listed before it.
        foreach (var t in components) go.AddComponent(t);
        return go;
    }
    /// <summary>
    /// A MeshRenderer with no mesh: an object that scripts can find by name and show or hide.
    /// </summary>
    static GameObject Visual(string name, Transform parent, Vector3 localPos) { return Obj(name, parent, localPos, typeof(MeshRenderer)); }
    static TextMesh Label(string name, Transform parent, Vector3 localPos)
    {
        // The TextMesh draws through the MeshRenderer added with it.
        return Obj(name, parent, localPos, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
    }
    static GameObject Box(string name, Transform parent, Vector3 localPos, Vector3 size, bool trigger)
    {
        // Solid for ground, roads and bodies; a trigger for zones such as the finish line, the
        // flags and the bases.
        var go = Obj(name, parent, localPos, typeof(MeshRenderer), typeof(BoxCollider));
        var box = go.GetComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    // ---- uGUI helpers: every UI object has a RectTransform (800 x 600 unless given) ----
    static GameObject UI(string name, Transform parent, params Type[] components)
    {
        // Built through Obj with a RectTransform as its one component, so the transform is a
        // RectTransform, the cast below holds, and uGUI components added afterwards find their
        // rect.
        var go = Obj(name, parent, Vector3.zero, typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(800, 600);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }
    static Text TextUI(string name, Transform parent, string text)
    {
        var t = UI(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }
    static Button ButtonUI(string name, Transform parent, string label)
    {
        // The Image is the button's graphic; its label is a child Text named Text.
        var b = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        TextUI("Text", b.transform, label);
        return b;
    }
    static Button SlotUI(string name, Transform parent)
    {
        // A slot is a button with an empty label and two more empty Text children, raceField and
        // dateField.
        var b = ButtonUI(name, parent, "");
        TextUI("raceField", b.transform, "");
        TextUI("dateField", b.transform, "");
        return b;
    }
    /// <summary>
    /// Returns the component T of a fresh UI object, so a panel script and its rect come in one
    /// call.
    /// </summary>
    static T Panel<T>(string name, Transform parent) where T : Component { return UI(name, parent, typeof(T)).GetComponent<T>(); }
    static Slider SliderUI(string name, Transform parent, float max)
    {
        var slider = UI(name, parent, typeof(Slider)).GetComponent<Slider>();
        // The minimum stays at the Slider's default of 0, so these run from 0 to max: 100 for the
        // HUD bars, 1 for the volumes.
        slider.maxValue = max;
        return slider;
    }

    /// <summary>The object that keeps the career across levels: one in each level, the first one stays.</summary>
    static void Career()
    {
        // CareerManager.Awake keeps only the first career, so in a later level this object
        // destroys itself and the values below go unused.
        var career = Obj("Career", null, Vector3.zero, typeof(CareerManager)).GetComponent<CareerManager>();
        // Three cars, so car selection wraps over three. The third costs 1500 here, against 1000
        // in the class default.
        career.carPrices = new[] { 0, 500, 1500 };
        career.startMoney = 1000;
    }

    /// <summary>The in-race panel: position, speed, health and ammo, with the pause, save and message box panels.</summary>
    static void InGameUI()
    {
        // The in-race canvas is a root object. The message box sits on the canvas beside the
        // InGame panel, not inside it.
        var canvas = UI("InGameCanvas", null).transform;
        var panel = Panel<InGamePanel>("InGame", canvas);
        var hud = Panel<MenuPanelBase>("HUD", panel.transform);
        // The HUD is the panel's main view; the pause and save panels are its other children.
        panel.mainPanel = hud;
        panel.placeText = TextUI("Place", hud.transform, "");
        panel.speedText = TextUI("Speed", hud.transform, "");
        panel.speedometerNeedle = UI("Needle", hud.transform, typeof(Image)).GetComponent<Image>();
        panel.nosSlider = SliderUI("Nos", hud.transform, 100);
        panel.ammoSlider = SliderUI("Ammo", hud.transform, 100);
        panel.healthSlider = SliderUI("Health", hud.transform, 100);
        panel.pauseButton = ButtonUI("Pause", hud.transform, "Pauza");
        var pause = Panel<PausePanel>("PausePanel", panel.transform);
        pause.continueBtn = ButtonUI("Continue", pause.transform, "Continua");
        pause.saveBtn = ButtonUI("Save", pause.transform, "Salveaza");
        pause.backToGarage = ButtonUI("Garage", pause.transform, "Garaj");
        // The pause, save and message box panels start hidden, so only the HUD shows when the
        // level begins.
        pause.gameObject.SetActive(false);
        panel.pausePanel = pause;
        var save = Panel<SavePanel>("SavePanel", panel.transform);
        // Three save slots, against four on the load panel; CareerManager also writes slot 0 with
        // every save.
        save.saveSlots = new[] { SlotUI("Slot1", save.transform), SlotUI("Slot2", save.transform), SlotUI("Slot3", save.transform) };
        save.backButton = ButtonUI("Back", save.transform, "Inapoi");
        save.gameObject.SetActive(false);
        panel.savePanel = save;
        var box = Panel<MessageBoxPanel>("MessageBox", canvas);
        box.textField = TextUI("Message", box.transform, "");
        box.yesButton = ButtonUI("Yes", box.transform, "Da");
        box.noButton = ButtonUI("No", box.transform, "Nu");
        box.okButton = ButtonUI("Ok", box.transform, "OK");
        box.gameObject.SetActive(false);
    }

    /// <summary>The main camera with the CarCam and the HUD children that Game and Car look up (team stats too).</summary>
    static CarCam MainCamera()
    {
        // The camera starts 5 up and 10 back from the origin.
        var cam = Obj("Main Camera", null, new Vector3(0, 5, -10), typeof(Camera), typeof(AudioListener), typeof(CarCam));
        // Unity's Camera.main finds a camera by this tag.
        cam.tag = "MainCamera";
        var t = cam.transform;
        // The HUD parts hang 2 units in front of the camera and move with it: gauges bottom right,
        // the health bar bottom left, and the rank text top right.
        var speedometer = Visual("speedometer", t, new Vector3(0.8f, -0.5f, 2));
        var turbometer = Visual("Turbometer", speedometer.transform, Vector3.zero);
        Visual("TurbometerBubbles", turbometer.transform, Vector3.zero);
        var bar = Visual("HealthBar", t, new Vector3(-0.8f, -0.5f, 2));
        Visual("HealthGreen", bar.transform, Vector3.zero);
        Label("txt_rank", t, new Vector3(0.8f, 0.5f, 2));
        Label("txt_staticInfo", t, new Vector3(0, 0.3f, 2));
        // Red's stats go on the left (x -0.8) and blue's on the right (x 0.8), each with Kills 0.1
        // above Flags.
        foreach (var team in new[] { "StatsRedTeam", "StatsBlueTeam" })
        {
            var stats = Obj(team, t, new Vector3(team == "StatsRedTeam" ? -0.8f : 0.8f, 0.6f, 2));
            Label("Kills", stats.transform, Vector3.zero);
            Label("Flags", stats.transform, new Vector3(0, -0.1f, 0));
        }
        // Both finish screens share one spot, 3 below the view's centre.
        Visual("screen_finish", t, new Vector3(0, -3, 2));
        Visual("screen_finish_completed", t, new Vector3(0, -3, 2));
        var carCam = cam.GetComponent<CarCam>();
        // The pointer is both a camera child and CarCam's arrowPointer.
        carCam.arrowPointer = Visual("arrowPointer", t, new Vector3(0, 0.6f, 2));
        return carCam;
    }

    /// <summary>The gun's shot: an mgProjectile with its Bullet, the team glows and the blasts (placeholders);
    /// it stops at cars and at untagged ground.</summary>
    static GameObject ProjectilePrefab()
    {
        // Each call makes a new prefab, so every gun, whether on a car or on the soldier, gets a
        // shot of its own.
        var shot = Host.Prefab("Projectile");
        shot.AddComponent<MeshRenderer>();
        var proj = shot.AddComponent<mgProjectile>();
        proj.blueFX = Visual("blueFX", shot.transform, Vector3.zero);
        proj.redFX = Visual("redFX", shot.transform, Vector3.zero);
        proj.explodeDistThresh = 3;
        proj.impactPrefab = Host.Prefab("Impact");
        proj.impactPrefabs = new GameObject[0];
        proj.hitBlastFX = Host.Prefab("HitBlast");
        proj.damageBlast = Host.Prefab("DamageBlast");
        proj.damageBlastBIG = Host.Prefab("DamageBlastBIG");
        proj.fx_splash = Host.Prefab("Splash");
        // The impact object is named Untagged, the tag that the ground boxes built here keep,
        // since nothing retags them.
        shot.AddComponent<Bullet>().impactObjects.Add(Host.Prefab("Untagged"));
        return shot;
    }

    /// <summary>The race car prefab: body, wheels and their collider template, gun, nametag, health bar, sounds, skidmarks,
    /// the driver's avatar, the ram zone, and what its explosion throws.</summary>
    static Car CarPrefab(Transform spawnPos)
    {
        // One Skidmarks prefab per car, with a SkidSmoke emitter child. It serves the street, dirt
        // and snow marks alike.
        var skid = Host.Prefab("Skidmarks");
        skid.AddComponent<MeshFilter>(); skid.AddComponent<MeshRenderer>(); skid.AddComponent<Skidmarks>();
        Obj("SkidSmoke", skid.transform, Vector3.zero, typeof(ParticleEmitter));
        var skidmarks = skid.GetComponent<Skidmarks>();

        var root = Host.Prefab("Car");
        // Cars are on the Vehicle layer; the soldier is on Player.
        root.layer = LayerMask.NameToLayer("Vehicle");
        var t = root.transform;
        var rb = root.AddComponent<Rigidbody>();
        rb.mass = 1000;
        var body = root.AddComponent<BoxCollider>();
        // Centred 0.75 up and 1.5 tall, the box runs from y 0 to 1.5, and from z -2 to 2 along its
        // length of 4.
        body.center = new Vector3(0, 0.75f, 0);
        body.size = new Vector3(2, 1.5f, 4);
        var car = root.AddComponent<Car>();
        var sound = root.AddComponent<SoundController>();
        root.AddComponent<CrashController>();

        Visual("BodyMesh", Visual("Body", t, Vector3.zero).transform, Vector3.zero);
        var gun = Visual("gun", t, new Vector3(0, 1.5f, 0));
        Visual("GunVis", gun.transform, Vector3.zero);
        // mgGun's weapons array holds the one WeaponLauncher on the same gun object.
        gun.AddComponent<mgGun>().weapons = new[] { gun.AddComponent<WeaponLauncher>() };
        gun.GetComponent<WeaponLauncher>().projectile = ProjectilePrefab();
        // The ram zone's trigger is 0.8 deep around z 2.3, so it covers z 1.9 to 2.7 and reaches
        // 0.7 past the body's front at z 2.
        Box("DmgZone", t, new Vector3(0, 0.9f, 2.3f), new Vector3(2.2f, 1, 0.8f), true).AddComponent<CarDmgZone>();
        // The nametag floats 2.5 up and the car's health bar 3 up, both above the 1.5-high body.
        Obj("Nametag", t, new Vector3(0, 2.5f, 0), typeof(MeshRenderer), typeof(TextMesh), typeof(Nametag));
        Obj("MTAvatar", t, new Vector3(0, 0.8f, 0), typeof(MTAvatar)).GetComponent<MTAvatar>().isEditor = false;
        var bar = Obj("HealthBar", t, new Vector3(0, 3, 0), typeof(MeshRenderer), typeof(Healthbar));
        Visual("HealthGreen", bar.transform, Vector3.zero);
        // The tail lights sit at z -2, the body's rear face.
        car.TailLightL = Obj("TailLightL", t, new Vector3(-0.7f, 0.8f, -2), typeof(Light)).GetComponent<Light>();
        car.TailLightR = Obj("TailLightR", t, new Vector3(0.7f, 0.8f, -2), typeof(Light)).GetComponent<Light>();
        car.TurboDust = Visual("TurboDust", t, new Vector3(0, 0.3f, -2.2f));
        Visual("Dust", car.TurboDust.transform, Vector3.zero);

        // Each wheel is a Visual with a child whose name adds Tire to the wheel's.
        GameObject Wheel(string name, float x, float z)
        {
            // At y 0.4, the collider radius set below, the bottom of a wheel meets y 0, as the
            // body's does.
            var w = Visual(name, t, new Vector3(x, 0.4f, z));
            Visual(name + "Tire", w.transform, Vector3.zero);
            return w;
        }
        // The front wheels are at z 1.4 and the back at -1.4; each pair is 1.8 apart across the
        // car.
        car.WheelFL = Wheel("WheelFL", -0.9f, 1.4f);
        car.WheelFR = Wheel("WheelFR", 0.9f, 1.4f);
        car.WheelBL = Wheel("WheelBL", -0.9f, -1.4f);
        car.WheelBR = Wheel("WheelBR", 0.9f, -1.4f);
        car.frontWheels = new[] { car.WheelFL.transform, car.WheelFR.transform };
        car.rearWheels = new[] { car.WheelBL.transform, car.WheelBR.transform };
        var template = Obj("WheelColliderTemplate", t, Vector3.zero, typeof(WheelCollider));
        // Being inactive, the template itself acts on nothing; Car holds it as wheelCollider.
        template.SetActive(false);
        car.wheelCollider = template.GetComponent<WheelCollider>();
        car.wheelCollider.radius = 0.4f;
        car.wheelCollider.suspensionDistance = 0.2f;

        car.fx_spark = Host.Prefab("Sparks");
        car.fx_explode = Host.Prefab("Explosion");
        // The car's explosion carries ExplosionDamage, as the grenade's does.
        car.fx_explode.AddComponent<ParticleEmitter>();
        car.fx_explode.AddComponent<ExplosionDamage>();
        var tire = Host.Prefab("BlastTire");
        tire.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.3f);
        tire.AddComponent<BlastTire>().fireFX = Host.Prefab("TireFire");
        // The blown-off tire is a 0.8 by 0.8 by 0.3 box with BlastTire, and Car holds its
        // Rigidbody.
        car.BlastTire = tire.AddComponent<Rigidbody>();

        // BioDome offline and TEST pass dbcarpos here; the networked levels pass null.
        car.spawnPos = spawnPos;
        car.skidmarks_Street = car.skidmarks_Dirt = car.skidmarks_Snow = skidmarks;
        car.snd_Splash = Clip("snd_Splash"); car.snd_Explode = Clip("snd_Explode"); car.snd_Jump = Clip("snd_Jump");
        car.snd_Boost = Clip("snd_Boost"); car.snd_ThrustPowerdown = Clip("snd_ThrustPowerdown"); car.snd_Ignition = Clip("snd_Ignition");

        sound.car = car;
        sound.engineReg = new[] { Clip("engine0"), Clip("engine1"), Clip("engine2") };
        sound.windClip = Clip("wind"); sound.waterClip = Clip("water");
        // All nine crash sounds share one clip.
        sound.crashSnd1 = sound.crashSnd2 = sound.crashSnd3 = sound.crashSnd4 = sound.crashSnd5 =
            sound.crashSnd6 = sound.crashSnd7 = sound.crashSnd8 = sound.crashSnd9 = Clip("crash");
        sound.skidSound_Street = Clip("skidStreet"); sound.skidSound_Dirt = Clip("skidDirt"); sound.skidSound_Snow = Clip("skidSnow");
        return car;
    }

    // ---- the levels ----
    /// <summary>The main menu: name, main, settings and load panels, with a Game for the volumes.</summary>
    static void Splash()
    {
        MainCamera();
        Obj("Game", null, Vector3.zero, typeof(Game));
        Career();
        // The MainMenuControler sits on the canvas itself. Each panel below links back to it
        // through mainRef and is handed to it as a RectTransform.
        var canvas = UI("Canvas", null, typeof(MainMenuControler));
        var menu = canvas.GetComponent<MainMenuControler>();
        var t = canvas.transform;

        var main = Panel<MainPanel>("MainPanel", t);
        main.mainRef = menu;
        main.newGame = ButtonUI("NewGame", main.transform, "Joc nou");
        main.continueButton = ButtonUI("Continue", main.transform, "Continua");
        main.multiPlayerButton = ButtonUI("Multiplayer", main.transform, "Multiplayer");
        main.loadButton = ButtonUI("Load", main.transform, "Incarca");
        main.settingsButton = ButtonUI("Settings", main.transform, "Setari");
        main.exitButton = ButtonUI("Exit", main.transform, "Iesire");
        menu.mainPanel = (RectTransform)main.transform;

        var settings = Panel<SettingsPanel>("SettingsPanel", t);
        settings.mainRef = menu;
        // The volume sliders run from 0 to 1, the same range as the PlayerPrefs defaults of 1.
        settings.musicSlider = SliderUI("Music", settings.transform, 1);
        settings.sfxSlider = SliderUI("Sfx", settings.transform, 1);
        settings.qualityText = TextUI("Quality", settings.transform, "");
        settings.prevQuality = ButtonUI("PrevQuality", settings.transform, "<");
        settings.nextQuality = ButtonUI("NextQuality", settings.transform, ">");
        settings.resolutionText = TextUI("Resolution", settings.transform, "");
        settings.prevResolution = ButtonUI("PrevResolution", settings.transform, "<");
        settings.nextResolution = ButtonUI("NextResolution", settings.transform, ">");
        settings.okBtn = ButtonUI("Ok", settings.transform, "OK");
        menu.settingsPanel = (RectTransform)settings.transform;

        var load = Panel<LoadPanel>("LoadPanel", t);
        load.mainRef = menu;
        // Four slots, Slot0 to Slot3, one for each save that CareerManager lists with saveSlots at
        // 4.
        load.saveSlots = new[] { SlotUI("Slot0", load.transform), SlotUI("Slot1", load.transform), SlotUI("Slot2", load.transform), SlotUI("Slot3", load.transform) };
        load.backBtn = ButtonUI("Back", load.transform, "Inapoi");
        menu.loadPanel = (RectTransform)load.transform;

        var name = Panel<NameInputPanel>("NamePanel", t);
        name.mainRef = menu;
        TextUI("NameLabel", name.transform, "Nume");
        name.nameField = UI("Name", name.transform, typeof(InputField)).GetComponent<InputField>();
        TextUI("NickLabel", name.transform, "Porecla");
        name.nickField = UI("Nick", name.transform, typeof(InputField)).GetComponent<InputField>();
        name.okButton = ButtonUI("Ok", name.transform, "OK");
        name.errorText = TextUI("Error", name.transform, "Completeaza numele si porecla!");
        menu.namePanel = (RectTransform)name.transform;

        // The online side: login, lobby chat and the lobby.
        var photon = Obj("Photon", null, Vector3.zero, typeof(PhotonView), typeof(phpLogin), typeof(ChatVik), typeof(MainMenu));
        // MainMenu draws the lobby only once phpLogin reports a login and Photon is connected.
        photon.GetComponent<phpLogin>().customSkin = new GUISkin();
        Chat(photon);
    }

    static void Chat(GameObject photon)
    {
        var chat = photon.GetComponent<ChatVik>();
        // The chat's textures: a 275 by 200 background and a 24 by 24 mute icon.
        chat.bgImg = new Texture2D(275, 200);
        chat.muteImg = new Texture2D(24, 24);
    }

    /// <summary>A race in a room of the lobby: the Photon object with GameManagerRace, the start, the
    /// stoplight, the streamed map, and the networked car prefab (with the speed report, HackOff, and
    /// the enemy nametag, DrawPlayerName) in Resources.</summary>
    static void RaceRoom(Car car)
    {
        // The car becomes the networked prefab first; the two further components go onto the same
        // object.
        NetPrefab(car);
        car.gameObject.AddComponent<HackOff>();
        car.gameObject.AddComponent<DrawPlayerName>().guiSKin = new GUISkin();
        // The grid (rows 2 * lineUpDistSep apart) starts just past the midpoints between the path's points (10 apart), so a
        // slow starter is not counted back and forth over one; the bots' speed is about the player's.
        Obj("startpos", null, new Vector3(0, 0, 6));
        // GameManagerRace takes the place of the arena's GameManager. CarManager and the chat sit
        // on the same Photon object.
        var photon = Obj("Photon", null, Vector3.zero, typeof(PhotonView), typeof(GameManagerRace), typeof(CarManager), typeof(ChatVik));
        var manager = photon.GetComponent<GameManagerRace>();
        manager.playerPrefabs = new[] { car.gameObject };
        manager.customSkin = new GUISkin();
        manager.bgResultsRace = new Texture2D(600, 400);
        manager.lineUpDistSep = 5;
        manager.botDifficultyCoef = 1.5f;
        Chat(photon);
        // The stoplight stands 20 ahead of the origin and 6 up, with its three lights as children.
        var stoplight = Obj("stoplight", null, new Vector3(0, 6, 20), typeof(Stoplight)).GetComponent<Stoplight>();
        stoplight.redLight = Obj("redLight", stoplight.transform, Vector3.zero, typeof(Light)).GetComponent<Light>();
        stoplight.yellowLight = Obj("yellowLight", stoplight.transform, Vector3.zero, typeof(Light)).GetComponent<Light>();
        stoplight.greenLight = Obj("greenLight", stoplight.transform, Vector3.zero, typeof(Light)).GetComponent<Light>();
        stoplight.snd_ignition = Clip("ignition"); stoplight.snd_Count = Clip("count");
        stoplight.snd_Go = Clip("go"); stoplight.snd_Gunshot = Clip("gunshot");
        // The map and its music streamed from the backend: the bundle's map takes the place of the level's object.
        Visual("BioDome", null, Vector3.zero);
        var stream = Obj("Stream", null, Vector3.zero, typeof(StreamBundle)).GetComponent<StreamBundle>();
        // Both the map and the music come from the stream.
        stream.loadMap = stream.loadMusic = true;
    }

    /// <summary>The car as a networked prefab in Resources, for PhotonNetwork.Instantiate.</summary>
    static void NetPrefab(Car car)
    {
        // PhotonView and NetCar make the car a networked object. It is registered under its prefab
        // name, the same name GameManager passes to PhotonNetwork.Instantiate.
        car.gameObject.AddComponent<PhotonView>();
        car.gameObject.AddComponent<NetCar>();
        Host.RegisterResource(car.name, car.gameObject);
    }

    /// <summary>The garage: five upgrade rows, colours, car selection, money, Buy and Start, and the avatar with its buttons.</summary>
    static void Garage()
    {
        MainCamera();
        Obj("Game", null, Vector3.zero, typeof(Game));
        Career();
        // GarageUIMain is the object that CareerManager looks for before it sends the car price.
        var garage = Panel<GarageUIMain>("Garage", UI("Canvas", null).transform);
        var t = garage.transform;
        // Five rows, one for each of CareerManager's five upgrade levels.
        garage.upgradePanels = new UpgradePanel[5];
        for (int i = 0; i < 5; i++)
        {
            var row = Panel<UpgradePanel>("Upgrade" + (i + 1), t);
            row.nameText = TextUI("Name", row.transform, "");
            row.priceText = TextUI("Price", row.transform, "0");
            // Eight level images per row, Pip0 to Pip7.
            row.upgradeLevels = new Image[8];
            for (int p = 0; p < 8; p++) row.upgradeLevels[p] = UI("Pip" + p, row.transform, typeof(Image)).GetComponent<Image>();
            row.plusButton = ButtonUI("Plus", row.transform, "+");
            garage.upgradePanels[i] = row;
        }
        garage.colorButtons = new[] { ButtonUI("Red", t, "Rosu"), ButtonUI("Blue", t, "Albastru"), ButtonUI("Green", t, "Verde") };
        garage.prevButton = ButtonUI("Prev", t, "<");
        garage.nextButton = ButtonUI("Next", t, ">");
        garage.moneyText = TextUI("Money", t, "0");
        garage.carPriceText = TextUI("CarPrice", t, "");
        garage.buyButton = ButtonUI("Buy", t, "Cumpara");
        garage.startButton = ButtonUI("Start", t, "Start");
        // The avatar lives outside the canvas, with a 200 by 500 background panel.
        Obj("Avatar", null, Vector3.zero, typeof(MTAvatar)).GetComponent<MTAvatar>().bgPanel = new Texture2D(200, 500);
    }

    /// <summary>BioDome: a straight track (z 0 to 300) to the FinishBox. Offline from the career (the car
    /// starts at dbcarpos), or, when a game was chosen in the lobby, in its room with the bots.</summary>
    static void BioDome()
    {
        // MainMenu.play sets pRoomName and GameManager.LeaveRoom clears it, so it stays null until
        // a game is chosen in the lobby.
        bool online = MainMenu.pRoomName != null;
        // Both boxes are centred half a unit down and are 1 thick, so their tops are at y 0. The
        // road runs from z -30 to 330, past the finish line.
        Box("ground", null, new Vector3(0, -0.5f, 150), new Vector3(2000, 1, 2000), false);
        Box("road", null, new Vector3(0, -0.5f, 150), new Vector3(20, 1, 360), false).layer = LayerMask.NameToLayer("Collider_Road");
        // Offline only, as the car's start; online, RaceRoom adds startpos instead.
        var dbcarpos = online ? null : Obj("dbcarpos", null, Vector3.zero);
        // The finish trigger is 40 wide, 4 deep and 8 high. It covers z 298 to 302 across the
        // 20-wide road.
        var finish = Box("FinishBox", null, new Vector3(0, 2, 300), new Vector3(40, 8, 4), true);
        finish.AddComponent<AudioSource>();
        finish.AddComponent<FinishBox>().finishSnd = Clip("finish");
        // The messages and damage numbers float in front of the camera.
        Label("infoTxt", MainCamera().transform, new Vector3(0, 0.1f, 2));
        // The clock floats in the world, 4 up and 5 ahead of the origin, not on the camera.
        Label("clockTxt", null, new Vector3(0, 4, 5));

        var game = Obj("Game", null, Vector3.zero, typeof(Game)).GetComponent<Game>();
        // One car prefab either way; only its spawn point differs.
        game.dbCar = CarPrefab(online ? null : dbcarpos.transform);
        game.assignMultiplayerMode = "race";
        if (online) RaceRoom(game.dbCar);
        // The career and the in-race UI come last, after the Game they work with.
        Career();
        InGameUI();
    }

    /// <summary>Outpost: the arena of two teams, capture the flag, played in a room of the lobby. The red
    /// base (spawn z -20, flag z 0) faces the blue one (flag z 100, spawn z 120) along z.</summary>
    static void Outpost()
    {
        // The ground is centred at z 50, halfway between the two flags.
        Box("ground", null, new Vector3(0, -0.5f, 50), new Vector3(2000, 1, 2000), false);
        // Red's spawn is at z -20 and its flag at 0; blue's spawn is at 120 and its flag at 100.
        // Each spawn sits 20 behind its own flag, and the flags are 100 apart.
        Base("red", -20, 0);
        Base("blue", 120, 100);
        Label("clockTxt", null, new Vector3(0, 4, 5));
        var cam = MainCamera().transform;
        Label("infoTxt", cam, new Vector3(0, 0.1f, 2));
        // eventCam is a second camera hung on the main camera.
        Obj("eventCam", cam, Vector3.zero, typeof(Camera));
        TeamStats(cam);

        var game = Obj("Game", null, Vector3.zero, typeof(Game)).GetComponent<Game>();
        game.assignMultiplayerMode = "arena";
        game.assignArenaMode = "ctf";
        game.carsCanGrabFlag = true;
        // No spawn point here: GameManager.StartGame instantiates the car at the Photon object's
        // position, the origin.
        var car = CarPrefab(null);
        NetPrefab(car);
        var photon = Obj("Photon", null, Vector3.zero, typeof(PhotonView), typeof(GameManager), typeof(CarManager), typeof(ChatVik));
        // GameManager.StartGame takes playerPrefabs[Game.chosenCarNum - 1], so car 1 is this
        // prefab.
        photon.GetComponent<GameManager>().playerPrefabs = new[] { car.gameObject };
        Chat(photon);
    }

    /// <summary>A team's base: its capture trigger, fireworks, marker and force field, its flag at flagZ, its spawn point.</summary>
    static void Base(string team, float z, float flagZ)
    {
        // The base's parts hang under a root at the base's z. The spawn point and the flag are
        // placed at the scene root.
        var root = Obj("BaseTeam-" + team, null, new Vector3(0, 0, z)).transform;
        // The capture trigger is 20 wide, 10 deep and 6 high, spanning y -1 to 5.
        Box("baseTrig-" + team, root, new Vector3(0, 2, 0), new Vector3(20, 6, 10), true);
        // A FinishBox serves as the fireworks, with its particle object 10 up.
        var fireworks = Obj("Fireworks", root, Vector3.zero, typeof(AudioSource), typeof(FinishBox)).GetComponent<FinishBox>();
        fireworks.finishSnd = Clip("fireworks");
        fireworks.ps1 = Visual("ps1", fireworks.transform, new Vector3(0, 10, 0));
        Obj("Basetag", root, Vector3.zero, typeof(Basetag)).GetComponent<Basetag>().icon = new Texture2D(22, 22) { name = "base-" + team };
        var forceField = Visual("ForceField-" + team, root, Vector3.zero);
        // The field is tagged with its team, ForceField-red or ForceField-blue, and carries the
        // FadeShader that brings it back to its own alpha after a hit.
        forceField.tag = "ForceField-" + team;
        forceField.AddComponent<FadeShader>();
        // Red's spawn faces +z (0 degrees) and blue's faces -z (180), so each team starts facing
        // the other base.
        Obj("spawnPos_" + team, null, new Vector3(0, 0, z)).transform.rotation = Quaternion.Euler(0, team == "red" ? 0 : 180, 0);
        // The flag's trigger is 12 wide, 2 deep and 3 high, from the ground up.
        var flag = Box("flag-" + team, null, new Vector3(0, 1.5f, flagZ), new Vector3(12, 3, 2), true);
        flag.AddComponent<Flag>();
        flag.AddComponent<Flagtag>().icon = new Texture2D(24, 24) { name = "flag-" + team };
    }

    /// <summary>The camera's team stats texts, Kills and Flags of each team.</summary>
    static void TeamStats(Transform cam)
    {
        foreach (var team in new[] { "Red", "Blue" })
        {
            // Red's stats go left (x -0.8) and blue's right (x 0.8), 0.7 up, with Flags 0.1 below
            // Kills.
            var stats = Visual("Stats" + team + "Team", cam, new Vector3(team == "Red" ? -0.8f : 0.8f, 0.7f, 2));
            Label("Kills", stats.transform, Vector3.zero);
            Label("Flags", stats.transform, new Vector3(0, -0.1f, 0));
        }
    }

    /// <summary>Underground: on foot, in a room of the lobby. The soldier starts at spawnPos_red (z 0) facing +z with
    /// a pick-up car at SpawnCar1 (x 8); walking into the MonsterTrigger (z 10) wakes the bugs (z 25 and 30).</summary>
    static void Underground()
    {
        Box("ground", null, new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400), false);
        Label("clockTxt", null, new Vector3(0, 4, 5));
        var cam = MainCamera().transform;
        Label("infoTxt", cam, new Vector3(0, 0.1f, 2));
        Obj("CoolCam", cam, Vector3.zero, typeof(Camera));
        TeamStats(cam);
        // Spawn points for both teams, blue's 40 back along z from red's.
        Obj("spawnPos_red", null, Vector3.zero);
        Obj("spawnPos_blue", null, new Vector3(0, 0, -40));
        // Found by its tag rather than by a component.
        Obj("EnableHelper", null, Vector3.zero).tag = "EnableHelper";
        // PlayerDamage finds this HealthText by type and copies the player's health into it each
        // frame.
        Obj("HealthText", null, Vector3.zero, typeof(GUIText), typeof(HealthText));
        // TypeTag's ttag stays empty rather than jet, so CarManager spawns a car at this point.
        Obj("SpawnCar1", null, new Vector3(8, 0, 0), typeof(TypeTag)).tag = "SpawnCar";
        // One dead body and one blast serve both bugs.
        GameObject deadBug = Ragdoll("DeadBug"), bugBlast = Host.Prefab("BugBlast");
        var bugs = new[] { Bug("Bug1", new Vector3(0, 0, 25), deadBug, bugBlast), Bug("Bug2", new Vector3(4, 0, 30), deadBug, bugBlast) };
        // The trigger spans 20 across at z 10, between the start at z 0 and the bugs at z 25 and
        // 30.
        Box("MonsterTrigger", null, new Vector3(0, 1, 10), new Vector3(20, 4, 1), true).AddComponent<MonsterTrigger>().npcsToTrigger = bugs;

        var game = Obj("Game", null, Vector3.zero, typeof(Game)).GetComponent<Game>();
        game.assignMultiplayerMode = "arena";
        var pickUp = CarPrefab(null);
        // FPScontroller enters only a car with isPickUp set and within carReach.
        pickUp.isPickUp = true;
        var soldier = Soldier();
        NetPrefab(soldier);
        var photon = Obj("Photon", null, Vector3.zero, typeof(PhotonView), typeof(GameManager), typeof(CarManager), typeof(ChatVik));
        // The soldier is what GameManager spawns for the player; the pick-up car goes to
        // CarManager instead.
        photon.GetComponent<GameManager>().playerPrefabs = new[] { soldier.gameObject };
        photon.GetComponent<CarManager>().carPrefabs = new[] { pickUp.gameObject };
        Chat(photon);
    }

    /// <summary>A dead body: a rigid body with a head that RagdollController follows.</summary>
    static GameObject Ragdoll(string name)
    {
        var body = Host.Prefab(name);
        body.AddComponent<Rigidbody>();
        body.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        // The collider and RagdollController's head both sit 0.5 up, at the body's centre.
        body.AddComponent<RagdollController>().headT = Obj("Head", body.transform, new Vector3(0, 0.5f, 0)).transform;
        return body;
    }

    /// <summary>A bug (bmStatus, tagged bmBug) of 60 Hp regenerating 5 a second.</summary>
    static GameObject Bug(string name, Vector3 pos, GameObject deadBody, GameObject blast)
    {
        // A 2-unit cube raised by 1, so it rests on the ground.
        var bug = Box(name, null, pos + new Vector3(0, 1, 0), new Vector3(2, 2, 2), false);
        // bmBug is also the name of the impact object for the shotgun's and the knife's pellets.
        bug.tag = "bmBug";
        var status = bug.AddComponent<bmStatus>();
        // Full at 60. At 5 a second, a bug left at 30 is whole again after 6 seconds.
        status.Hp = status.Hpmax = 60;
        status.Hpregen = 5;
        status.RootBody = bug;
        status.Oldbody = Visual("Body", bug.transform, Vector3.zero);
        status.Deadbody = deadBody;
        status.DeadbodyExplosion = blast;
        status.Hitsound = new[] { Clip("bugHit") };
        return bug;
    }

    /// <summary>The on-foot player: the infantry Car on a CharacterController, with its motor, mouse looks (body and
    /// head), damage, EnableHelper and gun; the head (CameraBob) holds the flashlight and the weapon camera with the
    /// WeaponManager and its four weapons.</summary>
    static Car Soldier()
    {
        var root = Host.Prefab("Soldier");
        // The soldier is on the Player layer, the cars on Vehicle.
        root.layer = LayerMask.NameToLayer("Player");
        root.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        var car = root.AddComponent<Car>();
        // An infantry Car: the same Car class that drives the vehicles also drives the soldier.
        car.type = "infantry";
        car.carTypeNum = 0;
        var helper = root.AddComponent<EnableHelper>();
        helper.fpsController = root.AddComponent<FPScontroller>();
        // The root's look only turns (MouseX) and the head's look only nods (MouseY), so the body
        // yaws and the head pitches.
        helper.mouseLook1 = root.AddComponent<FPSMouseLook>();
        helper.mouseLook1.axes = FPSMouseLook.RotationAxes.MouseX;
        // killInfantry instantiates this ragdoll and pushes it.
        root.AddComponent<PlayerDamage>().ragdoll = Ragdoll("DeadSoldier");
        // Besides its hand weapons, the soldier carries an mgGun like a car's, with its own shot.
        var gun = Obj("gun", root.transform, new Vector3(0, 1.5f, 0), typeof(mgGun));
        gun.GetComponent<mgGun>().weapons = new[] { gun.AddComponent<WeaponLauncher>() };
        gun.GetComponent<WeaponLauncher>().projectile = ProjectilePrefab();

        // The head is 1.6 up. It holds the nodding look, the camera bob, the flashlight and the
        // weapon camera.
        var head = Obj("Head", root.transform, new Vector3(0, 1.6f, 0), typeof(CameraBob), typeof(FPSMouseLook));
        helper.mouseLook2 = head.GetComponent<FPSMouseLook>();
        helper.mouseLook2.axes = FPSMouseLook.RotationAxes.MouseY;
        var flashlight = Obj("Flashlight", head.transform, Vector3.zero, typeof(Light), typeof(AudioSource), typeof(Flashlight)).GetComponent<Flashlight>();
        flashlight.flashLight = flashlight.GetComponent<Light>();
        flashlight.OnOffAudio = Clip("flashlight");
        // The weapons below are children of the weapon camera, created in the order machine gun,
        // grenade launcher, shotgun, knife; WeaponManager finds them in that order and maps them
        // to keys 1 to 4.
        var weaponCam = Obj("Weapon Camera", head.transform, Vector3.zero, typeof(Camera), typeof(WeaponManager), typeof(AmmoDisplay));
        helper.weaponManager = weaponCam.GetComponent<WeaponManager>();

        var mg = Weapon("MachineGun", weaponCam.transform, WeaponScript.gunType.MACHINE_GUN, false);
        // 30 rounds a clip, with 40 clips; singleFire is false for the machine gun alone.
        mg.machineGun.bulletsPerClip = 30;
        mg.machineGun.clips = 40;
        mg.machineGun.fireRate = 0.1f;
        mg.machineGun.muzzleFlash = Visual("MuzzleFlash", mg.firePoint, Vector3.zero);
        mg.machineGun.pointLight = Obj("MuzzleLight", mg.firePoint, Vector3.zero, typeof(Light)).GetComponent<Light>();
        // The muzzle light starts off.
        mg.machineGun.pointLight.enabled = false;
        mg.machineGun.fireSound = Clip("mgFire");
        mg.machineGun.reloadSound = Clip("mgReload");

        var launcher = Weapon("GrenadeLauncher", weaponCam.transform, WeaponScript.gunType.GRENADE_LAUNCHER, true);
        var grenade = Host.Prefab("Grenade");
        grenade.AddComponent<SphereCollider>().radius = 0.2f;
        // The grenade is a Rigidbody with a sphere of radius 0.2. Projectile turns it into the
        // explosion at its first hit.
        launcher.grenadeLauncher.projectile = grenade.AddComponent<Rigidbody>();
        var explosion = Host.Prefab("Explosion");
        explosion.AddComponent<ParticleEmitter>();
        explosion.AddComponent<ExplosionDamage>();
        grenade.AddComponent<Projectile>().explosion = explosion;
        launcher.grenadeLauncher.ammoCount = 3;
        launcher.grenadeLauncher.fireSound = Clip("grenadeFire");
        launcher.grenadeLauncher.reloadSound = Clip("grenadeReload");
        // A visible grenade at the fire point, given to AmmoDeactivator.
        launcher.gameObject.AddComponent<AmmoDeactivator>().objectsToDeactivate.Add(Visual("Grenade", launcher.firePoint, Vector3.zero));

        var shotgun = Weapon("Shotgun", weaponCam.transform, WeaponScript.gunType.SHOTGUN, true);
        // Shotgun pellets go at speed 500 for 1 second, a speed times life of 500, against the
        // knife's 100 for 0.05 seconds, a product of 5.
        shotgun.ShotGun.bullet = Pellet("Pellet", 500, 1).transform;
        shotgun.ShotGun.bulletsPerClip = 6;
        shotgun.ShotGun.clips = 12;
        shotgun.ShotGun.fireSound = Clip("shotgunFire");
        shotgun.ShotGun.reloadSound = Clip("shotgunReload");
        shotgun.ShotGun.smoke = Obj("Smoke", shotgun.firePoint, Vector3.zero, typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();

        var knife = Weapon("Knife", weaponCam.transform, WeaponScript.gunType.KNIFE, true);
        knife.knife.bullet = Pellet("Stab", 100, 0.05f).transform;
        knife.knife.delayTime = 0.1f;
        knife.knife.fireSound = Clip("knife");
        return car;
    }

    /// <summary>A weapon of the soldier: its WeaponScript, launcher, fire point and animated model.</summary>
    static WeaponScript Weapon(string name, Transform parent, WeaponScript.gunType type, bool singleFire)
    {
        // Each weapon sits 0.3 right, 0.3 down and 0.5 ahead of the weapon camera.
        var weapon = Obj(name, parent, new Vector3(0.3f, -0.3f, 0.5f), typeof(AudioSource), typeof(WeaponScript)).GetComponent<WeaponScript>();
        weapon.GunType = type;
        weapon.singleFire = singleFire;
        // Recoil is on for every weapon.
        weapon.Recoil = true;
        Obj("WeaponLauncher", weapon.transform, Vector3.zero, typeof(WeaponLauncher));
        // The fire point is 0.5 ahead of the weapon.
        weapon.firePoint = Obj("FirePoint", weapon.transform, new Vector3(0, 0, 0.5f)).transform;
        // WeaponAnimation plays its Fire, Reload, TakeIn and TakeOut clips on this Animation.
        Obj("Model", weapon.transform, Vector3.zero, typeof(MeshRenderer), typeof(Animation), typeof(WeaponAnimation));
        return weapon;
    }

    /// <summary>A bullet of the shotgun or the knife (Bullet on an mgProjectile) of that speed, living life seconds,
    /// that hits bugs (its impact object is named after their tag).</summary>
    static GameObject Pellet(string name, int speed, float life)
    {
        var pellet = Host.Prefab(name);
        // The same mgProjectile and team glows as the gun's shot; Bullet's speed and life come in
        // per weapon.
        var projectile = pellet.AddComponent<mgProjectile>();
        projectile.blueFX = Visual("blueFX", pellet.transform, Vector3.zero);
        projectile.redFX = Visual("redFX", pellet.transform, Vector3.zero);
        var bullet = pellet.AddComponent<Bullet>();
        bullet.speed = speed;
        bullet.life = life;
        bullet.impactObjects.Add(Host.Prefab("bmBug"));
        return pellet;
    }

    /// <summary>TEST (a play level by its name, after the others): the player's car with float tires on
    /// flooded ground, with the level scripts around it: streamed music and scene, culling seen from two
    /// camera views (camSwap), animation sequences (one started with the level, one by a click), the
    /// floating origin on the car, the small scripts, and a level gate.</summary>
    static void Test()
    {
        // A 1000-square ground with its top at y 0, and the water shader's object at the origin.
        Box("ground", null, new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000), false);
        Visual("water", null, Vector3.zero).AddComponent<WaterShaderHelper>();
        var dbcarpos = Obj("dbcarpos", null, Vector3.zero);
        Label("infoTxt", null, new Vector3(0, 3, 5));
        Label("clockTxt", null, new Vector3(0, 4, 5));
        // CameraKick's player object is the car's spawn point.
        MainCamera().gameObject.AddComponent<CameraKick>().playerObj = dbcarpos;
        // A level gate: from progress level 1 on, it unlocks level 2 and loads BioDome.
        var gate = Obj("Gate", null, new Vector3(0, 0, 40), typeof(TransitionPickup)).GetComponent<TransitionPickup>();
        gate.startImmediate = true;
        gate.prgLevelReq = 1;
        gate.prgLevelReqMsg = "Progress level 1 needed";
        gate.applyUnlockLevel = 2;
        gate.loadLevelName = "BioDome";

        var game = Obj("Game", null, Vector3.zero, typeof(Game)).GetComponent<Game>();
        // The car starts at dbcarpos; it is the only car in the level.
        var car = CarPrefab(dbcarpos.transform);
        // Float tires, a wake segment and the two spray emitters wakeSprayL and wakeSprayR equip
        // the car for the water.
        car.hasFloatTires = true;
        var wake = Host.Prefab("WakeSeg");
        wake.AddComponent<MeshRenderer>();
        car.wakeSeg = wake.AddComponent<WakeSeg>();
        foreach (var spray in new[] { "wakeSprayL", "wakeSprayR" }) Obj(spray, car.transform, Vector3.zero, typeof(ParticleEmitter));
        // WorldRecenter on the car, with a threshold of 60.
        car.gameObject.AddComponent<WorldRecenter>().threshold = 60;
        game.dbCar = car;
        game.assignMultiplayerMode = "race";

        // Streamed from the backend: the level's music and its additive scene.
        Obj("Streams", null, Vector3.zero, typeof(AudioStream), typeof(StreamAdditiveScene));

        // Culling: props near the start, a city and a cloth, seen from a near and a far view in turn.
        var cams = Obj("Cams", null, Vector3.zero, typeof(camSwap)).GetComponent<camSwap>();
        // The two camera spots are 600 apart along z and swap every 2 seconds.
        cams.cams = new[] { Obj("CamNear", null, new Vector3(0, 5, 0)).transform, Obj("CamFar", null, new Vector3(0, 5, 600)).transform };
        cams.delay = 2;
        var props = Obj("Props", null, new Vector3(10, 0, 20), typeof(LOD));
        // An LOD with a minimum distance of 10, over two crates 2 apart.
        props.GetComponent<LOD>().assignMinDist = 10;
        Visual("Crate1", props.transform, Vector3.zero);
        Visual("Crate2", props.transform, new Vector3(2, 0, 0));
        Obj("CityLOD", null, Vector3.zero, typeof(LODcity));
        var city = Obj("City", null, new Vector3(-20, 0, 40));
        // The city is found by its tag, city; its two towers stand 10 apart.
        city.tag = "city";
        Visual("Tower1", city.transform, Vector3.zero);
        Visual("Tower2", city.transform, new Vector3(0, 0, 10));
        Obj("Cloth", null, new Vector3(-5, 2, 10), typeof(MeshRenderer), typeof(InteractiveCloth), typeof(LODcloth));

        // Animation sequences: the robot's loops from the start; the door's opens once when clicked.
        var robot = Obj("Robot", null, new Vector3(5, 0, 10), typeof(Animation));
        var seq = Obj("Seq", robot.transform, Vector3.zero, typeof(AnimSequence)).GetComponent<AnimSequence>();
        // At the given turn and move per second over half a second, Turn turns 45 degrees and Step
        // moves 1 unit.
        Segment("Turn", seq.transform, "wave", new Vector3(0, 90, 0), Vector3.zero);
        Segment("Step", seq.transform, "walk", Vector3.zero, new Vector3(0, 0, 2));
        Obj("Begin", null, Vector3.zero, typeof(ActionSeqBegin)).GetComponent<ActionSeqBegin>().animSeq = seq;
        var door = Box("Door", null, new Vector3(0, 2, 30), new Vector3(4, 4, 1), false);
        door.AddComponent<Animation>();
        var open = Obj("DoorSeq", door.transform, Vector3.zero, typeof(AnimSequence)).GetComponent<AnimSequence>();
        open.loopSeq = false;
        Segment("Open", open.transform, "open", new Vector3(0, 90, 0), Vector3.zero);
        door.AddComponent<ClickAction>().animSeq = open;

        // The small scripts.
        car.gameObject.AddComponent<PathRecord>();
        foreach (var x in new[] { -40f, 40f })
        {
            // Two moons 80 apart, without gravity, each started at 0.05 times its x along z: the
            // left at -2 and the right at 2, so they set off in opposite directions.
            var moon = Obj("Moon" + (x < 0 ? 1 : 2), null, new Vector3(x, 20, 0), typeof(Rigidbody), typeof(Planet)).GetComponent<Planet>();
            moon.rigidbody.useGravity = false;
            moon.mass = 5e32;
            moon.initVel = new Vector3(0, 0, x * 0.05f);
        }
        Obj("Conveyor", null, new Vector3(-10, 0, 0), typeof(movePos)).GetComponent<movePos>().v = new Vector3(0, 0, 0.1f);
        var crate = Box("Crate", null, new Vector3(-15, 0.5f, 0), new Vector3(1, 1, 1), false);
        crate.AddComponent<Rigidbody>();
        // AddForce's Force is 300 straight up; the Marker beside the crate follows its height.
        crate.AddComponent<AddForce>().Force = new Vector3(0, 300, 0);
        Obj("Marker", null, new Vector3(-15, 0, 2), typeof(followYpos)).GetComponent<followYpos>().followObj = crate.transform;
        Obj("BattleCenter", null, Vector3.zero, typeof(BattleCenter));
        var walker = Obj("Walker", null, new Vector3(20, 0, 10), typeof(walk)).GetComponent<walk>();
        walker.lookAt = robot.transform;
        Obj("Turret", null, new Vector3(-5, 1, 0), typeof(MouseLook));
        Obj("Smoke", null, new Vector3(0, 1, 40), typeof(SelfDestruct));
        Obj("Rock", null, new Vector3(15, 0.5f, 0), typeof(Rigidbody), typeof(SleepRB));
        var barrel = Box("Barrel", null, new Vector3(0, 1, 15), new Vector3(1, 1, 1), false);
        barrel.AddComponent<Rigidbody>();
        var hit = barrel.AddComponent<SleepRBuntilHit>();
        hit.fx = Host.Prefab("fx_barrelHit");
        hit.removeAfterSecs = 1;
        Box("WaterSurface", null, new Vector3(30, -0.5f, 0), new Vector3(10, 1, 10), true).layer = 19;
        // The buoy hangs 3 up, without gravity and with a drag of 1, above the WaterSurface
        // trigger at the same x.
        var buoy = Obj("Buoy", null, new Vector3(30, 3, 0), typeof(Rigidbody), typeof(Float));
        buoy.rigidbody.useGravity = false;
        buoy.rigidbody.drag = 1;
        var tire = Obj("Tire", null, new Vector3(-30, 0.5f, 0), typeof(BlastTire)).GetComponent<BlastTire>();
        tire.fireFX = Host.Prefab("fireFX");
        Obj("Credits", null, Vector3.zero, typeof(OutlineText));
        var decal = Visual("Decal", Visual("Wall", null, new Vector3(-10, 1, 30)).transform, Vector3.zero);
        // The decal is a child of a wall, with a markDuration of 1.
        decal.AddComponent<FadeOutDecals>().markDuration = 1;
        Obj("Trail", null, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer), typeof(Meshtrail));
    }

    /// <summary>One segment of an animation sequence: the clip, half a second, a turn and a move per second.</summary>
    static void Segment(string name, Transform sequence, string clip, Vector3 rotate, Vector3 translate)
    {
        var seg = Obj(name, sequence, Vector3.zero, typeof(AnimSeg)).GetComponent<AnimSeg>();
        // _name holds the clip's name; each segment lasts 0.5 seconds.
        seg._name = clip;
        seg.dur = 0.5f;
        seg.rotate = rotate;
        seg.translate = translate;
    }
}
