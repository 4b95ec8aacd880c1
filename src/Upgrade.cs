/*
 * Empty component: its Start and Update methods do nothing.
 */
using UnityEngine;

public class Upgrade : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
