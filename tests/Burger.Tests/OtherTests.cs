using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Burger.Main;
using Burger.Test;
using Burger.Utils;
using UnityEngine;
using Xunit;

public class OtherTests : Play
{
    [Fact]
    public void AnalyticsRegistersOnceOpensAndUpdatesSessionsAndSendsGazeTimes()
    {
        // Binding to port 0 lets the OS pick a free loopback port. The listener is stopped at once
        // so the server can take that port.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string address = "localhost:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var server = GarrarexServer.Start(address);
        Environment.SetEnvironmentVariable("GARRAREX_HOST", address);
        try
        {
            Host.Start("Title");
            Until(() => GarrarexServer.Sessions.Count == 1);
            // The access token saved in PlayerPrefs must match the one device that was registered.
            Assert.Equal(GarrarexServer.Devices.Keys.Single(), PlayerPrefs.GetString("GARRAREX_ACCESS_TOKEN"));
            Host.Start("Title");
            Until(() => GarrarexServer.Sessions.Count == 2);
            // A second start opens a second session but must not register another device.
            Assert.Single(GarrarexServer.Devices);
            Host.Run(0.5f);
            Host.Pause(true);
            // Pausing must update a session with the current scene name, and resuming must open a
            // third session.
            Until(() => GarrarexServer.Sessions.Values.Contains("Title"));
            Host.Pause(false);
            Until(() => GarrarexServer.Sessions.Count == 3);
            // Scenery: a collider with no interactive item.
            var wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider>();
            wall.transform.position = new Vector3(0, -4, 10);
            Program.Look("Wall");
            Host.Run(1);
            Program.Look("Start");
            Host.Run(0.5f);
            Program.Look("RankingButton");
            Host.Run(0.1f);
            Program.Look("Menu");
            // Up to 32 seconds are allowed for the event to arrive. Only the half-second gaze at
            // Start is expected, with a duration of 400 to 900 ms.
            Until(() => GarrarexServer.Events.Count > 0, 32);
            Assert.Equal("Start", GarrarexServer.Events.Single().code);
            Assert.InRange(GarrarexServer.Events.Single().duration, 400, 900);
        }
        finally
        {
            ((IDisposable)server).Dispose();
            // Restores the unreachable host that Play's static constructor sets, so later tests
            // send nothing.
            Environment.SetEnvironmentVariable("GARRAREX_HOST", "localhost:1");
        }
    }

    [Fact]
    public void DebugHelpersThroughTheirOwnCalls()
    {
        Host.Run(0);
        var camera = Camera.main.transform;
        var target = Find("Menu/Start");
        var helper = new GameObject("Helper");
        var test = helper.AddComponent<TestScript>();
        test.target = target;
        test.CameraControll();
        // CameraControll must place the camera 3 units behind and 1 unit above the target, aim it
        // at the target, and clone Start.
        Assert.Equal(target.transform.position + Vector3.back * 3 + Vector3.up, camera.position);
        Assert.True(Vector3.Angle(camera.forward, target.transform.position - camera.position) < 0.01f);
        Assert.NotNull(Find("Start(Clone)"));
        var angles = camera.localEulerAngles;
        camera.gameObject.AddComponent<CameraController>();
        helper.AddComponent<ShotController>();
        Host.Run(0.1f);
        // Adding CameraController and ShotController and running 0.1 s must leave the camera's
        // angles unchanged.
        Assert.Equal(angles, camera.localEulerAngles);
        var number = helper.AddComponent<NumberTextScript>();
        number.OnAnimationFinish();
        Assert.True(number.IsFinish);
    }
}
