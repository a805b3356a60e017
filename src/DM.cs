/*
 * Keeps a stack of open dialogs with the newest on top, and lets the top one be answered by button
 * index or by the back key. OpenDialog reads alternating PARAM_LIST keys and values, fills in
 * defaults, and registers a close callback with SceneManager that presses the last button.
 * ClickButton removes that registration before pressing. PressButton removes the dialog before
 * running the button's callback, so a dialog opened by that callback ends up on top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	ダイアログマネージャー
public class DM : SingletonCustom<DM>
{
    public enum PARAM_LIST
    {
        DIALOG_TEXT,
        BUTTON_TEXT,
        CALL_BACK,
        DIALOG_SIZE_W,
        DIALOG_SIZE_H,
        POS_X,
        POS_Y,
        POS_W,
        POS_H,
        SHOW_BACK_FADE
    }

    private class Dialog
    {
        public string text = string.Empty;
        public string[] buttonText;
        public Action[] callBack;
        public SceneManager.LayerClose layerClose;
    }

    //	開いているダイアログ（最後が一番上）
    private List<Dialog> dialogList = new List<Dialog>();

    /// <summary>
    /// These overloads let callers pass button texts and callbacks as typed arrays, which the casts
    /// in OpenDialog accept.
    /// </summary>
    public static Action[] List(params Action[] _list)
    {
        return _list;
    }

    public static string[] List(params string[] _list)
    {
        return _list;
    }

    //	PARAM_LISTのキーと値を交互に渡す
    public void OpenDialog(params object[] _param)
    {
        Dialog dialog = new Dialog();
        // Pairs are read two at a time; a key left without a value at the end is ignored, and keys
        // not handled below are skipped.
        for (int i = 0; i + 1 < _param.Length; i += 2)
        {
            switch ((PARAM_LIST)_param[i])
            {
                case PARAM_LIST.DIALOG_TEXT:
                    dialog.text = (string)_param[i + 1];
                    break;
                case PARAM_LIST.BUTTON_TEXT:
                    dialog.buttonText = (string[])_param[i + 1];
                    break;
                case PARAM_LIST.CALL_BACK:
                    dialog.callBack = (Action[])_param[i + 1];
                    break;
                //	サイズ・位置・背景フェードは描画の指定なので読み飛ばす
            }
        }

        if (dialog.callBack == null)
        {
            dialog.callBack = new Action[0];
        }
        if (dialog.buttonText == null)
        {
            // Two callbacks give the two-button はい/いいえ set; any other count gives a single OK.
            dialog.buttonText = dialog.callBack.Length == 2 ? List("はい", "いいえ") : List("OK");
        }

        //	戻るキーは最後のボタンを押す
        dialog.layerClose = (SceneManager.LayerCloseType _closeType) => { PressButton(dialog, dialog.buttonText.Length - 1); };
        dialogList.Add(dialog);
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(dialog.layerClose);
        Debug.Log("Dialog: " + dialog.text.Replace(Environment.NewLine, " ") + " [" + string.Join("|", dialog.buttonText) + "]");
    }

    public bool IsOpen()
    {
        return dialogList.Count > 0;
    }

    public string GetDialogText()
    {
        return IsOpen() ? dialogList[dialogList.Count - 1].text : string.Empty;
    }

    public string[] GetButtonText()
    {
        return IsOpen() ? dialogList[dialogList.Count - 1].buttonText : new string[0];
    }

    //	一番上のダイアログのボタンを押す
    public void ClickButton(int _no)
    {
        // A number out of range, or a call with no dialog open, does nothing.
        if (!IsOpen() || _no < 0 || _no >= GetButtonText().Length)
        {
            return;
        }
        Dialog dialog = dialogList[dialogList.Count - 1];
        SingletonCustom<SceneManager>.Instance.RemoveLayerCloseCallBack(dialog.layerClose);
        PressButton(dialog, _no);
    }

    //	閉じてからボタンのコールバックを呼ぶ
    private void PressButton(Dialog _dialog, int _no)
    {
        dialogList.Remove(_dialog);
        // A button without a matching callback just closes the dialog.
        if (_no < _dialog.callBack.Length && _dialog.callBack[_no] != null)
        {
            _dialog.callBack[_no]();
        }
    }
}
