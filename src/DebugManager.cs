//	デバッグ設定
public class DebugManager
{
    /// <summary>
    /// Created on the first use of Instance and kept after that; it is not a MonoBehaviour, so it
    /// needs no scene object.
    /// </summary>
    private static DebugManager instance;

    //	このビルドはデバッグ有効で始まる
    private bool isDebug = true;

    public static DebugManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DebugManager();
            }
            return instance;
        }
    }

    public bool IsDebug()
    {
        return isDebug;
    }

    public void SetDebug(bool _isDebug)
    {
        isDebug = _isDebug;
    }
}
