/*
 * Fills the attached Text with the build and the version to two decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildInformation : MonoBehaviour {
	// Use this for initialization
	void Start () {
		GetComponent<Text>().text = "BUILD " + GameData.build + "\nVERSION " + GameData.version.ToString ("F2");
	}
}
