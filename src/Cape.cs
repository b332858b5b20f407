using UnityEngine;

/// <summary>
/// Pins the cloth to the given collider when the cape starts.
/// </summary>
public class Cape : MonoBehaviour {

    public Collider attach;
    public InteractiveCloth cloth;

	// Use this for initialization
	void Start () {
        cloth.AttachToCollider(attach);
	}
}
