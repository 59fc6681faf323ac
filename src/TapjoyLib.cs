using UnityEngine;
using VelriNex;

/// <summary>
/// Tapjoy. GetTapPoints moves the balance into App.stockTapPoints.
/// </summary>
public class TapjoyLib : SMonoBehaviour<TapjoyLib>
{
	public void GetTapPoints()
	{
		int points = Tapjoy.Currency.GetBalance();
		Tapjoy.Currency.Spend(points);
		App.stockTapPoints += points;
	}
}
