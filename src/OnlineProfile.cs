//	大会の相手が足りない時のダミーの名前
public static class OnlineProfile
{
    /// <summary>
    /// Twelve entries; GirlName below also has twelve, so the same index range fits both lists.
    /// </summary>
    public static readonly string[] BoyName =
    {
        "たろう", "けんた", "しょうた", "だいき", "ゆうき", "はると",
        "そうた", "りく", "かいと", "れん", "ひろき", "たくみ"
    };

    public static readonly string[] GirlName =
    {
        "はなこ", "さくら", "ゆい", "あおい", "ひな", "めい",
        "りん", "みお", "ことね", "あかり", "なな", "ゆな"
    };
}
