/*
 * Finds a descendant GameObject by exact name, checking the component's own transform too, and
 * logs and returns null when none match.
 */
using UnityEngine;

/// <summary>
/// Component用拡張メソッド.
/// </summary>
public static class ComponentExtensions
{
	/// <summary>
	/// ディープサーチ.
	/// </summary>
	public static GameObject FindDeep ( this Component self, string name, bool includeInactive= false )
	{
		var transforms = self.GetComponentsInChildren<Transform> ( includeInactive );

		foreach ( var transform in transforms )
		{
			if ( transform.name == name)
			{
				// The first match in search order wins when names repeat.
				return transform.gameObject;
			}
		}


		Debug.Log("見つからなかった");
		return null;
	}

}
