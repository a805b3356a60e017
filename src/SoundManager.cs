/*
 * Opens a two-button sound dialog; the button texts and callbacks pair up by order. ON turns sound
 * on, calls BgmStop with MAX_NUM and plays the menu music at the set volume. OFF turns sound off
 * and calls the same BgmStop.
 */
using UnityEngine;

//	サウンド設定
public class SoundManager : MonoBehaviour
{
    public void ClickConfigBtn()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "サウンド設定",
            DM.PARAM_LIST.BUTTON_TEXT, DM.List("ON", "OFF"),
            DM.PARAM_LIST.CALL_BACK, DM.List(SoundOn, SoundOff)
        );
    }

    void SoundOn()
    {
        SingletonCustom<AudioManager>.Instance.SetSound(true);
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
        SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0, GameDataParams.BGM_VOLUME);
    }

    void SoundOff()
    {
        SingletonCustom<AudioManager>.Instance.SetSound(false);
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
    }
}
