using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Numerics;
using Tapjoy;

namespace VelriNex
{
    /// <summary>
    /// アプリケーション情報クラス.
    /// </summary>
    public static class App
    {
		/// <summary>
		/// アプリケーション名.
		/// </summary>
		public static string name = "ikaros";

		/// <summary>
		/// 表示名.
		/// </summary>
		public static string displayName = "フラッピーバード";

		/// <summary>
		/// アプリケーションバンドルID.
		/// </summary>
		public static string bundleid = "jp.co.sylaria.ikaros";

		/// <summary>
		/// 設定セーブ先のルートパス.
		/// </summary>
		public static string confPath = string.Empty;

		/// <summary>
		/// 設定ファイル名.
		/// </summary>
		public static string confFileName = "ikaros2.txt";

		/// <summary>
		/// BarLifeテストフラグ.
		/// </summary>
		public static bool isPostBoost = false;

		/// <summary>
		/// 起動シーン.
		/// </summary>
		public static string sceneName = "LoadingScene";

		///<summary>
		///ストックされたポイント　TapJoy中のみ使用
		/// </summary>
		public static int stockTapPoints = 0;

		/// <summary>
		/// シェア用画像.
		/// </summary>
		public static string shareImg = string.Empty;

		/// <summary>
		/// 難易度ID
		/// </summary>
		public static int stage = 1;
		public static int loopcnt = 0;
		public static float boostTimer = 0.0f;

		/// <summary>
		/// チュートリアル最大数
		/// </summary>
		public static int TUTORIAL_MAX = 30;
		public static bool[] isTutorial;

		/// <summary>
		/// 表示中のポップアップ.
		/// </summary>
		public static GameObject nowPopupObj;

		/// <summary>
		/// 表示中のウィンドウ.
		/// </summary>
		public static GameObject nowWindowObj;

		/// <summary>
		/// タッチ中のUIオブジェクト.
		/// </summary>
		public static GameObject uiEventNowTouchObj;
		public static GameObject uiEventOldTouchObj;

		/// <summary>
		/// 表示中のインジケーター.
		/// </summary>
		public static GameObject nowIndicator;

		public static int timeIntervalType;
		public static int obstacleIntervalType;

		/// <summary>
		/// ステージテーブル.
		/// </summary>
		public static float[,] tableStage;

		/// <summary>
		/// フッターボタンのY座標.
		/// </summary>
		public static float FOOTER_POSITION_Y = 0.0f;

		/// <summary>
		/// クリアアニメフラグ.
		/// </summary>
		public static bool isClearAnim = false;

		/// <summary>
		/// ゲームオーバーアニメフラグ.
		/// </summary>
		public static bool isGameOverAnim = false;

		/// <summary>
		/// ストーリーモードアニメ.
		/// </summary>
		public static bool isStoryModeAnim = false;

		/// <summary>
		/// エフェクトアニメフラグ.
		/// </summary>
		public static bool isEffectAnim = false;

		/// <summary>
		/// タッチが可能な状態か。
		/// </summary>
		public static bool isTouchAnim = false;

		/// <summary>
		/// チップゲットアニメ.
		/// </summary>
		public static bool isCoinGetAnim = false;

		/// <summary>
		/// 次へアニメ.
		/// </summary>
		public static bool isNextStageAnim = false;

		/// <summary>
		/// リトライアニメ.
		/// </summary>
		public static bool isRetryStageAnim = false;

		/// <summary>
		/// ローディング中アニメ.
		/// </summary>
		public static bool isLoadingAnim = false;

		/// <summary>
		/// ポップアップで選択される味方ID.
		/// </summary>
		public static int selectPopupCharaID = 0;
		public static int selectPopupCharaType = 0;

		/// <summary>
		/// ポップアップで選択されるアイテムID.
		/// </summary>
		public static int selectPopupItemID = 0;

		/// <summary>
		/// 次へ進むのステージID.
		/// </summary>
		public static int selectStoryID = 0;

		/// <summary>
		/// チュートリアル中か否か.
		/// </summary>
		public static bool isTutorialFLG = false;

		/// <summary>
		/// スコア.
		/// </summary>
		public static int score = 0;
		/// <summary>
		/// ゲームオーバー後のスコアランキング格納
		/// </summary>	
		public static int[] ranking;
		/// <summary>
		/// スコアランキング配列最大数 
		/// </summary>	
		public static int MAX_RANKING = 10;	

