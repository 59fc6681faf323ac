// Stand-in for the PrireLin (Adbrix) Android plug-in: records every call in order.
using System.Collections.Generic;

public static class PrirelinUnityPluginAOS
{
	public static List<string> calls = new List<string>();

	public static void InitPlugin() { calls.Add("InitPlugin"); }

	public static class Common
	{
		public static void startApplication() { calls.Add("startApplication"); }
		public static void startSession() { calls.Add("startSession"); }
		public static void endSession() { calls.Add("endSession"); }
	}

	public static class Adbrix
	{
		public static void firstTimeExperience(string key) { calls.Add("firstTimeExperience:" + key); }
		public static void retention(string key) { calls.Add("retention:" + key); }
	}
}
