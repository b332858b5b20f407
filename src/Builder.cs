using System;
using UnityEngine;

/// <summary>
/// Keeps one puppet per player slot, building or replacing it from build requests and destroying it
/// on removal requests, all read from the network.
/// </summary>
public class Builder : MonoBehaviour {
	
    //this class is everywhere, so I can change values in the inspector and have everything be reactive for it
    public UDPServer network;
    //quick and dirty hopefully fixed for v2
    GameObject[] puppetArray;
	public GameObject RidingHoodPrefab, WolfPrefab, GrandmaPrefab, HunterPrefab;
    private String[] characterNames;
    private GameObject[] bodies;
	// Use this for initialization
	void Start () {
		// Ten slots, so player ids 0 to 9 are the only ones that can hold a puppet.
		puppetArray = new GameObject[10];
        characterNames = new String[] {"RidingHood", "Wolf", "Grandma", "Hunter"};
        // The part index picks from characterNames for heads, arms and legs, and from bodies for
        // the body, so both arrays must stay in the same order.
        bodies = new GameObject[] { RidingHoodPrefab, WolfPrefab, GrandmaPrefab, HunterPrefab };
        network.startServer(4444);
	}
	
	void FixedUpdate () {
		// One build request is handled per physics step; a null result means nothing is waiting.
		float[] values = network.dequeueBuild();
		if(values != null)
		{
            if (values.Length == 5)
            {
                // Casting truncates, so an id such as 3.7 lands in slot 3, and one between -1 and
                // 0 also lands in slot 0.
                if (values[0] >= 0 && values[0] < puppetArray.Length && validParts((int)values[1], (int)values[2], (int)values[3], (int)values[4]))
                {
                    if (puppetArray[(int)values[0]] == null)
                    {
                        puppetArray[(int)values[0]] = buildPuppet((int)values[0],(int)values[1],(int)values[2],(int)values[3],(int)values[4]);
                    }
                    else
                    {
                        //destroy the puppet, and make a new one.  Removes all trasient data and bad references
                        Destroy(puppetArray[(int)values[0]]);
                        puppetArray[(int)values[0]] = buildPuppet((int)values[0], (int)values[1], (int)values[2], (int)values[3], (int)values[4]);
                    }
                }
                else if (values[0] >= puppetArray.Length)
                {
                    // Requests with bad part indices and a valid id are dropped without a log
                    // line.
                    Debug.Log("Too many puppets!");
                }
            }
            else if (values.Length == 1)
            {
                // A single value is a removal request for that slot; Destroy on an empty slot is
                // passed null. The later puppets slide down one slot, as their players do in the
                // network.
                if (values[0] >= 0 && values[0] < puppetArray.Length)
                {
                    Destroy(puppetArray[(int)values[0]]);
                    for (int i = (int)values[0]; i < puppetArray.Length; i++)
                    {
                        puppetArray[i] = (i + 1 < puppetArray.Length) ? puppetArray[i + 1] : null;
                        if (puppetArray[i] != null)
                            puppetArray[i].GetComponent<Puppeteer>().id = i;
                    }
                }
            }
		}
	}

    private bool validParts(int body, int head, int arms, int legs)
    {
        // Heads, arms and legs are bounded by characterNames rather than bodies, since they are
        // looked up by name.
        return body >= 0 && body < bodies.Length
            && head >= 0 && head < characterNames.Length
            && arms >= 0 && arms < characterNames.Length
            && legs >= 0 && legs < characterNames.Length;
    }

    /// <summary>
    /// Each chosen part is found by a name built from its characterNames entry, so the prefab child
    /// names must follow the Arm_&lt;name&gt;L, Arm_&lt;name&gt;R, Head_&lt;name&gt; and
    /// Legs_&lt;name&gt; pattern.
    /// </summary>
    public GameObject buildPuppet(int id, int body, int head, int arms, int legs)
    {
        GameObject puppet = (GameObject)Instantiate(bodies[body], Vector3.zero, Quaternion.identity);
        // The arm and head transforms are handed to the puppet before any part is hidden.
        puppet.GetComponent<Puppeteer>().setup(id, network, puppet.transform.Find("Parts/Arm_"+characterNames[arms]+"L"), puppet.transform.Find("Parts/Arm_" + characterNames[arms] + "R"), puppet.transform.Find("Parts/Heads/Head_" + characterNames[head]));
        // Everything under Parts is switched off first, so only the four chosen parts end up
        // active.
        puppet.transform.Find("Parts").gameObject.SetActiveRecursively(false);
        puppet.transform.Find("BodyCollider/DressColliders").gameObject.SetActiveRecursively(false);
        puppet.transform.Find("Parts/Arm_" + characterNames[arms] + "L").gameObject.SetActiveRecursively(true);
        puppet.transform.Find("Parts/Arm_" + characterNames[arms] + "R").gameObject.SetActiveRecursively(true);
        puppet.transform.Find("Parts/Heads/Head_" + characterNames[head]).gameObject.SetActiveRecursively(true);
        puppet.transform.Find("Parts/Legs_" + characterNames[legs]).gameObject.SetActiveRecursively(true);
        return puppet;
    }
}
