/*
 * Plays the scene from MassageScene.Build, started fresh in the constructor for each test, and
 * works it through the same paths as the console host: clicks through onClick.Invoke, slider
 * changes through value, and time through frames of 0.1 s. The assertions check what the scripts
 * left on the stub objects: active flags, positions, colours, sprites, clips, volumes, fired
 * triggers, screen size and the quit flag. Each new Scene clears Application.quitRequested, but
 * the screen values carry over from test to test, so the tests run one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine keeps static state (the screen, the quit request), so scenes do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's massage scene, wired as the start wires it, and works it as a
/// player does: clicks, slides, moves and waits.
/// </summary>
public class SceneTests
{
    private readonly Scene scene = MassageScene.Build();

    public SceneTests()
    {
        scene.Start();
    }

    private T Get<T>(string name) where T : Component => scene.Find(name).GetComponent<T>();

    private bool Active(string name) => scene.Find(name).activeSelf;

    /// <summary>
    /// Unlike the console host, this clicks a button even when its object is hidden.
    /// </summary>
    private void Click(string name) => Get<Button>(name).onClick.Invoke();

    private void Slide(string name, float value) => Get<Slider>(name).value = value;

    private void Wait(float seconds)
    {
        // Rounded to the nearest whole frame: 1.9 / 0.1f is near 19 but not exact, and rounding
        // keeps it at 19 frames.
        for (int frame = 0; frame < System.Math.Round(seconds / 0.1f); frame++)
        {
            scene.Frame(0.1f);
        }
    }

    private string[] Triggers(string face = "Face") => Get<Animator>(face).firedTriggers.ToArray();

    [Fact]
    public void ExpressionFiresEachPairsTriggerOncePerCrossing()
    {
        // Smile's threshold is 0.5 and reaching it exactly fires Smile; 0.9 stays above and fires
        // nothing more.
        Slide("SmileSlider", 0.5f);
        Slide("SmileSlider", 0.9f);
        // Blush starts below its 0.7 threshold, so 0.6 fires no Calm, and 0.7 fires Blush.
        Slide("BlushSlider", 0.6f);
        Slide("BlushSlider", 0.7f);
        // Dropping to 0.49 fires Neutral once; 0.1 is still below and adds nothing.
        Slide("SmileSlider", 0.49f);
        Slide("SmileSlider", 0.1f);
        Assert.Equal(new[] { "Smile", "Blush", "Neutral" }, Triggers());
    }

    [Fact]
    public void ExpressionCallsChangeThresholdStateAndAnimator()
    {
        ExpressionController expression = Get<ExpressionController>("Expression");
        // With a threshold of 5, beyond the slider's maximum of 1, 0.99 fires nothing, yet at 1
        // the pair counts as above. That step fires Smile on Face, the one trigger found there
        // later.
        expression.SetThreshold(0, 5f);
        Slide("SmileSlider", 0.99f);
        Assert.Empty(Triggers());
        Slide("SmileSlider", 1f);
        Assert.True(expression.IsAboveThreshold(0));
        // An index past the two pairs reads as false rather than throwing.
        Assert.False(expression.IsAboveThreshold(2));

        // After the reset the pair is below again, so moving from 1 to 0.95 over the new 0.9
        // threshold fires Smile, now on FaceB.
        expression.ResetTriggerState(0);
        Assert.False(expression.IsAboveThreshold(0));
        expression.SetTargetAnimator(Get<Animator>("FaceB"));
        expression.SetThreshold(0, 0.9f);
        Slide("SmileSlider", 0.95f);
        Assert.Equal(new[] { "Smile" }, Triggers());
        Assert.Equal(new[] { "Smile" }, Triggers("FaceB"));

        // An empty trigger name and a null animator both fire nothing.
        expression.TriggerAnimation("");
        expression.SetTargetAnimator(null);
        expression.TriggerAnimation("Wink");
        Assert.Equal(new[] { "Smile" }, Triggers("FaceB"));

        // 0.8 puts Blush above its 0.7 threshold, and ResetAllTriggerStates brings it back below.
        Slide("BlushSlider", 0.8f);
        expression.ResetAllTriggerStates();
        Assert.False(expression.IsAboveThreshold(1));
    }

    [Fact]
    public void SoundSwitchesToThePairsClipAndBackToTheEarlierOne()
    {
        AudioSource voice = Get<AudioSource>("Voice");
        // At Smile's threshold of 0.5 the voice takes Giggle and plays.
        Slide("SmileSlider", 0.5f);
        Assert.Equal("Giggle", voice.clip.name);
        Assert.True(voice.isPlaying);

        // Blush reaching 0.7 switches to Sigh; moving Smile within its above range keeps Sigh.
        Slide("BlushSlider", 0.7f);
        Slide("SmileSlider", 0.8f);
        Assert.Equal("Sigh", voice.clip.name);
        // When Blush drops below, the voice returns to Giggle, the clip of the pair still above.
        Slide("BlushSlider", 0.2f);
        Assert.Equal("Giggle", voice.clip.name);
        Assert.True(voice.isPlaying);

        // With no pair above, the clip is cleared and playback stops.
        Slide("SmileSlider", 0.3f);
        Assert.Null(voice.clip);
        Assert.False(voice.isPlaying);
    }

    [Fact]
    public void VolumeFollowsItsSliderWithinThePairsRange()
    {
        // Music keeps the default range, so its volume is its slider's 0.8; the voice slider at 1
        // maps to the voice's 0.8 maximum.
        Assert.Equal(0.8f, Get<AudioSource>("Music").volume, 4);
        Assert.Equal(0.8f, Get<AudioSource>("Voice").volume, 4);
        Slide("VoiceVolume", 0.25f);
        // 0.2 + (0.8 − 0.2) × 0.25 = 0.35.
        Assert.Equal(0.35f, Get<AudioSource>("Voice").volume, 4);
        Slide("MusicVolume", 0.5f);
        Assert.Equal(0.5f, Get<AudioSource>("Music").volume, 4);
    }

    [Fact]
    public void VolumeCallsClampMuteAndReapply()
    {
        VolumeController volume = Get<VolumeController>("Volume");
        int notified = 0;
        Get<Slider>("VoiceVolume").onValueChanged.AddListener(_ => notified++);
        // A volume of 0.9 is held at the voice's 0.8 maximum, and the slider moves to (0.8 − 0.2)
        // / 0.6 = 1 without notifying.
        volume.SetVolume(1, 0.9f);
        Assert.Equal(0.8f, volume.GetVolume(1), 4);
        Assert.Equal(1f, Get<Slider>("VoiceVolume").value, 4);
        // 0.5 maps back to (0.5 − 0.2) / 0.6 = 0.5 on the slider; notified stays 0 through both
        // calls.
        volume.SetVolume(1, 0.5f);
        Assert.Equal(0.5f, Get<Slider>("VoiceVolume").value, 4);
        Assert.Equal(0, notified);
        // An index out of range reads as 0.
        Assert.Equal(0f, volume.GetVolume(7));

        // Mute and Unmute touch only their own pair, so after MuteAll and Unmute(1) Music is still
        // muted.
        volume.Mute(0);
        Assert.True(Get<AudioSource>("Music").mute);
        Assert.False(Get<AudioSource>("Voice").mute);
        volume.MuteAll();
        volume.Unmute(1);
        Assert.False(Get<AudioSource>("Voice").mute);
        Assert.True(Get<AudioSource>("Music").mute);
        // Unmuting keeps the volume that was set before.
        volume.UnmuteAll();
        Assert.False(Get<AudioSource>("Music").mute);
        Assert.Equal(0.8f, Get<AudioSource>("Music").volume, 4);

        // The maximum of 2 behaves as 1: with the slider at 0.8 the volume is 0.5 + (1 − 0.5) ×
        // 0.8 = 0.9.
        volume.SetVolumeRange(0, 0.5f, 2f);
        Assert.Equal(0.9f, Get<AudioSource>("Music").volume, 4);
    }

    [Fact]
    public void SuppressedEvaluatorsIgnoreSlidersAndResetClearsThresholdState()
    {
        ISliderEvaluator[] evaluators = { Get<ExpressionController>("Expression"), Get<UISliderSoundPlayer>("SoundPlayer"), Get<VolumeController>("Volume") };
        foreach (ISliderEvaluator evaluator in evaluators) evaluator.SetEvaluationSuppressed(true);
        // While suppressed, neither slider reaches its scripts: no trigger, no clip, and the voice
        // keeps 0.8.
        Slide("SmileSlider", 0.9f);
        Slide("VoiceVolume", 0f);
        Assert.Empty(Triggers());
        Assert.Null(Get<AudioSource>("Voice").clip);
        Assert.Equal(0.8f, Get<AudioSource>("Voice").volume, 4);

        foreach (ISliderEvaluator evaluator in evaluators) evaluator.SetEvaluationSuppressed(false);
        // Re-enabled, the slider fires Smile, since its state never went above while suppressed;
        // VoiceVolume at 0.5 gives 0.2 + 0.6 × 0.5 = 0.5.
        Slide("SmileSlider", 0.8f);
        Slide("VoiceVolume", 0.5f);
        Assert.Equal(new[] { "Smile" }, Triggers());
        Assert.Equal("Giggle", Get<AudioSource>("Voice").clip.name);
        Assert.Equal(0.5f, Get<AudioSource>("Voice").volume, 4);

        // Resetting drops the above state, so 0.7 fires Smile a second time and the stopped voice
        // plays again.
        foreach (ISliderEvaluator evaluator in evaluators) evaluator.ResetInternalState();
        Get<AudioSource>("Voice").Stop();
        Slide("SmileSlider", 0.7f);
        Assert.Equal(new[] { "Smile", "Smile" }, Triggers());
        Assert.True(Get<AudioSource>("Voice").isPlaying);
    }

    [Fact]
    public void MassageRaisesRelaxUntilStoppedAndShowsTheMaxObjectsOnce()
    {
        RelaxManager relax = Get<RelaxManager>("Relax");
        // The shoulder's base rate is 5 per second, so 10 frames of 0.1 s give 5.
        Click("ShoulderButton");
        Wait(1f);
        Assert.Equal(5f, relax.CurrentRelaxValue, 3);
        // The expected 12.5 is 5 plus one second at 5 × 1.5.
        Slide("ShoulderSpeed", 1.5f);
        Wait(1f);
        Assert.Equal(12.5f, relax.CurrentRelaxValue, 3);
        Assert.Equal(12.5f, Get<Slider>("RelaxSlider").value, 3);

        // Clicking another massage switches the rate to its 20; clicking the running one again
        // stops it, and the next second adds nothing.
        Click("HeadButton");
        Assert.Equal(20f, relax.CurrentIncreaseRate, 3);
        Click("HeadButton");
        Wait(1f);
        Assert.False(relax.IsMassaging);
        Assert.Equal(12.5f, relax.CurrentRelaxValue, 3);

        Click("HeadButton");
        // The second stop button ends the massage as well.
        Click("StopIcon");
        Assert.False(relax.IsMassaging);

        // At 20 per second, five seconds would take 12.5 to 112.5; the value stops at 100 and the
        // max-relax objects show.
        Click("HeadButton");
        Wait(5f);
        Assert.Equal(100f, relax.CurrentRelaxValue, 3);
        Assert.True(Active("Sparkles") && Active("RelaxedMessage"));
        // Once hidden by hand, Sparkles stays hidden over further frames, so the objects are shown
        // on reaching the maximum and not every frame after.
        scene.Find("Sparkles").SetActive(false);
        Wait(0.5f);
        Assert.False(Active("Sparkles"));

        // Reset zeroes the value, stops the massage and hides the max objects; reaching 100 by a
        // direct call shows them again.
        Click("ResetIcon");
        Assert.Equal(0f, relax.CurrentRelaxValue);
        Assert.False(relax.IsMassaging || Active("RelaxedMessage"));
        relax.IncreaseRelaxValue(100f);
        Assert.True(Active("RelaxedMessage"));
    }

    [Fact]
    public void RelaxCallsClampAndKeepTheRate()
    {
        RelaxManager relax = Get<RelaxManager>("Relax");
        // The value is held within 0..100: taking 10 from 0 and adding −10 both leave 0, and
        // adding 150 stops at 100.
        relax.DecreaseRelaxValue(10f);
        relax.IncreaseRelaxValue(-10f);
        Assert.Equal(0f, relax.CurrentRelaxValue);
        relax.IncreaseRelaxValue(150f);
        Assert.Equal(100f, relax.CurrentRelaxValue);

        relax.ResetRelaxValue();
        // StartMassage adds nothing over this second; after SetRelaxIncreaseRate(3) the next
        // second adds 3.
        relax.StartMassage();
        Wait(1f);
        Assert.Equal(0f, relax.CurrentRelaxValue);
        relax.SetRelaxIncreaseRate(3f);
        Wait(1f);
        Assert.Equal(3f, relax.CurrentRelaxValue, 3);
        // StartMassageWithRate leaves 10 as the rate, and StartMassage after a stop reuses it: 3 +
        // 10 = 13.
        relax.StartMassageWithRate(10f);
        relax.StopMassage();
        relax.StartMassage();
        Wait(1f);
        Assert.Equal(13f, relax.CurrentRelaxValue, 3);
    }

    [Fact]
    public void TogglerButtonsToggleTheirPairAndDimWhileHidden()
    {
        Color towel = new Color(1f, 0.8f, 0.6f, 1f);
        // Lamp starts hidden and its white button is halved to 0.5 grey; the towel button keeps
        // its own tint while shown.
        Assert.False(Active("Lamp") || Active("LampGlow"));
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Get<Image>("LampButton").color);
        Assert.Equal(towel, Get<Image>("TowelButton").color);

        // Hiding halves the red, green and blue of the tint, so (1, 0.8, 0.6) becomes (0.5, 0.4,
        // 0.3), and alpha stays 1.
        Click("TowelButton");
        Assert.False(Active("Towel") || Active("TowelFold"));
        Assert.Equal(new Color(0.5f, 0.4f, 0.3f, 1f), Get<Image>("TowelButton").color);
        Click("TowelButton");
        Click("LampButton");
        Assert.True(Active("Towel") && Active("Lamp") && Active("LampGlow"));
        Assert.Equal(towel, Get<Image>("TowelButton").color);
        Assert.Equal(Color.white, Get<Image>("LampButton").color);
    }

    [Fact]
    public void TogglerCallsByIndexAndName()
    {
        ObjectToggler toggler = Get<ObjectToggler>("Toggler");
        Assert.Equal(2, toggler.PairCount);
        Assert.Equal("Lamp", toggler.GetPairName(1));
        // Index 2 is past the two pairs and gives an empty name; index −1 reads as not visible.
        Assert.Equal(string.Empty, toggler.GetPairName(2));
        Assert.False(toggler.IsVisible(1));
        Assert.False(toggler.IsVisible(-1));

        // By-name calls return whether a pair matched, and Sauna matches none.
        Assert.True(toggler.ToggleByName("Lamp"));
        Assert.True(toggler.IsVisible(1) && Active("Lamp"));
        Assert.False(toggler.ToggleByName("Sauna"));
        Assert.True(toggler.SetVisibilityByName("Towel", false));
        Assert.False(Active("Towel"));
        toggler.ShowObjects(0);
        toggler.HideObjects(1);
        Assert.True(Active("Towel") && !Active("Lamp"));
        // An index out of range changes nothing.
        toggler.ToggleVisibility(5);
        toggler.HideAll();
        Assert.False(Active("Towel") || Active("LampGlow"));
        toggler.ShowAll();
        Assert.True(Active("TowelFold") && Active("LampGlow"));
    }

    [Fact]
    public void ObjectManagerButtonsSetTheirPairsState()
    {
        // Both buttons of a pair do the same, and opening twice keeps the menu open.
        Click("MenuIcon");
        Assert.True(Active("MenuPanel") && Active("MenuShade"));
        Click("OpenMenuButton");
        Assert.True(Active("MenuPanel"));
        Click("CloseX");
        Assert.False(Active("MenuPanel") || Active("MenuShade"));

        UIObjectManager menu = Get<UIObjectManager>("Menu");
        // Toggling shows the closed menu's shade again, hiding by index then showing turns the
        // panel off and on, and index 9 is past the pairs and changes nothing.
        menu.ToggleObjects(0);
        Assert.True(Active("MenuShade"));
        menu.HideObjects(1);
        Assert.False(Active("MenuPanel"));
        menu.ShowObjects(0);
        menu.ShowObjects(9);
        Assert.True(Active("MenuPanel"));
        // Reset gives each pair the opposite of its state, the last pair last.
        menu.ResetAllObjects();
        Assert.True(Active("MenuPanel") && Active("MenuShade"));
        // An empty first slot leaves the next object to decide.
        Scene.Set(menu, "buttonObjectPairs", new[] { new UIButtonObjectPair { targetObjects = new[] { null, scene.Find("MenuShade") } } });
        menu.ToggleObjects(0);
        Assert.False(Active("MenuShade"));
    }

    [Fact]
    public void HiderHidesItsObjectsAfterTheDelay()
    {
        // The 2 second delay ends on the 20th frame of 0.1 s, so after 19 frames the objects are
        // still shown.
        Click("HideTutorialButton");
        Wait(1.9f);
        Assert.True(Active("Tutorial") && Active("TutorialArrow"));
        Wait(0.1f);
        Assert.False(Active("Tutorial") || Active("TutorialArrow"));
    }

    [Fact]
    public void ImageChangerPutsEachButtonsSprite()
    {
        // Each button puts its own sprite, and the last click wins.
        Click("NightButton");
        Assert.Equal("Night", Get<Image>("BackgroundImage").sprite.name);
        Click("DayButton");
        Assert.Equal("Day", Get<Image>("BackgroundImage").sprite.name);
    }

    [Fact]
    public void MoverButtonsMoveTheTargetOrItself()
    {
        Transform client = scene.Find("Client").transform;
        // The client takes the bed's position and rotation; through the helper it then takes the
        // chair's, whose rotation is identity, while the helper itself stays at the origin.
        Click("BedIcon");
        Assert.Equal(new Vector3(3f, 0f, 0f), client.position);
        Assert.Equal(scene.Find("Bed").transform.rotation, client.rotation);
        Click("ToChairButton");
        Assert.Equal(new Vector3(-2f, 0f, 0f), client.position);
        Assert.Equal(Quaternion.identity, client.rotation);
        Assert.Equal(new Vector3(0f, 0f, 0f), scene.Find("Helper").transform.position);
    }

    [Fact]
    public void BallSnapsBackFromTheResetDistance()
    {
        Transform ball = scene.Find("Ball").transform;
        // At 4.9 units the ball stays; (3, 4, 0) is exactly √(9 + 16) = 5 away and sends it back
        // to the origin, so the distance itself already counts.
        ball.position = new Vector3(0f, 4.9f, 0f);
        Wait(0.1f);
        Assert.Equal(new Vector3(0f, 4.9f, 0f), ball.position);
        ball.position = new Vector3(3f, 4f, 0f);
        Wait(0.1f);
        Assert.Equal(new Vector3(0f, 0f, 0f), ball.position);
    }

    [Fact]
    public void ExitButtonsQuit()
    {
        // A new Scene clears the quit flag, so this holds even after another test has quit.
        Assert.False(Application.quitRequested);
        Click("QuitIcon");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ResolutionButtonsSetTheScreenAndKeepFullScreen()
    {
        // fullScreen is set to false first so the test can tell it was kept, not set to true; this
        // static value stays set for later tests.
        Screen.fullScreen = false;
        Click("QHDButton");
        Assert.Equal((2560, 1440, false), (Screen.width, Screen.height, Screen.fullScreen));
        Click("HDButton");
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
    }

    [Fact]
    public void DestroyingTheSceneUnhooksTheScripts()
    {
        // After OnDestroy, the clicks, slides and second of frames change nothing the scripts had
        // wired: the towel stays shown, nothing moves, no trigger fires and quit is not requested.
        scene.Destroy();
        Click("TowelButton");
        Click("ShoulderButton");
        Click("ToBedButton");
        Slide("SmileSlider", 1f);
        Slide("VoiceVolume", 0f);
        Click("QuitIcon");
        Wait(1f);
        Assert.True(Active("Towel"));
        Assert.False(Get<RelaxManager>("Relax").IsMassaging);
        Assert.Equal(new Vector3(0f, 0f, 0f), scene.Find("Client").transform.position);
        Assert.Empty(Triggers());
        Assert.Null(Get<AudioSource>("Voice").clip);
        Assert.Equal(0.8f, Get<AudioSource>("Voice").volume, 4);
        Assert.False(Application.quitRequested);
    }
}
