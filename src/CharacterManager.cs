/*
 * Records which characters are shown, with position, face and scale, instead of drawing them, and
 * turns that record into text for inspection. SetRandomChara picks a look for each of the two
 * characters, while Show and Hide edit the record, which is kept sorted by character number.
 */
using System.Collections.Generic;
using UnityEngine;

//	タイトルのキャラクター（描画はせず、何をどこに出しているかを保持）
public class CharacterManager : SingletonCustom<CharacterManager>
{
    public enum FaceType
    {
        NORMAL
    }

    private const int CHARA_LOOK_NUM = 3;

    private class ShowData
    {
        public Vector3 pos;
        public FaceType face;
        public float scale;
    }

    //	0:女の子 1:男の子 の見た目
    private int[] charaLook = new int[2];
    private SortedDictionary<int, ShowData> showList = new SortedDictionary<int, ShowData>();

    public void SetRandomChara()
    {
        for (int i = 0; i < charaLook.Length; i++)
        {
            // Integer Random.Range excludes its maximum, so each look is 0, 1 or 2.
            charaLook[i] = Random.Range(0, CHARA_LOOK_NUM);
        }
    }

    public void Show(int _no, Vector3 _pos, FaceType _face, float _scale, bool _isAnimation, float _time)
    {
        // Showing the same number again replaces its entry; the number must be 0 or 1 for
        // GetShowText to index charaLook.
        showList[_no] = new ShowData { pos = _pos, face = _face, scale = _scale };
    }

    public void Hide()
    {
        showList.Clear();
    }

    //	表示中のキャラクター（無ければ空）
    public string GetShowText()
    {
        List<string> text = new List<string>();
        foreach (KeyValuePair<int, ShowData> show in showList)
        {
            text.Add(show.Key + " look " + charaLook[show.Key] + " " + show.Value.face + " at " + show.Value.pos + " x" + show.Value.scale);
        }
        return string.Join(", ", text);
    }
}
