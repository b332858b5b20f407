/*
 * Drives the operator's screen through the StageTest helpers. Most tests click Start to leave the
 * title, then press drawn buttons or send key, mouse and scroll commands one frame at a time. Each
 * then checks what the screen drew, the camera position, curtain scale, light state, the clips
 * played or the spotlight. Some effects show only a frame after their command, so an extra
 * Frame(null) comes before those assertions. The quit test reads the server's listener thread by
 * reflection before quitting, then checks that port 4444 is free.
 */
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The operator's screen: title, curtains, lights, sounds, pages, spotlight and menus.</summary>
public class ScreenTests : StageTest
{
    [Fact]
    public void StartHidesTheTitleAndFliesTheCameraIn()
    {
        Assert.Contains("button \"Start\"", Drawn());
        Near(stage.camStart.position, stage.myCamera.transform.position);
        Click("Start");
        Assert.DoesNotContain("button \"Start\"", Drawn());
        Assert.Contains("label \"Stage\"", Drawn());
        // Stepping 201 times gives the camera's flight time to finish before its end point is
        // compared.
        Step(201);
        Near(stage.camStop.position, stage.myCamera.transform.position);
    }

    [Fact]
    public void CurtainsOpenThenButtonOneClosesAndOpensThem()
    {
        // The curtains open by themselves, even before Start is clicked: 0.8 is the open scale and
        // 0.2 the closed one.
        Step(110);
        Assert.Equal(new[] { 0.8f, 0.8f }, Curtains());
        Click("Start");
        // On the Stage page, button 1 and key Alpha1 both toggle the curtains.
        Click("1");
        Step(150);
        Assert.Equal(new[] { 0.2f, 0.2f }, Curtains());
        Frame("key Alpha1");
        Step(150);
        Assert.Equal(new[] { 0.8f, 0.8f }, Curtains());
    }

    [Fact]
    public void CurtainPressWhileMovingIsIgnored()
    {
        Click("Start");
        Frame("key Alpha1");
        Step(110);
        Assert.Equal(new[] { 0.8f, 0.8f }, Curtains());
        // This press starts the curtains closing; the press 50 steps later lands mid-move and is
        // dropped, so they end closed at 0.2 rather than reopening.
        Frame("key Alpha1");
        Step(50);
        Frame("key Alpha1");
        Step(150);
        Assert.Equal(new[] { 0.2f, 0.2f }, Curtains());
    }

    float[] Curtains()
    {
        // Rounding to four places keeps float drift in the scale from breaking exact equality.
        return new[] { stage.Curtain_L, stage.Curtain_R }.Select(c => (float)System.Math.Round(c.transform.localScale.x, 4)).ToArray();
    }

    [Fact]
    public void LightButtonsSwitchGroupsAndStepTheirColours()
    {
        Click("Start");
        // Down arrow moves from the Stage page to the Light page.
        Frame("key DownArrow");
        GameObject[] groups = { stage.FrontLights, stage.BackLights, stage.LeftLights, stage.RightLights, stage.BackgroundLights };
        for (int i = 0; i < 5; i++)
        {
            // Each group has a child named after it with "2" appended, and switching the group
            // also switches this child.
            GameObject child = groups[i].transform.Find(groups[i].name + "2").gameObject;
            Click((i + 1).ToString());
            Assert.False(groups[i].active || child.active);
            Frame("key Alpha" + (i + 1));
            Assert.True(groups[i].active && child.active);
            // Buttons 6 to 10 step the colour of groups 1 to 5, and one step from white gives red.
            Click((i + 6).ToString());
            Frame(null);
            Assert.Equal(Color.red, child.light.color);
        }
    }

    [Fact]
    public void ColourWrapsToWhiteAfterYellow()
    {
        Click("Start");
        Frame("key DownArrow");
        // Six steps take the front lights from white to yellow, and a seventh wraps back to white.
        for (int i = 0; i < 6; i++)
            Click("6");
        Assert.Equal(Color.yellow, stage.FrontLights.light.color);
        Click("6");
        Assert.Equal(Color.white, stage.FrontLights.light.color);
    }

