using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VelriNex;

/// <summary>
/// ゲームメイン. Loads the tables once, starts the run on the first tap, flaps on each tap, moves
/// the obstacles and ends the run.
/// </summary>
public class GameMainScene : MonoBehaviour
{
	public static GameMainScene instance;

	public GameObject chara;
	/// <summary>The obstacle pairs: TopObstacle/obs, BottomObstacle/obs and the ScoreGetLine in the gap.</summary>
	public GameObject[] obstacles;
	Rigidbody2D body;

	// A pair that passes the view's left edge (x 1300, less its half width) moves on by the pairs'
	// spacing times their number; its gap stays this far inside the ceiling and floor.
	const float viewLeft = 1250, spacing = 320, gapMargin = 200;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;

		if (!App.isGameMainInit)
		{
			App.isGameMainInit = true;
			// Lines are "chara,values", "rating,values" or "popup,key,type,img".
			App.simplePopup = new Dictionary<string, string[]>();
			foreach (string line in Resources.Load<TextAsset>("Data/GameMain").text.Replace("\r", "").Split('\n'))
			{
				string[] cols = line.Split(',');
				if (cols[0] == "chara") App.charaData = Array.ConvertAll(cols.Skip(1).ToArray(), float.Parse);
				if (cols[0] == "rating") App.rating = Array.ConvertAll(cols.Skip(1).ToArray(), int.Parse);
				if (cols[0] == "popup") App.simplePopup.Add(cols[1], cols.Skip(2).ToArray());
			}
			App.ranking = new int[App.MAX_RANKING];
			for (int i = 0; i < App.MAX_RANKING; i++) App.ranking[i] = PlayerPrefs.GetInt("ranking" + i);
		}

		// The character is held still until the first tap.
		body = chara.GetComponent<Rigidbody2D>();
		body.simulated = false;
	}

	void Update()
	{
		if (App.isGameMainFinish || App.isColEnterObstacle) return;
		if (App.isGameMainStart) MoveObstacles();
		if (!Input.GetMouseButtonDown(0)) return;
		if (!App.isGameMainStart)
		{
			App.isGameMainStart = true;
			body.simulated = true;
		}
		body.velocity = new Vector2(0, App.charaUpSPeed);
	}

	/// <summary>Moves the pairs left; one that has left the view comes back on the right.</summary>
	void MoveObstacles()
	{
		foreach (GameObject pair in obstacles)
		{
			Vector3 pos = pair.transform.position - new Vector3(App.bgGameSpeed * Time.deltaTime, 0, 0);
			if (pos.x < viewLeft)
			{
				pos = new Vector3(pos.x + spacing * obstacles.Length, UnityEngine.Random.Range(App.floarPosY + gapMargin, App.topPosY - gapMargin), pos.z);
				foreach (BoxCollider2D box in pair.transform.GetComponentsInChildren<BoxCollider2D>()) box.enabled = true;
			}
			pair.transform.position = pos;
		}
	}

	public void UpdateScore(int n)
	{
		App.score += n;
	}

	public void FinGame()
	{
		App.isGameMainFinish = true;
		Debug.Log("score: " + App.score);
		App.ranking = App.ranking.Concat(new[] { App.score }).OrderByDescending(s => s).Take(App.MAX_RANKING).ToArray();
		for (int i = 0; i < App.MAX_RANKING; i++) PlayerPrefs.SetInt("ranking" + i, App.ranking[i]);
		Util.CreateSimplePop("result");
	}
}
