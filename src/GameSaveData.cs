/*
 * Reads and writes the game's saved values through PlayerPrefs under fixed keys, and the getters
 * return 0 or an empty string when a key is missing. Only AddHavePoint with _save set and
 * SetSuspendData call PlayerPrefs.Save, so the other setters leave saving to a later Save.
 * CheckNeedTournamentOpponent combines the two public tournament keys to decide which stage of the
 * day's tournament needs an opponent.
 */
using System;
using UnityEngine;

public static class GameSaveData
{
    public enum MainGameMode
    {
        SINGLE,
        MULTI,
        CHALLENGE,
        MINI_GAME
    }

    public enum TournamentType
    {
        PREFECTURAL_COMPE,
        REGIONAL_COMPE,
        NATIONAL_COMPE,
        MAX
    }

    private const string PREF_HAVE_POINT = "PREF_HAVE_POINT";
    private const string PREF_HIGHEST_REACHING_AREA = "PREF_HIGHEST_REACHING_AREA";
    private const string PREF_SELECT_MAIN_GAME_MODE = "PREF_SELECT_MAIN_GAME_MODE";
    private const string PREF_MEMBER_NUM = "PREF_MEMBER_NUM";
    private const string PREF_PLAYER_NUM = "PREF_PLAYER_NUM";
    private const string PREF_CPU_NUM = "PREF_CPU_NUM";
    private const string PREF_SUSPEND_DATA = "PREF_SUSPEND_DATA";
    //	大会画面が書き込む、到達した大会と到達した日（yyyy/MM/dd）
    public const string PREF_TOURNAMENT_TYPE = "PREF_TOURNAMENT_TYPE";
    public const string PREF_TOURNAMENT_DAY = "PREF_TOURNAMENT_DAY";

    public static void AddHavePoint(int _point, bool _save)
    {
        // Reads the current total and adds to it, so a negative _point lowers it; with 100 held,
        // adding 30 stores 130.
        PlayerPrefs.SetInt(PREF_HAVE_POINT, GetHavePoint() + _point);
        if (_save)
        {
            PlayerPrefs.Save();
        }
    }

    public static int GetHavePoint()
    {
        return PlayerPrefs.GetInt(PREF_HAVE_POINT, 0);
    }

    public static int GetHighestReachingArea()
    {
        return PlayerPrefs.GetInt(PREF_HIGHEST_REACHING_AREA, 0);
    }

    public static void SetSelectMainGameMode(MainGameMode _mode)
    {
        PlayerPrefs.SetInt(PREF_SELECT_MAIN_GAME_MODE, (int)_mode);
    }

    public static void SetMemberNum(int _num)
    {
        PlayerPrefs.SetInt(PREF_MEMBER_NUM, _num);
    }

    public static void SetPlayerNum(int _num)
    {
        PlayerPrefs.SetInt(PREF_PLAYER_NUM, _num);
    }

    public static void SetCpuNum(int _num)
    {
        PlayerPrefs.SetInt(PREF_CPU_NUM, _num);
    }

    //	中断データ（無ければ空）
    public static string GetSuspendData()
    {
        return PlayerPrefs.GetString(PREF_SUSPEND_DATA, string.Empty);
    }

    public static void SetSuspendData(string _data)
    {
        PlayerPrefs.SetString(PREF_SUSPEND_DATA, _data);
        PlayerPrefs.Save();
    }

    //	その日の大会の対戦相手が必要な段階（MAX:その日の大会は終了）
    public static TournamentType CheckNeedTournamentOpponent(DateTime _time)
    {
        // A missing day, or one that differs from _time's day string, restarts at the prefectural
        // stage; only on the same day is the stored stage used, and that too defaults to
        // prefectural.
        if (PlayerPrefs.GetString(PREF_TOURNAMENT_DAY, string.Empty) != _time.ToString("yyyy/MM/dd"))
        {
            return TournamentType.PREFECTURAL_COMPE;
        }
        return (TournamentType)PlayerPrefs.GetInt(PREF_TOURNAMENT_TYPE, (int)TournamentType.PREFECTURAL_COMPE);
    }
}
