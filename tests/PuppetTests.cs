using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A puppet steered by its phone's motion, and posed by a second device.</summary>
public class PuppetTests : StageTest
{
    readonly GameObject puppet;

    public PuppetTests()
    {
        Send(Phone, Text(0, "Alice"));
        Send(Phone, Numbers(1, 0, 0, 0, 0));
        puppet = Puppet("RidingHood(Clone)");
    }

    /// <summary>Sends a reading, acceleration then rotation, waits until the server has it, and steps.</summary>
    void SendReading(byte type, int steps, params float[] reading)
    {
        Send(type == 2 ? Phone : Second, Numbers(type, reading.Select(v => (int)Math.Round(v * 10000)).ToArray()));
        float[] received = reading.Select(v => (int)Math.Round(v * 10000) / 10000f).ToArray();
        Until(() => received.SequenceEqual((type == 2 ? network.dequeue(0) : network.dequeueSecondary(0)) ?? new float[0]));
        Step(steps);
    }

    Vector3 velocity
    {
        get { return puppet.GetComponent<Rigidbody>().velocity; }
    }

    [Fact]
    public void TiltPicksTheSpeedBandAlongTheTurnedYaw()
    {
        // The first reading is the zero; the rest turn the puppet 90 degrees and tilt its roll.
        SendReading(2, 1, 0.5f, 0, 0, 10, 0, 0);
        SendReading(2, 8, 1.5f, 0, 0, 100, 0, 40);
        Near(new Vector3(0, 90, 40), puppet.transform.localEulerAngles);
        Near(new Vector3(0, 0, -6), velocity);
        SendReading(2, 8, 1.5f, 0, 0, 100, 0, 12);
        Near(new Vector3(0, 0, -3), velocity);
        SendReading(2, 8, 1.5f, 0, 0, 100, 0, 40);
        SendReading(2, 8, 1.5f, 0, 0, 100, 0, 17);
        Near(new Vector3(0, 0, -4.5f), velocity);
        SendReading(2, 8, 1.5f, 0, 0, 100, 0, 0);
        Near(Vector3.zero, velocity);

        SendReading(2, 8, 1.5f, 0, 0, 100, 0, 40);
        Send(Phone, 3, 1);
        Until(() => network.getHold(0) == 1);
        Player.Step();
        Vector3 place = puppet.transform.position;
        Step(5);
        Near(Vector3.zero, velocity);
        Near(place, puppet.transform.position);
    }

    [Fact]
    public void TiltBandsStartAtTheirEdges()
    {
        SendReading(2, 1, 0, 0, 0, 0, 0, 0);
        // Roll drives sideways and pitch forwards; each edge is reached from 40 degrees.
        float[][] edges = { new[] { 20f, 1 }, new[] { 19.9f, 0.75f }, new[] { 15, 0.75f }, new[] { 14.9f, 0.5f }, new[] { 10, 0.5f }, new[] { 9.9f, 0 } };
        foreach (float[] edge in edges)
        {
            SendReading(2, 8, 1, 0, 1, 0, -40, 40);
            SendReading(2, 8, 1, 0, 1, 0, -edge[0], edge[0]);
            Near(new Vector3(6 * edge[1], 0, -6 * edge[1]), velocity);
        }
    }

    [Fact]
    public void ShakeJumpsAndLands()
    {
        SendReading(2, 1, 0, 0, 0, 0, 0, 0);
        SendReading(2, 5, 0, 14, 0, 0, 0, 0);
        Assert.True(puppet.transform.position.y > 1);
        SendReading(2, 30, 0, 0, 0, 0, 0, 0);
        Assert.Equal(0, puppet.transform.position.y);
        Assert.Equal(0, velocity.y);
    }

    [Fact]
    public void SecondDevicePosesTheChosenPart()
    {
        Transform armL = puppet.transform.Find("Parts/Arm_RidingHoodL"), armR = puppet.transform.Find("Parts/Arm_RidingHoodR");
        Transform head = puppet.transform.Find("Parts/Heads/Head_RidingHood");
        Send(Second, Text(5, "Alice"));
        SendReading(6, 1, 0, 0, 0, 0, 0, 0);
        // A 30 degree yaw becomes 51, a 20 degree roll 34.
        SendReading(6, 20, 0, 0, 0, 0, 30, 20);
        for (byte setting = 0; setting <= 4; setting++)
        {
            Send(Second, 7, setting);
            Until(() => network.getSetting(0) == setting);
            Player.Step();
            Assert.Equal(new[] { setting == 0 || setting == 2, setting == 1 || setting == 2, setting == 3 },
                new[] { armR.GetComponent<Collider>().isTrigger, armL.GetComponent<Collider>().isTrigger, head.GetComponent<Collider>().isTrigger });
            if (setting == 0)
                Near(new Vector3(0, 51, 34), armR.localEulerAngles);
            if (setting == 1)
                Near(new Vector3(0, -51, 34), armL.localEulerAngles);
            if (setting == 2)
                Near(new Vector3(0, -51, -34), armL.localEulerAngles);
            Near(setting == 3 ? new Vector3(-51, -34, 0) : Vector3.zero, head.parent.localEulerAngles);
        }
    }
}