    [Fact]
    public void SoundButtonsAndKeysPlayTheirClips()
    {
        Click("Start");
        Frame("key UpArrow");
        for (int i = 1; i <= 10; i++)
            Click(i.ToString());
        for (int i = 1; i <= 10; i++)
            Frame("key Alpha" + i % 10);
        AudioClip[] clips = { stage.cheer, stage.applause, stage.laughter, stage.gasp, stage.boing, stage.dramaticBum, stage.rimShot, stage.sadTrombone, stage.thud, stage.churchBell };
        // Buttons and then keys each play all ten clips in order, so the played list holds the
        // sequence twice.
        Assert.Equal(clips.Concat(clips), stage.GetComponent<AudioSource>().played);
    }

    [Fact]
    public void ArrowsWrapAroundThePages()
    {
        Click("Start");
        foreach (string page in new[] { "Sound", "Light", "Stage" })
        {
            // The first textless button steps the pages forward, Stage to Sound to Light and back;
            // the down arrow walks them in reverse.
            Click("");
            Assert.Contains("label \"" + page + "\"", Drawn());
        }
        foreach (string page in new[] { "Light", "Sound", "Stage" })
        {
            Frame("key DownArrow");
            Assert.Contains("label \"" + page + "\"", Drawn());
        }
    }

    [Fact]
    public void RightClickAimsTheSpotlightUntilALeftClick()
    {
        Click("Start");
        Frame("rclick");
        Frame(null);
        Assert.True(stage.spotlight.enabled);
        Assert.False(Screen.showCursor);
        // With y fixed, a mouse at x 100 turns the spotlight left (yaw 270–360) and one at x 900
        // turns it right (0–90).
        Frame("mouse 100 384");
        Assert.InRange(stage.spotlight.transform.localEulerAngles.y, 270, 360);
        Frame("mouse 900 384");
        Assert.InRange(stage.spotlight.transform.localEulerAngles.y, 0, 90);
        Frame("scroll 1");
        Assert.Equal(35, stage.spotlight.spotAngle);
        Frame("click 10 10");
        Frame(null);
        Assert.False(stage.spotlight.enabled);
        Assert.True(Screen.showCursor);
    }

    [Fact]
    public void RightClickDoesNothingWhileAnOverlayIsOpen()
    {
        Click("Start");
        foreach (string overlay in new[] { "key Escape", "key Tab" })
        {
            Frame(overlay);
            Frame("rclick");
            Frame(null);
            Assert.False(stage.spotlight.enabled);
            // Sending the same key again closes the overlay before the next one is tried.
            Frame(overlay);
        }
    }

    [Fact]
    public void MenusOpenAndCloseEachOther()
    {
        Click("Start");
        Frame("key Escape");
        Assert.Contains("button \"Resume\"", Drawn());
        Click("Help");
        Assert.Equal(new[] { false, true }, new[] { "Resume", "Back" }.Select(b => Drawn().Contains("button \"" + b + "\"")));
        Click("Back");
        Assert.Contains("button \"Resume\"", Drawn());
        Click("Resume");
        Assert.DoesNotContain("button \"Resume\"", Drawn());
        // The bar's menu button, the third without text.
        Click("", 2);
        Assert.Contains("button \"Resume\"", Drawn());
        Frame("key Tab");
        Assert.DoesNotContain("button \"Resume\"", Drawn());
        Assert.Contains("label \"" + network.getIP() + "\"", Drawn());
    }

    [Fact]
    public void QuitStopsTheListenerAndClosesThePort()
    {
        // The thread is fetched before quitting so that it can still be joined after Quit has run.
        Thread listener = (Thread)typeof(UDPServer).GetField("listenThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(network);
        Click("Start");
        Frame("key Escape");
        Assert.False(Click("Quit"));
        Assert.True(listener.Join(2000));
        // Binding port 4444 throws if the socket is still held, so this passes only if the server
        // released it.
        new UdpClient(4444).Close();
    }
}
