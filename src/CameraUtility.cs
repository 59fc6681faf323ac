/*
 * Keeps one persistent camera that letterboxes the view to a fixed 640x960 virtual screen and
 * switches scenes by moving the main camera and listed follow objects to fixed world positions.
 * Awake fixes the viewport rect and scale, then builds the scene position table that SceneTrans
 * and BackTrans read. The current scene name is shared through App.sceneName.
 */
using UnityEngine;
using System.Collections.Generic;
using VelriNex;

public class CameraUtility : MonoBehaviour {
	
	public static CameraUtility instance;
	
	// 固定値
    public static float gameScreenWidth = 640f;
    public static float gameScreenHeight = 960f;
	
	/// <summary>
	/// Stays -1 until Awake writes it through the out parameter of calc_aspect.
	/// </summary>
	public static float resolutionScale = -1f; //解像度が低い場合の合わせる倍率
	
	
	// スクリーン固定化
	private int fixWidth;
	private int fixHeight;
	private Camera fixedCamera;

	private Dictionary<string,Vector3> scenePos;
	public GameObject[] followObj;

	private bool portrait = true; //縦か横か

	private string oldScene;
	private string nowScene;
	
	
	
	
	
	void Awake()
	{
		// A second copy destroys itself, so the first instance survives scene loads.
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		//仮想画面作り
		fixWidth = Screen.width;
		fixHeight = Screen.height;

		int iWidth = portrait ? fixHeight : fixWidth; //縦か横かの判定
		int iHeight = portrait ? fixWidth : fixHeight; //縦か横かの判定
		
		fixedCamera = GetComponent<Camera>();
		// Needs a Camera component on the same GameObject.
		fixedCamera.rect = calc_aspect(iWidth, iHeight, out CameraUtility.resolutionScale);
        SceneInit();

    }
	
	/*
	 * ratio算出
	 * http://forum.unity3d.com/threads/127463-Render-on-part-of-the-screen
	 * public static float resolutionScale; 解像度が低い場合に合わせる倍率！！！！
	 */
	Rect calc_aspect(float width, float height, out float res_scale)
	{
		float aspect = CameraUtility.gameScreenWidth / CameraUtility.gameScreenHeight; // 仮想画面のアス比
		float window_aspect = (float)Screen.width / Screen.height; // 現在の画面のアス比

		float scale_height = window_aspect / aspect;
		Rect view_rect = new Rect(0f, 0f, 1f, 1f); // 位置と大きさ
		
		// Example: on a 640x1136 screen, window_aspect is 0.5634 and aspect is 0.6667, so
		// scale_height is 0.845. The rect then keeps full width with y 0.0775 and height 0.845,
		// which gives equal bars above and below.
		if(1f > scale_height)//Screen.width < Screen.height
		{
			//左右真ん中にしたrect作成
			view_rect.x = 0f;
			view_rect.width = 1f;
			view_rect.y = (1f - scale_height)/2f;
			view_rect.height = scale_height;
			res_scale = Screen.width / width;
		} else {
			scale_height = 1f / scale_height;
			
			//上下真ん中にしたrect作成
			view_rect.y = 0f;
			view_rect.height  = 1f;
			view_rect.x = (1f - scale_height)/2f;
			view_rect.width = scale_height;
			res_scale = Screen.height / height;
		}
		
		return view_rect;
	}

    private void SceneInit()
    {
		Vector3 half;
		half.x = CameraUtility.gameScreenWidth / 2f;
		// The offsets center the camera on a 640x960 area whose top-left is the listed point, so
		// TitleScene becomes (320, -480, -15).
		half.y = - CameraUtility.gameScreenHeight / 2f;
		half.z = - 15f;

		this.scenePos = new Dictionary<string, Vector3>();
		this.scenePos.Add("TitleScene", new Vector3(0f, 0f, 0f) + half);
		this.scenePos.Add("GameMainScene", new Vector3(1300f, -1940f, 0f) + half);
		this.scenePos.Add("RankingScene", new Vector3(2600f, -3880f, 0f) + half);
		this.scenePos.Add("StoryModeScene", new Vector3(3900f, -5850f, 0f) + half);
		this.scenePos.Add("LoadingScene", new Vector3(5200f, -7820f, 0f) + half);
    }

    public void SceneTrans(string nextScene)
    {
		this.nowScene = nextScene;
		// Nothing moves when the scene is already current, but nowScene is still set. A name
		// missing from the table throws from the dictionary indexer.
		if (App.sceneName != nextScene) {
			this.oldScene = App.sceneName;
			App.sceneName = this.nowScene;
			Camera.main.transform.position = this.scenePos [nextScene];
			foreach (GameObject item in this.followObj) {
				if (item == null) {
					continue;
				}
				// Follow objects keep their own z and take only the scene's x and y.
				Vector3 pos = item.transform.position;
				pos.x = this.scenePos [nextScene].x;
				pos.y = this.scenePos [nextScene].y;
				item.transform.position = pos;
			}
		}
    }

	public void BackTrans() {
		// oldScene is set only by a SceneTrans that changed scenes.
		this.nowScene = this.oldScene;
		this.SceneTrans (this.oldScene);
	}

}
