// J26: the effect scripts and small behaviours, each driven by the messages and frames Unity gives it.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds bare objects with the script under test and checks the effect after EngineHost
/// steps. One Step is 1/30 s, so 19 steps is 0.633 s.
/// </summary>
public class EffectTests
{
    // An object with the given components; inactive ones are wired and then activated by the test.
    static GameObject Go(string name, bool active, params System.Type[] types)
    {
        GameObject go = new GameObject(name);
        // On an inactive object, Unity holds back Awake and OnEnable of added components until
        // activation, so fields set after Go take effect.
        go.SetActive(active);
        foreach (System.Type t in types)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>
    /// A tolerance of 0.01 absorbs floating-point drift from frame-by-frame motion. The message
    /// shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
    }

    [Fact]
    public void FxStatePlaysThenHidesUnderScenceAfterShowTime()
    {
        TestSetup.Fresh();
        GameObject scence = Go("Scence", true);
        GameObject fx = Go("fx", false, typeof(ParticleSystem), typeof(FxState));
        // Parented to Hand before activation, so the later parent check proves the move to the
        // object named Scence.
        fx.transform.parent = Go("Hand", true).transform;
        fx.SetActive(true);
        // Still playing at 0.9 s and hidden by 1.1 s, so the show time falls between the two.
        EngineHost.StepSeconds(0.9f);
        Assert.True(fx.GetComponent<ParticleSystem>().isPlaying);
        EngineHost.StepSeconds(0.2f);
        Assert.False(fx.activeSelf);
        Assert.False(fx.GetComponent<ParticleSystem>().isPlaying);
        Assert.Same(scence.transform, fx.transform.parent);
    }

    [Fact]
    public void AutoStopLoopedEffectStopsParticlesAndTranslateAfterDuration()
    {
        TestSetup.Fresh();
        GameObject go = Go("fx", true, typeof(ParticleSystem), typeof(CFX3_Demo_Translate), typeof(CFX3_AutoStopLoopedEffect));
        go.GetComponent<ParticleSystem>().Play();
        // Playing at 2.4 s and stopped by 2.6 s. The translate script is switched off at the same
        // point.
        EngineHost.StepSeconds(2.4f);
        Assert.True(go.GetComponent<ParticleSystem>().isPlaying);
        EngineHost.StepSeconds(0.2f);
        Assert.False(go.GetComponent<ParticleSystem>().isPlaying);
        Assert.False(go.GetComponent<CFX3_Demo_Translate>().enabled);
    }

