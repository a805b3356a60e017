/*
 * Tracks whether the online-access dialog is shown and since when, logging each change instead of
 * drawing anything.
 */
using UnityEngine;

//	通信中ダイアログ
public class OnlineAccessDialog : MonoBehaviour
{
    private bool isShow = false;
    private float showTime;

    public void Show(bool _flg)
    {
        isShow = true;
        showTime = Time.time;
        Debug.Log("OnlineAccessDialog: shown");
    }

    public void Hide()
    {
        isShow = false;
        Debug.Log("OnlineAccessDialog: hidden");
    }

    public bool IsShow()
    {
        return isShow;
    }

    //	表示してからの秒数
    public float GetShowTime()
    {
        // Measured from the last Show, and it keeps counting after Hide.
        return Time.time - showTime;
    }
}
