// J21-J25: the set-panel slide and check tints, the treasure box hand, button sounds, the screenshot
// and camera panels, the mouse hook, the image list and the tooltip.
using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class PanelTests
{
    static GameObject Labelled(string name)
    {
        // The object gets a UILabel child, which is the label the checks are expected to tint
        // through GetComponentInChildren.
        GameObject go = new GameObject(name);
        new GameObject("Label").AddComponent<UILabel>().transform.parent = go.transform;
        return go;
    }

    [Fact]
    public void SetPanelSlidesOutInTheCornerAndBackWhenTheMouseLeaves()
    {
        TestSetup.Fresh();
        GameObject panel = new GameObject("GameSet");
        UIGameSetTween tw = new GameObject("SetTween").AddComponent<UIGameSetTween>();
        tw.tweenGameObject = panel;
        tw.ToPos = new Vector3(0, 100, 0);
        // The asserts treat these as mouse bounds: a position below (100, 80) slides the panel
        // out, and leaving the (300, 250) box slides it back.
        tw.outPos = new Vector2(100, 80);
        tw.inPos = new Vector2(300, 250);
        tw.duration = 0.5f;
        EngineHost.MousePosition = new Vector3(50, 200, 0);
        // At (50, 200) only x is inside the corner, so no TweenPosition is added.
        EngineHost.Step();
        Assert.Null(panel.GetComponent<TweenPosition>());
        EngineHost.MousePosition = new Vector3(50, 60, 0);
        // A full second covers the 0.5 s duration, so the panel has reached ToPos.
        EngineHost.StepSeconds(1f);
        Assert.Equal(tw.ToPos, panel.transform.localPosition);
        EngineHost.MousePosition = new Vector3(200, 200, 0);
        // (200, 200) is still inside the (300, 250) box, so the panel stays out.
        EngineHost.StepSeconds(1f);
        Assert.Equal(tw.ToPos, panel.transform.localPosition);
        EngineHost.MousePosition = new Vector3(200, 260, 0);
        // A y of 260 is past 250, so the panel slides back to zero and isTweenOut is cleared.
        EngineHost.StepSeconds(1f);
        Assert.Equal(Vector3.zero, panel.transform.localPosition);
        Assert.False(tw.isTweenOut);
    }

    [Fact]
    public void ChecksTintTheirOwnLabelsTheLastOneRed()
    {
        TestSetup.Fresh();
        UIGameSetTween tw = new GameObject("SetTween").AddComponent<UIGameSetTween>();
        // The tween's own object is both the tweened object and the checks' event receiver.
        tw.tweenGameObject = tw.gameObject;
        GameObject[] cks = new GameObject[4];
        string[] fns = { "OnActivate", "OnActivate1", "OnActivate2", "OnActivate3" };
        for (int i = 0; i < 4; i++)
        {
            cks[i] = Labelled("ck" + i);
            UICheckbox box = cks[i].AddComponent<UICheckbox>();
            box.eventReceiver = tw.gameObject;
            box.functionName = fns[i];
            // Only ck1 starts unchecked, so it alone starts grey.
            box.startsChecked = i != 1;
        }
        (tw.ck1, tw.ck2, tw.ck3, tw.ck4) = (cks[0], cks[1], cks[2], cks[3]);
        EngineHost.Step();
        // Checked labels are white except the fourth, which is red; unchecked ones are grey.
        Color[] tints = { Color.white, Color.grey, Color.white, Color.red };
        Assert.Equal(tints, cks.Select(c => c.GetComponentInChildren<UILabel>().color));
        // Clicking the fourth check unchecks it, and its label turns grey like any other unchecked
        // one.
        cks[3].SendMessage("OnClick");
        Assert.Equal(Color.grey, cks[3].GetComponentInChildren<UILabel>().color);
    }

    [Theory]
    [InlineData(1, 5f)]
    [InlineData(0, -5f)]
    public void MyBoxShowsTheHandThroughTheHandCameraWhileEnabled(byte sex, float cameraX)
    {
        TestSetup.Fresh();
        Camera cam = new GameObject("UIHandCamera").AddComponent<Camera>();
        // The hand camera renders into this texture, which the box is expected to show through
        // uiHandTexture.
        cam.targetTexture = new RenderTexture(64, 64, 16);
        GameObject boxGo = new GameObject("MyBox");
        UISetMyBox box = boxGo.AddComponent<UISetMyBox>();
        box.UIBoxPanel = new GameObject("UIBoxPanel");
        box.myPanelButton = new GameObject("MyPanelButton");
        box.uiHandTexture = new GameObject("HandTexture").AddComponent<UITexture>();
        box.manCamera = new Vector3(5, 0, 0);
        box.womenCamera = new Vector3(-5, 0, 0);
        EngineHost.Step();
        // After the first frame, the panel, the button and the texture are all expected to be
        // hidden.
        Assert.False(box.UIBoxPanel.activeSelf || box.myPanelButton.activeSelf || box.uiHandTexture.gameObject.activeSelf);
        GameObject hand = new GameObject("Hand");
        hand.AddComponent<Animation>();
        // Sex 1 selects manCamera and 0 selects womenCamera, giving the camera an x of 5 or -5.
        // The hand is expected to be moved under the camera.
        box.SetUIHand(hand, sex);
        Assert.Equal(cameraX, cam.transform.localPosition.x);
        Assert.Same(cam.transform, hand.transform.parent);
        Assert.Same(cam.targetTexture, box.uiHandTexture.mainTexture);
        Assert.True(box.myPanelButton.activeSelf);
        // Disabling the box hides the camera and the texture. Enabling it shows them again and
        // replays the hand's animation.
        boxGo.SetActive(false);
        Assert.False(cam.gameObject.activeSelf || box.uiHandTexture.gameObject.activeSelf);
        boxGo.SetActive(true);
        Assert.True(cam.gameObject.activeSelf && box.uiHandTexture.gameObject.activeSelf);
        Assert.True(hand.animation.isPlaying);
        boxGo.SetActive(false);
        Assert.False(hand.animation.isPlaying);
    }

    [Theory]
    [InlineData(true, "OnClick", null, 0, false, true)]
    [InlineData(false, "OnClick", null, 0, false, false)]
    [InlineData(false, "OnClick", null, 1, true, false)]
    [InlineData(false, "OnHover", true, 1, true, true)]
    [InlineData(true, "OnHover", false, 2, true, true)]
    [InlineData(false, "OnPress", false, 4, true, true)]
    public void ButtonSoundsPlayOnTheirTrigger(bool mj, string message, object arg, int trigger, bool enabled, bool plays)
    {
        TestSetup.Fresh();
        GameObject btn = new GameObject("Btn");
        AudioClip clip = new AudioClip { name = "click" };
        // mj picks which of the two sound classes is tested, and the trigger number is cast to
        // that class's own enum.
        if (mj)
        {
            UIButtonSoundMJ s = btn.AddComponent<UIButtonSoundMJ>();
            (s.audioClip, s.trigger, s.enabled) = (clip, (UIButtonSoundMJ.Trigger)trigger, enabled);
        }
        else
        {
            UIButtonHuPeng s = btn.AddComponent<UIButtonHuPeng>();
            (s.audioClip, s.trigger, s.enabled) = (clip, (UIButtonHuPeng.Trigger)trigger, enabled);
        }
        // A null arg sends the message without a parameter, as OnClick takes none; OnHover and
        // OnPress get the bool.
        if (arg == null)
        {
            btn.SendMessage(message);
        }
        else
        {
            btn.SendMessage(message, arg);
        }
        // A played sound is detected on the object named "NGUI Sound" through its AudioSource.
        GameObject sound = GameObject.Find("NGUI Sound");
        Assert.Equal(plays, sound != null && sound.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PrintScreenButtonWritesAPng()
    {
        TestSetup.Fresh();
        string cwd = Directory.GetCurrentDirectory();
        // The screenshot is written to the working folder, so that folder points at the test
        // folder and is restored in finally.
        Directory.SetCurrentDirectory(TestSetup.Dir);
        try
        {
            new GameObject("PrintScreen").AddComponent<PrintScreen>().textureJiePing = new Texture2D(30, 30) { name = "jieping" };
            EngineHost.Step();
            // A plain frame writes no file; the PNG appears only after the button is pressed.
            Assert.Empty(Directory.GetFiles(TestSetup.Dir, "*.png"));
            // The button is addressed by the texture's name.
            EngineHost.PressButton("jieping");
            EngineHost.Step();
            Assert.Matches(@"XueZhan\d{14}\.png$", Assert.Single(Directory.GetFiles(TestSetup.Dir, "*.png")));
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
    }

    [Fact]
    public void TuningPanelSetsTheCameraAndTheLightFromItsFields()
    {
        TestSetup.Fresh();
        Test t = new GameObject("Test").AddComponent<Test>();
        t.camera = new GameObject("Camera13").AddComponent<Camera>();
        t.Light13 = new GameObject("Light13").AddComponent<Light>();
        // Each SetText call gives the field showing the first value the second one: the x position
        // becomes 1.5, the angle 10 and the light intensity 0.6.
        EngineHost.SetText("0.12", "1.5");
        EngineHost.SetText("7", "10");
        EngineHost.SetText("0.28", "0.6");
        EngineHost.PressButton("SetCamera");
        EngineHost.PressButton("SetLight");
        EngineHost.Step();
        // y and z keep the panel's own field values of 2.65 and -6.28.
        Assert.Equal(new Vector3(1.5f, 2.65f, -6.28f), t.camera.transform.localPosition);
        Assert.Equal(10f, t.camera.transform.localEulerAngles.x, 3);
        Assert.Equal(1.27f, t.camera.orthographicSize);
        Assert.Equal(0.6f, t.Light13.intensity);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TuningPanelStopsAtABadNumberAndDefaultResetsOnlyThePosition()
    {
        TestSetup.Fresh();
        Test t = new GameObject("Test").AddComponent<Test>();
        t.camera = new GameObject("Camera13").AddComponent<Camera>();
        t.camera.transform.localPosition = new Vector3(9, 9, 9);
        t.camera.orthographicSize = 3f;
        // Only z gets a non-number, "x".
        EngineHost.SetText("-6.28", "x");
        EngineHost.PressButton("SetCamera");
        EngineHost.Step();
        // The parse failure surfaces as one FormatException, and the camera keeps (9, 9, 9).
        Assert.IsType<FormatException>(Assert.Single(EngineHost.Exceptions));
        Assert.Equal(new Vector3(9, 9, 9), t.camera.transform.localPosition);
        Assert.Equal("x", t.cameraZ);
        // DefaultCamera resets the position to (0, 2.65, -6.28) but leaves orthographicSize at 3.
        EngineHost.PressButton("DefaultCamera");
        EngineHost.Step();
        Assert.Equal(new Vector3(0, 2.65f, -6.28f), t.camera.transform.localPosition);
        Assert.Equal(3f, t.camera.orthographicSize);
    }

    [Fact]
    public void MouseHookIsInstalledAfterTwoSecondsAndPassesEventsOn()
    {
        TestSetup.Fresh();
        new GameObject("Hook").AddComponent<HookLogic>();
        EngineHost.StepSeconds(1.9f);
        // The hook log does not exist yet at 1.9 s; 0.2 s more passes the two-second mark.
        Assert.False(File.Exists(TestSetup.User32Log));
        EngineHost.StepSeconds(0.2f);
        IntPtr info = Marshal.AllocHGlobal(32);     // MOUSEHOOKSTRUCT in a 64-bit process
        try
        {
            // The struct is zeroed so the hook reads defined values.
            Marshal.Copy(new byte[32], 0, info, 32);
            // 0x200 is 512, the number the log records. The event is expected to reach the hook
            // and be passed on through CallNextHookEx.
            KernelServer.U32_SendMouseEvent(0, (IntPtr)0x200, info);
        }
        finally
        {
            Marshal.FreeHGlobal(info);
        }
        Assert.Equal(new[] { "SetWindowsHookEx 7 1", "MouseEvent 0 512", "CallNextHookEx 1 0 512" }, File.ReadAllLines(TestSetup.User32Log));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ImageListRequestsEachListedJpgInTurn()
    {
        TestSetup.Fresh();
        // ImageConfig.xml is read from the data path's Resources/XML folder.
        EngineHost.DataPath = Path.Combine(TestSetup.Dir, "Data");
        Directory.CreateDirectory(EngineHost.DataPath + "/Resources/XML");
        File.WriteAllText(EngineHost.DataPath + "/Resources/XML/ImageConfig.xml",
            "<config><image img=\"/b\" name=\"B\"/><image img=\"/a\" name=\"A\"/></config>");
        // Only a.jpg exists, in the test folder, and its two bytes are expected to be read at the
        // end.
        File.WriteAllBytes(TestSetup.Dir + "/a.jpg", new byte[] { 0xFF, 0xD8 });
        LoadImage loader = new GameObject("LoadImage").AddComponent<LoadImage>();
        EngineHost.Step();
        // One request is logged per frame, in config order, B before A. Each line is the img path
        // with .jpg, then "://name:" and the name.
        Assert.Equal(new[] { "/b.jpg://name:B" }, EngineHost.Log);
        EngineHost.Step();
        Assert.Equal(new[] { "/b.jpg://name:B", "/a.jpg://name:A" }, EngineHost.Log);
        // Two more frames log nothing, so each image is requested once.
        EngineHost.Step(2);
        Assert.Equal(2, EngineHost.Log.Count);
        // The private www field holds the last request and is read by reflection.
        WWW last = (WWW)typeof(LoadImage).GetField("www", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loader);
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, last.bytes);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ImageListReportsAMissingConfig()
    {
        TestSetup.Fresh();
        new GameObject("LoadImage").AddComponent<LoadImage>();
        EngineHost.Step();
        // Without the config, only this line is logged.
        Assert.Equal(new[] { "xml file is not found" }, EngineHost.Log);
    }

    [Fact]
    public void TooltipShowsWhileTheMouseIsOverTheObject()
    {
        TestSetup.Fresh();
        GameObject tooltip = new GameObject("Tooltip");
        GameObject desk = new GameObject("DeskTitle");
        desk.AddComponent<BoxCollider>();
        desk.AddComponent<TooltipController>();
        // The controller is expected to hide the object named Tooltip by the end of its first
        // frame.
        EngineHost.Step();
        Assert.False(tooltip.activeSelf);
        // Entering shows the tooltip, and leaving hides it again.
        desk.SendMessage("OnMouseEnter");
        Assert.True(tooltip.activeSelf);
        desk.SendMessage("OnMouseExit");
        Assert.False(tooltip.activeSelf);

        GameObject other = new GameObject("OtherTitle");   // starts once the tooltip is hidden
        other.AddComponent<BoxCollider>();
        other.AddComponent<TooltipController>();
        // The second controller starts while Tooltip is inactive and is still expected to show it.
        EngineHost.Step();
        other.SendMessage("OnMouseEnter");
        Assert.True(tooltip.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }
}
