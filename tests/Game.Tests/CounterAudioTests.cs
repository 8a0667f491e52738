// J18 card counter (CardsCounter on its two digit quads) and J19 audio (AudioPlayCtr's channels).
// Digit n shows as texture x offset n/10; clips are gameAudiosKV entries named by their id.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The fields are static, so each test rebuilds them through Counter or Audio after TestSetup.Fresh
/// rather than relying on anything from an earlier test.
/// </summary>
public class CounterAudioTests
{
    static AudioPlayCtr audio;
    static CardsCounter counter;
    static GameObject quads;
    static Texture red;
    static Texture plain;

    /// <summary>
    /// Registers clips named "1" to "18" before AudioPlayCtr is added; the assertions read clip
    /// names, so an expected "2", "6" or "13" is the clip with that id.
    /// </summary>
    static void Audio()
    {
        for (int i = 1; i <= 18; i++)
        {
            ResLoadController.gameAudiosKV[i.ToString()] = new AudioClip { name = i.ToString() };
        }
        audio = new GameObject("InitGameInfo").AddComponent<AudioPlayCtr>();
    }

    // The counter prefab with the quads SetCardCountRef looks up, on the game object with the audio.
    static void Counter(int tiles)
    {
        // Fresh comes first, then Audio, because the counter is added to the game object that
        // carries AudioPlayCtr.
        TestSetup.Fresh();
        Audio();
        quads = new GameObject("CardCount");
        foreach (string name in new[] { "CardFront", "CardFront2", "CardBg", "CardBg2" })
        {
            GameObject quad = new GameObject(name);
            quad.AddComponent<MeshRenderer>();
            quad.transform.parent = quads.transform;
        }
        counter = audio.gameObject.AddComponent<CardsCounter>();
        counter.textureRedFront = red = new Texture { name = "red" };
        counter.defaultTexture = plain = new Texture { name = "plain" };
        // The turn countdown starts from 15: one frame after ChangeEndTime the digits read 15
        // (offsets 0.1 and 0.5), and after 16 seconds they rest at 00.
        counter.endTime = 15;
        counter.SetCardCountRef(quads);
        // ResidualCards is set last and decides the warning: at 20 or fewer, but not 0, the tests
        // expect the red texture and the hot music.
        MaJhongControllers.ResidualCards = tiles;
    }

    /// <summary>
    /// Quad 0 is the tens digit and quad 1 the ones digit.
    /// </summary>
    static Material Quad(int i)
    {
        return quads.transform.FindChild(i == 0 ? "CardFront" : "CardFront2").renderer.material;
    }

    /// <summary>
    /// Offsets are compared to 3 decimal places, so 45 must give 0.4 and 0.5. A null texture gives
    /// a null name through ?., which lets a case expect null.
    /// </summary>
    static void AssertDigits(float tens, float ones, string texture)
    {
        Assert.Equal(tens, Quad(0).mainTextureOffset.x, 3);
        Assert.Equal(ones, Quad(1).mainTextureOffset.x, 3);
        Assert.Equal(texture, Quad(0).mainTexture?.name);
        Assert.Equal(texture, Quad(1).mainTexture?.name);
    }

    /// <summary>
    /// Clip "2" is the one Bgm_GameHot1 starts, as the audio test below shows.
    /// </summary>
    static bool HotMusic()
    {
        return audio.musicAudio.isPlaying && audio.musicAudio.clip.name == "2";
    }

