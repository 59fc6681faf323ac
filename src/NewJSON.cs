/*
 * Parses JSON with JavaScriptSerializer, then ToTable walks the result recursively, copying every
 * dictionary into a Hashtable and every list or array into an ArrayList. Strings, numbers,
 * booleans and null come back unchanged.
 */
using System.Collections;
using System.Web.Script.Serialization;

/// <summary>
/// JSONの読込. オブジェクトは Hashtable、配列は ArrayList になる.
/// </summary>
public static class NewJSON
{
	public static object JsonDecode(string json)
	{
		return ToTable(new JavaScriptSerializer().DeserializeObject(json));
	}

	static object ToTable(object obj)
	{
		IDictionary dict = obj as IDictionary;
		if (dict != null)
		{
			Hashtable table = new Hashtable();
			foreach (DictionaryEntry e in dict) table[e.Key] = ToTable(e.Value);
			return table;
		}
		IList list = obj as IList;
		if (list != null)
		{
			ArrayList array = new ArrayList();
			foreach (object o in list) array.Add(ToTable(o));
			return array;
		}
		return obj;
	}
}
