// The Lobby and Game scenes, built in code as the editor's scene files would hold them: objects,
// serialized fields and button wiring. Art and sound are blank placeholders named by role.
using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Engine.Load runs each builder with its loading flag set, so components added here are not
    /// awoken until the build ends, and Set can fill their fields before any Awake or OnEnable
    /// reads them.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Lobby", Lobby);
        Engine.RegisterScene("Game", Game);
    }

    private static void Lobby()
    {
        Console.WriteLine("scene: Lobby");
        Set(Make("PlayerData").AddComponent<PlayerData>(), "initCoin", 40);
        var audio = Make("AudioManager");
        var bgm = audio.AddComponent<AudioSource>();
        bgm.clip = Clip("bgm");
        Set(audio.AddComponent<AudioManager>(), "bgSource", bgm, "effectSource", audio.AddComponent<AudioSource>(),
            "btnAudios", new[] { Clip("btn0"), Clip("btn1") });
        Make("SDK_Manager").AddComponent<SDK_Manager>();
        Make("Splash").AddComponent<HideSlaphForAndroid>();
        Make("ADManager").AddComponent<ADManager>().IsAutoManageBanner = true;
        // The three panels start inactive, so after the build Engine.Load leaves them and
        // everything added to them unawoken until one is shown.
        var mainPanel = Make("MainPanel", active: false);
        var selectPanel = Make("SelectCarPanel", active: false);
        var loadPanel = Make("LoadCarPanel", active: false);
        Set(Make("PanelManager").AddComponent<PanelManager>(), "defaultPanel", mainPanel);
        Set(Make("LobbyManager").AddComponent<LobbyManager>(), "selectCarPanel", selectPanel);
        Make("EventSystem").AddComponent<EventSystem>();

        var main = mainPanel.AddComponent<MainPanel>();
        Set(main, "nextPanel", selectPanel);
        Button(mainPanel, "Start", 0, 0, "btn-start", main.StartGame);
        var audioButtons = mainPanel.AddComponent<AudioBtnManager>();
        // Both sound buttons sit at (300, 200) and get no listener here; only the AudioBtnManager
        // fields point at them.
        audioButtons.audio_On = Button(mainPanel, "AudioOn", 300, 200, "sound-off", null);
        audioButtons.audio_Off = Button(mainPanel, "AudioOff", 300, 200, "sound-on", null);

        var select = selectPanel.AddComponent<SelectCar>();
        var coin = Make("Coin", selectPanel, 300, 250).AddComponent<Text>();
        var frames = new RectTransform[3];
        var facades = new CarFacade[3];
        for (int i = 0; i < 3; i++)
        {
            // A copy per pass: the lambda would otherwise capture the loop's single i, which ends
            // at 3, and every car button would call BtnClick(3).
            int id = i;
            var frame = Button(selectPanel, "Car" + i, 700, 150 - 150 * i, null, () => select.BtnClick(id));
            Make("Facade", frame.gameObject, 0, 0, "car" + i + "-locked");
            Make("Locked", frame.gameObject, 50, 0, "lock");
            // The cast holds because every GameObject is made with a RectTransform as its
            // transform.
            frames[i] = (RectTransform)frame.transform;
            // Each facade pairs the car's locked and unlocked sprites, while the Facade image
            // itself starts on the locked one.
            facades[i] = new CarFacade { locked = Art("car" + i + "-locked"), unlocked = Art("car" + i + "-unlocked") };
        }
        var dialog = Make("UnlockDialog", selectPanel, 0, 0, "dialog");
        var cost = Button(dialog, "Cost", -100, 0, "btn-cost", select.UnlockByCost);
        Button(dialog, "Free", 100, 0, "btn-free", select.UnlockByFree);
        Button(dialog, "Close", 200, 100, "btn-close", select.CloseUnlockDialog);
        // Field names must match SelectCar's own fields: an unknown name leaves GetField with
        // null, and Set throws.
        Set(select, "txtCoin", coin, "carFrames", frames, "carFacades", facades, "nextPanel", loadPanel,
            "unlockDialog", dialog, "btnCost", cost);

        var load = loadPanel.AddComponent<LoadCar>();
        var completes = new GameObject[3];
        var parts = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The three complete cars share the spot (0, 100) and their part sets (0, -200), one
            // over the other.
            completes[i] = Make("Complete" + i, loadPanel, 0, 100);
            // Body and wheel images start hidden, and each wheel's Effect object starts inactive.
            Make("Body", completes[i], 0, 0, "car" + i + "-body", 300, 150).GetComponent<Image>().enabled = false;
            for (int w = 1; w <= 2; w++)
            {
                var wheel = Make("Wheel0" + w, completes[i], w == 1 ? -90 : 90, -70, "wheel", 60, 60);
                wheel.GetComponent<Image>().enabled = false;
                Make("Effect", wheel, 0, 0, "link-effect", 60, 60, false);
            }
            // Drawn above the body and wheels, so drops land on it.
            Make("Line", completes[i], 0, 0, "car" + i + "-line", 320, 200);
            parts[i] = Make("Parts" + i, loadPanel, 0, -200);
            Make("BodyPart", parts[i], -200, 0, "car" + i + "-body", 150, 80);
            Make("WheelPart01", parts[i], 50, 0, "wheel", 60, 60);
            Make("WheelPart02", parts[i], 200, 0, "wheel", 60, 60);
        }
        Set(load, "completePanels", completes, "partPanels", parts, "linkAudio", Clip("link"));
    }

    private static void Game()
    {
        Console.WriteLine("scene: Game");
        var gm = Make("GM").AddComponent<GM>();
        var background = Make("Background", null, 0, 0, "background", 2000, 600);
        var cars = Enumerable.Range(0, 3).Select(i => Make("Car" + i, null, -300, -100, "car" + i)).ToArray();
        var door = Make("Door", null, 900, 0, "door");
        // The door's end position is 300 right of the origin, and its duration stays at
        // DOTweenAnimation's default of 1.
        var doorMove = door.AddComponent<DOTweenAnimation>();
        doorMove.endValueV3 = new Vector3(300, 0, 0);
        door.AddComponent<Button>().onClick.AddListener(gm.ClickDoor);
        var complete = Make("CompleteDialog", null, 0, 0, "complete-dialog");
        // Home passes 0 to RestartGame and Next passes 1.
        Button(complete, "Home", -100, -100, "btn-home", () => gm.RestartGame(0));
        Button(complete, "Next", 100, -100, "btn-next", () => gm.RestartGame(1));

        var fireWorks = Make("FireWorks");
        var points = Enumerable.Range(0, 3).Select(i => Make("Point" + i, fireWorks, -300 + 300 * i, 200).transform).ToArray();
        // The prefab hangs under the inactive Prefabs root, so neither it nor its components are
        // awoken; Instantiate copies it out as a new active root.
        var prefab = Make("Firework", Make("Prefabs", active: false), 0, 0, "firework");
        prefab.AddComponent<ParticleSystem>().SetParticles(new[]
        {
            new ParticleSystem.Particle { velocity = new Vector3(10, 0, 0) },
            new ParticleSystem.Particle { velocity = new Vector3(0, 10, 0) },
            new ParticleSystem.Particle { velocity = new Vector3(-5, -5, 0) },
        });
        prefab.AddComponent<FWP>();
        prefab.AddComponent<DestroyTime>();
        Set(fireWorks.AddComponent<FireWorkManager>(), "fwPrefab", prefab, "fwAudio", Clip("firework"), "fwPoints", points);

        var panel = Make("PlayingPanel", active: false);
        var mi = panel.AddComponent<MIManager>();
        var instruments = new[] { Make("Piano0", panel), Make("Piano1", panel), Make("Gita", panel) };
        // Gita gets six keys and each piano seven, at x -300 + 100k, with sprites named from the
        // lowercased instrument, as piano0-key3; Select's k is a fresh parameter per call, so each
        // ClickKey gets its own key.
        var keys = instruments.Select((instrument, n) => Enumerable.Range(0, n == 2 ? 6 : 7).Select(k =>
            Button(instrument, "Key" + k, -300 + 100 * k, 0, instrument.name.ToLower() + "-key" + k, () => mi.ClickKey(k))).ToArray()).ToArray();
        var sheets = Enumerable.Range(0, 4).Select(i => Make("Sheet" + i, panel, 0, 200, "sheet" + i)).ToArray();
        var handTips = Make("HandTips", panel, 100, -100, "hand");
        Button(panel, "Auto", 300, -200, "btn-auto", mi.ClickAuto);
        Button(panel, "Close", 300, 200, "btn-close", mi.ResumeCar);
        // Values must fit the field types: piano0Effects takes Image components but piano1Effects
        // the GameObjects themselves, and each clip is named after its key's sprite, as gita-key2.
        Set(mi, "dogHeads", new[] { Art("dog-idle"), Art("dog-playing") },
            "piano0Effects", keys[0].Select(k => Make("Effect", k.gameObject, 0, 0, "piano0-effect").GetComponent<Image>()).ToArray(),
            "piano0Dogs", Dogs(keys[0]), "mP0Clips", Clips(keys[0]),
            "piano1Effects", keys[1].Select(k => Make("Effect", k.gameObject, 0, 0, "piano1-effect")).ToArray(),
            "piano1Dogs", Dogs(keys[1]), "mP1Clips", Clips(keys[1]),
            "gitaImgs", keys[2].Select(k => k.GetComponent<Image>()).ToArray(), "mGClips", Clips(keys[2]),
            "handTips", handTips, "MIs", instruments, "sheets", sheets);

        Set(gm, "bgRectTr", background.transform, "speed", 10f, "playingPanel", panel, "cars", cars, "doAnim", doorMove,
            "completeDialog", complete, "carLoadingAudio", Clip("car-loading"), "carMovingAudio", Clip("car-moving"),
            "carBrakeAudio", Clip("car-brake"), "completeAudio", Clip("complete"));
    }

    /// <summary>
    /// x and y are set after SetParent, so they are relative to the parent; an object given an
    /// image gets a new sprite of width by height, 100 by 100 by default.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string sprite = null,
        float width = 100, float height = 100, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        if (sprite != null)
        {
            var image = go.AddComponent<Image>();
            image.sprite = Art(sprite, width, height);
            image.SetNativeSize();
        }
        // Objects are active by default; passing false deactivates at once, which during a scene
        // build calls no OnDisable because nothing has been enabled yet.
        go.SetActive(active);
        return go;
    }

    private static Button Button(GameObject parent, string name, float x, float y, string sprite, Action onClick)
    {
        // A null sprite leaves the button with no Image, and a null onClick with no listener.
        var button = Make(name, parent, x, y, sprite).AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// One Dog image per key, 50 above it, starting on dog-idle.
    /// </summary>
    private static Image[] Dogs(Button[] keys) => keys.Select(k => Make("Dog", k.gameObject, 0, 50, "dog-idle").GetComponent<Image>()).ToArray();

    /// <summary>
    /// Every key needs an Image, since each clip takes the name of its key's sprite.
    /// </summary>
    private static AudioClip[] Clips(Button[] keys) => keys.Select(k => Clip(k.GetComponent<Image>().sprite.name)).ToArray();

    private static Sprite Art(string name, float width = 100, float height = 100) => new Sprite(name, new Vector2(width, height));

    private static AudioClip Clip(string name) => new AudioClip(name);

    // Sets serialized fields by name, as the scene file does.
    private static void Set(object target, params object[] fields)
    {
        // Arguments come as name and value pairs: an odd count throws an index error on the last
        // name, and a name GetField cannot find gives null and a NullReferenceException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, fields[i + 1]);
        }
    }
}
