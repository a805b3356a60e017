/*
 * Drives the title scene through Program.Execute commands (waits, taps, dialog choices, the back
 * key and scene changes). It checks the scene's fields, PlayerPrefs and the printed trace, such as
 * the Ad:, OpenURL:, BgmPlay and VoicePlay lines. Each Start builds a fresh title scene for the
 * same device folder, so a second Start within a test acts as a relaunch that keeps saved prefs.
 * Run clears the captured output first, so each returned string holds only what its own commands
 * printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using SceneType = SceneManager.SceneType;

public class TitleTests : GameTest
{
    /// <summary>
    /// Reads the object's own active flag, regardless of its parents.
    /// </summary>
    private static bool Shown(Component component)
    {
        return component.gameObject.activeSelf;
    }

    /// <summary>
    /// The bonus counts as open while any RoginBonus object exists, so closing it is checked as
    /// that object going away.
    /// </summary>
    private static bool LoginBonusOpen()
    {
        return UnityEngine.Object.FindObjectOfType<RoginBonus>() != null;
    }

    // The first start.
    [Fact]
    public void FirstStart_SetsTheTutorialFlags_GivesTheGiftOnce_AndTheDaysLoginBonus()
    {
        TitleScene scene = Start();
        // On a first start the tutorial flags end as played and not playing, the gift leaves 2100
        // points, the bonus is open, no voice has played and the recommend icon has no texture
        // yet.
        string open = Run(scene, "wait 5");
        Assert.Equal(1, PlayerPrefs.GetInt("ALREADY_PLAYED_TUTORIAL", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("PLAYING_TUTORIAL", 1));
        Assert.Equal("2100P", scene.textHavePoint.text);
        Assert.True(LoginBonusOpen());
        Assert.DoesNotContain("VoicePlay", open);
        Assert.Equal(string.Empty, scene.recommendAppIcon.TextureName);

        // Closing the bonus starts the character's voice and fills the recommend icon and text
        // with the drop-eraser icon and text number 0.
        string closed = Run(scene, "tap ClickCloseButton", "wait 1");
        Assert.False(LoginBonusOpen());
        Assert.Contains("VoicePlay", closed);
        Assert.Equal("btn_dropEraser", scene.recommendAppIcon.TextureName);
        Assert.Equal("text_recommend_0", scene.recommendAppText.TextureName);

        // A relaunch on the same day still shows 2100 points and no bonus, so the gift and the
        // day's bonus are each given once.
        scene = Start();
        Run(scene, "wait 1");
        Assert.Equal("2100P", scene.textHavePoint.text);
        Assert.False(LoginBonusOpen());
    }

    // Each time the title shows.
    [Fact]
    public void EachShow_PlaysTheBgm_ShowsAdsIconsAndTexts_ClearsTheFlags_AndAnimatesIn()
    {
        TitleScene scene = Start();
        Assert.Equal(AudioManager.BGM_INDEX.MENU, scene.audio.GetNowBgm());
        Assert.Equal("0", scene.textHighestArea.text);
        Assert.True(Shown(scene.miniGameIcon));
        Assert.False(Shown(scene.gachaIcon));
        Assert.True(Shown(scene.schoolSeriesCheck));
        // The full-screen ad comes between 0.9 and 1.1 seconds after the show, while the fourth
        // animated button is still at scale 0 at 0.5 seconds. Two seconds later every button is at
        // scale 1 and the logo rests at 260.
        Assert.DoesNotContain("Ad:", Run(scene, "wait 0.5"));
        Assert.Equal(0f, scene.animButton[3].transform.localScale.x);
        Assert.DoesNotContain("Ad:", Run(scene, "wait 0.4"));
        Assert.Contains("Ad: full screen", Run(scene, "wait 0.2"));
        Run(scene, "wait 2");
        Assert.All(scene.animButton, button => Assert.Equal(1f, button.transform.localScale.x));
        Assert.Equal(260f, scene.logo.transform.localPosition.y);
        Assert.NotEqual(string.Empty, scene.character.GetShowText());

        // Sound is turned off, the mini-game save time is set 60 seconds short of its full span,
        // and both flags are set. Coming back then shows an ad, starts no BGM, hides the mini-game
        // icon, shows the gacha icon and clears both flags to 0.
        Run(scene, "tap ClickSoundButton", "choose 1");
        PlayerPrefs.SetString(Scene_MiniGame.PREF_MINIGAME_SAVE_TIME, DateTime.Now.AddSeconds(60 - Scene_MiniGame.PREF_MINIGAME_TIME_SPAN).ToBinary().ToString());
        PlayerPrefs.SetInt("DEFINE_BATTLE", 1);
        PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", 1);
        string shown = Run(scene, "scene CHALLENGE_SELECT", "scene TITLE");
        Assert.Contains("Ad: full screen", shown);
        Assert.Equal(AudioManager.BGM_INDEX.MAX_NUM, scene.audio.GetNowBgm());
        Assert.DoesNotContain("BgmPlay", shown);
        Assert.False(Shown(scene.miniGameIcon));
        Assert.True(Shown(scene.gachaIcon));
        Assert.Equal(0, PlayerPrefs.GetInt("DEFINE_BATTLE", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("DEFINE_OPEN_RANKING", 1));
    }

    // Each button that leaves the title, with the mode it sets.
    [Fact]
    public void SceneButtons_GoToTheirScenes_WithTheirModes()
    {
        TitleScene scene = Start();
        // Marking the first title help as seen lets each button go straight to its scene instead
        // of showing help first.
        PlayerPrefs.SetInt(Scene_Title.DEFINE_FIRST_HELP_TITLE, 1);
        var buttons = new (string button, SceneType next, int mode)[]
        {
            ("ClickSingleButton", SceneType.RACKET_SELECT, (int)GameSaveData.MainGameMode.SINGLE),
            ("ClickMultiButton", SceneType.MULTI_MENU, (int)GameSaveData.MainGameMode.MULTI),
            ("ClickChallengeButton", SceneType.CHALLENGE_SELECT, (int)GameSaveData.MainGameMode.CHALLENGE),
            ("ClickEventButton", SceneType.EVENT_SELECT, (int)GameSaveData.MainGameMode.CHALLENGE),
            ("ClickRankingBtn", SceneType.ONLINE_BATTLE, (int)GameSaveData.MainGameMode.CHALLENGE),
            ("ClickGachaButton", SceneType.GACHA, (int)GameSaveData.MainGameMode.CHALLENGE),
            ("ClickPleasureBtn", SceneType.MINI_GAME, (int)GameSaveData.MainGameMode.MINI_GAME),
            ("ClickDebugTutorial", SceneType.TUTORIAL, (int)GameSaveData.MainGameMode.MINI_GAME)
        };
        foreach (var (button, next, mode) in buttons)
        {
            // Each tap must leave the title object inactive, store the listed mode and set
            // DEFINE_OPEN_RANKING to 1 only for the ranking button; returning to the title between
            // taps resets the scene for the next row.
            Run(scene, "tap " + button, "wait 1");
            Assert.Equal(next, scene.sceneManager.GetNowScene());
            Assert.False(scene.title.activeSelf);
            Assert.Equal(mode, PlayerPrefs.GetInt("PREF_SELECT_MAIN_GAME_MODE", -1));
            Assert.Equal(button == "ClickRankingBtn" ? 1 : 0, PlayerPrefs.GetInt("DEFINE_OPEN_RANKING", -1));
            Run(scene, "scene TITLE");
        }
        Assert.Equal(new[] { 2, 1, 1 }, new[] { "PREF_MEMBER_NUM", "PREF_PLAYER_NUM", "PREF_CPU_NUM" }.Select(key => PlayerPrefs.GetInt(key, 0)));
    }

    // Single with a suspended match, and the dialog buttons and back key.
    [Fact]
    public void SingleWithSuspendData_ResumesOrDeletesItAfterConfirming()
    {
        TitleScene scene = Start();
        PlayerPrefs.SetInt(Scene_Title.DEFINE_FIRST_HELP_TITLE, 1);
        // With suspend data saved, Single asks yes or no before going on.
        GameSaveData.SetSuspendData("match");
        Run(scene, "tap ClickSingleButton");
        Assert.Equal(new[] { "はい", "いいえ" }, scene.dm.GetButtonText());

        // Back on that question opens a second dialog about deleting the suspend data. Choosing 1
        // there closes it, stays on the title and keeps the data.
        Run(scene, "back");
        Assert.StartsWith("中断データを削除して", scene.dm.GetDialogText());
        Run(scene, "choose 1", "wait 1");
        Assert.False(scene.dm.IsOpen());
        Assert.Equal(SceneType.TITLE, scene.sceneManager.GetNowScene());
        Assert.Equal("match", GameSaveData.GetSuspendData());

        // Choosing 0 on the first question resumes into MAIN_GAME. Choosing 1 and then 0 deletes
        // the data and goes on to RACKET_SELECT.
        Run(scene, "tap ClickSingleButton", "choose 0", "wait 1");
        Assert.Equal(SceneType.MAIN_GAME, scene.sceneManager.GetNowScene());

        Run(scene, "scene TITLE", "tap ClickSingleButton", "choose 1", "choose 0", "wait 1");
        Assert.Equal(SceneType.RACKET_SELECT, scene.sceneManager.GetNowScene());
        Assert.Equal(string.Empty, GameSaveData.GetSuspendData());
    }

    // The buttons that open links.
    [Fact]
    public void LinkButtons_OpenTheirLinks()
    {
        TitleScene scene = Start();
        // Each link button prints an OpenURL line; the recommend button uses the house-ad URL of
        // the drop-eraser entry, the icon a first start shows.
        string opened = Run(scene, "tap ClickTwitter", "tap ClickLINE", "tap ClickRecommendAppButton", "tap ClickSchoolSeriesButton");
        Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=&url=", opened);
        Assert.Contains("OpenURL: https://line.me/R/msg/text/?", opened);
        Assert.Contains("OpenURL: " + AdManager.IM_NATIVE_HOUSE_AD_URL[(int)AdManager.FILE_INDEX.RECOMMEND_APP_DROP_ERASER], opened);
        Assert.Contains("OpenURL: http://apps.example/Promotional/promo_android", opened);
    }

    // The sound setting.
    [Fact]
    public void SoundDialog_SavesOnOrOff_AndStartsOrStopsTheBgm()
    {
        TitleScene scene = Start();
        Run(scene, "tap ClickSoundButton");
        Assert.Equal(new[] { "ON", "OFF" }, scene.dm.GetButtonText());
        // Choosing OFF, 1, stops the BGM and is still in force after the relaunch below.
        Run(scene, "choose 1");
        Assert.Equal(AudioManager.BGM_INDEX.MAX_NUM, scene.audio.GetNowBgm());

        scene = Start();
        Assert.Equal(AudioManager.BGM_INDEX.MAX_NUM, scene.audio.GetNowBgm());
        // Choosing ON, 0, starts the menu BGM without a sound effect, and a new start reports
        // sound on.
        Assert.DoesNotContain("SePlay", Run(scene, "tap ClickSoundButton", "choose 0"));
        Assert.Equal(AudioManager.BGM_INDEX.MENU, scene.audio.GetNowBgm());
        Assert.True(Start().audio.IsSound());
    }

    // The debug buttons.
    [Fact]
    public void DebugButtons_AddPoints_SwitchDebugOff_AndChainTheTestDialogs()
    {
        TitleScene scene = Start();
        // The short wait lets the first-start gift land, so AddPoint's 100000 comes on top of
        // 2100, giving 102100.
        Run(scene, "wait 0.1", "tap AddPoint");
        Assert.Equal(102100, GameSaveData.GetHavePoint());
        Assert.Equal("100000Pを" + Environment.NewLine + "獲得しました", scene.dm.GetDialogText());
        Run(scene, "choose 0");

        Assert.True(DebugManager.Instance.IsDebug());
        Run(scene, "tap ClickDebugOnOff", "tap ClickDebugOnOff");
        Assert.False(DebugManager.Instance.IsDebug());

        Run(scene, "tap YesDialogTest");
        List<string> texts = new List<string>();
        // Each choice of 0 opens the next dialog in the chain; the loop keeps each dialog's first
        // line and stops at seven or when no dialog is open.
        for (int i = 0; i < 7 && scene.dm.IsOpen(); i++)
        {
            texts.Add(scene.dm.GetDialogText().Split(Environment.NewLine)[0]);
            Run(scene, "choose 0");
        }
        Assert.Equal(new[] { "", "画面上に表示", "長文テストを開始します", "長文テスト(ボタン無し)を", "ダイアログリサイズテスト", "HW(0.5f,0.3f)", "ダイアログテストを" }, texts);
        Assert.False(scene.dm.IsOpen());
    }

    // The back key on the title.
    [Fact]
    public void BackKey_AsksToQuit_NoKeepsTheTitleWorking_YesQuits()
    {
        TitleScene scene = Start();
        Run(scene, "back");
        Assert.Equal("ゲームを終了しますか？", scene.dm.GetDialogText());
        // Choosing 1 closes the quit question, and the title buttons keep working afterwards.
        Run(scene, "choose 1", "tap ClickChallengeButton", "wait 1");
        Assert.Equal(SceneType.CHALLENGE_SELECT, scene.sceneManager.GetNowScene());

        Run(scene, "scene TITLE", "back");
        // Choosing 0 quits: Execute returns false for that command and the engine records the quit
        // request.
        Assert.False(Program.Execute(scene, "choose 0"));
        Assert.True(Engine.QuitRequested);
    }

    // Leaving the title and coming back.
    [Fact]
    public void LeavingTheTitle_StopsItsInvokesTweensAndCharacters_AndComingBackRunsTheEnableFlowAgain()
    {
        TitleScene scene = Start();
        // Leaving during the intro stops the pending ad, leaves the logo part-way between 520 and
        // 260, and clears the character's text.
        string left = Run(scene, "tap ClickChallengeButton", "wait 3");
        Assert.DoesNotContain("Ad:", left);
        float logoY = scene.logo.transform.localPosition.y;
        Assert.InRange(logoY, 261f, 519f);
        Assert.Equal(string.Empty, scene.character.GetShowText());

        scene = Start();
        // Even after the intro ends and the bonus is closed, leaving still clears the character
        // text.
        Run(scene, "wait 2", "tap ClickCloseButton", "tap ClickChallengeButton", "wait 4");
        Assert.Equal(string.Empty, scene.character.GetShowText());

        // Coming back replays the show: an ad, the menu BGM, the logo starting at 520 and resting
        // at 260 within three seconds, and the character talking again.
        string back = Run(scene, "scene TITLE");
        Assert.Contains("Ad: full screen", back);
        Assert.Contains("BgmPlay: MENU", back);
        Assert.Equal(520f, scene.logo.transform.localPosition.y);
        Run(scene, "wait 3");
        Assert.Equal(260f, scene.logo.transform.localPosition.y);
        Assert.NotEqual(string.Empty, scene.character.GetShowText());
    }

    // The new-year gift.
    [Fact]
    public void NewYearGift_GivesThreeThousandPointsAndItsDialogOnce()
    {
        TitleScene scene = Start();
        Run(scene, "wait 0.1");
        int before = GameSaveData.GetHavePoint();
        // Two taps add 3000 once and leave a single dialog clone.
        Run(scene, "tap Show2018NewYear", "tap Show2018NewYear");
        Assert.Equal(before + 3000, GameSaveData.GetHavePoint());
        Assert.Single(Engine.Objects, gameObject => gameObject.name == "2018NewYearDialog(Clone)");
    }

    [Fact]
    public void TitleButtons_AreIgnoredWhileHelpOrADialogIsOnTop()
    {
        TitleScene scene = Start();
        // With help open, the other taps do nothing: no dialog opens and the scene stays on the
        // title.
        Run(scene, "tap ClickHelpButton", "tap ClickChallengeButton", "tap ClickSoundButton", "wait 1");
        Assert.True(scene.help.IsShowHelp());
        Assert.False(scene.dm.IsOpen());
        Assert.Equal(SceneType.TITLE, scene.sceneManager.GetNowScene());

        Run(scene, "back");
        Assert.False(scene.help.IsShowHelp());
        // Back closes help. AddPoint then opens its points dialog, so the link and ranking taps
        // after it are ignored until the next back closes that dialog.
        Assert.DoesNotContain("OpenURL", Run(scene, "tap AddPoint", "tap ClickSchoolSeriesButton", "tap ClickRankingBtn", "wait 1"));
        Assert.Equal(SceneType.TITLE, scene.sceneManager.GetNowScene());

        Run(scene, "back", "tap ClickRankingBtn", "wait 1");
        Assert.Equal(SceneType.ONLINE_BATTLE, scene.sceneManager.GetNowScene());
    }

    [Fact]
    public void Help_ShowsBeforeTheFirstModeOnly_AndItsCallbackRunsOnClose()
    {
        TitleScene scene = Start();
        // The first Event tap shows help instead and stays on the title; closing help carries the
        // tap through to EVENT_SELECT.
        Run(scene, "tap ClickEventButton", "wait 1");
        Assert.True(scene.help.IsShowHelp());
        Assert.Equal(SceneType.TITLE, scene.sceneManager.GetNowScene());
        Run(scene, "tap ClickCloseHelpButton", "wait 1");
        Assert.Equal(SceneType.EVENT_SELECT, scene.sceneManager.GetNowScene());

        scene = Start();
        // After a relaunch, help opened by its own button closes without going anywhere, and Gacha
        // then leaves at once.
        Run(scene, "tap ClickHelpButton");
        Assert.True(scene.help.IsShowHelp());
        Run(scene, "tap ClickCloseHelpButton", "tap ClickGachaButton", "wait 1");
        Assert.False(scene.help.IsShowHelp());
        Assert.Equal(SceneType.GACHA, scene.sceneManager.GetNowScene());
    }

    [Fact]
    public void RecommendIcon_IsIgnoredDuringAFade()
    {
        TitleScene scene = Start();
        // Once Challenge has started the fade, the recommend tap prints no OpenURL.
        Assert.DoesNotContain("OpenURL", Run(scene, "tap ClickChallengeButton", "tap ClickRecommendAppButton"));
    }

    [Fact]
    public void RecommendIconAndLink_StayInStepForEveryNumber()
    {
        // One start runs before the loop, so each start inside it is a relaunch.
        Run(Start(), "wait 0.1");
        Dictionary<string, string> links = new Dictionary<string, string>();
        try
        {
            // For each showRecommendAppNo from -1 to 11, an icon must always go with the same URL
            // and different icons with different URLs; the thirteen numbers give eleven distinct
            // icons.
            for (int no = -1; no <= 11; no++)
            {
                Scene_Title.showRecommendAppNo = no;
                TitleScene scene = Start();
                string url = Run(scene, "wait 0.1", "tap ClickRecommendAppButton").Split(Environment.NewLine).First(line => line.StartsWith("OpenURL: "));
                string icon = scene.recommendAppIcon.TextureName;
                if (links.ContainsKey(icon))
                {
                    Assert.Equal(links[icon], url);
                }
                else
                {
                    Assert.DoesNotContain(url, links.Values);
                    links[icon] = url;
                }
            }
        }
        finally
        {
            // The number is static, so it is set back to 3 even when an assertion fails.
            Scene_Title.showRecommendAppNo = 3;
        }
        Assert.Equal(11, links.Count);
    }

    [Fact]
    public void SchoolSeriesBadge_ShowsOnEveryFifthVisit()
    {
        TitleScene scene = Start();
        List<bool> shown = new List<bool>();
        // Each visit is a round trip through GACHA; the badge shows on the first visit and again
        // on the sixth, with four visits without it in between.
        for (int visit = 0; visit < 6; visit++)
        {
            shown.Add(Shown(scene.schoolSeriesCheck));
            Run(scene, "scene GACHA", "scene TITLE");
        }
        Assert.Equal(new[] { true, false, false, false, false, true }, shown);
    }

    [Fact]
    public void GachaIcon_ShowsFromFiveHundredPoints()
    {
        TitleScene scene = Start();
        Run(scene, "wait 0.1");
        // Points are set to 499 and then to 500. The icon is read on a return to the title, so
        // each change is checked after a scene round trip.
        GameSaveData.AddHavePoint(499 - GameSaveData.GetHavePoint(), false);
        Run(scene, "scene GACHA", "scene TITLE");
        Assert.False(Shown(scene.gachaIcon));
        GameSaveData.AddHavePoint(1, false);
        Run(scene, "scene GACHA", "scene TITLE");
        Assert.True(Shown(scene.gachaIcon));
    }

    [Fact]
    public void LoginBonus_OpensAgainOnANewDay()
    {
        Run(Start(), "wait 0.1");
        // Saving yesterday as the bonus day makes the next start open the bonus again, adding 100
        // to the 2100 from the first start.
        PlayerPrefs.SetString(RoginBonus.PREF_ROGIN_BONUS_DAY, DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd"));
        PlayerPrefs.Save();
        TitleScene scene = Start();
        Run(scene, "wait 0.1");
        Assert.True(LoginBonusOpen());
        Assert.Equal(2200, GameSaveData.GetHavePoint());
    }
}
