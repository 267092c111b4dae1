/*
 * Unit tests for ExtensionManager's plot grid and for the requests DecorationManager queues when a
 * decoration is collected. The constructor points player prefs at a temporary file, resets the
 * engine and loads the Game scene built by GameRunner, so each test starts from the same awake
 * state with no frame run. Plot builds the bare plot data that SetArea completes. Queued reads
 * NetworkManager's private request queue, which shows what a call enqueued even though nothing has
 * been sent yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the land extension and decoration managers hold.
/// </summary>
public class ManagerTests
{
    /// <summary>The start's scene, awake but not run: no frame, so nothing is sent on its own.</summary>
    public ManagerTests()
    {
        // The variable is set before the reset and the scene load, so it is already in place when
        // the scene starts.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-managers.json"));
        Engine.Reset();
        // GameRunner writes to TextWriter.Null here, so building the scene prints nothing.
        Engine.SceneBuilder = new GameRunner(TextWriter.Null).BuildScene;
        Engine.LoadScene("Game");
        // The test user id is set after the scene has loaded.
        GameManager.TestuserID = "ssid-1";
    }

    /// <summary>
    /// Only ID, corner and ownership are given; SetArea derives Size, EndPos and Neighbours from
    /// the whole list.
    /// </summary>
    private static ExtensionManager.ExtensionData Plot(int id, int x, int y, bool owned)
    {
        return new ExtensionManager.ExtensionData() { ID = id, StartPos = new Vector2(x, y), Owned = owned };
    }

    /// <summary>The functions waiting in the network queue.</summary>
    private static List<string> Queued()
    {
        List<string> functions = new List<string>();
        // requestQueue is private, so it is read by reflection, and each entry's Function field
        // gives the backend call it names.
        foreach (object request in (IList)typeof(NetworkManager).GetField("requestQueue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(NetworkManager.Instance))
        {
            functions.Add((string)request.GetType().GetField("Function").GetValue(request));
        }
        return functions;
    }

    [Fact]
    public void PlotsTileTheFarmByTheirGridStepAndKnowTheirNeighboursBySide()
    {
        // Plots sit on a 16-unit step: east is one step along x and north one step along y. Far is
        // at (32, 16), with no plot at (16, 16) between it and the rest.
        ExtensionManager.ExtensionData home = Plot(1, 0, 0, true);
        ExtensionManager.ExtensionData east = Plot(2, 16, 0, false);
        ExtensionManager.ExtensionData north = Plot(3, 0, 16, false);
        ExtensionManager.ExtensionData far = Plot(4, 32, 16, false);

        ExtensionManager.SetArea(new List<ExtensionManager.ExtensionData>() { home, east, north, far });

        Assert.Equal(4, ExtensionManager.Extensions.Count);
        // Size is the grid step and EndPos is StartPos plus Size, so far ends at (32 + 16, 16 +
        // 16) = (48, 32).
        Assert.Equal(new Vector2(16, 16), home.Size);
        Assert.Equal(new Vector2(48, 32), far.EndPos);
        // Sides: 0 north, 1 east, 2 south, 3 west.
        Assert.Equal(new List<ExtensionManager.ExtensionData>() { north, east, null, null }, home.Neighbours);
        Assert.Same(home, east.Neighbours[3]);
        Assert.Same(home, north.Neighbours[2]);
        // East touches the owned home on its west side. Far has no plot at (16, 16) to its west or
        // at (32, 0) to its south, so none of its neighbours is owned.
        Assert.True(east.HasOwnedNeighbour);
        Assert.False(far.HasOwnedNeighbour);

        // The plot's 2D y is compared with the world z, and the world y is not used.
        Assert.True(ExtensionManager.IsInOwnArea(new Vector3(15.9f, 0, 15.9f)));
        // The end is exclusive: x 16 is the next plot, which is not owned.
        Assert.False(ExtensionManager.IsInOwnArea(new Vector3(16, 0, 0)));
        Assert.True(ExtensionManager.IsInArea(new Vector3(16, 0, 0)));
        // (40, 20) lies inside far, which spans x from 32 to 48 and z from 16 to 32.
        Assert.True(ExtensionManager.IsInArea(new Vector3(40, 0, 20)));
        // No plot at (16, 16).
        Assert.False(ExtensionManager.IsInArea(new Vector3(20, 0, 20)));
    }

    [Fact]
    public void ALonePlotCoversTheWholeFarm()
    {
        ExtensionManager.ExtensionData home = Plot(1, 0, 0, true);

        ExtensionManager.SetArea(new List<ExtensionManager.ExtensionData>() { home });

        // With no second plot to give a step, the size is BuildingManager.AreaSize, so a point at
        // 49 on both axes is still in the owned area.
        Assert.Equal(BuildingManager.AreaSize, home.Size);
        Assert.True(ExtensionManager.IsInOwnArea(new Vector3(49, 0, 49)));
    }

    [Fact]
    public void EachKindOfReadyDecorationSendsItsOwnRequest()
    {
        // The queue may already hold requests from the scene start, so only the entries added
        // after this count are compared.
        int before = Queued().Count;
        // A tree goes to a production harvest call, a refillable decoration with cycles left goes
        // to workRefillable, and a plain decoration that is ready goes to work.
        DecorationManager.CollectDecorationItemRequest(new DecorationManager.TreeDecoration() { BuildingID = 13 });
        DecorationManager.CollectDecorationItemRequest(new DecorationManager.RefillableDecoration() { BuildingID = 14, Cycles = 2, CyclesMax = 3 });
        DecorationManager.CollectDecorationItemRequest(new DecorationManager.Decoration() { BuildingID = 15 });
        // Not ready yet, and used up until refilled: nothing is sent.
        DecorationManager.CollectDecorationItemRequest(new DecorationManager.Decoration() { BuildingID = 16, Duration = 10 });
        // Cycles equal to CyclesMax counts as used up, while 2 of 3 above still sent a request.
        DecorationManager.CollectDecorationItemRequest(new DecorationManager.RefillableDecoration() { BuildingID = 17, Cycles = 3, CyclesMax = 3 });

        // The sent functions keep the order of the calls that queued them.
        Assert.Equal(new List<string>() { "production__harvestBush", "decoration__workRefillable", "decoration__work" }, Queued().GetRange(before, Queued().Count - before));
    }
}