    [Fact]
    public void CounterShowsTilesThenCountsTheTurnDownToZero()
    {
        Counter(45);
        counter.ChangeCount(45);
        AssertDigits(0.4f, 0.5f, "plain");
        // A frame passes before ChangeEndTime and another before the check, so the digits read 15
        // only after the counter has run a frame.
        EngineHost.Step();
        counter.ChangeEndTime();
        EngineHost.Step();
        AssertDigits(0.1f, 0.5f, "plain");
        // Sixteen seconds is one more than endTime, so the countdown has to stop at 00 instead of
        // going negative, and both quads stay visible.
        EngineHost.StepSeconds(16);
        AssertDigits(0, 0, "plain");  // paused at 00
        Assert.True(quads.activeSelf && quads.transform.FindChild("CardFront2").gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData(21, 0.2f, 0.1f, "plain")]
    [InlineData(20, 0.2f, 0f, "red")]
    [InlineData(0, 0f, 0f, "red")]
    [InlineData(108, 1f, 0.8f, "plain")]  // above 99 the second quad shows n % 100
    [InlineData(-1, 0f, 0f, null)]  // ignored
    public void TileCountTurnsRedWithHotMusicAt20OrFewer(int tiles, float tens, float ones, string texture)
    {
        Counter(tiles);
        counter.ChangeCount(tiles);
        AssertDigits(tens, ones, texture);
        // Hot music goes with red. This holds even for -1, which changes nothing, so no texture is
        // set and no music plays.
        Assert.Equal(texture == "red", HotMusic());
    }

    [Theory]
    [InlineData(20, "red", 0.16f)]  // blinks: 17 frames down to 0, then back up
    [InlineData(21, "plain", 1f)]
    [InlineData(0, null, 1f)]  // no tiles: texture left as it was, no blink
    public void TurnCountdownWarnsAndBlinksWhileTilesRunLow(int tiles, string texture, float alpha)
    {
        Counter(tiles);
        counter.ChangeEndTime();
        // Twenty frames let a blink reach 0 and start climbing back, which the 2-decimal alpha
        // check catches partway up.
        EngineHost.Step(20);
        Assert.Equal(texture, Quad(0).mainTexture?.name);
        Assert.Equal(texture == "red", HotMusic());
        Assert.Equal(alpha, Quad(0).color.a, 2);
        Assert.Equal(alpha, Quad(1).color.a, 2);
    }

    [Fact]
    public void ResetHidesTheCounterAndRearmsTheWarning()
    {
        Counter(12);
        counter.ChangeEndTime();
        EngineHost.Step(3);
        counter.ResetActionTime();
        // Cast<Transform> goes through the Transform enumerator, so every quad under CardCount is
        // checked, not just the parent.
        Assert.False(quads.activeSelf || quads.transform.Cast<Transform>().Any(t => t.gameObject.activeSelf));
        AssertDigits(0.1f, 0.4f, "plain");  // the last second shown, 14
        Assert.Equal(1f, Quad(0).color.a, 3);
        // Thirty more frames with the digits unchanged show that the reset stopped the countdown.
        EngineHost.Step(30);
        AssertDigits(0.1f, 0.4f, "plain");  // no longer ticking
        // Stopping the music first means HotMusic can only be true if the next ChangeEndTime
        // starts it again, which proves the warning was rearmed.
        audio.StopBgmAudio();
        counter.ChangeEndTime();
        Assert.True(quads.activeSelf && HotMusic());
        // ResetNumber brings back the tile count, 12, shown as offsets 0.1 and 0.2.
        counter.ResetNumber();
        AssertDigits(0.1f, 0.2f, "plain");
    }

    [Fact]
    public void AudioPlaysByIdOrClipOnItsChannelAndChangesMusic()
    {
        TestSetup.Fresh();
        Audio();
        audio.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Dice02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
        AudioClip voice = new AudioClip { name = "1_1" };
        audio.PlayAudioByClip(voice, 2);
        audio.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameWait1);
        // The index in audioViews is the channel: the dice clip "6" on channel 0, nothing on 1,
        // the voice "1_1" on 2 and the wait music "10" on 3.
        Assert.Equal(new[] { "6", null, "1_1", "10" }, audio.audioViews.Select(a => a.clip?.name));
        Assert.Equal(new[] { true, false, true, true }, audio.audioViews.Select(a => a.isPlaying));
        audio.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameHot1);
        // Five seconds pass before the hot music "2" is checked, so the music change has time to
        // finish.
        EngineHost.StepSeconds(5);
        Assert.True(audio.musicAudio.isPlaying && audio.musicAudio.clip.name == "2");
        audio.StopBgmAudio();
        audio.SetAllAudio(true);
        Assert.False(audio.musicAudio.isPlaying);
        Assert.All(audio.audioViews, a => Assert.True(a.mute));
    }

    [Theory]
    [InlineData(false, 1, false)]
    [InlineData(true, 0, true)]  // isSound 0 is the muted state
    [InlineData(true, 1, false)]
    public void AudioStartsFromTheSavedSettings(bool saved, int isSound, bool muted)
    {
        TestSetup.Fresh();
        if (saved)
        {
            PlayerPrefs.SetString("version", "1_2");
            PlayerPrefs.SetFloat("music", 0.2f);
            PlayerPrefs.SetFloat("effect", 0.4f);
            PlayerPrefs.SetFloat("voice", 0.3f);
            PlayerPrefs.SetInt("isSound", isSound);
        }
        Audio();
        // A first run starts from SetPanelCtr's defaults, as its sliders will show.
        float[] volumes = saved ? new[] { 0.2f, 0.4f, 0.3f, 0.4f } : new[] { 0.5f, 0.8f, 0.8f, 0.8f };
        // Saved values map to channels as music 0.2 on 0, effect 0.4 on 1 and 3, and voice 0.3 on
        // 2.
        Assert.Equal(volumes, audio.audioViews.Select(a => a.volume));
        Assert.All(audio.audioViews, a => Assert.Equal(muted, a.mute));
        Assert.True(audio.musicAudio.loop);
    }

    [Theory]
    [InlineData("PlayAudio_HandSelect", 1, "13")]
    [InlineData("PlayHuCard2Desk", 1, "14")]
    [InlineData("PlayGameOverCmd", 3, "12")]
    public void NamedSoundsPlayTheirClipOnTheirChannel(string method, int channel, string clip)
    {
        TestSetup.Fresh();
        Audio();
        // Calls the sound method by name so one theory can cover several parameterless methods. If
        // a method is renamed, GetMethod returns null and Invoke throws, failing the case.
        typeof(AudioPlayCtr).GetMethod(method).Invoke(audio, null);
        Assert.Equal(clip, audio.audioViews[channel].clip.name);
        Assert.True(audio.audioViews[channel].isPlaying);
    }
}
