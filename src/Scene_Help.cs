/*
 * Tracks whether help is shown and runs one callback when it closes. Showing help marks it as seen
 * in PlayerPrefs and pushes LayerClose onto the SceneManager stack. The close button removes that
 * entry itself before closing. The back key's pop has already removed it, so both paths end in
 * CloseHelp.
 */
using System;
using UnityEngine;

//	ヘルプ画面（画像は空のプレースホルダー）
public class Scene_Help : SingletonCustom<Scene_Help>
{
    private bool isShow = false;
    private Action callBack;

    public void ShowHelp()
    {
        ShowHelp(null, false);
    }

    //	_firstOnly：一度見たヘルプは出さずにすぐコールバック
    public void ShowHelp(Action _callBack, bool _firstOnly)
    {
        if (_firstOnly && PlayerPrefs.GetInt(Scene_Title.DEFINE_FIRST_HELP_TITLE, 0) == 1)
        {
            if (_callBack != null)
            {
                _callBack();
            }
            return;
        }

        callBack = _callBack;
        isShow = true;
        PlayerPrefs.SetInt(Scene_Title.DEFINE_FIRST_HELP_TITLE, 1);
        PlayerPrefs.Save();
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerClose);
        Debug.Log("Help: shown");
    }

    public bool IsShowHelp()
    {
        return isShow;
    }

    //	閉じるボタン
    public void ClickCloseHelpButton()
    {
        if (!isShow)
        {
            return;
        }
        SingletonCustom<SceneManager>.Instance.RemoveLayerCloseCallBack(LayerClose);
        CloseHelp();
    }

    private void LayerClose(SceneManager.LayerCloseType _closeType)
    {
        CloseHelp();
    }

    private void CloseHelp()
    {
        isShow = false;
        // Cleared before the call, so a callback that shows help again keeps its own new callback.
        Action end = callBack;
        callBack = null;
        if (end != null)
        {
            end();
        }
    }
}
