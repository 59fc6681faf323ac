/*
 * Builds scene objects from Resources prefabs and keeps at most one tracked popup, window and
 * indicator in App's static fields. CreatePopup and CreateWindow refuse to open a second one
 * unless isOverWrite is set, in which case they destroy the current one; CreateSimplePop and
 * CreateIndicator always replace it. CreateSimplePop reads its image and prefab type from
 * App.simplePopup, and for type 1 it fills in score, best score and rating from App.score,
 * App.ranking and App.rating, so those must be set before it is called. GetSprite loads PNG files
 * from persistentDataPath into a sprite cache and adds each load's pixel count to texAmountSize.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using VelriNex;

namespace VelriNex
{
    /// <summary>
    /// 汎用関数集クラス.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Pivot at the middle of the sprite rectangle, which CreateSimplePop passes to GetSprite.
        /// </summary>
        public static Vector2 center = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Each file load in GetSprite overwrites this, so it holds only the most recently loaded
        /// texture.
        /// </summary>
        public static Texture2D tex;
        /// <summary>
        /// Keyed by the file name relative to persistentDataPath; entries are replaced only when
        /// GetSprite is called with isOverWrite.
        /// </summary>
        private static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        //デバッグ
        public static double texAmountSize = 0;

        /// <summary>
        /// Returns null when the prefab is missing; SetParent keeps the object's world position.
        /// </summary>
        public static GameObject CreateGameObject(string path, string name, Transform parent = null)
        {
            //プレハブを取得
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                UnityEngine.Debug.Log("Not Found Prefab :" + path);
                return prefab;
            }

            GameObject obj = Object.Instantiate(prefab);
            obj.name = name;
            if (parent != null)
            {
                obj.transform.SetParent(parent);
            }
            return obj;
        }

        public static GameObject CreatePopup(string path, string name, Transform parent = null, bool isOverWrite = false)
        {
            //プレハブを取得
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                UnityEngine.Debug.Log("Not Found Prefab :" + path);
                return prefab;
            }

            // Unity's bool conversion is false for destroyed objects too, so a popup destroyed
            // elsewhere does not block a new one.
            if (App.nowPopupObj)
            {
                if (isOverWrite)
                {
                    Object.Destroy(App.nowPopupObj);
                }
                else
                {
                    // A null result can mean either a missing prefab or an already open popup.
                    return null;
                }
            }
            GameObject obj = Object.Instantiate(prefab);
            obj.name = name;
            if (parent != null)
            {
                obj.transform.parent = parent;
            }
            App.nowPopupObj = obj;
            return obj;
        }

		public static GameObject CreateSimplePop(string key)
		{

			if (!App.simplePopup.ContainsKey(key)){
				UnityEngine.Debug.Log("Not Found Key: " + key);
				return null;
			}

			int type = 0;
			// If parsing fails, type stays 0, so "Prefab/SimplePopup_0" is loaded.
			int.TryParse(App.simplePopup[key][(int)PopupKey.Type], out type);
			//プレハブを取得
			string path = "Prefab/SimplePopup_" + type;
			GameObject prefab = Resources.Load<GameObject>(path);
			if (prefab == null)
			{
				UnityEngine.Debug.Log("Not Found Prefab :" + path);
				return prefab;
			}

			if (App.nowPopupObj)
			{
				Object.Destroy(App.nowPopupObj);
			}
			GameObject obj = Object.Instantiate(prefab);
			obj.name = "SimplePopup";
			App.nowPopupObj = obj;

			Transform animRoot = null;
			RectTransform canvas = null;
			SpriteRenderer sp = null;
			UnityEngine.UI.Text text_sc = null;
			UnityEngine.UI.Text text_best = null;

			// The prefab needs an AnimRoot child carrying a SpriteRenderer.
			animRoot = obj.transform.FindChild("AnimRoot");

			// A file from persistentDataPath is tried first: an Img entry "Image/pop_a" becomes
			// "pop_a.png". If that file is absent, the unmodified entry is loaded from Resources.
			Sprite spr = Util.GetSprite(App.simplePopup[key][(int)PopupKey.Img].Replace("Image/", string.Empty) + ".png",Util.center);
			if (spr == null)
			{
				spr = Resources.Load<Sprite>(App.simplePopup[key][(int)PopupKey.Img]);
			}
			sp = animRoot.GetComponent<SpriteRenderer>();
			sp.sprite = spr;

			if (type == 1) {
				canvas = animRoot.transform.FindDeep("Canvas").GetComponent<RectTransform>();

                var rating = canvas.transform.FindChild("Rating").GetComponent<UnityEngine.UI.Image>();
                int rank = 0;
                // rank counts the thresholds met, whatever their order; with thresholds {100, 200,
                // 300} and a score of 250, rank is 2 and "Image/rating_2" is loaded.
                foreach (var s in App.rating)
                {
                    
                    if (App.score >= s)
                    {
                        rank++;
                    }
                    
                }
                rating.sprite = UnityEngine.Resources.Load<Sprite>("Image/rating_" + rank);

				text_sc = canvas.transform.FindChild("score_text").GetComponent<UnityEngine.UI.Text>();
				text_best = canvas.transform.FindChild("best_text").GetComponent<UnityEngine.UI.Text>();
				text_sc.text = App.score.ToString();
				// App.ranking must hold at least one entry; index 0 is shown as the best score.
				text_best.text = App.ranking[0].ToString();
			}
			
			return obj;
		}

        /// <summary>
        /// The old indicator is always destroyed, and if the prefab is missing, App.nowIndicator
        /// becomes null.
        /// </summary>
        public static GameObject CreateIndicator()
        {
            //前に生成してたのが残ってたら消す
            if (App.nowIndicator)
            {
                UnityEngine.Object.Destroy(App.nowIndicator);
            }

            //プレハブを取得
            GameObject obj = Util.CreateGameObject("Prefab/Indicator", "Indicator", null);
            App.nowIndicator = obj;
            return obj;
        }

        /// <summary>
        /// Works like CreatePopup but tracks App.nowWindowObj, so a popup and a window can be open
        /// at the same time.
        /// </summary>
        public static GameObject CreateWindow(string path, string name, Transform parent = null, bool isOverWrite = false)
        {
            //プレハブを取得
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                UnityEngine.Debug.Log("Not Found Prefab :" + path);
                return prefab;
            }

            if (App.nowWindowObj)
            {
                if (isOverWrite)
                {
                    Object.Destroy(App.nowWindowObj);
                }
                else
                {
                    return null;
                }
            }
            GameObject obj = Object.Instantiate(prefab);
            obj.name = name;
            if (parent != null)
            {
                obj.transform.parent = parent;
            }
            App.nowWindowObj = obj;
            return obj;
        }

        public static Sprite GetSprite(string file, Vector2 pivot,bool isOverWrite = false)
        {
            string key = file;
            // A cache hit returns without touching disk; isOverWrite forces a reload from the
            // file.
            if (!isOverWrite && sprites.ContainsKey(key))
            {
                //画像フォルダ
                return sprites[key];
            }
            //パスをセット
            string path = Application.persistentDataPath + "/" + file;

            if (File.Exists(path))
            {
                // LoadImage resizes the texture to the image's own dimensions, so the 16x16 size
                // here is only a starting value.
                tex = new Texture2D(16, 16, TextureFormat.ATC_RGBA8, false);

                tex.LoadImage(File.ReadAllBytes(path));
                //AndroidでNGなのでTrilinearに変更
                tex.filterMode = FilterMode.Trilinear;
                // A reload replaces the cached sprite but does not set its name; only the first
                // insert below names it.
                if (sprites.ContainsKey(key))
                {
                    //鬼バグありうる
                    sprites[key] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 1f);
                }
                else
                {
                    sprites.Add(key, Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 1f));
                    sprites[key].name = file;
                }
                //デバッグ
                texAmountSize += (tex.width * tex.height);
                return sprites[key];
            }
            // Missing files are not cached, so each later call checks the disk again.
            return null;
        }


    }
}
