/*
 * Runs the title menu screen. On Start it marks the tutorial as played, grants a one-time point
 * bonus, and spawns a login-bonus dialog whose open and close callbacks set two flags. Each time
 * the object is enabled, OnEnable registers this screen's close handler, restarts the menu music
 * and ads, resets and replays the intro animation, and refreshes badges and point texts. The intro
 * coroutine waits until either login-bonus flag is set before scaling in the buttons, and the
 * title voice also waits until the dialog has closed and help is hidden. Menu button handlers act
 * only while LayerEnd is the scene manager's current close callback, then store mode data and load
 * the next scene, often through the help screen.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

public class Scene_Title : MonoBehaviour
{
    //	前回選択キャラNo
    public static readonly string PREF_SELECT_CHARA_NO = "PREF_SELECT_CHARA_NO";
    public const string TEST_MODE_TYPE = "TEST_MODE_TYPE";
    public const string DEFINE_FIRST_HELP_TITLE = "DEFINE_FIRST_HELP_TITLE";
    //	サウンド関係
    [SerializeField][Header("サウンドマネージャー")]private SoundManager soundManager;

    [SerializeField][Header("最高エリアテキスト")]
    private TextMesh textHighestArea;
    [SerializeField][Header("所持ポイントテキスト")]
    private TextMesh textHavePoint;

    /// <summary>
    /// Set to false here and not read or changed elsewhere in this class.
    /// </summary>
    private bool isAnimationDataInit = false;

    /// <summary>
    /// Accumulated in Update once ballMoveDelayTime has run out, and clamped to BALL_MOVE_TIME.
    /// </summary>
    private float ballMoveTime;
    /// <summary>
    /// Counted down by Time.deltaTime every frame in Update. It starts at zero, so ballMoveTime
    /// begins growing on the first frame.
    /// </summary>
    private float ballMoveDelayTime;

    [SerializeField][Header("ボール移動時間")]
    private float BALL_MOVE_TIME = 1f;
    [SerializeField][Header("ボール移動遅延時間")]
    private float BALL_MOVE_DELAY_TIME = 1f;

    private float delayTime;
    /// <summary>
    /// Either 0 or 1, chosen in AnimationChara. It selects the girl or boy title voice and moves
    /// the character 8 units down when it is 1.
    /// </summary>
    private int charaNo = 0;

    /// <summary>
    /// Set true at the end of each OnEnable, after the intro and badges have been set up.
    /// </summary>
    private bool init = false;

    [SerializeField][Header("アニメーションさせるボタン")]
    private GameObject[] animButton;
    [SerializeField][Header("キャラ座標アンカー")]
    private Transform charaAnchor;
    [SerializeField][Header("ロゴ画像")]
    private GameObject logoObj;
    [SerializeField][Header("ロゴ移動位置")]
    private Transform logoMovePos;
    [SerializeField][Header("ラケット画像")]
    private GameObject racketObj;
    [SerializeField][Header("ラケット移動位置")]
    private Transform racketMovePos;
    [SerializeField][Header("ボール画像")]
    private GameObject ballObj;
    [SerializeField][Header("ボールの移動パス")]
    private iTweenPath[] ballMovePath;

    // 予約ポイント
    const string PREF_YOYAKU_POINT_PRESENT = "PREF_YOYAKU_POINT_PRESENT";

    /// <summary>
    /// Only the Android amount is granted in Start. The iOS amounts are not read in this class.
    /// </summary>
    const int YOYAKU_POINT_ANDROID = 2000;
    const int YOYAKU_POINT_IOS = 300;


    //	Android予約追加バージョン
    const string PREF_YOYAKU_ADD_POINT_PRESENT = "PREF_YOYAKU_ADD_POINT_PRESENT";
    const int YOYAKU_ADD_POINT_IOS = 1700;

    [SerializeField][Header("学校シリーズボタン")]GameObject schoolSeriesButton;
    [SerializeField][Header("学校シリーズチェック")]tk2dSpriteController schoolSeriesCheck;
    [SerializeField][Header("お楽しみ可能アイコン")]tk2dSprite miniGameIcon;
    [SerializeField][Header("ガチャ可能アイコン")]tk2dSprite gachaIcon;

    /// <summary>
    /// PlayerPrefs key for a counter that cycles 0 to 4 across enables. The check badge shows
    /// whenever the stored value is 0.
    /// </summary>
    private string SCHOOL_SERIES_CHECK_CNT = "SCHOOL_SERIES_CHECK_CNT";

    // 年始更新プレゼント
    private string PREF_2018_NEW_YEAR = "PREF_2018_NEW_YEAR";

    // 消しゴムパーティーコラボ
    private const string PREF_ERASER_PARTY_COLLABO = "PREF_ERASER_PARTY_COLLABO";

    // 先呼びの処理（ログインボーナス表示前に画像を読み込む）
    	private bool isImmediatelyStartup = true;

    /// <summary>
    /// Set by the login-bonus close callback. Both waits in WaitTitleAnimation and _PlayTitleCall
    /// end on it.
    /// </summary>
    private bool isfinishLoginBonusDialog = false;
    /// <summary>
    /// Set when the login-bonus dialog opens, so the intro can start while the dialog is still on
    /// screen.
    /// </summary>
    private bool isopenLoginBonusDialog = false;

    // おすすめアプリ番号
    public static int showRecommendAppNo = 3;
    /// <summary>
    /// Defaults to 0 as a static int. Only a negative value triggers a random pick from 0 to 2.
    /// </summary>
    public static int showRecommendTextNo;

    // 当て突きアイコン
    [SerializeField][Header("おすすめアプリアイコン")]
    private tk2dButtonController recommendAppIcon;
    [SerializeField][Header("おすすめアプリテキスト")]
    private tk2dSpriteController recommendAppText;

    // URL
    private string STORE_URL_GOLF = "market://details?id=jp.co.dravito.lormerio.golfondesk&hl=jp";
    private string STORE_URL_RULER_BATTLE = "market://details?id=jp.co.dravito.lormerio.rulerbattle&hl=jp";

    void Start()
    {
        // チュートリアルプレイ済フラグがなければここでオン
        PlayerPrefs.SetInt("ALREADY_PLAYED_TUTORIAL",1);
        PlayerPrefs.SetInt("PLAYING_TUTORIAL",0);
        PlayerPrefs.Save();

        //予約アプリからの起動処理
        if(PlayerPrefs.GetInt(PREF_YOYAKU_POINT_PRESENT, 0) == 0)
        {
            PlayerPrefs.SetInt(PREF_YOYAKU_POINT_PRESENT,1);
            GameSaveData.AddHavePoint(YOYAKU_POINT_ANDROID, true);
            // Refreshed here so the grant shows at once. Update rewrites the same text every frame
            // anyway.
            textHavePoint.text = (GameSaveData.GetHavePoint()).ToString() + "P";
        }

            // The login-bonus dialog is created as a child of this object on every Start. It is
            // moved to z -300 and given both callbacks, which drive the two login-bonus flags.
            RoginBonus rogin = ((GameObject)GameObject.Instantiate(Resources.Load("RoginBonusDialog"),transform.position,Quaternion.identity,gameObject.transform)).GetComponent<RoginBonus>();
            rogin.gameObject.transform.SetLocalPosition (0f, 0f, -300f);
            rogin.SetCallBackEndProcess (CallBackRoginBonusClose);
            rogin.SetCallBackOpenDialog (CallBackRoginBonusOpen);
    }

    /// <summary>
    /// Runs when the login-bonus dialog closes. It fixes the recommended-app icon and text,
    /// schedules the collaboration dialog 0.4 s later, and then releases the coroutines waiting on
    /// isfinishLoginBonusDialog.
    /// </summary>
    private void CallBackRoginBonusClose(){
        UpdateRecommendAppIcon ();

        Invoke("ShowEraserPartyCollaboDialog",0.4f);

        isfinishLoginBonusDialog = true;
    }
    private void CallBackRoginBonusOpen()
    {
        isopenLoginBonusDialog = true;
    }

    void OnEnable()
    {
        // Registers LayerEnd as the current close callback. IsActive compares against this, so it
        // must happen before any button can work.
        OpenLayer();

        //SE BGM
        if (SingletonCustom<AudioManager>.Instance.IsSound())
        {
            // Stops all BGM by passing MAX_NUM before starting the menu track. With sound off, it
            // only stops.
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0, GameDataParams.BGM_VOLUME);
        }
        else
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
        }

        //先呼びの処理[No.1]
        if (isImmediatelyStartup)
        {
            isImmediatelyStartup = false;
            // A pending Invoke is cancelled by CancelInvoke in OnDisable, so disabling within the
            // first second skips this ad.
            Invoke ("ShowAd", 1f);
        }
        else
        {
            ShowAd();
        }

        SingletonCustom<CharacterManager>.Instance.Hide();

        TitleAnimation();

        miniGameIcon.gameObject.SetActive(MiniGameCheckTime());
        // The gacha badge shows only when the player holds 500 points or more.
        gachaIcon.gameObject.SetActive(GameSaveData.GetHavePoint() >= 500);

        init = true;

        // Resets flags that other screens read. ClickRankingBtn sets the ranking flag to 1 before
        // leaving, so returning here clears it.
        PlayerPrefs.SetInt("DEFINE_BATTLE", 0);
        PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", 0);

        Init();


        // 学校シリーズのボタンを回らせる
        iTween.Stop(schoolSeriesButton);
        schoolSeriesButton.transform.SetLocalEulerAnglesZ(0);

        // 学校シリーズのボタンを回す

        iTween.ShakeRotation(schoolSeriesButton, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.Z, 5f, iTween.PARAM_LIST.TIME, 1f, iTween.PARAM_LIST.DELAY, 3f, iTween.PARAM_LIST.LOOP_TYPE, iTween.LoopType.loop, iTween.PARAM_LIST.CALL_END_METHOD, "SchoolSeriesButtonShakeEnd",iTween.PARAM_LIST.CALL_END_METHOD_TARGET,gameObject));
        // Reads the counter before incrementing it. Stored values 0,1,2,3,4,0 mean the badge shows
        // on the first enable and on every fifth after that.
        schoolSeriesCheck.gameObject.SetActive((PlayerPrefs.GetInt(SCHOOL_SERIES_CHECK_CNT, 0) == 0));
        PlayerPrefs.SetInt(SCHOOL_SERIES_CHECK_CNT, (PlayerPrefs.GetInt(SCHOOL_SERIES_CHECK_CNT, 0) + 1) % 5);

        if (schoolSeriesCheck.gameObject.activeSelf)
        {
            iTween.Stop(schoolSeriesCheck.gameObject);
            // Starts from zero scale at full alpha, then grows to 1 over 1 s.
            schoolSeriesCheck.transform.SetLocalScale(0,0,1);
            schoolSeriesCheck.ColorA = 1;

            iTween.ScaleTo(schoolSeriesCheck.gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL,true,iTween.PARAM_LIST.X,1f, iTween.PARAM_LIST.Y,1f, iTween.PARAM_LIST.TIME,1f, iTween.PARAM_LIST.DELAY,0f));
            // Starts the 1.1 pulse after 1.25 s, once the 1 s scale-in has finished.
            StartCoroutine (_SchoolSeriesCheckScaling (0.25f + 1f));
        }
    }

    private bool MiniGameCheckTime()
    {
        // Returns true once the time since the saved mini-game time reaches the span. With no
        // saved time, the year-2000 default makes this true.
        if ((DateTime.Now - MiniGameGetSaveTime()).TotalSeconds >= Scene_MiniGame.PREF_MINIGAME_TIME_SPAN)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private DateTime MiniGameGetSaveTime() {
        // The default is stored as a ToBinary string so both paths go through the same parse. A
        // stored non-numeric string makes Convert.ToInt64 throw FormatException.
        string defaultTime = new DateTime (2000, 1, 1, 16, 32, 0, DateTimeKind.Local).ToBinary ().ToString ();
        return DateTime.FromBinary (System.Convert.ToInt64 (PlayerPrefs.GetString (Scene_MiniGame.PREF_MINIGAME_SAVE_TIME, defaultTime)));
    }

    // 消しゴムパーティーコラボダイアログの生成
    private void ShowEraserPartyCollaboDialog()
    {
    }

    // 2018年始更新情報ダイアログの生成
    void Show2018NewYear()
    {
        // A one-time grant: adds 3000 points, saves, shows the dialog slightly forward at local z
        // 100, then sets the flag so it won't repeat.
        if(PlayerPrefs.GetInt(PREF_2018_NEW_YEAR, 0) == 0)
        {
            GameSaveData.AddHavePoint (3000, true);
            PlayerPrefs.Save ();

            GameObject dialog = (GameObject)GameObject.Instantiate (Resources.Load ("2018NewYearDialog"), transform.position, Quaternion.identity, transform);
            dialog.transform.SetLocalPositionZ (100f);

            PlayerPrefs.SetInt (PREF_2018_NEW_YEAR, 1);

        }
    }

    void SchoolSeriesButtonShakeEnd()
    {
        // iTween end callback for the shake. It returns the button to an upright rotation.
        schoolSeriesButton.transform.SetLocalEulerAnglesZ(0);
    }

    /// <summary>
    /// Waits the given delay, then pulses the badge between its current scale and 1.1 forever with
    /// pingPong. OnEnable's iTween.Stop ends it on the next enable.
    /// </summary>
    IEnumerator _SchoolSeriesCheckScaling(float _delay){
        yield return new WaitForSeconds (_delay);
        iTween.ScaleTo (schoolSeriesCheck.gameObject, iTween.Hash (iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.X, 1.1f, iTween.PARAM_LIST.Y, 1.1f, iTween.PARAM_LIST.TIME, 1f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInOutSine, iTween.PARAM_LIST.LOOP_TYPE, iTween.LoopType.pingPong));
        yield break;
    }

    void OnDisable()
    {
        // Cancels every pending Invoke on this component: the delayed ad, logo, character, ball
        // sound and collaboration dialog.
        CancelInvoke();

        for (int i = 0; i < animButton.Length; i++)
        {
            iTween.Stop(animButton[i]);
        }

        //Chara
        if(SingletonCustom<CharacterManager>.Instance != null)SingletonCustom<CharacterManager>.Instance.Hide();

        // Only stops the tweens. Positions are restored by InitAnimation on the next enable.
        StopAnimation();
    }

    void Update()
    {

        ballMoveDelayTime -= Time.deltaTime;
        if (ballMoveDelayTime <= 0)
        {
            ballMoveTime += Time.deltaTime;
            if (ballMoveTime > BALL_MOVE_TIME) ballMoveTime = BALL_MOVE_TIME;
        }

        // Rewritten every frame so point changes made by dialogs, such as the login bonus, appear
        // without an explicit refresh.
        textHavePoint.text = GameSaveData.GetHavePoint().ToString() + "P";
    }

    void Init()
    {
        // Fills the highest-area and point texts from the save data.
        textHighestArea.text = GameSaveData.GetHighestReachingArea().ToString();
        textHavePoint.text = GameSaveData.GetHavePoint().ToString() + "P";
    }

    void PlayButtonAnim()
    {
        // The delays start at 0.4 s and grow by 0.1 s each. With three buttons they are 0.4, 0.5
        // and 0.6 s, so the buttons pop in one after another.
        float[] delayTm = new float[animButton.Length];
        delayTm[0] = 0.4f;
        for (int i = 1; i < delayTm.Length; i++)
        {
            delayTm[i] = delayTm[i - 1] + 0.1f;
        }

        for (int i = 0; i < animButton.Length; i++)
        {
            // Each button is set to zero scale first, so every enable replays the pop-in with
            // easeOutBack over 0.5 s.
            animButton[i].transform.SetLocalScale(0, 0, 1);
            iTween.ScaleTo(animButton[i], iTween.Hash("x", 1f, "y", 1f, "delay", delayTm[i], "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        }
    }

    void TitleAnimation()
    {
        // Positions are reset before the coroutine starts. Otherwise the logo would already be at
        // its target and not drop again.
        InitAnimation();

        StartCoroutine (WaitTitleAnimation ());
    }

    //ログインボーナス後にタイトルの演出を処理
    IEnumerator WaitTitleAnimation()
    {
        // ログインボーナス用のダイアログが開いているかチェック
        do {
            // The do-while always yields at least one frame. It ends when the dialog has either
            // opened or finished, so the intro can play behind an open login-bonus dialog.
            yield return null;
        } while(!isfinishLoginBonusDialog && !isopenLoginBonusDialog);

        PlayButtonAnim();
        // The logo starts 0.3 s and the character 0.5 s after the buttons begin.
        Invoke("AnimationLogo", 0.3f);
        Invoke("AnimationChara", 0.5f);
    }

    void AnimationBall()
    {
        // The ball follows path 0 for 0.6 s, then path 1 after a 0.475 s delay for 0.55 s. It
        // spins to -720 degrees from 0.55 s, and the hit sound plays at 0.6 s.
        iTween.MoveTo(ballObj, iTween.Hash("path", iTweenPath.GetPath(ballMovePath[0].pathName, ballMovePath[0].transform.position), "time", 0.6f, "easetype", iTween.EaseType.linear));
        iTween.MoveTo(ballObj, iTween.Hash("path", iTweenPath.GetPath(ballMovePath[1].pathName, ballMovePath[1].transform.position), "delay", 0.855f - 0.38f, "time", 0.55f, "easetype", iTween.EaseType.easeOutQuad));
        iTween.RotateTo(ballObj, iTween.Hash("z", -720f, "delay", 0.55f, "time", 0.55f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
        Invoke("DelaySePlayBall", 0.6f);
    }

    void AnimationRacket()
    {
        // Slides the racket from its InitAnimation spot to racketMovePos's local position over 0.5
        // s.
        iTween.MoveTo(racketObj, iTween.Hash("position", racketMovePos.localPosition, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
    }

    void AnimationLogo()
    {
        // Drops the logo from local y 520, set in InitAnimation, to logoMovePos with a bounce over
        // 1.5 s.
        iTween.MoveTo(logoObj, iTween.Hash("position", logoMovePos.localPosition, "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
    }

    void AnimationChara()
    {
        SingletonCustom<CharacterManager>.Instance.SetRandomChara();

        // Random.Range with int bounds excludes the upper bound, so this yields 0 or 1. A value of
        // 1 places the character 8 units below the anchor.
        charaNo = UnityEngine.Random.Range(0, 2);
        Vector3 offset = Vector3.down * 8 * charaNo;
        SingletonCustom<CharacterManager>.Instance.Show(charaNo, charaAnchor.position + (offset), CharacterManager.FaceType.NORMAL, 0.95f, true, 0.4f);

        // The voice is queued with a 1.25 s delay, which _PlayTitleCall may shorten.
        StartCoroutine(_PlayTitleCall(charaNo, 1.25f));
    }

    public IEnumerator _PlayTitleCall(int _no, float _delay)
    {
        // If the dialog is still open, the delay drops by one second. For example, 1.25 becomes
        // 0.25 s after the dialog closes.
        if(!isfinishLoginBonusDialog){
            _delay --;
        }

        // ログインボーナス用のダイアログが開いているかチェック
        do {
            // Waits for the login-bonus dialog to close and then for help to be hidden. Each
            // do-while costs at least one frame.
            yield return null;
        } while(!isfinishLoginBonusDialog);
        do {
            yield return null;
        } while (SingletonCustom<Scene_Help>.Instance.IsShowHelp());
        yield return new WaitForSeconds(_delay);

        // Character 0 plays the girl's title call; any other value plays the boy's.
        if(_no == 0)
        {
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TITLE_CALL);
        }
        else
        {
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.TITLE_CALL);
        }
        // After 2.5 s the same character is shown again with a changed flag and 0.5 value. The
        // offset uses the charaNo field, which matches _no when called from AnimationChara.
        yield return new WaitForSeconds(2.5f);
        Vector3 offset = Vector3.down * 8 * charaNo;
        SingletonCustom<CharacterManager>.Instance.Show(_no, charaAnchor.position + (offset), CharacterManager.FaceType.NORMAL, 0.95f, false, 0.5f);
    }

    void InitAnimation()
    {
        // Start positions for the intro: ball at (555,-100), racket off at (-500,-500), logo above
        // the screen at y 520.
        ballObj.transform.localPosition = new Vector3(555, -100, -1);
        ballObj.transform.localEulerAngles = new Vector3(0, 0, 0);

        racketObj.transform.localPosition = new Vector3(-500, -500, -0.5f);
		logoObj.transform.localPosition = new Vector3(0, 520, -5);
    }

    void StopAnimation()
    {
        // Stops the ball, racket and logo tweens.
        iTween.Stop(ballObj);
        iTween.Stop(racketObj);
        iTween.Stop(logoObj);
    }

    void DelaySePlayBall()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SHOT);

    }

    void DelaySePlayTitleCall()
    {
    }

    void DelaySePlayTitleCar()
    {
    }

    void ShowAd()
    {
        // Shows the full-screen ad first, then a banner at the bottom.
        AdManager.Instance.ShowFullScreen();
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
    }

    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // Runs on a close request for this layer. If the ad manager shows no quit dialog of its
        // own, a confirmation opens. Yes quits, and No calls OpenLayer to register LayerEnd again.
        if(!AdManager.Instance.ShowAppQuitDialog())
        {
            SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT,"ゲームを終了しますか？",
                DM.PARAM_LIST.CALL_BACK,DM.List(QuitGame,OpenLayer)
            );
        }
    }

    private void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    private bool IsActive()
    {
        // Delegate equality is true only while LayerEnd is the scene manager's current close
        // callback. It is false when another callback was added after it.
        return (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd);


    }

    private void QuitGame()
    {
        Application.Quit();

        Debug.Log("ゲーム終了");
    }

    public void ClickSingleButton()
    {
        // Every gated button logs the current callback and ignores the press while another layer
        // is on top.
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }
        // ClickSingle is passed to the help screen as its callback, so mode setup and scene change
        // run from there.
        SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickSingle,true);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void ClickSingle()
    {
        // Single play is two members: one human player and one CPU.
        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.SINGLE);
        GameSaveData.SetMemberNum(2);
        GameSaveData.SetPlayerNum(1);
        GameSaveData.SetCpuNum(1);
        // With no suspend data, the game goes straight to racket select. Otherwise Yes resumes the
        // main game, and No asks again: Yes clears the suspend data and goes to racket select, No
        // does nothing.
        if (string.IsNullOrEmpty(GameSaveData.GetSuspendData()))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RACKET_SELECT);
        }
        else
        {
            SingletonCustom<DM>.Instance.OpenDialog(
                    DM.PARAM_LIST.DIALOG_TEXT, "中断データがあります" + Environment.NewLine + "再開しますか？",
                    DM.PARAM_LIST.SHOW_BACK_FADE, true,
                    DM.PARAM_LIST.DIALOG_SIZE_H, 380f,
                    DM.PARAM_LIST.DIALOG_SIZE_W, 600f,
                    DM.PARAM_LIST.CALL_BACK, DM.List(
                        () => { SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME); },
                        () => {
                            SingletonCustom<DM>.Instance.OpenDialog(
                                    DM.PARAM_LIST.DIALOG_TEXT, "中断データを削除して" + Environment.NewLine + "ゲームを開始しますか？" + Environment.NewLine + Environment.NewLine + "※前回のプレイ状況は" + Environment.NewLine + "保存されません",
                                    DM.PARAM_LIST.DIALOG_SIZE_H, 530f,
                                    DM.PARAM_LIST.DIALOG_SIZE_W, 600f,
                                    DM.PARAM_LIST.CALL_BACK, DM.List(
                                        () => { GameSaveData.SetSuspendData(string.Empty); SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RACKET_SELECT); },
                                        () => { return; }
                                    ),
                                    DM.PARAM_LIST.BUTTON_TEXT, DM.List(
                                        "はい", "いいえ"
                                    ),
                                    DM.PARAM_LIST.SHOW_BACK_FADE, true
                            );
                        }
                    ),
                    DM.PARAM_LIST.BUTTON_TEXT, DM.List(
                        "はい", "いいえ"
                    )
            );
        }
    }

    public void ClickMultiButton()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }
        SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickMulti,true);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void ClickMulti()
    {
        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
        // Only the mode is set here. The member counts are left for the multi menu.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MULTI_MENU);
    }

    public void ClickChallengeButton()
    {
        if(!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }
        // Challenge skips the help screen and goes straight to challenge select.
        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.CHALLENGE);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.CHALLENGE_SELECT);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickEventButton()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }
        SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickEvent,true);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void ClickEvent()
    {
        GameSaveData.SetMemberNum(2);
        GameSaveData.SetPlayerNum(1);
        GameSaveData.SetCpuNum(1);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.EVENT_SELECT);
    }

    public void ClickRankingBtn()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }
        // Read by the online-battle scene; OnEnable resets it to 0 when the title returns.
        PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", 1);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    //ガチャボタンを押した処理
    public void ClickGachaButton()
    {
        if (!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }
        SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickGacha,true);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void ClickGacha()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.GACHA);
    }

    //お楽しみボタンを押した処理
    public void ClickPleasureBtn()
    {
        if(!IsActive())
        {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }
        SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickPleasure,true);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void ClickPleasure()
    {
        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MINI_GAME);
    }

    public void ClickDebugTutorial(){
        // Debug entry with no IsActive check, so it works even while another layer is on top.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TUTORIAL);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickTwitter()
    {
        // Shares with empty text. There is no IsActive check, unlike the menu buttons.
        PostShare.ToTwitter(string.Empty, string.Empty);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    public void ClickLINE()
    {
        PostShare.ToLINE(string.Empty);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickHelpButton()
    {
        if (!IsActive())
        {
            return;
        }
        // Opens help without a callback, so no scene change follows.
        SingletonCustom<Scene_Help>.Instance.ShowHelp();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    //おすすめアプリのアイコンを更新
    private void UpdateRecommendAppIcon(){
        if (showRecommendAppNo < 0)
        {
            // Random.Range(0, 9) yields 0 to 8, so the random pick never chooses 9 or 10.
            showRecommendAppNo = UnityEngine.Random.Range(0, 9);
        }

        // The texture for each number must stay in step with the URL switch in
        // ClickRecommendAppButton. Unknown numbers fall back to the same image as case 3.
        switch(showRecommendAppNo){
        case 0:
            recommendAppIcon.TextureName = "btn_eraserparty";
            break;
        case 1:
            recommendAppIcon.TextureName = "btn_golfOnDesk";
            break;
        case 2:
            recommendAppIcon.TextureName = "btn_rulerBattle";
            break;
        case 3:
            recommendAppIcon.TextureName = "btn_dropEraser";
            break;
        case 4:
            recommendAppIcon.TextureName = "btn_BaseBallOnDesk";
            break;
        case 5:
            recommendAppIcon.TextureName = "btn_soccerOnDesk";
            break;
        case 6:
            recommendAppIcon.TextureName = "btn_bowlingOnDesk";
            break;
        case 7:
            recommendAppIcon.TextureName = "btn_shogiOnDesk";
            break;
        case 8:
            recommendAppIcon.TextureName = "btn_NewWorldSpin";
            break;
        case 9:
            recommendAppIcon.TextureName = "btn_BasketballOnDesk";
            break;
        case 10:
            recommendAppIcon.TextureName = "btn_dropEraserBattle";
            break;
        default:
            recommendAppIcon.TextureName = "btn_dropEraser";
            break;
        }

        if (showRecommendTextNo < 0)
        {
            // The random pick gives 0 to 2, matching the three text cases below.
            showRecommendTextNo = UnityEngine.Random.Range(0, 3);
        }

        switch(showRecommendTextNo){
        case 0:
            recommendAppText.TextureName = "text_recommend_0";
            break;
        case 1:
            recommendAppText.TextureName = "text_recommend_1";
            break;
        case 2:
            recommendAppText.TextureName = "text_recommend_2";
            break;
        default:
            recommendAppText.TextureName = "text_recommend_0";
            break;
        }
    }

    //おすすめアプリのアイコンを押した処理
    public void ClickRecommendAppButton()
    {
        // Presses during a scene fade are ignored. There is no IsActive check here.
        if(SingletonCustom<SceneManager>.Instance.GetFadeFlg())
        {
            return;
        }

        string url;
        // Cases 1 and 2 use this class's store URLs. The rest index the AdManager URL table, and
        // the default matches case 3.
        switch(showRecommendAppNo){
        case 0:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_ERASER_PARTY];
            break;
        case 1:
            url = STORE_URL_GOLF;
            break;
        case 2:
            url = STORE_URL_RULER_BATTLE;
            break;
        case 3:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_DROP_ERASER];
            break;
        case 4:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_KYOUNARI];
            break;
        case 5:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_SAKKA];
            break;
        case 6:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_BOURYOKU];
            break;
        case 7:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_SYOGI];
            break;
        case 8:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_NEW_WORLD_SPIN];
            break;
        case 9:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_BASKETBALL_ON_DESK];
            break;
        case 10:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_DROP_ERASER_BATTLE];
            break;
        default:
            url = AdManager.IM_NATIVE_HOUSE_AD_URL [(int)AdManager.FILE_INDEX.RECOMMEND_APP_DROP_ERASER];
            break;
        }

        Application.OpenURL (url);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

    }

    //	学校シリーズのアイコン
    public void ClickSchoolSeriesButton(){

        if(!IsActive()){
            return;
        }

        // Opens a fixed promotional page in the external browser or store.
        Application.OpenURL("http://apps.example/Promotional/promo_android");
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    //	サウンド調整画面へ移動
    public void ClickSoundButton(){
        if(!IsActive()){
            return;
        }
        // The sound settings screen is handled by soundManager.
        soundManager.ClickConfigBtn();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    #region デバック用コード
    /// <summary>
    /// A debug chain of dialogs. Each button callback opens the next dialog to test placement, long
    /// text, resizing and relative positioning, and it ends at NoDialogTest.
    /// </summary>
    void YesDialogTest()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.BUTTON_TEXT,DM.List("上に出す","下に出す"),
            DM.PARAM_LIST.CALL_BACK, DM.List(TopShow, BottomShow)
        );
    }

    void NoDialogTest()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "ダイアログテストを" + Environment.NewLine +"終了します"
        );
    }

    /// <summary>
    /// The position is given in absolute X and Y. ShowPosHW uses the relative W and H parameters
    /// instead.
    /// </summary>
    void TopShow()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "画面上に表示",
            DM.PARAM_LIST.CALL_BACK, DM.List(LongTextTest),
            DM.PARAM_LIST.POS_X,187.5f,
            DM.PARAM_LIST.POS_Y,1000.5f
        );
    }

    void BottomShow()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "画面下に表示",
            DM.PARAM_LIST.CALL_BACK, DM.List(LongTextTest),
            DM.PARAM_LIST.POS_X, 187.5f,
            DM.PARAM_LIST.POS_Y, 333.5f
        );
    }

    void LongTextTest()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "長文テストを開始します"+Environment.NewLine+"文章が複数行の場合にどこ"+Environment.NewLine+"まで表示できるかのテスト"+Environment.NewLine+
                "ここまで表示することは稀"+Environment.NewLine+"だがこれに対応できるのな"+Environment.NewLine+"らば問題はおそらくなくな"+Environment.NewLine+
                "ると思われる"+Environment.NewLine+"テストをまだ続けますか？",
            DM.PARAM_LIST.CALL_BACK, DM.List(ContinueTest, NoDialogTest)
        );
    }

    void ContinueTest()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "長文テスト(ボタン無し)を" + Environment.NewLine + "開始します。文章が複数行" + Environment.NewLine + "の場合にどこまで表示でき" + Environment.NewLine + "るかのテスト、ここまで表" + Environment.NewLine + "示することは稀だがこれに" + Environment.NewLine + "対応できるのならば問題は" + Environment.NewLine + "おそらくなくなると思わ" + Environment.NewLine + "れる",
            DM.PARAM_LIST.CALL_BACK, DM.List(ReSizeTest)
        );
    }

    void ReSizeTest()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "ダイアログリサイズテスト",
            DM.PARAM_LIST.CALL_BACK, DM.List(ShowPosHW),
            DM.PARAM_LIST.DIALOG_SIZE_H, 600f,
            DM.PARAM_LIST.DIALOG_SIZE_W, 800f
        );
    }

    void ShowPosHW()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "HW(0.5f,0.3f)",
            DM.PARAM_LIST.CALL_BACK, DM.List(NoDialogTest),
            DM.PARAM_LIST.POS_W, 0.5f,
            DM.PARAM_LIST.POS_H, 0.3f
        );
    }

    public void AddPoint()
    {
        // Adds 100000 points and shows a confirmation. Update refreshes the displayed total.
        GameSaveData.AddHavePoint(100000, true);
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT, "100000Pを"+Environment.NewLine+"獲得しました"
        );
    }

    public void ClickDebugOnOff()
    {
        // Acts only when debug is on, then sets it to the negation, so this can switch debug off
        // but never on.
        if (DebugManager.Instance.IsDebug())
        {
            DebugManager.Instance.SetDebug(!DebugManager.Instance.IsDebug());
        }
    }
    #endregion
}
