using UnityEngine;
using VelriNex;

/// <summary>
/// Tapjoy. GetTapPoints moves the balance into App.stockTapPoints.
/// </summary>
public class TapjoyLib : MonoBehaviour
{
	public static TapjoyLib instance;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void GetTapPoints()
	{
		int points = Tapjoy.Currency.GetBalance();
		Tapjoy.Currency.Spend(points);
		App.stockTapPoints += points;
	}
}
