using UnityEngine;

/// <summary>
/// Copies the root light's color onto this object's light every frame.
/// </summary>
public class LightGroup : MonoBehaviour {


    public GameObject root;

	// Update is called once per frame
	void Update () {
        light.color = root.light.color;
	}
}
