/*
 * Assembles the scene object by object and returns it without starting it. Thing, NewButton,
 * NewSlider and Script each call scene.Add, so objects sit in the scene in the order they are
 * built here. Script writes each named field into its new component by reflection through
 * Scene.Set. Nothing runs yet: the caller (Program.Main or the SceneTests constructor) must call
 * Start, which gives every script its Awake and then its Start in this order. Sliders, buttons and
 * targets are made inline as field values, each on its own object named after it, and the host and
 * tests reach them by that name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The massage scene, built in code as a user wires it in the inspector: every script of src/,
/// with two entries in every list it takes. Sprites and clips are blank placeholders.
/// </summary>
public static class MassageScene
{
    public static Scene Build()
    {
        Scene scene = new Scene();

        // Only x is set and y and z stay 0; active: false hides the object before any script
        // starts, which the menu and the objects shown at maximum relax need so they begin unseen.
        GameObject Thing(string name, float x = 0f, bool active = true)
        {
            GameObject gameObject = scene.Add(name);
            gameObject.transform.position = new Vector3(x, 0f, 0f);
            gameObject.SetActive(active);
            return gameObject;
        }

        // The Image goes on first so that a script can colour the button through
        // GetComponent<Image>, as the toggler does with the towel tint below.
        Button NewButton(string name)
        {
            GameObject gameObject = scene.Add(name);
            gameObject.AddComponent<Image>();
            return gameObject.AddComponent<Button>();
        }

        // The value is set before any script has hooked onValueChanged, so the change reaches no
        // listener. The stub clamps it into the default 0..1 range.
        Slider NewSlider(string name, float value = 0f)
        {
            Slider slider = scene.Add(name).AddComponent<Slider>();
            slider.value = value;
            return slider;
        }

        // A field name, public or private, is looked up by reflection, so a misspelt name throws
        // ArgumentException from Scene.Set while the scene is being built.
        void Script<T>(string name, params (string field, object value)[] fields) where T : MonoBehaviour, new()
        {
            T script = scene.Add(name).AddComponent<T>();
            foreach ((string field, object value) in fields)
            {
                Scene.Set(script, field, value);
            }
        }

        // The face, its sliders, its voice and the music.
        Animator face = scene.Add("Face").AddComponent<Animator>();
        // A second face animator, which the expression tests switch the controller over to.
        scene.Add("FaceB").AddComponent<Animator>();
        Slider smile = NewSlider("SmileSlider");
        Slider blush = NewSlider("BlushSlider");
        AudioSource voice = scene.Add("Voice").AddComponent<AudioSource>();
        AudioSource music = scene.Add("Music").AddComponent<AudioSource>();
        music.clip = new AudioClip("Waves");
        // Played before any script runs; with a clip set, the stub marks the source as playing.
        music.Play();

        // The smile and blush sliders are also handed to the sound player below, so one drag
        // reaches both scripts.
        Script<ExpressionController>("Expression",
            ("targetAnimator", face),
            ("sliderTriggerPairs", new[]
            {
                new SliderTriggerPair { pairName = "Smile", slider = smile, threshold = 0.5f, triggerNameAbove = "Smile", triggerNameBelow = "Neutral" },
                new SliderTriggerPair { pairName = "Blush", slider = blush, threshold = 0.7f, triggerNameAbove = "Blush", triggerNameBelow = "Calm" },
            }));
        Script<UISliderSoundPlayer>("SoundPlayer",
            ("targetAudioSource", voice),
            ("sliderAudioPairs", new List<SliderAudioPair>
            {
                new SliderAudioPair { slider = smile, threshold = 0.5f, overThresholdClip = new AudioClip("Giggle") },
                new SliderAudioPair { slider = blush, threshold = 0.7f, overThresholdClip = new AudioClip("Sigh") },
            }));
        // Music keeps the default volume range and voice is limited to 0.2..0.8. With its slider
        // at 1 the voice starts at 0.2 + (0.8 − 0.2) × 1 = 0.8, as the volume test expects.
        Script<VolumeController>("Volume",
            ("volumeSliderPairs", new[]
            {
                new VolumeSliderPair { pairName = "Music", volumeSlider = NewSlider("MusicVolume", 0.8f), audioSource = music },
                new VolumeSliderPair { pairName = "Voice", volumeSlider = NewSlider("VoiceVolume", 1f), audioSource = voice, minVolume = 0.2f, maxVolume = 0.8f },
            }));

        // Relaxing: two massages with their speed sliders, stop and reset buttons, and what shows at the maximum.
        Script<RelaxManager>("Relax",
            ("relaxSlider", NewSlider("RelaxSlider")),
            ("massageButtons", new[]
            {
                new MassageButtonData { button = NewButton("ShoulderButton"), speedSlider = NewSlider("ShoulderSpeed"), baseIncreaseRate = 5f, buttonName = "Shoulder" },
                new MassageButtonData { button = NewButton("HeadButton"), speedSlider = NewSlider("HeadSpeed"), baseIncreaseRate = 20f, buttonName = "Head" },
            }),
            ("stopButtons", new[] { NewButton("StopButton"), NewButton("StopIcon") }),
            ("resetButtons", new[] { NewButton("ResetButton"), NewButton("ResetIcon") }),
            ("objectsToShowOnMaxRelax", new[] { Thing("Sparkles", active: false), Thing("RelaxedMessage", active: false) }));

        // Toggles: a towel shown at the start and a lamp hidden at the start, its button dimmed.
        Button towelButton = NewButton("TowelButton");
        // Tinted before the toggler starts; the toggler tests read this colour as the shown state
        // and half of it, (0.5, 0.4, 0.3), as the hidden one.
        towelButton.GetComponent<Image>().color = new Color(1f, 0.8f, 0.6f, 1f);
        Script<ObjectToggler>("Toggler",
            ("togglePairs", new List<ObjectTogglePair>
            {
                new ObjectTogglePair { pairName = "Towel", toggleButton = towelButton, targetObjects = { Thing("Towel"), Thing("TowelFold") } },
                new ObjectTogglePair { pairName = "Lamp", toggleButton = NewButton("LampButton"), targetObjects = { Thing("Lamp"), Thing("LampGlow") }, initialVisibility = false },
            }));

        // A menu that two buttons open and two close.
        GameObject[] menu = { Thing("MenuPanel", active: false), Thing("MenuShade", active: false) };
        // Both pairs share the one menu array, so opening and closing act on the same two objects.
        Script<UIObjectManager>("Menu",
            ("buttonObjectPairs", new[]
            {
                new UIButtonObjectPair { buttons = new[] { NewButton("OpenMenuButton"), NewButton("MenuIcon") }, targetObjects = menu, showObjects = true },
                new UIButtonObjectPair { buttons = new[] { NewButton("CloseMenuButton"), NewButton("CloseX") }, targetObjects = menu, showObjects = false },
            }));

        // With a delay of 2 seconds, the hider test sees the tutorial still shown after 19 frames
        // of 0.1 s and hidden after the 20th.
        Script<HideMultipleObjectsWithDelay>("Hider",
            ("triggerButton", NewButton("HideTutorialButton")),
            ("delayTime", 2f),
            ("targetObjects", new[] { Thing("Tutorial"), Thing("TutorialArrow") }));

        Script<ImageChanger>("Background",
            ("targetImage", scene.Add("BackgroundImage").AddComponent<Image>()),
            ("buttonSpritePairs", new List<ImageChanger.ButtonSpritePair>
            {
                new ImageChanger.ButtonSpritePair { button = NewButton("DayButton"), sprite = new Sprite("Day") },
                new ImageChanger.ButtonSpritePair { button = NewButton("NightButton"), sprite = new Sprite("Night") },
            }));

        // The client moves itself to the bed; the helper, which moves nothing of its own, takes the client to the chair.
        GameObject bed = Thing("Bed", 3f);
        // A rotation other than identity, so the mover test can tell that the client took the
        // bed's rotation.
        bed.transform.rotation = new Quaternion(0f, 0.7071068f, 0f, 0.7071068f);
        // No targetObject is set, so the Client object itself is what moves. It must be added
        // before Helper, whose targetObject comes from scene.Find("Client").
        Script<ObjectMover>("Client",
            ("destination", bed.transform),
            ("moveButtons", new[] { NewButton("ToBedButton"), NewButton("BedIcon") }));
        Script<ObjectMover>("Helper",
            ("targetObject", scene.Find("Client").transform),
            ("destination", Thing("Chair", -2f).transform),
            ("moveButtons", new[] { NewButton("ToChairButton"), NewButton("ChairIcon") }));

        // Ball sits at the origin, where every object from Scene.Add starts; the ball test expects
        // it back there once it is 5 units away.
        Script<ResetPosition>("Ball", ("distanceToReset", 5f));

        Script<GameExitManager>("Exit",
            ("exitButtons", new List<Button> { NewButton("ExitButton"), NewButton("QuitIcon") }));

        // Each button sets its own width and height and leaves the full-screen state as it is.
        Script<ResolutionManager>("Resolution",
            ("resolutionSettings", new[]
            {
                new ResolutionSetting { selectButton = NewButton("HDButton"), width = 1280, height = 720, settingName = "HD" },
                new ResolutionSetting { selectButton = NewButton("QHDButton"), width = 2560, height = 1440, settingName = "QHD" },
            }));

        return scene;
    }
}
