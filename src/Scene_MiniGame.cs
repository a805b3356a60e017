//	お楽しみ（ミニゲーム）画面の定数
public class Scene_MiniGame
{
    //	次に遊べるまでの時間（秒）
    public const int PREF_MINIGAME_TIME_SPAN = 60 * 60;
    //	最後に遊んだ時刻（DateTime.ToBinaryの文字列）
    public const string PREF_MINIGAME_SAVE_TIME = "PREF_MINIGAME_SAVE_TIME";
}
