/*
 * Records sound requests instead of playing them: while the sound setting is on, each BGM, sound
 * effect and voice request is logged, and the current BGM is remembered so it can be queried. The
 * on/off setting lives in PlayerPrefs under PREF_SOUND and is read on every call.
 */
using UnityEngine;

//	音は鳴らさず、何を再生しているかを保持してログに出す
public class AudioManager : SingletonCustom<AudioManager>
{
    public enum BGM_INDEX
    {
        MENU,
        MAX_NUM
    }

    public enum SE_INDEX
    {
        BUTTON_COMMON,
        BALL_SHOT
    }

    public enum VOICE_GIRL_INDEX
    {
        TITLE_CALL
    }

    public enum VOICE_BOY_INDEX
    {
        TITLE_CALL
    }

    public const string PREF_SOUND = "PREF_SOUND";

    //	MAX_NUM：再生なし
    private BGM_INDEX nowBgm = BGM_INDEX.MAX_NUM;

    public bool IsSound()
    {
        // A missing key counts as on, so sound starts enabled; any stored value other than 1 means
        // off.
        return PlayerPrefs.GetInt(PREF_SOUND, 1) == 1;
    }

    public void SetSound(bool _isSound)
    {
        PlayerPrefs.SetInt(PREF_SOUND, _isSound ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void BgmPlay(BGM_INDEX _index, bool _loop, int _channel, float _volume)
    {
        // With sound off the request is dropped, and nowBgm keeps its previous value.
        if (!IsSound())
        {
            return;
        }
        nowBgm = _index;
        Debug.Log("BgmPlay: " + _index + (_loop ? " loop" : string.Empty) + " volume " + _volume);
    }

    //	MAX_NUMは全て止める
    public void BgmStop(BGM_INDEX _index)
    {
        // Stopping an index that is not the current BGM does nothing.
        if (_index == BGM_INDEX.MAX_NUM || _index == nowBgm)
        {
            nowBgm = BGM_INDEX.MAX_NUM;
        }
    }

    public BGM_INDEX GetNowBgm()
    {
        return nowBgm;
    }

    public void SePlay(SE_INDEX _index)
    {
        if (IsSound())
        {
            Debug.Log("SePlay: " + _index);
        }
    }

    public void VoicePlay(VOICE_GIRL_INDEX _index)
    {
        if (IsSound())
        {
            Debug.Log("VoicePlay: girl " + _index);
        }
    }

    public void VoicePlay(VOICE_BOY_INDEX _index)
    {
        if (IsSound())
        {
            Debug.Log("VoicePlay: boy " + _index);
        }
    }
}
