/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class ForceCustomUserData : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
