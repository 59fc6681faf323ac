/*
 * Keeps one persistent object that downloads the app's configuration and data files, keeps the
 * player's chip count in step with the server, and runs server-timed limits on sharing, start-ups
 * and review prompts. Awake starts Init, which queues the configuration download through Download.
 * Update then polls that single request, writes the result to persistent storage and reveals the
 * game objects, while Init waits for status to return to 0 before running Renew and fetching the
 * icon. Chip syncs fetch server time through GetNowTime first, sign each request with EncryptRJ256
 * over uid, pass and that time, and take the static isLock so that only one sync talks to the
 * server at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;

public class ServerManager : MonoBehaviour
{

    /// <summary>
    /// シングルトン
    /// </summary>
    public static ServerManager instance;

    /// <summary>
    /// Returns the first ServerManager to wake; any later copy destroys itself in Awake, so this
    /// stays the same object across scene loads.
    /// </summary>
    public static ServerManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// サーバから設定取得できたかどうか
    /// </summary>
	public bool isServerInited = false;
    /// <summary>
    /// The one download request that Update polls. Download replaces it and refuses a new one while
    /// status is 1, so only one file download is tracked at a time.
    /// </summary>
    WWW www;

	/// <summary>
	/// 0 means idle or finished, 1 means a download is in flight and Update is polling it, 2 means
	/// Download found a zip already extracted. Update ignores 0 and 2, and Init waits until the
	/// value is 0 again.
	/// </summary>
	public int status = 0;
    string filename;
    string dataType;
    public float progress = 0;

	/// <summary>
	/// Split number of the zip piece being fetched; Update extracts the archive only when this is
	/// 0, so numbered pieces are only saved.
	/// </summary>
	public int splitcnt = 0;

    public GameObject Splash;
    public GameObject Systems;
    public GameObject GameContents;
    public GameObject PrireLin;
    public string prirelin_appkey;
    public string prirelin_hashkey;

    /// <summary>
    /// Seconds added up by Update while a request is in flight; Download resets it for each new
    /// request.
    /// </summary>
    public float waitTimer = 0;
    public float waitTime = 0;

    /// <summary>
    /// Identity sent with every sync, all set in Awake: uid is the device identifier, pass is that
    /// identifier encrypted with EncryptRJ256, and device is the operating system string.
    /// </summary>
    string uid = string.Empty;
    string pass = string.Empty;
    string device = string.Empty;
    /// <summary>
    /// Server time text that goes into the sync key; GetNowTime and GetNowTimeFormat both overwrite
    /// it.
    /// </summary>
    public string time = string.Empty;

    /// <summary>
    /// Static flag shared by LocalToServer and ServerToLocal. Each bails out while it is set, and
    /// each clears it on every path after taking it.
    /// </summary>
    public static bool isLock = false;

    public IEnumerator Init()
    {
        Download(
            VelriNex.Server.AMS_DOWNLOAD,//url
			VelriNex.App.confFileName,//ファイル名
            "conf",//データ種別
            5);//待機時間

        // Update sets status back to 0 when the configuration request either succeeds or fails,
        // and a configuration fetch never takes the status 2 path, so this loop ends once that
        // request settles.
        while (this.status != 0) { yield return null; }

        //テータス更新
        TapjoyLib.instance.GetTapPoints();

        //データ更新
        yield return StartCoroutine(this.Renew());

        //DL時に動的生成できないのでコルーチンで対応
        using (WWW www = new WWW(VelriNex.Server.APP_ROOT + "/Img/icon.png"))
        {
            // This local request shadows the www field, so Update does not poll it. On success the
            // icon bytes go to icon.png in persistent storage; on error only the URL and the error
            // are logged.
            yield return www;
            if (www.error != null)
            {
                Debug.Log(VelriNex.Server.APP_ROOT + "/Img/icon.png");
                Debug.Log(www.error);
            }
            else
            {
                System.IO.File.WriteAllBytes(Application.persistentDataPath + "/icon.png", www.bytes);
            }
        }
    }

    //Awakeが終わったら前提処理終了となる。
    void Awake()
    {
        // Only the first instance survives scene loads; a later copy destroys its own GameObject
        // and skips all setup, so Init runs once.
        if (instance != null)
        {
            Destroy(this.gameObject);//インスタンスがあったら自分をDestroy
        }
        else
        {
            instance = this;//インスタンス作成
            DontDestroyOnLoad(this.gameObject);//消えない

			VelriNex.App.Init();
			
            // Systems and GameContents stay hidden behind the splash until Update activates them,
            // whether the configuration request succeeds or fails.
            Splash.SetActive(true);
            Systems.SetActive(false);
            GameContents.SetActive(false);

			status = 0;
			progress = 0;

            // pass depends only on uid and the fixed key and IV, so it comes out the same on every
            // launch on the same device.
            uid = SystemInfo.deviceUniqueIdentifier;
            pass = EncryptRJ256(sKy, sIV, uid);
            device = SystemInfo.operatingSystem;

            // The zip folder must exist before Update writes zip pieces into it; CreateDirectory
            // does nothing when a folder already exists.
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Img");
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/zip");

            //ここでセットアップが終了する
            StartCoroutine(this.Init());
        }
    }

    void Update()
    {
        // There is nothing to poll when idle, when a zip was already extracted, or before the
        // first Download.
        if (this.status == 0 || this.status == 2 || this.www == null)
        {
            return;
        }

        // On failure the request is disposed and status returns to 0, so Download can be called
        // again. A failed configuration request still calls SetBind and reveals the game objects,
        // so startup continues, but isServerInited stays false.
        if (this.www.error != null)
        {
            Debug.Log("Failed : " + this.www.error);
            this.www.Dispose();
            this.status = 0;
            DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
            DialogManager.instance.ShowSubmitDialog(
                VelriNex.App.Rep(VelriNex.App.GetLang("server_error_title", false), null),
                VelriNex.App.Rep(VelriNex.App.GetLang("server_error_mes", false), null),
				(bool b) => { }
			);

            if (this.dataType == "conf")
            {
                //settingから対応したものを貰う。
                VelriNex.Server.SetBind();
                VelriNex.App.isInit = true;

                Systems.SetActive(true);
                GameContents.SetActive(true);
            }

            return;
        }


        // progress mirrors the request for display, and waitTimer grows by each frame's delta
        // time.
        this.progress = this.www.progress;
        this.waitTimer += Time.deltaTime;
        if (this.www.isDone)
        {
            //文字だったら書き込み
            if (this.dataType == "conf")
            {
                // The configuration is the only data saved through Base64.WriteAllText, and
                // SetBind runs after that write; isServerInited is set on this path alone.
                Base64.WriteAllText(Application.persistentDataPath + "/" + this.filename, this.www.text);
                Debug.Log(this.www.text);

                VelriNex.Server.SetBind();

                VelriNex.App.isInit = true;
				
				Systems.SetActive(true);
				GameContents.SetActive(true);

				isServerInited = true;
            }
            else if (this.dataType == "txt")
            {
                System.IO.File.WriteAllText(Application.persistentDataPath + "/" + this.filename, this.www.text);
            }
            else if (this.dataType == "zip")
            {
                // Example: a.zip fetched with split 2 is stored as zip/a.zip_2.downloadfile and
                // left packed. Only a call with split 0 extracts the file just written.
                System.IO.File.WriteAllBytes(Application.persistentDataPath + "/zip/" + this.filename, this.www.bytes);

                //最後ならZIP解凍
                if (this.splitcnt == 0)
                {
                    Zipper.UnZip(Application.persistentDataPath + "/zip/" + this.filename, 0);
                }
            }
            else
            {
                System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + this.filename, this.www.bytes);
            }

            // After disposal www still refers to the disposed request, but Update returns early
            // because status is 0.
            this.www.Dispose();
            this.status = 0;
        }

    }


    /// <summary>
    /// ダウンロードをはじめる。
    /// </summary>
    /// <param name="url">Url.</param>
    /// <param name="name">Name.</param>
    /// <param name="type">Type.</param>
    /// <param name="wait">Wait.</param>
    public bool Download(string url,
        string name,//ファイル名
        string type,// データ種別
        float wait,
        int split = 0)
    {

        //すでにstatus実行中ならなにもしない
        if (this.status == 1)
        {
            // Returns false only when a request is in flight. Every other path returns true,
            // including the paths that skip the network because the data is already stored.
            return false;
        }

        //データ種別に合わせて格納先を決める
        if (type == "conf")
        {
            //さーばー
        }
        else if (type == "zip")
        {
            // The extracted folder is named after the file without .zip, so a.zip is checked as
            // folder a. If that folder exists, status becomes 2 and nothing is fetched; if only
            // the archive exists in zip, it is extracted again without a request.
            string zipname = name.Replace(".zip", string.Empty);

            if (System.IO.Directory.Exists(Application.persistentDataPath + "/" + zipname))
            {
                this.status = 2;
                return true;
            }

            if (System.IO.File.Exists(Application.persistentDataPath + "/" + "zip/" + name))
            {
                this.status = 0;
                Zipper.UnZip(Application.persistentDataPath + "/" + "zip/" + name, 0);
                return true;
            }
        }
        else
        {
            // Text and other files are skipped when a file of that name already exists, so an
            // existing copy is kept rather than fetched again. conf has no such check and is
            // fetched on every call.
            if (System.IO.File.Exists(Application.persistentDataPath + "/" + name))
            {
                this.status = 0;
                return true;
            }
        }

        //form設定
        WWWForm form = new WWWForm();
        form.AddField("appname", VelriNex.Server.APP_ROOT_DIRECTORY);

        if (type == "zip" && split > 0)
        {
            // Split pieces get a suffix on both URL and name: a.zip with split 3 becomes
            // a.zip_3.downloadfile. A piece already saved under that name is not fetched again.
            url = string.Format(url + "_{0}.downloadfile", split);
            name = string.Format(name + "_{0}.downloadfile", split);

            if (System.IO.File.Exists(Application.persistentDataPath + "/" + "zip/" + name))
            {
                this.status = 0;
                return true;
            }
        }

        // The server receives the name after any suffix is added, so the requested file and the
        // saved file share one name.
        form.AddField("filename", name);
        form.AddField("datatype", type);
        form.AddField("platform", "Android");

        //ダウンロード開始
        this.www = new WWW(url, form);

        //設定記録
        this.filename = name;
        this.dataType = type;
        this.waitTimer = 0;
        // status becomes 1 only after the request and its details are stored, so Update polls a
        // download that is fully described.
        this.status = 1;
        this.progress = 0;
        this.splitcnt = split;

        return true;
    }

    public static string sKy = "REPLACE_WITH_32_BYTE_AES_KEY____";
    public static string sIV = "REPLACE_WITH_32_BYTE_AES_IV_____";
    //http://eng-entrance.com/dev-how-to-use-php-aes
    // 256-bit encryption.
    public static string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt)
    {
        // Rijndael with a 256-bit key and a 256-bit block in CBC mode, so the key and the IV must
        // each encode to exactly 32 UTF-8 bytes or CreateEncryptor throws.
        RijndaelManaged rj = new RijndaelManaged();
        // Zero padding fills the last block with zero bytes, so a 40-byte input yields 64 bytes of
        // ciphertext and 88 Base64 characters. An input that is already a multiple of 32 bytes
        // gets no extra block.
        rj.Padding = System.Security.Cryptography.PaddingMode.Zeros;
        rj.Mode = System.Security.Cryptography.CipherMode.CBC;
        rj.KeySize = 256;
        rj.BlockSize = 256;

        var key = System.Text.Encoding.UTF8.GetBytes(prm_key);
        var IV = System.Text.Encoding.UTF8.GetBytes(prm_iv);

        System.Security.Cryptography.ICryptoTransform cpt = rj.CreateEncryptor(key, IV);

        System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream();
        System.Security.Cryptography.CryptoStream csEncrypt = new System.Security.Cryptography.CryptoStream(
            msEncrypt,
            cpt,
            System.Security.Cryptography.CryptoStreamMode.Write);

        // With a fixed key and IV the same text always gives the same result, which is what lets
        // Awake rebuild pass on each launch.
        var toEncrypt = System.Text.Encoding.UTF8.GetBytes(prm_text_to_encrypt);
        csEncrypt.Write(toEncrypt, 0/*index*/, toEncrypt.Length);
        csEncrypt.FlushFinalBlock();

        var encrypted = msEncrypt.ToArray();

        //暗号化を行うと、暗号化したバイト配列に、%や+。?などの
        //URLで使用出来ない文字が含まれる場合がある為、
        //URLで安全に使用出来るBase64でエンコードしました。
        //`Base64`はC#の標準ライブラリで用意されている
        return Convert.ToBase64String(encrypted);
    }

    /// <summary>
    /// Set nine hours after the Unix epoch, so AddSeconds on a server timestamp gives a clock time
    /// nine hours ahead of UTC for limitCallShare's comparisons and messages.
    /// </summary>
    static System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// チップ減らして返金処理
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator SubChip(Action<bool> callback, int price)
    {
        // Pulls the server balance first, without the gain dialog, so the price check uses the
        // latest server value when that pull succeeds.
        yield return StartCoroutine(ServerToLocal(false, false));

        if (VelriNex.User.chip >= price)
        {
            // Example: with 10 chips and a price of 3, the push sends 7. If the push fails, the 3
            // are added back, and the final pull then refreshes the balance from the server.
            VelriNex.User.chip -= price;
            bool isSync = false;
            yield return StartCoroutine(LocalToServer((bool res) => { isSync = res; }));
            if (!isSync) { VelriNex.User.chip += price; }
            yield return StartCoroutine(ServerToLocal(true));
            callback(isSync);
        }
        else
        {
            // With too few chips the callback gets false and the server is not contacted again.
            callback(false);
        }
    }

    /// <summary>
    /// ローカルの値をサーバにセットに行く
    /// </summary>
    /// <returns></returns>
    public IEnumerator LocalToServer(Action<bool> callback = null)
    {
        // The result argument is ignored. Only an empty time counts as failure, because GetNowTime
        // clears the field before it fetches.
        yield return StartCoroutine(GetNowTime((bool res) => { }));
        if (this.time == string.Empty) { if(callback != null) callback(false); yield break; }

        //同期ロック
        if (isLock == true)
        {
            // If another sync holds the lock, this call reports false and sends nothing, leaving
            // the lock as that other sync set it.
            Debug.Log("同期がロックされています.");
            if(callback != null) callback(false);
            yield break;
        }
        isLock = true;

        // Stocked reward points are added to the chip total and the stock is zeroed before
        // sending, so they count once; the error path below undoes both.
        int tapPoints = VelriNex.App.stockTapPoints;
        VelriNex.User.chip += tapPoints;
        Debug.Log("get tapjoy point :" + VelriNex.App.stockTapPoints);
        VelriNex.App.stockTapPoints = 0;

        // The key ties the request to this device and to this server time, so it changes with
        // every sync.
        string key = EncryptRJ256(sKy, sIV, uid + pass + time + "sylaria");

        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        form.AddField("pass", pass);
        form.AddField("time", time);
        form.AddField("key", key);
        form.AddField("device", device);
        form.AddField("chip", VelriNex.User.chip);

        // The reply is only logged and does not update the local chip value; callers such as Renew
        // and SubChip read the balance back with ServerToLocal afterwards.
        using (WWW www = new WWW(VelriNex.Server.AMS_LOCAL_TO_SERVER, form))
        {
            yield return www;

            if (www.error != null)
            {
                www.Dispose();
                status = 0;
                VelriNex.User.chip -= tapPoints;
                VelriNex.App.stockTapPoints += tapPoints;
                DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
                DialogManager.instance.ShowSubmitDialog(
                    VelriNex.App.Rep(VelriNex.App.GetLang("server_error_title", false), null),
                    VelriNex.App.Rep(VelriNex.App.GetLang("server_error_mes", false), null),
                    (bool b) => { }
                );
                isLock = false;
                if(callback != null) callback(false);
                yield break;
            }

            Debug.Log(www.text);
        }

        isLock = false;
        if(callback != null) callback(true);
    }

    /// <summary>
    /// サーバから時間、チップ、アプリケーションサーバ系のデータを貰う。
    /// </summary>
    /// <returns></returns>
    public IEnumerator ServerToLocal(bool isShowRenewInfo = false, bool isShare = false)
    {
        // Uses the same time check and lock as LocalToServer, but there is no callback, so on
        // failure the caller only sees the chip value unchanged.
        yield return StartCoroutine(GetNowTime((bool res2) => { }));
        if (this.time == string.Empty) { yield break; }

        //同期ロック
        if (isLock == true)
        {
            Debug.Log("同期がロックされています.");
            yield break;
        }
        isLock = true;

        string key = EncryptRJ256(sKy, sIV, uid + pass + time + "sylaria");

        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        form.AddField("pass", pass);
        form.AddField("time", time);
        form.AddField("key", key);
        form.AddField("device", device);
        form.AddField("p", "0");
        form.AddField("appc", "0");

        using (WWW www = new WWW(VelriNex.Server.AMS_SERVER_TO_LOCAL, form))
        {
            yield return www;

            if (www.error != null)
            {
                www.Dispose();
                status = 0;
                DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
                DialogManager.instance.ShowSubmitDialog(
                    VelriNex.App.Rep(VelriNex.App.GetLang("server_error_title", false), null),
                    VelriNex.App.Rep(VelriNex.App.GetLang("server_error_mes", false), null),
                    (bool b) => { }
                );
                isLock = false;
                yield break;
            }

            // The baseline is the balance saved by the last pull that showed the gain dialog, or
            // the current value when none has been saved yet.
            int oldchip = VelriNex.User.chip;
            if (PlayerPrefs.HasKey("chip"))
            {
                oldchip = PlayerPrefs.GetInt("chip");
            }

            Debug.Log("---before:" + oldchip);

            int serverChip;
            // A reply that is not an integer leaves the local balance as it was.
            if (int.TryParse(www.text, out serverChip)) { VelriNex.User.chip = serverChip; }
            int newchip = VelriNex.User.chip;

            Debug.Log("---after:" + newchip);

            //同期後にダイアログ表示させると
            //非同期部分が走っていないことがあるので
            //ここでダイアログ表示させるか
            //同期時に通信が終わったことを伝えるか
            if (isShowRenewInfo == true)
            {
                // The new balance is saved only on dialog pulls, so the next gain is measured from
                // here. Example: saved 100 and server 130 shows a gain of 30, while a drop shows
                // nothing.
                PlayerPrefs.SetInt("chip", newchip);

                if (newchip > oldchip)
                {
                    int chip = newchip - oldchip;
                    DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
                    DialogManager.instance.ShowSubmitDialog(
                        string.Format(VelriNex.Server.GetBind("get_chip_mes"), chip),
                        (bool res) =>
                        {
                            // Closing the gain dialog starts another Renew, whose dialog pull
                            // shows only chips gained after this balance.
                            StartCoroutine(instance.Renew());
                            if(isShare == true)
                            {
                                int shareCnt = 0;
                                if (PlayerPrefs.HasKey("shareCnt"))
                                {
                                    shareCnt = PlayerPrefs.GetInt("shareCnt");
                                }
                                // Every Nth shared gain prompts for a review or mail, with N taken
                                // from review_or_mailto_share_cnt; with 3, the third, sixth and
                                // ninth shares prompt. A value that fails to parse becomes 0
                                // because TryParse overwrites the starting 1, and 0 turns the
                                // prompt off.
                                shareCnt++;
                                PlayerPrefs.SetInt("shareCnt", shareCnt);
                                
                                int lead_review_or_mail_share_cnt = 1;
                                int.TryParse(VelriNex.Server.GetBind("review_or_mailto_share_cnt"), out lead_review_or_mail_share_cnt);
                                if (lead_review_or_mail_share_cnt != 0 && shareCnt % lead_review_or_mail_share_cnt == 0)
                                {
                                    ServerManager.instance.LeadReviewOrMailto();
                                }
                            }
                        });
                }
            }
        }

        // The lock is released once the reply is read; the dialog callback runs later, outside the
        // lock.
        isLock = false;
    }

    public IEnumerator GetNowTime(Action<bool> callback)
    {
        // The field is cleared first so every caller can detect a failed fetch by an empty time.
        this.time = string.Empty;
        using (WWW www = new WWW(VelriNex.Server.AMS_TIME))
        {
            yield return www;

            if (www.error != null) { callback(false); yield break; }

            // The raw text is kept even when it is not a number, so callers that only check for
            // emptiness accept it while the callback reports false.
            this.time = www.text;

            Debug.Log("GetNowTime:" + this.time);
            
            //再開時間を随時記録する
            long timer = 0;
            // Only a positive numeric time rotates the resume timers: the stored resumeTimer
            // becomes oldResumeTimer and the new time becomes resumeTimer, both saved through
            // User.SetData. Loading both first makes the shift start from the persisted values.
            if (long.TryParse(this.time, out timer) && timer > 0)
            {
                VelriNex.User.GetData("resumeTimer", out VelriNex.App.resumeTimer);
                VelriNex.User.GetData("oldResumeTimer", out VelriNex.App.oldResumeTimer);
                VelriNex.App.oldResumeTimer = VelriNex.App.resumeTimer;
				VelriNex.App.resumeTimer = timer;
                VelriNex.User.SetData("resumeTimer", VelriNex.App.resumeTimer);
                VelriNex.User.SetData("oldResumeTimer", VelriNex.App.oldResumeTimer);
                callback(true);
                yield break;
            }
        }

        callback(false);

    }

    /// <summary>
    /// call-limitの振り分け処理
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator limitCallShare(Action<bool> callback)
    {
        // Reports true while the shares in the current window are below limitShare_limit and false
        // otherwise. The count and the reset point persist in PlayerPrefs as nowCallCnt and
        // oldTime.
        yield return StartCoroutine(GetNowTime((bool res) => { }));

        if (this.time == string.Empty)
        {
            Debug.Log("時間取得に失敗.");
            callback(false);
            yield break;
        }

        int nowCallCnt = 0;
        if (PlayerPrefs.HasKey("nowCallCnt"))
        {
            nowCallCnt = PlayerPrefs.GetInt("nowCallCnt");
        }
        long nowTime = 0;
        // Parse failures leave 0, and oldTime stays 0 until the first allowed call stores a value.
        long.TryParse(this.time, out nowTime);
        long oldTime = 0;
        if (PlayerPrefs.HasKey("oldTime"))
        {
            long.TryParse(PlayerPrefs.GetString("oldTime"), out oldTime);
        }

        int callLimit = 0;
        int.TryParse(VelriNex.Server.GetBind("limitShare_limit"), out callLimit);

        long now = 0;
        long old = 0;
        // Both times are formatted with the limitShare_diff pattern and read back as numbers, so
        // they compare at that pattern's precision; with yyyyMMdd the count resets once the
        // current day reaches oldTime's day. A pattern that does not produce digits gives 0, and
        // the call fails.
        long.TryParse(UNIX_EPOCH.AddSeconds(nowTime).ToString(VelriNex.Server.GetBind("limitShare_diff")), out now);
        long.TryParse(UNIX_EPOCH.AddSeconds(oldTime).ToString(VelriNex.Server.GetBind("limitShare_diff")), out old);

        if (now == 0 || old == 0)
        {
            Debug.Log("データの取得に失敗");
            callback(false);
            yield break;
        }

        Debug.Log("a:" + now + "/" + "b:" + old);

        // Reaching the stored reset point sets the count back to 0, which starts a new window.
        if (now >= old)
        {
            nowCallCnt = 0;
        }

		long dt = 0;

        // Example: a limit of 2 allows two calls and refuses the third. Each allowed call also
        // moves oldTime to now plus limitShare_diff_time, which pushes the reset point forward.
        if(nowCallCnt < callLimit)
        {
            nowCallCnt++;
            callback(true);
			
			long.TryParse(VelriNex.Server.GetBind("limitShare_diff_time"),out dt);
            PlayerPrefs.SetString("oldTime", string.Empty + (nowTime + dt));
        }
        else
        {
            callback(false);
            
            int chip = 0;
            int.TryParse(VelriNex.Server.GetBind("shareChip"), out chip);
            
            // The refusal message appears only when shareChip is nonzero. The Japanese text is
            // chosen when LANGUAGE_ROOT is la_JP and the English text otherwise, with %next_time%
            // showing oldTime in the limitShare_next_time_range format.
            if (chip != 0)
            {
				if(VelriNex.App.LANGUAGE_ROOT == "la_JP")
				{
					DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
					DialogManager.instance.ShowSubmitDialog(
						VelriNex.Server.GetBind("limitShare_limit_mes_jp").
						Replace("%next_time%", UNIX_EPOCH.AddSeconds(oldTime).ToString(VelriNex.Server.GetBind("limitShare_next_time_range"))).
						Replace("%newline%", Environment.NewLine),
						(bool res) => { });
				}
				else
				{
					DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
					DialogManager.instance.ShowSubmitDialog(
						VelriNex.Server.GetBind("limitShare_limit_mes_en").
						Replace("%next_time%", UNIX_EPOCH.AddSeconds(oldTime).ToString(VelriNex.Server.GetBind("limitShare_next_time_range"))).
						Replace("%newline%", Environment.NewLine),
						(bool res) => { });
				}
            }
        }

        // The count is saved on every path that reaches here, including a refusal, where it is
        // unchanged.
        PlayerPrefs.SetInt("nowCallCnt", nowCallCnt);

    }

    /// <summary>
    /// 起動制限確認ルーチン（True:制限回数内、False:制限回数外）
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator GetStartUpCnt(Action<bool> callback)
    {
        // Counts launches in PlayerPrefs and reports true once the count reaches limitStartUpCnt
        // within the window that ends at the stored limitLeadTime; false means that count has not
        // been reached yet.
        yield return StartCoroutine(GetNowTime((bool res) => { }));

        if (this.time == string.Empty)
        {
            Debug.Log("時間取得に失敗.");
            callback(false);
            yield break;
        }

        long nowTime = 0;
        long.TryParse(this.time, out nowTime);

        int nowStartUpCnt = 0;
        if (PlayerPrefs.HasKey("nowStartUpCnt"))
        {
            nowStartUpCnt = PlayerPrefs.GetInt("nowStartUpCnt");
        }

        // The launch is counted before any check, and the first counted launch sets the window end
        // to server time plus the limitLeadTime bind.
        nowStartUpCnt++;
        PlayerPrefs.SetInt("nowStartUpCnt", nowStartUpCnt);

        long dt = 0;
		//バインドの読み込み
		long.TryParse(VelriNex.Server.GetBind("limitLeadTime"),out dt);
		
        if (nowStartUpCnt == 1)
        {
				//一回目ならばを計測。
            PlayerPrefs.SetString("limitLeadTime", string.Empty + (nowTime + dt));
        }
			
        long limitLeadTime = 0;
        if (PlayerPrefs.HasKey("limitLeadTime"))
        {
            long.TryParse(PlayerPrefs.GetString("limitLeadTime"), out limitLeadTime);
        }
		
        Debug.Log("limitLeadTime:" + limitLeadTime);
        Debug.Log("limitLeadTime-nowTime:" + (limitLeadTime - nowTime));

        int limitStartUpCnt = 1;
        // A limitStartUpCnt that fails to parse becomes 0, so every launch then reports true.
        int.TryParse(VelriNex.Server.GetBind("limitStartUpCnt"), out limitStartUpCnt);

        Debug.Log(string.Format("nowStartUpCnt/limitStartUpCnt: {0}/{1}", nowStartUpCnt, limitStartUpCnt));
        
		//現在時刻が起動制限時刻を超えていなければ超えたかどうかを確認
		//dtが０ならば回数制限無し
        if (nowTime <= limitLeadTime || dt == 0)
        {
            // Example: with a limit of 3 and a window of 86400 server-time units, launches one and
            // two report false, and the third and later ones report true until the window ends.
            if (nowStartUpCnt >= limitStartUpCnt)
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        }
        else
        {
				//新規の起動制限処理
            Debug.Log("reset nowStartUpCnt");
            // After the window ends, the count restarts at 1 and a new window begins at this
            // launch, so with a limit above 1 this launch reports false.
            nowStartUpCnt = 1;
            PlayerPrefs.SetInt("nowStartUpCnt", nowStartUpCnt);
						
			//バインドの読み込み	
			long.TryParse(VelriNex.Server.GetBind("limitLeadTime"),out dt);
            
			//起動日時を保存。
            PlayerPrefs.SetString("limitLeadTime", string.Empty + (nowTime + dt));

            if (nowStartUpCnt >= limitStartUpCnt)
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        }
    }

    public void LeadReviewOrMailto(bool islimit = false)
    {
        // Languages other than Japanese and English leave the suffix empty, so bind keys such as
        // leadReviewMsg1_ are then looked up without a language code.
        string language = string.Empty;
        switch (VelriNex.User.language)
        {
            case "Japanese":
                language = "jp";
                break;
            case "English":
                language = "en";
                break;
        }

        DialogManager.instance.SetLabel("YES", "NO", "Cancel");

        string msg = string.Empty;

        msg = VelriNex.Server.GetBind("leadReviewMsg1_" + language);

        int lead_review_or_mail_cnt = 0;
        if (PlayerPrefs.HasKey("lead_review_or_mail_cnt"))
        {
            lead_review_or_mail_cnt = PlayerPrefs.GetInt("lead_review_or_mail_cnt");
        }

        int limit_lead_review_or_mail_cnt = 0;
        int.TryParse(VelriNex.Server.GetBind("limit_lead_review_or_mail_cnt"), out limit_lead_review_or_mail_cnt);

        Debug.Log(string.Format("lead_review_or_mail_cnt/limit_lead_review_or_mail_cnt: {0}/{1}",
                    lead_review_or_mail_cnt, limit_lead_review_or_mail_cnt));

        // Stops when the prompt count has reached limit_lead_review_or_mail_cnt, unless islimit is
        // set, and stops regardless of islimit when is_review_or_mailto is not 1.
        if (((lead_review_or_mail_cnt >= limit_lead_review_or_mail_cnt) && islimit == false) || VelriNex.Server.GetBind("is_review_or_mailto") != "1")
        {
            return;
        }

        DialogManager.instance.ShowSelectDialog(msg, (bool res1) =>
        {
            // Any answer to the first question counts toward the limit; yes leads to the review
            // offer and no leads to the mail offer.
            lead_review_or_mail_cnt++;
            PlayerPrefs.SetInt("lead_review_or_mail_cnt", lead_review_or_mail_cnt);

            if (res1)
            {
                msg = VelriNex.Server.GetBind("leadReviewMsg2_" + language);

                DialogManager.instance.ShowSelectDialog(msg, (bool res2) =>
                {
                    if (res2)
                    {
                        StartCoroutine(LateReview());
                    }
                    
                }
                );
            }
            else
            {
                msg = VelriNex.Server.GetBind("leadReviewMsg3_" + language);

                DialogManager.instance.ShowSelectDialog(msg, (bool res3) =>
                {
                    if (res3)
                    {
                        // Opens the device's mail client with a fixed support address.
                        Application.OpenURL("mailto:support@app.example");
                    }
                }

                );
            }
        }
        );



    }
    /// <summary>
    /// レビューページを開き、１秒後に初回のみレビュー分のチップを付与する。
    /// </summary>
    /// <returns></returns>
    public IEnumerator LateReview()
    {

        // The reward waits one second after the page opens and is granted only while the is_review
        // key is absent; that key is set before the sync.
        Application.OpenURL(VelriNex.Server.GetBind("review_url"));

        yield return new WaitForSeconds(1.0f);

        if (PlayerPrefs.HasKey("is_review"))
        {

        }
        else
        {

            PlayerPrefs.SetInt("is_review", 1);

            int chip = 0;
            int.TryParse(VelriNex.Server.GetBind("reviewPoint"), out chip);

            VelriNex.User.chip += chip;
            // The added chips are pushed to the server first, then the dialog pull shows them as a
            // gain.
            yield return StartCoroutine(instance.LocalToServer());
            yield return StartCoroutine(instance.ServerToLocal(true));
        }

    }

    /// <summary>
    /// 現在時刻を取得する
    /// </summary>
    /// <returns>The now time.</returns>
    public IEnumerator GetNowTimeFormat()
    {
        // Writes into the same time field as GetNowTime. The sync methods fetch time again
        // themselves, so this text never goes into their keys.
        this.time = string.Empty;

        using (WWW www = new WWW(VelriNex.Server.AMS_TIMEFORMAT))
        {
            yield return www;

            if (www.error != null) { yield break; }

            this.time = www.text;
        }
    }

    /// <summary>
    /// 更新　現在はここが実機
    /// </summary>
    /// <returns></returns>
    public IEnumerator Renew()
    {
        // Pull, push, pull: the first pull takes the server balance so stocked points are added to
        // it, the push sends the total, and the last pull shows any gain. Each step releases the
        // lock before the next one starts.
        yield return StartCoroutine(ServerToLocal());
        yield return StartCoroutine(LocalToServer());
        yield return StartCoroutine(ServerToLocal(true));
    }

    /// <summary>
    /// フルスクリーン広告が出せないときの対処法
    /// </summary>
    /// <returns></returns>
    public IEnumerator RenewPopupReviewChip()
    {
        // Unlike LateReview, this grants reviewPoint chips on every call, with no wait and no
        // once-only key.
        Application.OpenURL(VelriNex.Server.GetBind("popupReviewURL"));

        int chip = 0;
        int.TryParse(VelriNex.Server.GetBind("reviewPoint"), out chip);

        VelriNex.User.chip += chip;
        yield return StartCoroutine(instance.LocalToServer());
        yield return StartCoroutine(instance.ServerToLocal(true));
    }

}
