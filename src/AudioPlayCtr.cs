using UnityEngine;

/// <summary>
/// Plays the game's sounds. Clips come from ResLoadController.gameAudiosKV, whose keys are numbers:
/// the clip of an id is gameAudiosKV[((int)id).ToString()], so Bgm_GameWait1 plays clip "6". Each
/// channel is one AudioSource made in Awake on this object: 0 music, 1 hand, 2 voices, 3 effects.
/// The volumes and mute start from what SetPanelCtr keeps in PlayerPrefs.
/// </summary>
public class AudioPlayCtr : MonoBehaviour
{
    /// <summary>
    /// Clip ids; the value is the clip's name in gameAudiosKV.
    /// </summary>
    public enum EU_GAME_AUDIO
    {
        Bgm_Game1 = 1,
        Bgm_GameHot1 = 2,
        Bgm_GameOver1 = 3,
        Bgm_GameOver2 = 4,
        Bgm_GameStart1 = 5,
        Bgm_GameWait1 = 6,
        Eff_Booster = 7,
        Eff_Ron01 = 8,
        Eff_Zoomin = 9,
        Game_Dice02 = 10,
        Game_Handopenhigh02 = 11,
        Game_Handopenyakuman03 = 12,
        Game_Handselect = 13,
        Game_Ndrop01 = 14,
        Game_Ready01 = 15,
        Game_Ready02 = 16,
        Game_Ready03 = 17,
        Sys_Timer = 18
    }

    /// <summary>
    /// Channels.
    /// </summary>
    public enum EU_AUDIO_VIEW
    {
        View_Bgm = 0,   //背景音乐
        View_Hand = 1,  //手的声音
        View_Wall = 2,  //人声
        View_Card = 3   //效果音
    }

    public static AudioPlayCtr instance;

    public GameObject mainCamera;   //主相机 (SeZiCtr, MaJhongControllers, GameLogic)
    public GameObject uiCamera;     //UI相机
    public AudioSource musicAudio;
    public AudioSource[] audioViews;

    void Awake()
    {
        instance = this;
        audioViews = new AudioSource[4];
        for (int i = 0; i < audioViews.Length; i++)
        {
            audioViews[i] = gameObject.AddComponent<AudioSource>();
        }
        musicAudio = audioViews[(int)EU_AUDIO_VIEW.View_Bgm];
        musicAudio.loop = true;

        // SetPanelCtr keeps saved settings of version "1_2" and otherwise wipes them and writes
        // its defaults (music 0.5, effect and voice 0.8, sound on): start from what it will show.
        bool isSaved = PlayerPrefs.GetString("version") == "1_2";
        ChangeBgmVolume(isSaved ? PlayerPrefs.GetFloat("music", 0.5f) : 0.5f);
        ChangeEffectVolume(isSaved ? PlayerPrefs.GetFloat("effect", 0.8f) : 0.8f);
        ChangePeopleVolume(isSaved ? PlayerPrefs.GetFloat("voice", 0.8f) : 0.8f);
        // isSound 0 is the muted state, as SetPanelCtr stores it.
        SetAllAudio(isSaved && PlayerPrefs.GetInt("isSound", 1) == 0);
    }

    /// <summary>
    /// true: the main camera; false: the UI camera.
    /// </summary>
    public GameObject GetCamera(bool isMain)
    {
        return isMain ? mainCamera : uiCamera;
    }

    public void PlayAudioById(EU_GAME_AUDIO id, int view)
    {
        PlayAudioByClip(GetClip(id), view);
    }

    public void PlayAudioByClip(AudioClip clip, int view)
    {
        AudioSource source = audioViews[view];
        source.clip = clip;
        source.Play();
    }

    /// <summary>
    /// 选牌声音
    /// </summary>
    public void PlayAudio_HandSelect()
    {
        PlayAudioById(EU_GAME_AUDIO.Game_Handselect, (int)EU_AUDIO_VIEW.View_Hand);
    }

    /// <summary>
    /// 胡的牌放到桌上
    /// </summary>
    public void PlayHuCard2Desk()
    {
        PlayAudioById(EU_GAME_AUDIO.Game_Ndrop01, (int)EU_AUDIO_VIEW.View_Hand);
    }

    /// <summary>
    /// 游戏结束: the hands are about to be opened.
    /// </summary>
    public void PlayGameOverCmd()
    {
        PlayAudioById(EU_GAME_AUDIO.Game_Handopenyakuman03, (int)EU_AUDIO_VIEW.View_Card);
    }

    /// <summary>
    /// Changes the music. The track already playing goes on, so repeated calls do not restart it.
    /// </summary>
    public void UpdateBgMusic(EU_GAME_AUDIO id)
    {
        AudioClip clip = GetClip(id);
        if (musicAudio.clip == clip && musicAudio.isPlaying)
        {
            return;
        }
        musicAudio.clip = clip;
        musicAudio.Play();
    }

    public void StopBgmAudio()
    {
        musicAudio.Stop();
    }

    /// <summary>
    /// true mutes every channel, false unmutes them.
    /// </summary>
    public void SetAllAudio(bool isMute)
    {
        foreach (AudioSource source in audioViews)
        {
            source.mute = isMute;
        }
    }

    public void ChangeBgmVolume(float value)
    {
        musicAudio.volume = value;
    }

    public void ChangeEffectVolume(float value)
    {
        audioViews[(int)EU_AUDIO_VIEW.View_Hand].volume = value;
        audioViews[(int)EU_AUDIO_VIEW.View_Card].volume = value;
    }

    public void ChangePeopleVolume(float value)
    {
        audioViews[(int)EU_AUDIO_VIEW.View_Wall].volume = value;
    }

    AudioClip GetClip(EU_GAME_AUDIO id)
    {
        return ResLoadController.gameAudiosKV[((int)id).ToString()];
    }
}
