/*
 * Sets up a reward wall through static CARWall setters, taking the title, API key and media ID
 * from VelriNex.Server bindings, then starts it.
 */
using UnityEngine;

public class AD_CARewardMedia : SMonoBehaviour<AD_CARewardMedia>
{
    public void OpenWall()
    {
		CARWall.setTitle(VelriNex.Server.GetBind("careward_wall_title"));				//ウォールのタイトルを設定
		CARWall.setBackButton("back to game");					//戻るボタンの名前登録
		CARWall.setButtonGravity(CARWall.GRAVITY_RIGHT);		//ボタンをどっち側に登録するかの定数
		CARWall.setBkColor("#ff0000");							//基本となる色はここ登録
		CARWall.setMediaOwnerId("YOUR_MEDIA_OWNER_ID");			 				//メディアオーナーID取得
		// The user key is the device's unique identifier, so it is tied to the device.
		CARWall.setUserKey(SystemInfo.deviceUniqueIdentifier);							//ユーザーキー（必ずユニークIDを設定すること（半角文字列で））
		CARWall.setApiKey(VelriNex.Server.GetBind("careward_apikey"));							//APIキー
		CARWall.setAppKey("YOUR_APP_KEY");							//アプリキー
		CARWall.setMediaId(VelriNex.Server.GetBind("careward_mediaid"));
		CARWall.setLoadingMsg("Now Loading...");				//ページ読込み時に採用する言葉の登録
		// The URL reuses the careward_mediaid binding given to setMediaId, so the two match.
		CARWall.setUrl("http://car.mobadme.jp/spg/spnew/YOUR_MEDIA_OWNER_ID/"+VelriNex.Server.GetBind("careward_mediaid")+"/index.php");			//表示URL非常に大切
		CARWall.setFromId("FROMID");								//FROMID
		// Called last, after every setter above.
		CARWall.execute("", 0);			//実行文

    }
}
