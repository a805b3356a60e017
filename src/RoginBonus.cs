/*
 * Gives a daily point bonus when the component starts. The day of the last grant is saved in
 * PlayerPrefs. If that day is today, the dialog closes at once. Otherwise the open callback runs,
 * points are added and today is saved. Both callbacks must be set before Start runs. Closing, by
 * button or because the bonus was already taken, hides the object and then calls the end callback.
 */
using System;
using UnityEngine;

//	ログインボーナス（プレハブ RoginBonusDialog）
public class RoginBonus : MonoBehaviour
{
    //	ボーナスを受け取った日（yyyy/MM/dd）
    public const string PREF_ROGIN_BONUS_DAY = "PREF_ROGIN_BONUS_DAY";
    private const int BONUS_POINT = 100;

    private Action callBackEndProcess;
    private Action callBackOpenDialog;

    public void SetCallBackEndProcess(Action _callBack)
    {
        callBackEndProcess = _callBack;
    }

    public void SetCallBackOpenDialog(Action _callBack)
    {
        callBackOpenDialog = _callBack;
    }

    void Start()
    {
        // Uses the local calendar date, so 23:59 and 00:01 the next morning count as two different
        // days.
        string today = DateTime.Now.ToString("yyyy/MM/dd");
        if (PlayerPrefs.GetString(PREF_ROGIN_BONUS_DAY, string.Empty) == today)
        {
            //	今日は受け取り済み
            Close();
            return;
        }

        if (callBackOpenDialog != null)
        {
            callBackOpenDialog();
        }
        GameSaveData.AddHavePoint(BONUS_POINT, false);
        PlayerPrefs.SetString(PREF_ROGIN_BONUS_DAY, today);
        PlayerPrefs.Save();
        Debug.Log("RoginBonus: " + BONUS_POINT + "P");
    }

    //	閉じるボタン
    public void ClickCloseButton()
    {
        Close();
    }

    private void Close()
    {
        gameObject.SetActive(false);
        if (callBackEndProcess != null)
        {
            callBackEndProcess();
        }
    }
}
