/*
 * Instance searches the scene for an active T on every read and caches nothing.
 */
using UnityEngine;

public class SingletonCustom<T> : MonoBehaviour where T : MonoBehaviour
{
    //	シーン上で有効なインスタンス（無ければnull）
    public static T Instance
    {
        get { return FindObjectOfType<T>(); }
    }
}