    [Fact]
    public void DemoTranslateMovesAlongLocalAxisAtSpeed()
    {
        TestSetup.Fresh();
        GameObject go = Go("fx", false, typeof(CFX3_Demo_Translate));
        // A zero rotation isolates the movement. After 1 s the object sits at z = 30, which is 30
        // units a second along local forward.
        go.GetComponent<CFX3_Demo_Translate>().rotation = Vector3.zero;
        go.SetActive(true);
        EngineHost.StepSeconds(1f);
        Near(Vector3.zero, go.transform.localEulerAngles);
        Near(new Vector3(0, 0, 30), go.transform.position);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AutoDestructShurikenEndsObjectWhenParticlesDie(bool onlyDeactivate)
    {
        TestSetup.Fresh();
        GameObject go = Go("fx", false, typeof(ParticleSystem), typeof(CFX_AutoDestructShuriken));
        go.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        ParticleSystem ps = go.GetComponent<ParticleSystem>();
        (ps.loop, ps.duration, ps.startLifetime) = (false, 0.5f, 0.5f);
        ps.Play();
        go.SetActive(true);
        EngineHost.StepSeconds(0.9f);
        Assert.True(go.activeSelf);
        EngineHost.StepSeconds(0.7f);
        // Unity's overloaded == makes a destroyed object compare equal to null. The object
        // survives only when OnlyDeactivate is set, and never stays active.
        Assert.Equal(onlyDeactivate, go != null);
        Assert.False(go != null && go.activeSelf);
    }

    [Fact]
    public void AutodestructWhenNoChildrenGoesOnceChildIsGone()
    {
        TestSetup.Fresh();
        GameObject go = Go("fx", true, typeof(CFX_AutodestructWhenNoChildren));
        GameObject child = Go("child", true);
        child.transform.parent = go.transform;
        // Two frames with a child leave the object alone. Destroy takes effect at frame end, so
        // two more frames pass before the check.
        EngineHost.Step(2);
        Assert.True(go != null);
        Object.Destroy(child);
        EngineHost.Step(2);
        Assert.True(go == null);
    }

    [Fact]
    public void DemoRotateCameraOrbitsCenterAboutUp()
    {
        TestSetup.Fresh();
        GameObject cam = Go("cam", true, typeof(CFX_Demo_RotateCamera));
        // The camera starts 10 units from the centre along +x. After 3 s it is at (1,0,-10), a
        // quarter turn about up.
        cam.transform.position = new Vector3(11, 0, 0);
        cam.GetComponent<CFX_Demo_RotateCamera>().rotationCenter = Go("center", true).transform;
        cam.GetComponent<CFX_Demo_RotateCamera>().rotationCenter.position = new Vector3(1, 0, 0);
        EngineHost.StepSeconds(3f);
        Near(new Vector3(1, 0, -10), cam.transform.position);
    }

    [Fact]
    public void ShurikenThreadFixRestartsEmissionOneFrameLater()
    {
        TestSetup.Fresh();
        GameObject go = Go("fx", false, typeof(ParticleSystem));
        Go("child", true, typeof(ParticleSystem)).transform.parent = go.transform;
        // The script is added after the child is attached, so GetComponentsInChildren covers both
        // systems. Emission is off on activation and back on, and playing, after one frame.
        go.AddComponent<CFX_ShurikenThreadFix>();
        go.SetActive(true);
        ParticleSystem[] all = go.GetComponentsInChildren<ParticleSystem>();
        Assert.All(all, ps => Assert.False(ps.enableEmission));
        EngineHost.Step();
        Assert.All(all, ps => Assert.True(ps.enableEmission && ps.isPlaying));
    }

    [Fact]
    public void GoDesFadesAlphaToZeroOverASecond()
    {
        TestSetup.Fresh();
        GameObject go = Go("fx", true, typeof(MeshRenderer), typeof(GoDes));
        // 15 frames is 0.5 s, giving alpha 0.5. 31 frames is past 1 s, so alpha is at or below
        // zero.
        EngineHost.Step(15);
        Assert.Equal(0.5f, go.renderer.material.color.a, 2);
        EngineHost.Step(16);
        Assert.True(go.renderer.material.color.a <= 0f);
    }

    [Fact]
    public void PointEvtSpinsTwentyDegreesPerPhysicsStepAfterBeginRotation()
    {
        TestSetup.Fresh();
        GameObject go = Go("point", true, typeof(MeshRenderer), typeof(PointEvt));
        // No spin happens before BeginRotation.
        EngineHost.Step(3);
        Assert.Equal(0f, go.transform.localEulerAngles.y);
        go.GetComponent<PointEvt>().BeginRotation();
        float t0 = Time.fixedTime;
        EngineHost.Step(3);
        // Counts the fixed steps of 0.02 s that ran. Each one takes 20 degrees off y, so five
        // steps give 260.
        int steps = (int)System.Math.Round((Time.fixedTime - t0) / 0.02f);
        Assert.Equal(360f - 20f * steps, go.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void AnimationSpritePointsMaterialAtFrameOfTime()
    {
        TestSetup.Fresh();
        GameObject go = Go("sprite", true, typeof(MeshRenderer), typeof(AnimationSprite));
        EngineHost.Step(19);    // time 0.633: frame 6 at 10 fps, column 2, row 1 of a 4x4 sheet
        go.GetComponent<AnimationSprite>().playAniSprite(4, 4, 0, 0, 16, 10);
        // Scale is a quarter in each direction for the 4x4 sheet.
        Assert.Equal(new Vector2(0.5f, 0.5f), go.renderer.material.mainTextureOffset);
        Assert.Equal(new Vector2(0.25f, 0.25f), go.renderer.material.mainTextureScale);
    }

    [Fact]
    public void TestGetScrollsFlashMaterialWhileFlashing()
    {
        TestSetup.Fresh();
        GameObject go = Go("cube", true, typeof(MeshRenderer));
        // The material's name includes "Flash"; after ten frames the x offset reads 0.01.
        go.renderer.sharedMaterial = new Material { name = "colar1Flash" };
        go.AddComponent<TestGet>().isFlash = true;
        EngineHost.Step(10);
        Assert.Equal(0.01f, go.renderer.material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void TestTimeShowsAndPulsesCubeThenHidesIt()
    {
        TestSetup.Fresh();
        GameObject cube = Go("cube", false, typeof(MeshRenderer));
        TestTime test = Go("test", true, typeof(TestTime)).GetComponent<TestTime>();
        test.cube = cube;
        test.isstart = true;
        // Within five frames isstart is consumed, the cube is shown, and its alpha has dropped
        // below 1.
        EngineHost.Step(5);
        Assert.True(cube.activeSelf);
        Assert.False(test.isstart);
        Assert.True(cube.renderer.material.color.a < 1f);
        // isStop hides the cube on the next frame and logs a Time2: line.
        test.isStop = true;
        EngineHost.Step();
        Assert.False(cube.activeSelf);
        Assert.Contains(EngineHost.Log, l => l.Contains("Time2:"));
    }

    [Fact]
    public void DiceControllerPushesDiceAwayFromOrigin()
    {
        TestSetup.Fresh();
        GameObject a = Go("die0", true), b = Go("die1", true);
        // Each die's velocity points along its position away from the origin: +z for the die at
        // (0,0,2) and -x for the die at (-3,0,0).
        a.transform.position = new Vector3(0, 0, 2);
        b.transform.position = new Vector3(-3, 0, 0);
        Go("dice", true, typeof(DiceController)).GetComponent<DiceController>().dices = new[] { a.transform, b.transform };
        EngineHost.Step(5);
        Assert.False(a.rigidbody.useGravity);
        Near(Vector3.forward, a.rigidbody.velocity.normalized);
        Near(Vector3.right * -1f, b.rigidbody.velocity.normalized);
    }

    [Fact]
    public void DestoryAllCardDestroysCardsOnlyInItsWindowAtGameOver()
    {
        TestSetup.Fresh();
        // The floor only destroys cards at game over.
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_7OVER;
        GameObject floor = Go("Diban", true, typeof(BoxCollider), typeof(DestoryAllCard));
        GameObject card = Go("Card0", true, typeof(BoxCollider)), late = Go("Card1", true, typeof(BoxCollider));
        floor.GetComponent<DestoryAllCard>().isAllow = true;
        EngineHost.Step();
        // A card entering right after start is destroyed. After 7 s isAllow has cleared, so a card
        // entering then survives.
        floor.SendMessage("OnTriggerEnter", card.GetComponent<Collider>());
        EngineHost.StepSeconds(7f);
        floor.SendMessage("OnTriggerEnter", late.GetComponent<Collider>());
        EngineHost.Step();
        Assert.True(card == null);
        Assert.False(floor.GetComponent<DestoryAllCard>().isAllow);
        Assert.True(late != null);
    }

    // The hand animation's events: hands shown/hidden, the held tiles turned, sounds, and the delayed clip that
    // puts the hand back.
    [Theory]
    [InlineData(GameLogic.EU_GAME_STATE.GAME_7OVER, 90f)]
    [InlineData(GameLogic.EU_GAME_STATE.GAME_6PLAY, 30f)]
    public void HuPaiControllerAnimationEventsDriveHandsTilesAndSound(GameLogic.EU_GAME_STATE state, float tilesX)
    {
        TestSetup.Fresh();
        AudioPlayCtr audio = Go("InitGameInfo", true, typeof(AudioPlayCtr)).GetComponent<AudioPlayCtr>();
        // Clips "1" to "18" are registered so that the sound events find their clips. The
        // cards-down sound is expected to be "11".
        for (int i = 1; i <= 18; i++)
        {
            ResLoadController.gameAudiosKV[i.ToString()] = new AudioClip { name = i.ToString() };
        }
        HandController hct = Go("hand1", false, typeof(HandController)).GetComponent<HandController>();
        hct.self13TransParent = Go("my13", true);
        // Two distinguishable angles: at game over the held tiles turn to unHuCardsStandShow (90),
        // and during play to huCardsDownHide (30).
        hct.huCardsDownHide = new Vector3(30, 0, 0);
        hct.unHuCardsStandShow = new Vector3(90, 0, 0);
        GameObject go = Go("HuPai", false, typeof(Animation), typeof(HuPaiController));
        HuPaiController hu = go.GetComponent<HuPaiController>();
        (hu.HandBase, hu.leftHand, hu.rightHand, hu.hct) = (Go("HandBase", true), Go("L", true), Go("R", true), hct);
        hu.roomPos = HandController.EU_RoomPos.one1;
        go.SetActive(true);
        EngineHost.Step();
        Assert.False(hu.leftHand.activeSelf || hu.rightHand.activeSelf);

        GameLogic._gameState = state;
        go.SendMessage("EvtShowTwoHands");
        go.SendMessage("EvtHuRotateDownHide");
        go.SendMessage("EvtAudioCardsDown");
        EngineHost.StepSeconds(0.3f);
        Assert.True(hu.leftHand.activeSelf && hu.rightHand.activeSelf);
        Assert.Equal(tilesX, hct.self13TransParent.transform.eulerAngles.x, 1);
        Assert.Equal("11", audio.audioViews[3].clip.name);

        go.SendMessage("EvtHideTwoHands");
        hu.PlayHideShowCardsAnimation();
        // HandBase is moved so that the reset to the origin at the end of the hide/show clip is
        // visible.
        hu.HandBase.transform.position = new Vector3(0, 5, 0);
        EngineHost.StepSeconds(0.35f);
        // At 0.35 s the clip still plays and the left hand is still shown. By 1.35 s the hand is
        // hidden and HandBase is back at zero.
        Assert.True(hu.leftHand.activeSelf && go.animation.isPlaying);
        EngineHost.StepSeconds(1f);
        Assert.False(hu.leftHand.activeSelf);
        Assert.Equal(Vector3.zero, hu.HandBase.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }
}
