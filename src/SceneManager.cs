/*
 * Switches between screens that are kept as GameObjects in one array indexed by SceneType, and
 * keeps a stack of close callbacks for the layers open on the current screen. NextScene ignores
 * calls while a switch is running. A switch waits FADE_TIME, hides the old screen, drops every
 * close callback and then shows the new screen. Escape pops and calls the top callback, except
 * during a switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : SingletonCustom<SceneManager>
{
    public enum SceneType
    {
        TITLE,
        RACKET_SELECT,
        MAIN_GAME,
        MULTI_MENU,
        CHALLENGE_SELECT,
        EVENT_SELECT,
        ONLINE_BATTLE,
        GACHA,
        MINI_GAME,
        TUTORIAL
    }

    public enum LayerCloseType
    {
        BACK_KEY
    }

    public delegate void LayerClose(LayerCloseType _closeType);

    private const float FADE_TIME = 0.5f;

    /// <summary>
    /// Ordered as the SceneType values, so element 2 is MAIN_GAME. A short array or a null element
    /// leaves that screen untouched.
    /// </summary>
    [SerializeField][Header("シーンのオブジェクト（SceneType順）")]
    private GameObject[] sceneObj;

    private SceneType nowScene = SceneType.TITLE;
    private bool fadeFlg = false;
    private List<LayerClose> layerCloseList = new List<LayerClose>();

    void Update()
    {
        //	戻るキーで一番上のレイヤーを閉じる
        if (Input.GetKeyDown(KeyCode.Escape) && !fadeFlg && layerCloseList.Count > 0)
        {
            LayerClose close = layerCloseList[layerCloseList.Count - 1];
            // Removed before the call, so a callback that pushes a new layer keeps it on top
            // rather than having it popped.
            layerCloseList.RemoveAt(layerCloseList.Count - 1);
            close(LayerCloseType.BACK_KEY);
        }
    }

    public void NextScene(SceneType _type)
    {
        if (fadeFlg)
        {
            return;
        }
        StartCoroutine(_NextScene(_type));
    }

    IEnumerator _NextScene(SceneType _type)
    {
        fadeFlg = true;
        yield return new WaitForSeconds(FADE_TIME);
        SetSceneActive(nowScene, false);
        //	離れたシーンの閉じる処理は破棄
        layerCloseList.Clear();
        nowScene = _type;
        SetSceneActive(nowScene, true);
        fadeFlg = false;
    }

    private void SetSceneActive(SceneType _type, bool _active)
    {
        if ((int)_type < sceneObj.Length && sceneObj[(int)_type] != null)
        {
            sceneObj[(int)_type].SetActive(_active);
        }
    }

    public SceneType GetNowScene()
    {
        return nowScene;
    }

    public bool GetFadeFlg()
    {
        return fadeFlg;
    }

    public void AddNowLayerCloseCallBack(LayerClose _callBack)
    {
        layerCloseList.Add(_callBack);
    }

    public void RemoveLayerCloseCallBack(LayerClose _callBack)
    {
        // List.Remove drops the first equal delegate, which is the oldest match, not necessarily
        // the top one.
        layerCloseList.Remove(_callBack);
    }

    public LayerClose GetNowLayerCloseCallBack()
    {
        return layerCloseList.Count > 0 ? layerCloseList[layerCloseList.Count - 1] : null;
    }
}
