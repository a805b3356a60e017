/*
 * Drives the game from standard input. It builds the title scene once, runs one frame, then reads
 * lines until input ends, the quit command is given or the engine requests a quit. Execute splits
 * each line on spaces and dispatches on the first word, and screen commands run at least one frame
 * afterwards so the next look shows their effect. Network commands go through Call, which hands a
 * callback to the NiftyNetwork method and runs frames until that callback stores its result in the
 * two static fields. Because of those shared fields, only one network call can be waited on at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using NCMB;
using UnityEngine;

// The player: builds the title scene, runs frames, and reads one command a line (see README.md).
public static class Program
{
    /// <summary>
    /// Upper bound of 7200 frames that Call waits for a callback before it prints "no callback" and
    /// returns the empty result.
    /// </summary>
    private const int CALL_FRAME_LIMIT = 60 * 120;
    /// <summary>
    /// Set by the callback built in Call and shared by every call, so Call clears it before each
    /// request.
    /// </summary>
    private static bool callDone;
    /// <summary>
    /// Holds the last value handed to that callback, or a fresh empty ReturnData when none came.
    /// </summary>
    private static NiftyNetwork.ReturnData callResult;

    public static void Main()
    {
        TitleScene scene = TitleScene.Build();
        // One frame runs before the first line is read, so even the first command sees the scene
        // after a frame.
        Engine.RunFrame();
        string line;
        // QuitRequested is checked first, so a quit raised by a command's frames ends the loop
        // before another line is read.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Any exception from a command, such as a missing argument or a failed parse, is
            // printed, and the loop goes on to the next line.
            try
            {
                if (!Execute(scene, line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
            }
        }
        // Only an engine quit prints this; the quit command and the end of input end silently.
        if (Engine.QuitRequested)
        {
            Console.WriteLine("The player quit.");
        }
    }

    // Runs one command; false once the player should end.
    public static bool Execute(TitleScene scene, string line)
    {
        // RemoveEmptyEntries lets repeated spaces pass, so "tap  Foo" still gives two words; a
        // blank line gives none and is skipped.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "look":
                Look(scene);
                break;
            case "wait":
                // Invariant culture makes "0.5" parse the same way under any locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(words[1]);
                Engine.RunFrame();
                break;
            case "choose":
                // The index is the one Look prints in brackets before each button; ClickButton
                // ignores indexes outside the top dialog's buttons.
                scene.dm.ClickButton(int.Parse(words[1]));
                Engine.RunFrame();
                break;
            case "back":
                Engine.PressBack();
                Engine.RunFrame();
                break;
            case "scene":
                // The word must match a SceneType member name exactly, and frames then run until
                // the fade flag clears, so the next command sees the finished change.
                scene.sceneManager.NextScene((SceneManager.SceneType)Enum.Parse(typeof(SceneManager.SceneType), words[1]));
                while (scene.sceneManager.GetFadeFlg())
                {
                    Engine.RunFrame();
                }
                break;
            case "net":
                Net(scene.network, words);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        // Returns false when a frame run by this command requested a quit, which also stops the
        // loop in Main.
        return !Engine.QuitRequested;
    }

    // A tap on the button whose handler is the method, sent to the newest active object that has it.
    private static void Tap(string method)
    {
        // Reversed so that, when several objects carry the handler, the last one in Engine.Objects
        // receives the message; inactive objects are skipped.
        GameObject target = Engine.Objects.Reverse().FirstOrDefault(gameObject => gameObject.activeInHierarchy && Engine.HasMethod(gameObject, method));
        if (target == null)
        {
            Console.WriteLine("no button on the screen has the handler " + method);
            return;
        }
        target.SendMessage(method);
    }

    /// <summary>
    /// Prints the state of the title screen, one line per aspect, read from the components that
    /// TitleScene keeps.
    /// </summary>
    private static void Look(TitleScene scene)
    {
        Console.WriteLine("scene: " + scene.sceneManager.GetNowScene() + (scene.sceneManager.GetFadeFlg() ? " (fading)" : string.Empty));
        Console.WriteLine("points: " + scene.textHavePoint.text + "  highest area: " + scene.textHighestArea.text);
        Console.WriteLine("icons: mini-game " + OnOff(scene.miniGameIcon.gameObject.activeSelf) + ", gacha " + OnOff(scene.gachaIcon.gameObject.activeSelf)
            + ", school-series badge " + OnOff(scene.schoolSeriesCheck.gameObject.activeSelf));
        Console.WriteLine("recommend: icon " + scene.recommendAppIcon.TextureName + ", text " + scene.recommendAppText.TextureName);
        // Newlines in the dialog text become " / " so the dialog stays on one line, and each
        // button shows the index that choose takes, e.g. "[0]はい [1]いいえ".
        Console.WriteLine("dialog: " + (scene.dm.IsOpen()
            ? "\"" + scene.dm.GetDialogText().Replace(Environment.NewLine, " / ") + "\" buttons: " + string.Join(" ", scene.dm.GetButtonText().Select((text, i) => "[" + i + "]" + text))
            : "none"));
        Console.WriteLine("help: " + (scene.help.IsShowHelp() ? "open" : "closed") + "  login bonus: " + (UnityEngine.Object.FindObjectOfType<RoginBonus>() != null ? "open" : "closed"));
        // MAX_NUM is AudioManager's value for no BGM playing.
        Console.WriteLine("bgm: " + (scene.audio.GetNowBgm() == AudioManager.BGM_INDEX.MAX_NUM ? "none" : scene.audio.GetNowBgm().ToString()));
        string characters = scene.character.GetShowText();
        Console.WriteLine("characters: " + (characters.Length == 0 ? "none" : characters));
        Console.WriteLine("logo: " + Place(scene.logo) + "  racket: " + Place(scene.racket));
        Console.WriteLine("buttons: " + string.Join(", ", scene.animButton.Select(button => button.name + " " + Place(button))));
        // Objects whose names end in "(Clone)" are listed as shown prefabs, and only active ones
        // count.
        string[] clones = Engine.Objects.Where(gameObject => gameObject.activeInHierarchy && gameObject.name.EndsWith("(Clone)")).Select(gameObject => gameObject.name).ToArray();
        Console.WriteLine("prefabs shown: " + (clones.Length == 0 ? "none" : string.Join(", ", clones)));
    }

    private static string OnOff(bool on)
    {
        return on ? "shown" : "hidden";
    }

    /// <summary>
    /// Both values are local to the parent and use Vector3's own formatting.
    /// </summary>
    private static string Place(GameObject gameObject)
    {
        return "at " + gameObject.transform.localPosition + " scale " + gameObject.transform.localScale;
    }

    private static void Net(NiftyNetwork network, string[] words)
    {
        // words[1] picks the request; most cases wait through Call and then print the NiftyNetwork
        // fields that the request fills.
        switch (words[1])
        {
            case "time":
                NiftyNetwork.ReturnData time = Call(network.CallTime);
                Console.WriteLine("serverData: " + Fields(time.serverData) + "  clock: " + network.GetClock());
                break;
            case "signup":
                // words[2] is the name and words[3] to words[14] are the twelve numbers; with
                // fewer than twelve, the indexing below throws and Main prints the exception.
                int[] numbers = words.Skip(3).Take(12).Select(int.Parse).ToArray();
                Call(callback => network.CallSignUp(words[2], numbers[0], numbers[1], numbers[2], numbers[3], numbers[4], numbers[5], numbers[6],
                    numbers[7], numbers[8], numbers[9], numbers[10], numbers[11], callback));
                Console.WriteLine("myData: " + Fields(network.myData));
                break;
            case "login":
                Call(network.CallLogin);
                Console.WriteLine("myData: " + Fields(network.myData));
                break;
            case "takeover":
                Call(callback => network.CallTakeOver(words[2], callback));
                Console.WriteLine("myData: " + Fields(network.myData));
                break;
            case "update":
                // The object variable holds one boxed copy, so each SetValue changes that same
                // instance, and the cast back writes every edit to myData whether UserData is a
                // class or a struct.
                object edited = network.myData;
                foreach (string pair in words.Skip(3))
                {
                    // Split into at most two parts, so in "name=a=b" the value is "a=b"; the name
                    // must be a public field of UserData, and the value is converted to that
                    // field's type with invariant culture.
                    string[] parts = pair.Split('=', 2);
                    FieldInfo field = typeof(NiftyNetwork.UserData).GetField(parts[0]);
                    field.SetValue(edited, Convert.ChangeType(parts[1], field.FieldType, CultureInfo.InvariantCulture));
                }
                network.myData = (NiftyNetwork.UserData)edited;
                // words[2] must parse as a bool; it is sent with the edited myData already in
                // place.
                Call(callback => network.CallUpdateUserData(bool.Parse(words[2]), callback));
                Console.WriteLine("myData: " + Fields(network.myData));
                break;
            case "rival":
                Call(network.CallFindRival);
                Console.WriteLine("rivalData: " + Fields(network.rivalData));
                break;
            case "compe":
                Call(callback => network.CallFindRivalCompetition((NiftyNetwork.COMPETITION)Enum.Parse(typeof(NiftyNetwork.COMPETITION), words[2]), callback));
                for (int i = 0; i < network.rivalDataList.Length; i++)
                {
                    Console.WriteLine("rivalDataList[" + i + "]: " + Fields(network.rivalDataList[i]));
                }
                break;
            case "battle":
                Call(callback => network.CallBattleResult((NiftyNetwork.BATTLE_RESULT)Enum.Parse(typeof(NiftyNetwork.BATTLE_RESULT), words[2]), callback));
                Console.WriteLine("myData: " + Fields(network.myData));
                Console.WriteLine("rivalData: " + Fields(network.rivalData));
                break;
            case "profile":
                NiftyNetwork.ReturnData.ProfileRanking profile = Call(network.CallGetProfileRanking).profileRanking;
                Console.WriteLine("address (" + profile.addressRankAll + "): " + Ranking(profile.addressRankArray, NetworkFieldList.AddressList));
                Console.WriteLine("subject (" + profile.subjectRankAll + "): " + Ranking(profile.subjectRankArray, NetworkFieldList.SubjectList));
                Console.WriteLine("club (" + profile.clubRankAll + "): " + Ranking(profile.clubRankArray, NetworkFieldList.ClubList));
                break;
            case "daily":
                // Only the exact word "today" selects true, and a null rankArray is printed as
                // zero rows.
                NiftyNetwork.UserData[] ranks = Call(callback => network.CallGetDailyRanking(words[2] == "today", callback)).dailyRanking.rankArray ?? new NiftyNetwork.UserData[0];
                Console.WriteLine("daily ranking: " + ranks.Length + " rows");
                for (int i = 0; i < ranks.Length; i++)
                {
                    Console.WriteLine((i + 1) + ". " + Fields(ranks[i]));
                }
                break;
            case "retry":
                Call(callback => network.Retry());
                break;
            case "reset":
                network.DataReset();
                Console.WriteLine("userId: " + network.GetUserId());
                break;
            case "id":
                // Prints an empty string when no takeover id is stored under that key.
                Console.WriteLine("userId: " + network.GetUserId() + "  takeoverId saved: " + PlayerPrefs.GetString(NiftyNetwork.DEFINE_TAKEOVER_ID, string.Empty));
                break;
            case "stamina":
                // Without "down" or "healed" the command only prints the stamina state; "healed"
                // needs an int in words[3] and a bool in words[4].
                if (words.Length > 2 && words[2] == "down")
                {
                    network.StaminaDown();
                }
                else if (words.Length > 2 && words[2] == "healed")
                {
                    network.StaminaHealed(int.Parse(words[3]), bool.Parse(words[4]));
                }
                Console.WriteLine("heal: " + network.StaminaHeal() + "  waiting: " + network.StaminaWaitingTime() + "  clock: " + network.GetClock());
                break;
            default:
                Console.WriteLine("unknown net command: " + words[1]);
                break;
        }
    }

    // Runs frames until the call's callback comes, and prints its result. A retry answers through
    // the callback of the call it repeats, so the callbacks keep the result here.
    private static NiftyNetwork.ReturnData Call(Action<NiftyNetwork.CallBackData> call)
    {
        // Both fields are reset before the request so a result left from an earlier call is not
        // taken as this one's.
        callDone = false;
        callResult = new NiftyNetwork.ReturnData();
        call(value =>
        {
            callResult = value;
            callDone = true;
        });
        // Stops as soon as the callback has run or after CALL_FRAME_LIMIT frames; a callback that
        // runs inside call itself skips the loop entirely.
        for (int i = 0; i < CALL_FRAME_LIMIT && !callDone; i++)
        {
            Engine.RunFrame();
        }
        Console.WriteLine("result: " + (callDone ? callResult.result.ToString() : "no callback"));
        return callResult;
    }

    private static string Ranking(NiftyNetwork.ProfileData[] ranking, string[,] names)
    {
        // Lists only rows with a count above zero and takes the display name from column 0; index
        // 0 with count 5 in AddressList gives "北海道 5".
        IEnumerable<string> counted = ranking.Where(data => data.count > 0).Select(data => names[data.index, 0] + " " + data.count);
        return counted.Any() ? string.Join(", ", counted) : "none";
    }

    private static string Fields(object data)
    {
        // Lists every public instance field of the runtime type as name=value, in the order
        // reflection returns them.
        return string.Join(" ", data.GetType().GetFields().Select(field => field.Name + "=" + Value(field.GetValue(data))));
    }

    private static string Value(object value)
    {
        // A geo point is shown by its latitude alone, rounded to at most three decimals, so
        // 35.68149 prints as 35.681; other values use invariant conversion, and null gives an
        // empty string.
        if (value is NCMBGeoPoint point)
        {
            return point.Latitude.ToString("0.###", CultureInfo.InvariantCulture);
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
