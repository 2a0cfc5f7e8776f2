using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using StandInGame;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's own scene (InspectorScene.Build) against the game stand-in on a free loopback
/// port, with frames run through the engine stand-in's host.
/// </summary>
public sealed class Session : IDisposable
{
    public readonly GameServer Game;
    public readonly GameObject Root;
    public readonly string DataFolder;

    public Session(Action<JObject> changeGame = null, bool startGame = true, string dataFolder = null)
    {
        Host.Clear();
        typeof(UiEvents).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        HierarchyController.NrOfAllMatches = 0;
        DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("inspector").FullName;
        Host.SetDataFolder(DataFolder);
        Host.SetWindowSize(1280, 720);
        var game = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "game.json")));
        changeGame?.Invoke(game);
        var freePort = new TcpListener(IPAddress.Loopback, 0);
        freePort.Start();
        var port = ((IPEndPoint)freePort.LocalEndpoint).Port;
        freePort.Stop();
        Game = new GameServer(game.ToString(), port);
        if (startGame)
        {
            Game.Start();
        }
        Root = InspectorScene.Build();
        Root.GetComponentInChildren<Altom.AltUnityInspector.General.Ride.AltUnityDriverController>().Port = port;
    }

    /// <summary>
    /// Runs frames until the condition holds, failing after ten seconds.
    /// </summary>
    public void RunUntil(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
            Frames(1);
        }
    }

    public void Frames(int count)
    {
        for (var i = 0; i < count; i++)
        {
            Host.RunFrame();
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// Connected, with the hierarchy, screenshot, scenes and cameras fetched.
    /// </summary>
    public Session Connected()
    {
        RunUntil(() => Rows().Count > 0 && Get<RawImage>("Screenshot").texture != null && Named("SceneList/Viewport/Content").transform.childCount > 0 && Get<TMP_Dropdown>("CameraDropDown").options.Count > 0);
        return this;
    }

    /// <summary>
    /// The object at the end of a path of names, inactive ones included.
    /// </summary>
    public GameObject Named(string path)
    {
        var names = path.Split('/');
        return Root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).First(o =>
        {
            var current = o.transform;
            for (var i = names.Length - 1; i >= 0; i--, current = current.parent)
            {
                if (current == null || current.gameObject.name != names[i])
                {
                    return false;
                }
            }
            return true;
        });
    }

    public T Get<T>(string path)
    {
        return Named(path).GetComponent<T>();
    }

    /// <summary>
    /// The hierarchy's rows that are built, top to bottom.
    /// </summary>
    public List<ElementController> Rows()
    {
        return Named("HierarchyScrollView/Viewport/Content").GetComponentsInChildren<ElementController>().OrderByDescending(r => r.transform.localPosition.y).ToList();
    }

    public ElementController Row(string name)
    {
        return Rows().FirstOrDefault(r => r.Text.text == name);
    }

    public static void Click(IPointerClickHandler target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        target.OnPointerClick(new PointerEventData { button = button });
    }

    public void Click(string path)
    {
        Click(Get<Button>(path));
    }

    public int Requests(string command)
    {
        return Game.Received.Count(r => r.StartsWith(command + " "));
    }

    /// <summary>
    /// Selects the object's row, then the component in its component list.
    /// </summary>
    public void SelectComponent(string objectName, string componentName)
    {
        Click(Row(objectName).ObjectSelectionButton);
        RunUntil(() => Components().Any(c => c.Name.text == componentName));
        Click(Components().First(c => c.Name.text == componentName).GetComponent<Button>());
    }

    public List<ComponentController> Components()
    {
        return Named("ComponentContent").GetComponentsInChildren<ComponentController>().ToList();
    }

    /// <summary>
    /// Where a point of the game's screen is shown on the screenshot.
    /// </summary>
    public Vector2 OnScreenshot(float gameX, float gameY)
    {
        var corners = new Vector3[4];
        Get<RawImage>("Screenshot").rectTransform.GetWorldCorners(corners);
        return new Vector2(corners[0].x + gameX / 640 * (corners[2].x - corners[0].x), corners[0].y + gameY / 360 * (corners[2].y - corners[0].y));
    }

    public void Dispose()
    {
        Host.Clear();
        Game.Stop();
    }
}
