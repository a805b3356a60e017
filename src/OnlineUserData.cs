//	オンラインのプロフィールの選択肢
public static class OnlineUserData
{
    /// <summary>
    /// Display names are taken from column 0 in row order, so index i here matches row i of the
    /// NetworkFieldList table.
    /// </summary>
    public static readonly string[] SubjectList = Names(NetworkFieldList.SubjectList);
    public static readonly string[] ClubList = Names(NetworkFieldList.ClubList);
    /// <summary>
    /// Three fixed entries that have no table in NetworkFieldList.
    /// </summary>
    public static readonly string[] TacticsList = { "攻撃型", "守備型", "バランス型" };

    private static string[] Names(string[,] _list)
    {
        string[] names = new string[_list.GetLength(0)];
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = _list[i, 0];
        }
        return names;
    }
}
