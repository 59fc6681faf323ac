// Stand-in for the Tapjoy SDK's virtual currency: the balance is 0 until points are awarded.
namespace Tapjoy
{
	public static class Currency
	{
		static int balance;
		public static int GetBalance() { return balance; }
		public static void Spend(int amount) { balance -= amount; }
		public static void Award(int amount) { balance += amount; }
	}
}
