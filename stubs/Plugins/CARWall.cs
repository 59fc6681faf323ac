// Stand-in for the CA Reward offer-wall SDK: keeps every setting and records each wall opened with its URL.
using System.Collections.Generic;

public static class CARWall
{
	public const int GRAVITY_RIGHT = 5;
	public static Dictionary<string, string> settings = new Dictionary<string, string>();
	public static List<string> openedURLs = new List<string>();

	public static void setTitle(string v) { settings["title"] = v; }
	public static void setBackButton(string v) { settings["backButton"] = v; }
	public static void setButtonGravity(int v) { settings["buttonGravity"] = v.ToString(); }
	public static void setBkColor(string v) { settings["bkColor"] = v; }
	public static void setMediaOwnerId(string v) { settings["mediaOwnerId"] = v; }
	public static void setUserKey(string v) { settings["userKey"] = v; }
	public static void setApiKey(string v) { settings["apiKey"] = v; }
	public static void setAppKey(string v) { settings["appKey"] = v; }
	public static void setMediaId(string v) { settings["mediaId"] = v; }
	public static void setLoadingMsg(string v) { settings["loadingMsg"] = v; }
	public static void setUrl(string v) { settings["url"] = v; }
	public static void setFromId(string v) { settings["fromId"] = v; }
	public static void execute(string param, int mode) { openedURLs.Add(settings["url"]); }
}
