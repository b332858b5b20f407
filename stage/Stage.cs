using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does the host's part: builds in code the objects that the Unity scene and its four puppet
/// prefabs hold, then runs the player loop in real time on the operator's commands, one a line on
/// standard input, until Quit or the end of input.
/// </summary>
public static class Stage
{
    static readonly string[] names = { "RidingHood", "Wolf", "Grandma", "Hunter" };

    static void Main()
    {
        Build();
        var lines = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Enqueue(line);
            lines.Enqueue(null);
        }) { IsBackground = true }.Start();
        Player.Run(() =>
        {
            string line;
            if (!lines.TryDequeue(out line))
                return null;
            if (line != null)
                return Command(line);
            Application.Quit();
            return null;
        });
    }

    /// <summary>Builds the scene afresh and returns the stage object's controls.</summary>
    public static StageControls Build()
    {
        Player.scene.Clear();
        GameObject network = new GameObject("Network");
        Builder builder = network.AddComponent<Builder>();
        builder.network = network.AddComponent<UDPServer>();
        builder.RidingHoodPrefab = Puppet("RidingHood");
        builder.WolfPrefab = Puppet("Wolf");
        builder.GrandmaPrefab = Puppet("Grandma");
        builder.HunterPrefab = Puppet("Hunter");

        GameObject stage = new GameObject("Stage");
        stage.AddComponent<AudioSource>();
        StageControls controls = stage.AddComponent<StageControls>();
        controls.network = builder.network;
        foreach (FieldInfo field in typeof(StageControls).GetFields())
        {
            // The sounds are blank placeholders named after their fields.
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(controls, new AudioClip { name = field.Name });
            else if (field.FieldType == typeof(GameObject))
                field.SetValue(controls, field.Name.EndsWith("Lights") ? Lights(field.Name) : new GameObject(field.Name));
        }
        controls.spotlight = new GameObject("Spotlight").AddComponent<Light>();
        controls.myCamera = new GameObject("Camera").AddComponent<Camera>();
        controls.camStart = Child("CamStart", null, new Vector3(0, 20, -40)).transform;
        controls.camStop = Child("CamStop", null, new Vector3(0, 3, -12)).transform;
        return controls;
    }

    /// <summary>A light group: a Light with two child Lights that follow its colour.</summary>
    static GameObject Lights(string name)
    {
        GameObject group = new GameObject(name);
        group.AddComponent<Light>();
        for (int i = 1; i <= 2; i++)
        {
            GameObject light = Child(name + i, group, new Vector3(3 * i - 4.5f, 0, 0));
            light.AddComponent<Light>();
            light.AddComponent<LightGroup>().root = group;
        }
        return group;
    }

    /// <summary>A puppet prefab, kept out of the running scene, with every part of every puppet.</summary>
    static GameObject Puppet(string name)
    {
        GameObject root = new GameObject(name);
        Player.scene.Remove(root);
        Puppeteer puppeteer = root.AddComponent<Puppeteer>();
        puppeteer.trans = root.transform;
        puppeteer.rBody = root.AddComponent<Rigidbody>();
        GameObject parts = Child("Parts", root, Vector3.zero);
        GameObject heads = Child("Heads", parts, new Vector3(0, 2, 0));
        GameObject body = Child("BodyCollider", root, new Vector3(0, 1, 0));
        GameObject dress = Child("DressColliders", body, Vector3.zero);
        body.AddComponent<Collider>();
        dress.AddComponent<Collider>();
        foreach (string part in names)
        {
            Child("Arm_" + part + "L", parts, new Vector3(-0.5f, 1.5f, 0)).AddComponent<Collider>();
            Child("Arm_" + part + "R", parts, new Vector3(0.5f, 1.5f, 0)).AddComponent<Collider>();
            Child("Head_" + part, heads, Vector3.zero).AddComponent<Collider>();
            GameObject legs = Child("Legs_" + part, parts, Vector3.zero);
            if (part == "RidingHood" || part == "Grandma")
                legs.AddComponent<DressCollide>().collide = dress;
        }
        if (name == "RidingHood")
        {
            GameObject cape = Child("Cape", root, new Vector3(0, 1.5f, -0.2f));
            Cape script = cape.AddComponent<Cape>();
            script.cloth = cape.AddComponent<InteractiveCloth>();
            script.attach = body.collider;
        }
        return root;
    }

    static GameObject Child(string name, GameObject parent, Vector3 position)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent == null ? null : parent.transform;
        child.transform.localPosition = position;
        return child;
    }

    /// <summary>
    /// Turns an operator command into its frame's event: click X Y, rclick, mouse X Y, scroll N or
    /// key NAME, with pixels from the top left of the screen. show prints the screen and gives no
    /// event.
    /// </summary>
    public static Event Command(string line)
    {
        string[] word = line.Split(' ');
        Event input = new Event();
        switch (word[0])
        {
            case "click":
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(word[1]), Screen.height - float.Parse(word[2]), 0);
                input.type = word[0] == "click" ? EventType.MouseDown : EventType.MouseMove;
                break;
            case "rclick":
                input.type = EventType.MouseDown;
                input.button = 1;
                break;
            case "scroll":
                input.type = EventType.ScrollWheel;
                input.scroll = float.Parse(word[1]);
                break;
            case "key":
                input.type = EventType.KeyUp;
                input.keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), word[1]);
                break;
            case "show":
                Console.Write(Show());
                return null;
            default:
                Console.WriteLine("commands: click X Y, rclick, mouse X Y, scroll N, key NAME, show");
                return null;
        }
        input.mousePosition = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
        return input;
    }

    /// <summary>
    /// The screen as text: what the last frame drew, the cursor, and each active object with its
    /// place, its parts' state and the sounds that it played since the last show.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (var drawn in GUI.drawn)
            screen.AppendLine(drawn.Key + " at " + drawn.Value);
        screen.AppendLine("cursor " + (Screen.showCursor ? "shown" : "hidden"));
        foreach (GameObject shown in Player.Active())
        {
            Transform transform = shown.transform;
            screen.Append(Path(transform) + " at " + transform.position + " turned " + transform.rotation.eulerAngles + " scaled " + transform.localScale);
            Light light = shown.light;
            if (light != null)
                screen.Append(" light " + (light.enabled ? "on " : "off ") + light.color + " spot " + light.spotAngle);
            Rigidbody rigidbody = shown.GetComponent<Rigidbody>();
            if (rigidbody != null)
                screen.Append(" velocity " + rigidbody.velocity);
            if (shown.collider != null)
                screen.Append(shown.collider.isTrigger ? " trigger" : " solid");
            InteractiveCloth cloth = shown.GetComponent<InteractiveCloth>();
            if (cloth != null)
                cloth.attached.ForEach(c => screen.Append(" cloth on " + Path(c.transform)));
            AudioSource audio = shown.GetComponent<AudioSource>();
            if (audio != null)
            {
                audio.played.ForEach(clip => screen.Append(" played " + clip.name));
                audio.played.Clear();
            }
            screen.AppendLine();
        }
        return screen.ToString();
    }

    static string Path(Transform transform)
    {
        return transform.parent == null ? transform.gameObject.name : Path(transform.parent) + "/" + transform.gameObject.name;
    }
}
