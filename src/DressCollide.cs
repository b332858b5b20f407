using UnityEngine;

/// <summary>
/// Switches the dress colliders back on when the dress starts.
/// </summary>
public class DressCollide : MonoBehaviour {

    //when dress is turned on, it's initial state is weird, so you have to turn it on

    public GameObject collide;

    void Start()
    {
        collide.SetActiveRecursively(true);
    }
}