		/// <summary>
		/// 背景のリピートスピード.
		/// </summary>
		public static float bgGameSpeed = 120;  
		
		/// <summary>
		/// 床のリピートスピード.
		/// </summary>
		public static float floarSpeed;  

		/// <summary>
		/// 床の補正位置.
		/// </summary>
		public static float floarPosY = -2675;
		
		/// <summary>
		/// キャラクターの上昇量.
		/// </summary>
		public static float charaUpSPeed;

		/// <summary>
		/// 天井の補正位置.
		/// </summary>
		public static float topPosY = -1940;

		/// <summary>
		/// 障害物の位置保持.
		/// </summary>
		public static Dictionary<string, UnityEngine.Vector3[]> ObstaclePos;

		/// <summary>
		/// 評価の閾値スコア.
		/// </summary>
		public static int[] rating;

		/// <summary>
		/// キャラクターデータ.
		/// </summary>
		public static float[] charaData;

		/// <summary>
		/// シンプルポップアップ定義.
		/// </summary>
		public static Dictionary<string, string[]> simplePopup;

		/// <summary>
		/// シーン1度しか初期化されないフラグ.
		/// </summary>
		public static bool isGameMainInit = false;

		/// <summary>
		/// 開始フラグ.
		/// </summary>
		public static bool isGameMainStart = false;

		/// <summary>
		/// 終了フラグ.
		/// </summary>
		public static bool isGameMainFinish = false;

		/// <summary>
		/// 障害物に当たり判定.
		/// </summary>
		public static bool isColEnterObstacle = false;

		/// <summary>
		/// インタースティシャルを出した回数.
		/// </summary>
		public static int interstitial_cnt = 0;

		/// <summary>
		/// ゲームオーバーした回数.
		/// </summary>
		public static int gameOver_cnt = 0;

		/// <summary>
		/// 広告を出した後にバックキーを押していいか？
		/// </summary>
		public static bool isBackInterstitial = true; //広告を出した後にバックキーを押さないように制御		

		/// <summary>
		/// 閲覧したストーリー..
		/// </summary>
		public static int[] cntLookedStory = new int[8];
		/// <summary>
		/// ストーリページ.
		/// </summary>
		public static int storyPage = 0;
		public static int StoryPageMAX = 1;
		/// <summary>
		/// メッセージボックスをクリックか否かの判定.
		/// </summary>
		public static bool isMesBoxClick = false;

		/// <summary>
		/// ポーズした時間.
		/// </summary>
		public static long resumeTimer = 0;
		public static long oldResumeTimer = 0;
		/// <summary>
		/// 画面タップをカウント.(クリックでタップとするので)
		/// </summary>
		public static int tapCnt = 0;
		public static int touchID = 0;
		public static bool isTouchClock = false;
		public static bool isTouchAble = false;

		/// <summary>
		/// TAPリーチで得られるSコイン.
		/// </summary>
		public static Dictionary<int, string> tapUnlockList = new Dictionary<int, string>();

		/// <summary>
		/// デバッグモードフラグ.
		/// </summary>
		public static bool isDebug = false;

		/// <summary>
		/// 初期化終了フラグ.
		/// </summary>
		public static bool isInit = false;

		/// <summary>
		/// ゲームを終了するか否か.
		/// </summary>
		public static bool isFinish = false;

		/// <summary>
		/// 入力待ち状態か.
		/// </summary>
		public static bool isInputWait = false;

		/// <summary>
		/// 最大FPS.
		/// </summary>
		public static int MAX_FPS = 30;

		//スペース数に変換し、読みやすくするための文字
		public static string[] unit = {
			System.String.Empty,
			"万", "億", "兆", "京", "垓",  //{10, 4}, {10, 8}, {10, 12},...
			"撃", "滅", "醒", "狂", "豪",  //{10, 16}, {10, 20}, {10, 24}, {10, 28}, {10, 32},...
			"皇", "鬼", "龍", "羅", "仙",  //{10, 36}, {10, 40}, {10, 44},...
			"聖", "神", "月", "星", "獄",
			"天", "宙", "幻", "?"
		};

		/// <summary>
		/// clickフラグ.
		/// </summary>
		public static bool isEventClickTrigger = false;
		public static bool isHeavyUser = false;

		//0〜9で構成される文字のセット
		public static string[] stringSet = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
		/// <summary>
		/// Holds the same ten digits as stringSet, as one string.
		/// </summary>
		public static string charSet = "0123456789";

