/*
 * Drives the NiftyNetwork client against the file-backed NCMB store that GameTest points
 * NCMB_STORE at. It checks server time and status, accounts and take-over, battles and rankings,
 * rival matching, tournament draws, the stamina clock and the access dialog. Devices start through
 * Device, and each network call is awaited with Call. Server-side state is changed between calls
 * by rewriting the store's JSON through EditStore and SetUser, so the next call sees the edit;
 * device-side state is set through PlayerPrefs. Several tests take NiftyNetwork.Instance right
 * after SignUp as the device that has just signed up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static NiftyNetwork;

public class OnlineTests : GameTest
{
    /// <summary>
    /// Splits the address numbers 0 to 46 into eight areas, each number in exactly one group; the
    /// regional and national draw tests look up an address's area here, and Areas[7] is the group
    /// that holds 42.
    /// </summary>
    private static readonly int[][] Areas =
    {
        new[] { 0, 1, 2, 3, 4, 5, 6 },
        new[] { 7, 8, 9, 10, 11, 12, 13, 18 },
        new[] { 14, 15, 16, 17, 19 },
        new[] { 20, 21, 22, 23 },
        new[] { 24, 25, 26, 27, 28, 29 },
        new[] { 30, 31, 32, 33, 34 },
        new[] { 35, 36, 37, 38 },
        new[] { 39, 40, 41, 42, 43, 44, 45, 46 }
    };

    /// <summary>
    /// Each call builds a new title scene, so calling it again for the same folder acts as a
    /// relaunch of that device that reads back its saved prefs.
    /// </summary>
    private NiftyNetwork Device(string device)
    {
        return Start(device).network;
    }

    // Edits rows of the store as the server's console would.
    private void EditStore(string className, Func<JsonNode, bool> which, Action<JsonNode> edit)
    {
        // Parses the whole store file; store[className] must already be an array, so tests edit a
        // class only after an earlier call has put rows in it.
        JsonNode store = JsonNode.Parse(File.ReadAllText(StorePath));
        // The filter runs on every row of the class and the edit applies to each row it matches,
        // so a filter of row => true changes all ServerData rows.
        foreach (JsonNode row in store[className].AsArray().Where(which))
        {
            edit(row);
        }
        // Writes the whole document back over the file, so the next network call reads the edited
        // rows.
        File.WriteAllText(StorePath, store.ToJsonString());
    }

    /// <summary>
    /// Finds users by userName; the rate goes into the latitude member of battleWinPercentage,
    /// which is the value the client reads back as battleWinPercentage.Latitude.
    /// </summary>
    private void SetUser(string name, double winRate, int wins, int noBattle = 0, int challenged = 0)
    {
        EditStore("UserData", row => (string)row["userName"] == name, row =>
        {
            row["battleWinPercentage"]["latitude"] = winRate;
            row["battleWin"] = wins;
            row["noBattle"] = noBattle;
            row["battleChallenged"] = challenged;
        });
    }

    /// <summary>
    /// Marks today, by the network's server clock, as a tournament day of the given type, in the
    /// same yyyy/MM/dd form the stage check reads; the regional and national draws run after this.
    /// </summary>
    private void SetTournament(NiftyNetwork network, GameSaveData.TournamentType type)
    {
        PlayerPrefs.SetString(GameSaveData.PREF_TOURNAMENT_DAY, network.GetClock().ToString("yyyy/MM/dd"));
        PlayerPrefs.SetInt(GameSaveData.PREF_TOURNAMENT_TYPE, (int)type);
        PlayerPrefs.Save();
    }

    // The server's time and state.
    [Fact]
    public void CallTime_StartsTheClockFromTheServer_OrFailsWithNoNetwork_TillARetry()
    {
        NiftyNetwork network = Device("device");
        ReturnData time = Call(network.CallTime);
        Assert.Equal(RESULT.SUCCESS, time.result);
        Assert.Equal(SERVER_STATUS.NORMAL, time.serverData.status);
        // The server clock must sit between one second before and thirty seconds after UTC plus
        // nine hours.
        Assert.InRange((network.GetClock() - DateTime.UtcNow.AddHours(9)).TotalSeconds, -1, 30);

        // With no reachability the call reports FALSE, and Retry after reachability returns runs
        // it again, so the same callback sees FALSE and then SUCCESS in that order.
        Application.internetReachability = NetworkReachability.NotReachable;
        List<RESULT> results = new List<RESULT>();
        network.CallTime(value => results.Add(value.result));
        Engine.Run(5);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        network.Retry();
        Engine.Run(5);
        Assert.Equal(new[] { RESULT.FALSE, RESULT.SUCCESS }, results);
    }

    /// <summary>
    /// Each row edits one ServerData field: android_version 1 gives NORMAL and 2 gives OLD_VERSION,
    /// while android_status 1 gives an announcement and 2 a stop. The message is passed through in
    /// every row.
    /// </summary>
    [Theory]
    [InlineData("android_version", 1, RESULT.SUCCESS, SERVER_STATUS.NORMAL)]
    [InlineData("android_version", 2, RESULT.OLD_VERSION, SERVER_STATUS.OLD)]
    [InlineData("android_status", 1, RESULT.SERVER_INFO, SERVER_STATUS.INFO)]
    [InlineData("android_status", 2, RESULT.SERVER_STOP, SERVER_STATUS.STOP)]
    public void CallTime_PassesThisVersion_AndTellsOfANewerOne_AnAnnouncement_OrAStop(string field, int value, RESULT result, SERVER_STATUS status)
    {
        NiftyNetwork network = Device("device");
        // This first call runs before the edit so that the store holds ServerData rows for
        // EditStore to change.
        Call(network.CallTime);
        EditStore("ServerData", row => true, row =>
        {
            row[field] = value;
            row["android_message"] = "お知らせ";
        });
        ReturnData time = Call(network.CallTime);
        Assert.Equal(result, time.result);
        Assert.Equal(status, time.serverData.status);
        Assert.Equal("お知らせ", time.serverData.message);
    }

    [Fact]
    public void Calls_GiveFalse_WhenTheStoreCantBeWritten()
    {
        // The store path is set to a file name under an existing file, which can't be created as a
        // directory, so the store can't be written and both calls come back FALSE.
        File.WriteAllText(StorePath, "{}");
        Environment.SetEnvironmentVariable("NCMB_STORE", Path.Combine(StorePath, "store.json"));
        NiftyNetwork network = Device("device");
        Assert.Equal(RESULT.FALSE, Call(network.CallTime).result);
        Assert.Equal(RESULT.FALSE, Call(callback => network.CallSignUp("Alice", 1, 2, 0, 14, 0, 0, 12, 1, 1, 0, 0, 0, callback)).result);
    }

    // Sign up, log in, take over, update.
    [Fact]
    public void Accounts_SignUp_LogIn_TakeOverToAnotherDevice_AndUpdate()
    {
        NiftyNetwork alice = Device("alice");
        Call(alice.CallTime);
        // With these arguments kindPen is 3, subject 3, club 2 and address 12, which the login
        // check below reads back.
        Call(callback => alice.CallSignUp("Alice", 3, 2, 1, 14, 3, 2, 12, 1, 1, 0, 0, 0, callback));
        string aliceId = alice.GetUserId();
        // Sign-up saves the user id and a take-over id in this device's prefs; the take-over id is
        // what another device uses to claim the account.
        Assert.Equal(aliceId, PlayerPrefs.GetString(DEFINE_USER_ID));
        string takeOverId = PlayerPrefs.GetString(DEFINE_TAKEOVER_ID);

        // Relaunching the same device logs in from the saved user id.
        alice = Device("alice");
        Assert.Equal(RESULT.SUCCESS, Call(alice.CallLogin).result);
        Assert.InRange((alice.myData.loginTime - DateTime.UtcNow).TotalMinutes, -1, 1);
        Assert.Equal(new object[] { "Alice", 3, 12, 3, 2 }, new object[] { alice.myData.userName, alice.myData.kindPen, alice.myData.address, alice.myData.subject, alice.myData.club });
        DateTime editable = alice.myData.editableTime;
        alice.myData.userName = "Alicia";
        // Updating with false leaves editableTime alone; updating with true moves it about seven
        // days on.
        Assert.Equal(RESULT.SUCCESS, Call(callback => alice.CallUpdateUserData(false, callback)).result);
        Assert.Equal(editable, alice.myData.editableTime);
        Assert.Equal(RESULT.SUCCESS, Call(callback => alice.CallUpdateUserData(true, callback)).result);
        Assert.NotEqual(editable, alice.myData.editableTime);
        Assert.InRange((alice.myData.editableTime - DateTime.UtcNow).TotalDays, 6.99, 7.01);
        editable = alice.myData.editableTime;

        // A fresh device has no saved account, so login fails, and an unknown take-over id gives
        // NOT_FOUND.
        NiftyNetwork other = Device("other");
        Assert.Equal(RESULT.FALSE, Call(other.CallLogin).result);
        Assert.Equal(RESULT.NOT_FOUND, Call(callback => other.CallTakeOver("nosuchid", callback)).result);
        // Take-over moves the account here: this device now reports Alice's user id and a current
        // login time.
        Assert.Equal(RESULT.SUCCESS, Call(callback => other.CallTakeOver(takeOverId, callback)).result);
        Assert.Equal(aliceId, other.GetUserId());
        Assert.InRange((other.myData.loginTime - DateTime.UtcNow).TotalMinutes, -1, 1);

        // After a relaunch the other device logs in as the account and sees the renamed user and
        // the pushed-out editableTime.
        other = Device("other");
        Assert.Equal(RESULT.SUCCESS, Call(other.CallLogin).result);
        Assert.Equal("Alicia", other.myData.userName);
        Assert.Equal(editable, other.myData.editableTime);

        // After taking over, the other device's prefs hold a take-over id, and that id works again
        // for a third device, which gets the whole profile.
        string otherTakeOverId = PlayerPrefs.GetString(DEFINE_TAKEOVER_ID);
        NiftyNetwork third = Device("third");
        Assert.Equal(RESULT.SUCCESS, Call(callback => third.CallTakeOver(otherTakeOverId, callback)).result);
        Assert.Equal(new object[] { aliceId, "Alicia", 3, 12, 3, 2 }, new object[] { third.myData.userId, third.myData.userName, third.myData.kindPen, third.myData.address, third.myData.subject, third.myData.club });
    }

    [Fact]
    public void TakeOverId_IsKeptAcrossLaunches_SoTheDeviceStillTakesItsAccountOver()
    {
        // Two relaunches of the same device must keep the same take-over id, and that id must
        // still move the account.
        string aliceId = SignUp("alice", "Alice", 12);
        Device("alice");
        string takeOverId = PlayerPrefs.GetString(DEFINE_TAKEOVER_ID);
        Device("alice");
        Assert.Equal(takeOverId, PlayerPrefs.GetString(DEFINE_TAKEOVER_ID));

        NiftyNetwork other = Device("other");
        Assert.Equal(RESULT.SUCCESS, Call(callback => other.CallTakeOver(takeOverId, callback)).result);
        Assert.Equal(aliceId, other.myData.userId);
    }

    // A rival, battles, and the rankings.
    [Fact]
    public void Battles_CountForBothUsers_AndFillTheDailyAndProfileRankings()
    {
        string aliceId = SignUp("alice", "Alice", 12, 3, 2);
        SignUp("bob", "Bob", 26, 1, 4);
        // Instance is taken after Bob's sign-up to act as Bob's device.
        NiftyNetwork bob = NiftyNetwork.Instance;
        // Alice is the only other user, so she is the rival found.
        Assert.Equal(RESULT.SUCCESS, Call(bob.CallFindRival).result);
        Assert.Equal(aliceId, bob.rivalData.userId);

        // Bob's side records two wins, one loss and two draws. Draws count neither way, so Bob has
        // 2 wins and 1 loss, Alice the mirror 1 and 2, and Bob's rate is 2 / 3.
        foreach (BATTLE_RESULT battle in new[] { BATTLE_RESULT.DRAW, BATTLE_RESULT.WIN, BATTLE_RESULT.LOSE, BATTLE_RESULT.WIN, BATTLE_RESULT.DRAW })
        {
            Assert.Equal(RESULT.SUCCESS, Call(callback => bob.CallBattleResult(battle, callback)).result);
        }
        Assert.Equal((2, 1), (bob.myData.battleWin, bob.myData.battleLose));
        Assert.Equal((1, 2), (bob.rivalData.battleWin, bob.rivalData.battleLose));
        Assert.Equal(2.0 / 3.0, bob.myData.battleWinPercentage.Latitude, 5);

        // The counts follow the wins: address 26 (Bob) has 2, address 12 (Alice) 1, then an entry
        // of zero, and addressRankAll is their sum, 3. Subjects 1 and 3 and clubs 4 and 2 follow
        // the same split.
        ReturnData.ProfileRanking profile = Call(bob.CallGetProfileRanking).profileRanking;
        Assert.Equal(3, profile.addressRankAll);
        Assert.Equal(new[] { (26, 2), (12, 1), (0, 0) }, profile.addressRankArray.Take(3).Select(data => (data.index, data.count)));
        Assert.Equal(new[] { (1, 2), (3, 1) }, profile.subjectRankArray.Take(2).Select(data => (data.index, data.count)));
        Assert.Equal(new[] { (4, 2), (2, 1) }, profile.clubRankArray.Take(2).Select(data => (data.index, data.count)));

        // The true ranking lists Bob then Alice by wins. The false ranking is empty on the battle
        // day and shows both once the server clock is 24 hours later.
        Assert.Equal(new[] { "Bob", "Alice" }, Call(callback => bob.CallGetDailyRanking(true, callback)).dailyRanking.rankArray.Select(rank => rank.userName));
        Assert.Empty(Call(callback => bob.CallGetDailyRanking(false, callback)).dailyRanking.rankArray);
        // SetField writes the private debugAddHour field, and CallTime then takes the clock with
        // those hours added.
        Engine.SetField(bob, "debugAddHour", 24);
        Call(bob.CallTime);
        Assert.Equal(2, Call(callback => bob.CallGetDailyRanking(false, callback)).dailyRanking.rankArray.Length);

        // Alice's own device sees the results of Bob's battles after logging in, so each result is
        // stored for both users.
        NiftyNetwork alice = Device("alice");
        Call(alice.CallLogin);
        Assert.Equal((1, 2), (alice.myData.battleWin, alice.myData.battleLose));
    }

    [Fact]
    public void FindRival_TakesOnlyUsersInTheWinRateBand_WhoAreOpenToBattle()
    {
        // All five users share address 12, so address plays no part in which rival is found.
        foreach (string name in new[] { "A", "B", "Refuser", "Busy" })
        {
            SignUp(name, name, 12);
        }
        SignUp("me", "Me", 12);
        NiftyNetwork me = NiftyNetwork.Instance;
        SetUser("A", 0.55, 1);
        SetUser("B", 0.65, 1);
        // Refuser is closed to battle through noBattle and Busy has reached CHALLENGED_MAX, so
        // neither is ever found; only A and B can come up.
        SetUser("Refuser", 0.5, 1, noBattle: 1);
        SetUser("Busy", 0.5, 1, challenged: CHALLENGED_MAX);
        // Each step sets Me's rate and wins, then the edits. At 0.5, A (0.55) is found rather than
        // B (0.65). At 0.92 with 20 wins, A (0.63, 6 wins) is found. At 0.85 nobody is. Once B has
        // 6 wins at 0.75, B is found. At 0.75 with 8 wins, and A back to 0.5, B (0.56) is found.
        var steps = new (double myRate, int myWins, Action edit, string found)[]
        {
            (0.5, 1, () => { }, "A"),
            (0.92, 20, () => { SetUser("A", 0.63, 6); SetUser("B", 0.75, 3); }, "A"),
            (0.85, 20, () => { }, null),
            (0.85, 20, () => SetUser("B", 0.75, 6), "B"),
            (0.75, 8, () => { SetUser("A", 0.5, 1); SetUser("B", 0.56, 1); }, "B")
        };
        foreach (var (myRate, myWins, edit, found) in steps)
        {
            SetUser("Me", myRate, myWins);
            edit();
            // Login runs after the edits so that the search starts from Me's edited rate and wins.
            Call(me.CallLogin);
            ReturnData rival = Call(me.CallFindRival);
            Assert.Equal(found == null ? RESULT.FALSE : RESULT.SUCCESS, rival.result);
            if (found != null)
            {
                Assert.Equal(found, me.rivalData.userName);
            }
        }
    }

    [Fact]
    public void MetRivals_AreLeftOutForAnHour()
    {
        SignUp("alice", "Alice", 12);
        SignUp("carol", "Carol", 12);
        SignUp("bob", "Bob", 12);
        NiftyNetwork bob = NiftyNetwork.Instance;
        // Bob's first search picks Alice or Carol, and the battle records that rival as met.
        Call(bob.CallFindRival);
        string met = bob.rivalData.userId;
        Call(callback => bob.CallBattleResult(BATTLE_RESULT.WIN, callback));
        // All three get the same rate and wins, so the band alone would admit either rival.
        foreach (string name in new[] { "Alice", "Carol", "Bob" })
        {
            SetUser(name, 0.5, 1);
        }
        Call(bob.CallLogin);
        Assert.Equal(RESULT.SUCCESS, Call(bob.CallFindRival).result);
        Assert.NotEqual(met, bob.rivalData.userId);

        // Moving each saved battle time back 61 minutes, just past the hour, makes the CallTime
        // after a relaunch drop the met ids, leaving the battle id list empty.
        List<DateTime> times = PlayerPrefsUtility.LoadList<DateTime>(DEFINE_BATTLE_TIME_LIST);
        PlayerPrefsUtility.SaveList(DEFINE_BATTLE_TIME_LIST, times.Select(time => time.AddMinutes(-61)).ToList());
        bob = Device("bob");
        Call(bob.CallTime);
        Assert.Empty(PlayerPrefsUtility.LoadList<string>(DEFINE_BATTLE_ID_LIST));
    }

    // The tournament draws.
    [Fact]
    public void PrefecturalDraw_TakesUsersOfThePrefecture_AndDummiesFillTheRest()
    {
        SignUp("a", "A", 12);
        SignUp("b", "B", 12);
        SignUp("c", "C", 26);
        SignUp("me", "Me", 12);
        NiftyNetwork me = NiftyNetwork.Instance;
        // Only A and B share Me's address 12; C at 26 is left out. The draw has eight places, and
        // the rest go to dummies with no user id, the same address and names from OnlineProfile's
        // boy and girl lists, all eight names distinct.
        Assert.Equal(RESULT.SUCCESS, Call(callback => me.CallFindRivalCompetition(COMPETITION.PREFECTURAL, callback)).result);
        Assert.Equal(new[] { "A", "B" }, me.rivalDataList.Where(rival => rival.userId != null).Select(rival => rival.userName).OrderBy(name => name));
        Assert.All(me.rivalDataList, rival => Assert.Equal(12, rival.address));
        Assert.Equal(8, me.rivalDataList.Select(rival => rival.userName).Distinct().Count());
        Assert.All(me.rivalDataList.Where(rival => rival.userId == null), rival => Assert.Contains(rival.userName, OnlineProfile.BoyName.Concat(OnlineProfile.GirlName)));
    }

    /// <summary>
    /// One address from each of the eight areas, in order.
    /// </summary>
    [Theory]
    [InlineData(0)]
    [InlineData(12)]
    [InlineData(19)]
    [InlineData(22)]
    [InlineData(26)]
    [InlineData(33)]
    [InlineData(38)]
    [InlineData(46)]
    public void RegionalDraw_TakesARivalFromEachOtherPrefectureOfTheArea(int address)
    {
        // The neighbour is the first other address of the same area: 7 for 12, and 1 for 0.
        int[] area = Areas.First(prefectures => prefectures.Contains(address));
        int neighbour = area.First(prefecture => prefecture != address);
        string neighbourId = SignUp("near", "Near", neighbour);
        SignUp("me", "Me", address);
        NiftyNetwork me = NiftyNetwork.Instance;
        SetTournament(me, GameSaveData.TournamentType.REGIONAL_COMPE);
        Assert.Equal(RESULT.SUCCESS, Call(callback => me.CallFindRivalCompetition(COMPETITION.AREA, callback)).result);
        // Every drawn address is in Me's area, and every other address of the area appears at
        // least once among the seven; for an area of eight, such as 12's, that is one rival per
        // other address.
        int[] drawn = me.rivalDataList.Take(7).Select(rival => rival.address).ToArray();
        Assert.All(drawn, prefecture => Assert.Contains(prefecture, area));
        Assert.Subset(new HashSet<int>(drawn), new HashSet<int>(area.Where(prefecture => prefecture != address)));
        Assert.Single(me.rivalDataList, rival => rival.userId == neighbourId);
    }

    [Fact]
    public void NationalDraw_TakesAUserFromEachOtherArea_OrADummyWhereAnAreaHasNone()
    {
        // Me at 12 is in area 1, and these six cover every other area but the last. The seventh
        // place, for the area that holds 42, therefore gets a dummy with no user id but an address
        // from that area.
        int[] others = { 0, 14, 22, 26, 33, 36 };
        foreach (int address in others)
        {
            SignUp("user" + address, "User" + address, address);
        }
        SignUp("me", "Me", 12);
        NiftyNetwork me = NiftyNetwork.Instance;
        SetTournament(me, GameSaveData.TournamentType.NATIONAL_COMPE);
        Assert.Equal(RESULT.SUCCESS, Call(callback => me.CallFindRivalCompetition(COMPETITION.NATIONAL, callback)).result);
        Assert.Null(me.rivalDataList[6].userId);
        Assert.Contains(me.rivalDataList[6].address, Areas[7]);

        // Once a user at 42 signs up, a relaunch draws real users for all seven places, in the
        // order of the areas.
        SignUp("user42", "User42", 42);
        me = Device("me");
        Assert.Equal(RESULT.SUCCESS, Call(callback => me.CallFindRivalCompetition(COMPETITION.NATIONAL, callback)).result);
        Assert.Equal(new[] { 0, 14, 22, 26, 33, 36, 42 }, me.rivalDataList.Take(7).Select(rival => rival.address));
        Assert.All(me.rivalDataList.Take(7), rival => Assert.NotNull(rival.userId));
    }

    [Fact]
    public void TournamentStage_IsTheSavedOneOnItsDayOnly()
    {
        Start();
        // With nothing saved the stage is PREFECTURAL_COMPE. The saved type is returned for a time
        // on the saved day, here 01:00 and 23:00, and on the next day the stage falls back to
        // PREFECTURAL_COMPE.
        DateTime morning = new DateTime(2026, 12, 14, 1, 0, 0);
        Assert.Equal(GameSaveData.TournamentType.PREFECTURAL_COMPE, GameSaveData.CheckNeedTournamentOpponent(morning));
        PlayerPrefs.SetString(GameSaveData.PREF_TOURNAMENT_DAY, "2026/12/14");
        PlayerPrefs.SetInt(GameSaveData.PREF_TOURNAMENT_TYPE, (int)GameSaveData.TournamentType.MAX);
        Assert.Equal(GameSaveData.TournamentType.MAX, GameSaveData.CheckNeedTournamentOpponent(morning.AddHours(22)));
        Assert.Equal(GameSaveData.TournamentType.PREFECTURAL_COMPE, GameSaveData.CheckNeedTournamentOpponent(morning.AddDays(1)));
    }

    // The stamina clock, the device's identity and the access dialog.
    [Fact]
    public void StaminaClock_HealsOneEveryTenMinutesOfTheServerClock()
    {
        NiftyNetwork network = Device("device");
        Call(network.CallTime);
        // Right after CallTime nothing is healed and the wait reads 09:5x. Running 25 * 60 seconds
        // heals 2, with 5 minutes toward the third, so once the 2 are taken the wait reads 04:5x.
        Assert.Equal(0, network.StaminaHeal());
        Assert.StartsWith("09:5", network.StaminaWaitingTime());
        Engine.Run(25 * 60);
        Assert.Equal(2, network.StaminaHeal());
        network.StaminaHealed(2, false);
        Assert.Equal(0, network.StaminaHeal());
        Assert.StartsWith("04:5", network.StaminaWaitingTime());
        // StaminaHealed with true clears the wait to 00:00, and StaminaDown starts a full
        // ten-minute wait.
        network.StaminaHealed(0, true);
        Assert.Equal("00:00", network.StaminaWaitingTime());
        network.StaminaDown();
        Assert.Equal("10:00", network.StaminaWaitingTime());
    }

    [Fact]
    public void Calls_ShowTheAccessDialogUntilTheirCallback_DataResetRenewsTheDevice_AndChangeIdKeepsTheTakeOverId()
    {
        TitleScene scene = Start();
        NiftyNetwork network = scene.network;
        bool shownInCallback = false;
        // While the call is running, the dialog and the access flag are both up. By the time the
        // callback runs the flag is already down but the dialog still shows, and the dialog closes
        // after the callback returns.
        Call(callback =>
        {
            network.CallTime(value =>
            {
                shownInCallback = scene.accessDialog.IsShow() && network.GetAccessFlg() == false;
                callback(value);
            });
            Assert.True(scene.accessDialog.IsShow());
            Assert.True(network.GetAccessFlg());
        });
        Assert.True(shownInCallback);
        Assert.False(scene.accessDialog.IsShow());

        // DataReset gives the device a new 20-character user id and saves it in prefs; that id has
        // no account in the store, so login fails.
        network.DataReset();
        string userId = network.GetUserId();
        Assert.Equal(20, userId.Length);
        Assert.Equal(userId, PlayerPrefs.GetString(DEFINE_USER_ID));
        Assert.Equal(RESULT.FALSE, Call(network.CallLogin).result);

        // ChangeId saves the new id so that a relaunch reads it, and leaves the take-over id as it
        // was.
        string takeOverId = PlayerPrefs.GetString(DEFINE_TAKEOVER_ID);
        network.ChangeId("someone");
        Assert.Equal("someone", Device("device").GetUserId());
        Assert.Equal(takeOverId, PlayerPrefs.GetString(DEFINE_TAKEOVER_ID));
    }
}
