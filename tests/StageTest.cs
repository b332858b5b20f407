using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Every test opens port 4444.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the stage program's scene for each test, and talks to it as the operator and the phones
/// do: commands in frames of their own, and real datagrams from loopback addresses.
/// </summary>
public abstract class StageTest : IDisposable
{
    protected const string Phone = "127.0.0.2", Second = "127.0.0.3";
    protected readonly StageControls stage = Stage.Build();

    protected StageTest()
    {
        Player.Frame(null);
    }

    public void Dispose()
    {
        Application.Quit();
        Player.Frame(null);
    }

    protected UDPServer network
    {
        get { return stage.network; }
    }

    protected static void Send(string from, params byte[] message)
    {
        using (UdpClient phone = new UdpClient(new IPEndPoint(IPAddress.Parse(from), 0)))
            phone.Send(message, message.Length, "127.0.0.1", 4444);
    }

    protected static byte[] Text(byte type, string text)
    {
        return new[] { type }.Concat(Encoding.ASCII.GetBytes(text)).ToArray();
    }

    /// <summary>A header and big-endian int32 values.</summary>
    protected static byte[] Numbers(byte type, params int[] values)
    {
        return new[] { type }.Concat(values.SelectMany(v => BitConverter.GetBytes(v).Reverse())).ToArray();
    }

    /// <summary>Waits, without stepping, until the server has taken what was sent.</summary>
    protected static void Until(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++)
            Thread.Sleep(5);
        Assert.True(done());
    }

    /// <summary>Steps until the named puppet is in the scene, then once more so its parts start.</summary>
    protected static GameObject Puppet(string name)
    {
        for (int i = 0; i < 400 && Player.scene.All(o => o.name != name); i++)
        {
            Thread.Sleep(5);
            Player.Step();
        }
        Player.Step();
        return Player.scene.FirstOrDefault(o => o.name == name);
    }

    protected static void Step(int steps)
    {
        for (int i = 0; i < steps; i++)
            Player.Step();
    }

    protected static bool Frame(string command)
    {
        return Player.Frame(command == null ? null : Stage.Command(command));
    }

    protected static string[] Drawn()
    {
        return GUI.drawn.Select(d => d.Key).ToArray();
    }

    /// <summary>
    /// Clicks the nth button with this text that the last frame drew, then draws the next frame;
    /// false when the click quit.
    /// </summary>
    protected static bool Click(string text, int nth = 0)
    {
        Rect button = GUI.drawn.Where(d => d.Key == "button \"" + text + "\"").ElementAt(nth).Value;
        return Frame("click " + (button.x + 1) + " " + (button.y + 1)) && Frame(null);
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }
}