		/// <summary>
		/// Matches an optional sign, optional digits and point, at least one digit, then an
		/// optional exponent. "-1.5e3" and ".5" match, while "1." and "1e" do not.
		/// </summary>
		public static string floatingpointCheckPattern = @"^[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?$";	// input float string

		/// <summary>
		/// 言語設定
		/// </summary>
		public static string LANGUAGE_ROOT = "la_JP";

		/// <summary>
		/// 言語データ.
		/// </summary>
		private static Dictionary<string, string> lang;

		//実行時置き換え
		public static string Rep(string str, BigDecimal[] vals = null)
		{
			// Order matters here, since each Replace runs over the output of the ones before it.
			// Text inserted by an earlier token can therefore be expanded by a later one.
			// "%conma%" exists because table lines are split on commas, so a value cannot hold a
			// literal comma.
			str = str.Replace("%newline%", System.Environment.NewLine);
			str = str.Replace("%conma%", ",");
			// The trace is taken when Rep runs, so it includes Rep itself.
			str = str.Replace("%stacktrace%", System.Environment.StackTrace);
			str = str.Replace("%chip%", "" + User.chip);
			str = str.Replace("%score%", "" + score);

			BigDecimal b = 0;
			// Every user entry becomes a token named after its key. A value that parses as
			// BigDecimal is inserted as a whole number through ToUnitString(10), and any other
			// value goes in as is.
			foreach (KeyValuePair<string,string> kp in User.CheckData()) {
				if (BigDecimal.TryParse(kp.Value, out b))
				{
					str = str.Replace("%" + kp.Key + "%", ((BigInteger)b).ToUnitString(10));
				}
				else
				{
					str = str.Replace("%" + kp.Key + "%", kp.Value);
				}
			}
			// Positional tokens come last, so vals[0] fills "%0%", vals[1] fills "%1%", and so on.
			// A user key named "0" would already have replaced "%0%".
			if (vals != null) {
				for (int i = 0; i < vals.Length; i++) {
					str = str.Replace("%" + i + "%", ((BigInteger)vals[i]).ToUnitString(10));
				}
			}

			return str;
		}

        /// <summary>
        /// Startup order matters. Server.SetBind reads App.confPath, so the save path is set before
        /// anything else. GetLang throws until SetLang has run, because lang is still null.
        /// </summary>
        public static void Init()
        {

            //パスセット
            App.confPath = UnityEngine.Application.persistentDataPath + "/" + App.confFileName;
			//デバッグ
			Util.texAmountSize = 0;
            //書き込み処理
            User.Init();
			SetLang();

        }
		/// <summary>
		/// 言語データのロード
		/// </summary>
		public static void SetLang()
		{
			string text = "";
			// Any earlier change to LANGUAGE_ROOT is discarded on each call, and the table is
			// loaded from Resources at "la_JP/la_JP". If that asset is missing, Load returns null
			// and reading .text throws.
			LANGUAGE_ROOT = "la_JP";
			text = UnityEngine.Resources.Load<TextAsset>(App.LANGUAGE_ROOT + "/" + App.LANGUAGE_ROOT).text;

			//Dictionary化
			lang = new Dictionary<string, string>();			
			//文字列を整形
			string[] array = text.Replace("\r", "").Split(new[] { "\n" }, System.StringSplitOptions.None);

			// Each line is "key,value". Stripping "\r" first lets CRLF and LF files parse the same
			// way. Only the text between the first and second comma is kept as the value.
			foreach (string tmp in array)
			{
				// "," で分割して tmp_list に格納する
				string[] tmp_list = tmp.Split(',');
				string key = tmp_list[0];
				// A blank line gives an empty key and is skipped.
				if (key == string.Empty) continue;
				// Unlike Server.SetBind, nothing guards this. A non-empty line without a comma
				// throws IndexOutOfRangeException, and a repeated key makes Add throw
				// ArgumentException.
				lang.Add(key, tmp_list[1]);
			}
		}

		/// <summary>
		/// A missing key yields an empty string, not null. isVeilLog only silences the log line.
		/// </summary>
		public static string GetLang(string key,bool isVeilLog = false)
		{
			if (lang.ContainsKey(key))
			{
				return lang[key];
			}
			else
			{
				if(!isVeilLog)UnityEngine.Debug.Log("Failed Get Lang:" + key);
				return string.Empty;
			}
		}
	}
}
