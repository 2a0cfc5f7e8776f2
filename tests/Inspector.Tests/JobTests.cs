/*
 * Runs each inspector task end to end through the program's own scene and checks what a user would
 * see and what the game receives. Each test opens a Session, sometimes after editing the game's
 * JSON description or reusing a data folder, and waits for the connection. It then acts through
 * clicks, control values and the mouse, keys and window that Host simulates, and polls with
 * RunUntil until the views or the recorded commands match. The helpers read rows in on-screen
 * order by sorting on descending local y, and Sent parses one recorded command. Two tests open a
 * second Session on the first one's data folder to check what was kept.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of JOBS.md, run as a user would through the program's own scene.
/// </summary>
public class JobTests
{
    [Fact]
    public void J01_ConnectsToTheGameOnceItStarts()
    {
        using var session = new Session(startGame: false);
        // A game that has not started must leave the inspector unconnected, however many frames
        // pass.
        session.Frames(150);
        Assert.False(InspectorController.IsConnected);

        session.Game.Start();
        session.Connected();
        // The server version is polled because it appears only after the game answers. The
        // inspector and driver versions are then read at once, the driver's taken from the driver
        // library's VERSION constant.
        session.RunUntil(() => session.Get<TMP_InputField>("ServerVersion").text.EndsWith("v.1.6.5"));
        Assert.EndsWith("v.1.0.0", session.Get<TMP_InputField>("InspectorVersion").text);
        Assert.EndsWith("v." + Altom.AltUnityDriver.AltUnityDriver.VERSION, session.Get<TMP_InputField>("DriverVersion").text);
        // The scene row must come first, followed by its root objects in order.
        Assert.Equal(new[] { "MainMenu", "Main Camera", "Canvas" }, session.Rows().Take(3).Select(r => r.Text.text));
        // The screenshot texture must be 640 wide, and the camera dropdown must list both cameras
        // in order.
        Assert.Equal(640, session.Get<RawImage>("Screenshot").texture.width);
        Assert.Equal(new[] { "Main Camera", "UI Camera" }, session.Get<TMP_Dropdown>("CameraDropDown").options.Select(o => o.text));
    }

    [Fact]
    public void J02_BrowsesTheHierarchy()
    {
        // Forty objects are added to the third scene before the game starts, so the hierarchy is
        // longer than the view. Only 20 rows may exist at once, and scrolling must change which
        // objects they show.
        using var session = new Session(game =>
        {
            var options = (JArray)game["scenes"][2]["objects"];
            for (var i = 0; i < 40; i++)
            {
                options.Add(new JObject { ["name"] = "Filler" + i, ["id"] = 100 + i });
            }
        }).Connected();
        Assert.Equal(20, session.Rows().Count);
        // HelpPanel is the row that turning off show-disabled removes in J16, so alpha 0.6 is the
        // dimmed look of disabled objects, and active ones keep 1.
        Assert.Equal(0.6f, session.Row("HelpPanel").Text.color.a);
        Assert.Equal(0.6f, session.Row("Hint").Text.color.a);
        Assert.Equal(1f, session.Row("Player").Text.color.a);

        // Collapsing Canvas removes Panel, which sits under it, and keeps Player, which does not.
        // The second click restores StartButton under Panel.
        Session.Click(session.Row("Canvas").DropDownImage.GetComponent<Button>());
        session.RunUntil(() => session.Row("Player") != null && session.Row("Panel") == null);
        Session.Click(session.Row("Canvas").DropDownImage.GetComponent<Button>());
        session.RunUntil(() => session.Row("StartButton") != null);

        // Scrollbar value 0 is the bottom of a vertical list, so the filler-extended end comes
        // into the rows and the top row MainMenu leaves them.
        session.Get<Scrollbar>("HierarchyScrollView/Scrollbar").value = 0;
        session.RunUntil(() => session.Row("AudioManager") != null);
        Assert.Null(session.Row("MainMenu"));
    }

    [Fact]
    public void J03_SelectsAnObjectInTheHierarchy()
    {
        using var session = new Session().Connected();
        // AltId is polled because the object details come back from the game after the selection.
        Session.Click(session.Row("StartButton").ObjectSelectionButton);

        session.RunUntil(() => session.Get<TMP_InputField>("ObjectInformation/AltId").text == "start-button");
        // All fields are compared as formatted strings, with coordinates given to one decimal
        // place.
        Assert.Equal(new[] { "StartButton", "4", "0.5", "-1.0", "0.0", "320.0", "125.0", "0.0", "/Canvas/Panel/StartButton" },
            new[] { "Name", "Id", "WorldX", "WorldY", "WorldZ", "ScreenX", "ScreenY", "ScreenZ", "Path" }.Select(f => session.Get<TMP_InputField>("ObjectInformation/" + f).text));
        session.RunUntil(() => session.Components().Count == 1);
        Assert.Equal("Button", session.Components()[0].Name.text);
        // The pixel at (220,120) takes the highlight colour. J16 turns it green by changing that
        // colour, so red here shows that the default highlight was drawn.
        session.RunUntil(() => ((Texture2D)session.Get<RawImage>("Screenshot").texture).GetPixel(220, 120).r > 0.9f);
        Assert.True(session.Row("StartButton").IsSelected);
    }

    [Fact]
    public void J04_SelectsAnObjectOnTheScreenshot()
    {
        using var session = new Session().Connected();
        // OnPointerEnter is called directly so the screenshot counts as hovered. The press and
        // release of Mouse0 are a frame apart.
        session.Get<MouseOverThisObject>("Screenshot").OnPointerEnter(new PointerEventData());
        // OnScreenshot maps game-screen coordinates to a window point over the picture. J11 gets
        // the same 320,180 back in its moveMouse command.
        Host.MoveMouse(session.OnScreenshot(70, 60));
        Host.PressKey(KeyCode.Mouse0);
        session.Frames(1);
        Host.ReleaseKey(KeyCode.Mouse0);

        session.RunUntil(() => session.Get<TMP_InputField>("ObjectInformation/Name").text == "Player");
        session.RunUntil(() => session.Row("Player").IsSelected);
        session.RunUntil(() => session.Components().Any(c => c.Name.text == "PlayerController"));
    }

    [Fact]
    public void J05_ReadsAComponentsMethodsSortedInGroups()
    {
        using var session = new Session().Connected();
        session.SelectComponent("Player", "PlayerController");

        // Seven rows: a header, three class methods, a second header and two inherited methods,
        // each group in name order.
        session.RunUntil(() => methodRows(session).Length == 7);
        Assert.Equal(new[] { "ClassMethod", "Attack(Int32) Void", "GetScore() Int32", "Jump() Void", "InheritedMethods", "CancelInvoke() Void", "IsInvoking() Boolean" },
            methodRows(session).Select(r => r.NameInputField.text));
        Assert.Equal("PlayerController", session.Get<TMP_InputField>("MethodsFieldsProperties/ComponentName").text);

        // Collapsing the first header hides its three methods, 7 - 3 = 4, so InheritedMethods
        // moves up to index 1.
        Session.Click(methodRows(session)[0].DropDownImage.GetComponent<Button>());
        session.RunUntil(() => methodRows(session).Length == 4);
        Assert.Equal("InheritedMethods", methodRows(session)[1].NameInputField.text);

        // Choosing another component replaces the method list rather than adding to it.
        Session.Click(session.Components().First(c => c.Name.text == "Health").GetComponent<Button>());
        session.RunUntil(() => methodRows(session).Any(r => r.NameInputField.text == "Heal(Int32) Void"));
        Assert.DoesNotContain(methodRows(session), r => r.NameInputField.text == "Jump() Void");
        session.Click("FieldsButton");
        session.RunUntil(() => FieldRows(session).Select(FieldText).Contains("max=100"));
    }

    /// <summary>
    /// Descending local y puts the top row at index 0, whatever the child order in the hierarchy.
    /// </summary>
    private static MethodController[] methodRows(Session session)
    {
        return session.Named("MethodsPanel").GetComponentsInChildren<MethodController>().OrderByDescending(r => r.transform.localPosition.y).ToArray();
    }

    internal static FieldController[] FieldRows(Session session)
    {
        return session.Named("FieldsPanel").GetComponentsInChildren<FieldController>().OrderByDescending(r => r.transform.localPosition.y).ToArray();
    }

    /// <summary>
    /// Primitive rows give name=value and other rows only their name, so expected lists can mix
    /// both forms.
    /// </summary>
    internal static string FieldText(FieldController row)
    {
        return row.PrimitivePrefab.activeSelf ? row.PrimitiveName.text + "=" + row.PrimitiveValue.text : row.NonPrimitiveName.text;
    }

    /// <summary>
    /// Clicks the arrow of the first row whose text matches, so the name must be unique among the
    /// shown rows.
    /// </summary>
    internal static void Expand(Session session, string name)
    {
        Session.Click(FieldRows(session).First(r => FieldText(r) == name).DropDownImage.GetComponent<Button>());
    }

    [Fact]
    public void J06_ReadsAComponentsFieldsAndExpandsAnObjectValue()
    {
        using var session = new Session().Connected();
        session.SelectComponent("Player", "PlayerController");
        session.Click("FieldsButton");

        // Ten rows: two group headers, seven class fields and one inherited field.
        session.RunUntil(() => FieldRows(session).Length == 10);
        Assert.Equal(new[] { "ClassFields", "speed=5.5", "playerName=Hero", "stats", "path", "target", "settings", "tags", "InheritedFields", "useGUILayout=True" },
            FieldRows(session).Select(FieldText));

        // Expanding stats inserts its two members right below it, 10 + 2 = 12, so rows 3 to 5 are
        // stats, hp=100 and inventory.
        Expand(session, "stats");
        session.RunUntil(() => FieldRows(session).Length == 12);
        Assert.Equal(new[] { "stats", "hp=100", "inventory" }, FieldRows(session).Skip(3).Take(3).Select(FieldText));
    }

    [Fact]
    public void J07_SearchesTheHierarchyWithEachSelector()
    {
        using var session = new Session().Connected();
        var search = session.Get<SearchHierarchyController>("SearchBar");
        Session.Click(search);
        session.Frames(1);
        // Each case gives a selector option, a search text and the expected match count. The
        // counter must read "1 of n" once the search finishes, and reset must empty it before the
        // next case.
        var cases = new[] { ("Name", "Player", 1), ("Tag", "Player", 1), ("Layer", "UI", 6), ("Component", "Button", 1), ("Id", "8", 1), ("Path", "/Canvas/Panel/StartButton", 1), ("Text", "Start", 1) };
        foreach (var (option, value, count) in cases)
        {
            session.Click(option + "Option");
            search.SearchInputField.text = value;
            session.RunUntil(() => search.CurrentMatchOutOfAllMatches.text == "1 of " + count);
            session.Click("ResetSearchButton");
            Assert.Equal("", search.CurrentMatchOutOfAllMatches.text);
        }
    }

    [Fact]
    public void J08_LoadsAndUnloadsScenes()
    {
        using var session = new Session().Connected();
        session.Click("LoadSceneButton");
        // The toggle is looked up again on each call, so later checks see the list's current
        // toggles.
        Func<string, Toggle> toggle = name => session.Named("SceneList/Viewport/Content").GetComponentsInChildren<SceneToggleController>().First(t => t.SceneName == name).Toggle;
        // MainMenu and Options start loaded and Level1 does not, with additive loading chosen.
        session.RunUntil(() => toggle("MainMenu").isOn && !toggle("Level1").isOn && toggle("Options").isOn);
        Assert.True(session.Get<Toggle>("AdditiveToggle").isOn);

        // In additive mode, turning Level1 on loads it beside the others (its Enemy appears), and
        // turning Options off unloads only that scene.
        Session.Click(toggle("Level1"));
        session.RunUntil(() => session.Row("Enemy") != null);
        Session.Click(toggle("Options"));
        session.RunUntil(() => session.Row("Options") == null);

        // In single mode, loading Options must unload every other scene, so Options becomes the
        // first row and MainMenu's row goes.
        Session.Click(session.Get<Toggle>("SingleToggle"));
        Session.Click(toggle("Options"));
        session.RunUntil(() => session.Rows()[0].Text.text == "Options" && session.Row("MainMenu") == null);
        session.RunUntil(() => toggle("Options").isOn && !toggle("MainMenu").isOn && !toggle("Level1").isOn);
    }

    [Fact]
    public void J09_SceneMenuExpandsCollapsesAndUnloads()
    {
        // scenes[1] starts loaded, so UnloadOtherScenes later has Level1 to remove as well.
        using var session = new Session(game => game["scenes"][1]["loaded"] = true).Connected();
        var unload = session.Get<Button>("UnloadSceneButton");
        // A right click on a scene row opens its menu, and each menu button is clicked after a
        // fresh right click.
        Session.Click(session.Row("MainMenu"), PointerEventData.InputButton.Right);
        session.Click("CollapseAllButton");
        session.RunUntil(() => session.Row("Canvas") != null && session.Row("Panel") == null);
        Session.Click(session.Row("MainMenu"), PointerEventData.InputButton.Right);
        session.Click("ExpandAllButton");
        session.RunUntil(() => session.Row("StartButton") != null);

        // DontDestroyOnLoad cannot be unloaded, so its menu disables Unload, while the menu for
        // Options enables it.
        Session.Click(session.Row("DontDestroyOnLoad"), PointerEventData.InputButton.Right);
        Assert.False(unload.interactable);
        Session.Click(session.Row("Options"), PointerEventData.InputButton.Right);
        Assert.True(unload.interactable);
        session.Click("UnloadSceneButton");
        session.RunUntil(() => session.Row("Options") == null);
        Session.Click(session.Row("MainMenu"), PointerEventData.InputButton.Right);
        session.Click("UnloadOtherScenesButton");
        // A loadedScenesCount of 1 shows that only MainMenu is left. With a single scene, neither
        // unload button may be enabled.
        session.RunUntil(() => session.Row("Level1") == null && session.Get<SceneDropDownController>("SceneDropDown").SceneData.loadedScenesCount == 1);
        Session.Click(session.Row("MainMenu"), PointerEventData.InputButton.Right);
        Assert.False(unload.interactable || session.Get<Button>("UnloadOtherScenesButton").interactable);
    }

    [Fact]
    public void J10_UsesTheChosenCamera()
    {
        using var session = new Session().Connected();
        Session.Click(session.Row("StartButton").ObjectSelectionButton);
        session.RunUntil(() => session.Get<TMP_InputField>("ObjectInformation/ScreenX").text == "320.0");

        // The same object must report 320,125 on screen under the first camera and 340,135 under
        // the second.
        session.Get<TMP_Dropdown>("CameraDropDown").value = 1;
        session.RunUntil(() => session.Get<TMP_InputField>("ObjectInformation/ScreenX").text == "340.0");
        Assert.Equal("135.0", session.Get<TMP_InputField>("ObjectInformation/ScreenY").text);
    }

    internal static JObject Sent(Session session, string command, int index = 0)
    {
        // Received holds each command as its name, one space and a JSON body. index picks the nth
        // such command in the order received, and ElementAt throws if there are fewer.
        var line = session.Game.Received.Where(r => r.StartsWith(command + " ")).ElementAt(index);
        return JObject.Parse(line.Substring(command.Length + 1));
    }

    [Fact]
    public void J11_PressesKeysAndMovesTheMouseInTheGame()
    {
        using var session = new Session().Connected();
        // The Press action sends keys and pointer moves over the hovered screenshot to the game,
        // and the key is held for one frame.
        Session.Click(session.Get<Toggle>("Actions/Press"));
        session.Get<MouseOverThisObject>("Screenshot").OnPointerEnter(new PointerEventData());
        Host.MoveMouse(session.OnScreenshot(320, 180));
        Host.PressKey(KeyCode.A);
        session.Frames(1);
        Host.ReleaseKey(KeyCode.A);

        // Only keyUp is waited for. keyDown and moveMouse are read right after, so they must
        // already be recorded by then.
        session.RunUntil(() => session.Requests("keyUp") == 1);
        Assert.Equal("A", (string)Sent(session, "keyDown")["keyCode"]);
        Assert.Equal("A", (string)Sent(session, "keyUp")["keyCode"]);
        var position = Sent(session, "moveMouse")["position"];
        // The position comes back in game-screen units, within half a unit of the point given to
        // OnScreenshot.
        Assert.Equal(320, (float)position["x"], 0.5f);
        Assert.Equal(180, (float)position["y"], 0.5f);
    }

    [Fact]
    public void J12_SwipesInTheGame()
    {
        using var session = new Session().Connected();
        Session.Click(session.Get<Toggle>("Actions/Swipe"));
        session.Get<MouseOverThisObject>("Screenshot").OnPointerEnter(new PointerEventData());
        Host.MoveMouse(session.OnScreenshot(100, 100));
        Host.PressKey(KeyCode.Mouse0);
        session.Frames(1);
        // Twenty moves of 10 units take the pointer from x 100 to 300, one per frame. The test
        // asks for at least two moveTouch commands with the last at 300, not one per frame.
        for (var i = 1; i <= 20; i++)
        {
            Host.MoveMouse(session.OnScreenshot(100 + i * 10, 100));
            session.Frames(1);
        }
        Host.ReleaseKey(KeyCode.Mouse0);

        session.RunUntil(() => session.Requests("endTouch") == 1);
        Assert.Equal(100, (float)Sent(session, "beginTouch")["position"]["x"], 0.5f);
        var moves = session.Requests("moveTouch");
        Assert.True(moves >= 2);
        Assert.Equal(300, (float)Sent(session, "moveTouch", moves - 1)["position"]["x"], 0.5f);
        // The swipe's touch must carry finger id 1.
        Assert.Equal(1, (int)Sent(session, "endTouch")["fingerId"]);
    }

    [Fact]
    public void J13_ZoomsAndPansTheScreenshotInsideTheMask()
    {
        using var session = new Session().Connected();
        var picture = session.Get<RawImage>("Screenshot").rectTransform;
        var mask = (RectTransform)session.Named("Mask").transform;
        session.Get<MouseOverThisObject>("Screenshot").OnPointerEnter(new PointerEventData());
        Host.MoveMouse(session.OnScreenshot(320, 180));
        // Ten scroll steps over the picture must enlarge it past the mask.
        for (var i = 0; i < 10; i++)
        {
            Host.Scroll(1);
            session.Frames(1);
        }
        Assert.True(picture.sizeDelta.x > mask.sizeDelta.x);

        var before = picture.position;
        // Dragging with Mouse1 moves the pointer 4 units per frame on both axes. The picture must
        // move yet still cover the mask: its bottom-left corner (0) and top-right corner (2) are
        // compared with 0.01 of slack.
        Host.PressKey(KeyCode.Mouse1);
        for (var i = 1; i <= 30; i++)
        {
            Host.MoveMouse(session.OnScreenshot(320, 180) + new Vector2(i * 4, i * 4));
            session.Frames(1);
        }
        Host.ReleaseKey(KeyCode.Mouse1);
        session.Frames(1);
        Assert.NotEqual(before, picture.position);
        var p = new Vector3[4];
        var m = new Vector3[4];
        picture.GetWorldCorners(p);
        mask.GetWorldCorners(m);
        Assert.True(p[0].x <= m[0].x + 0.01f && p[0].y <= m[0].y + 0.01f && p[2].x >= m[2].x - 0.01f && p[2].y >= m[2].y - 0.01f);

        // Up to ten large negative scrolls zoom out. Once the picture's size is back to the
        // mask's, it must also sit exactly on the mask.
        for (var i = 0; i < 10 && picture.sizeDelta != mask.sizeDelta; i++)
        {
            Host.Scroll(-20);
            session.Frames(1);
        }
        Assert.Equal(mask.sizeDelta, picture.sizeDelta);
        Assert.Equal(mask.position, picture.position);
    }

    [Fact]
    public void J14_RefreshesAndUpdatesLiveWhileFocused()
    {
        using var session = new Session().Connected();
        // The count before the click lets the test wait for exactly one more hierarchy request.
        var elements = session.Requests("getAllLoadedScenesAndObjects");
        session.Click("RefreshButton");
        session.RunUntil(() => session.Requests("getAllLoadedScenesAndObjects") == elements + 1);

        // Pressing the live-update slider turns it on: the on image shows, Refresh is disabled and
        // screenshot requests keep coming.
        session.Get<LiveUpdateSliderScript>("LiveUpdate").OnPointerDown(new PointerEventData());
        Assert.True(session.Named("ImageOn").activeSelf);
        Assert.False(session.Get<Button>("RefreshButton").interactable);
        var screenshots = session.Requests("getScreenshot");
        session.RunUntil(() => session.Requests("getScreenshot") > screenshots + 5);

        // Losing focus sets the frame rate to 5. The first 30 frames let any request under way
        // finish, and the next 30 must add none.
        Host.SetFocus(false);
        Assert.Equal(5, Application.targetFrameRate);
        session.Frames(30);
        var paused = session.Requests("getScreenshot");
        session.Frames(30);
        Assert.Equal(paused, session.Requests("getScreenshot"));

        Host.SetFocus(true);
        session.RunUntil(() => session.Requests("getScreenshot") > paused + 3);
        // With run-in-background turned on in the settings, screenshot requests must go on while
        // the window is unfocused.
        session.Click("SettingsButton");
        Session.Click(session.Get<Toggle>("RunLiveUpdateInBackgroundSettings/Toggle"));
        Host.SetFocus(false);
        var background = session.Requests("getScreenshot");
        session.RunUntil(() => session.Requests("getScreenshot") > background + 5);
    }

    [Fact]
    public void J15_TimeScaleFollowsTheSliderAndReturnsToOne()
    {
        using var session = new Session().Connected();
        // Slider value 5 gives a time scale of 0.5, so the slider counts in tenths.
        session.Get<Slider>("TimeScale/Slider").value = 5;
        session.RunUntil(() => session.Game.TimeScale == 0.5f);
        Assert.Equal("Time scale: 0.5x", session.Get<TextMeshProUGUI>("TimeScale/Text").text);

        // Host.Clear must set the game's time scale back to 1.
        Host.Clear();
        Assert.Equal(1f, session.Game.TimeScale);
    }

    [Fact]
    public void J16_SettingsTakeEffectAndAreKeptForTheNextStart()
    {
        string dataFolder;
        using (var session = new Session().Connected())
        {
            dataFolder = session.DataFolder;
            session.Click("SettingsButton");
            session.Frames(1);
            // The first theme's panel colour is saved, then theme 1 must recolour the panel at
            // once, with no frame run, to the controller's background colour.
            var dark = session.Get<Image>("SettingsPanel").color;
            session.Get<TMP_Dropdown>("ThemeSettings/Dropdown").value = 1;
            Assert.NotEqual(dark, session.Get<Image>("SettingsPanel").color);
            Assert.Equal(InspectorController.Instance.ThemeData.BackgroundColor, session.Get<Image>("SettingsPanel").color);

            // The highlight colour becomes green with R 0 and G 255 (B must read 0 later), the
            // width becomes 4, and frame-rate option 3 must give 120.
            session.Get<Slider>("ColorPicker/RGB_R/Slider").value = 0;
            session.Get<Slider>("ColorPicker/RGB_G/Slider").value = 255;
            session.Get<Slider>("HighlightWidthSettings/Slider").value = 4;
            session.Get<TMP_Dropdown>("MaxFramerateSettings/Dropdown").value = 3;
            Assert.Equal(120, Application.targetFrameRate);
            // Turning off show-disabled removes the disabled HelpPanel row. Quality option 2 must
            // appear as quality 50 in a screenshot request.
            Session.Click(session.Get<Toggle>("ShowDisabledObjectsAtSettings/Toggle"));
            session.RunUntil(() => session.Row("HelpPanel") == null);
            session.Get<TMP_Dropdown>("ImageQualityHolder/Dropdown").value = 2;
            session.RunUntil(() => session.Game.Received.Any(r => r.StartsWith("getScreenshot") && r.Contains("\"quality\":50")));
            session.Click("SettingsPanel/Header/BackButton");
            Assert.False(session.Named("SettingsPanel").activeSelf);

            Session.Click(session.Row("StartButton").ObjectSelectionButton);
            // Pixel (221,120) turning green shows the new highlight colour was drawn, and the last
            // screenshot request must carry width 4 and red 0.
            session.RunUntil(() => ((Texture2D)session.Get<RawImage>("Screenshot").texture).GetPixel(221, 120).g > 0.8f);
            var highlight = Sent(session, "getScreenshot", session.Requests("getScreenshot") - 1);
            Assert.Equal(4f, (float)highlight["width"]);
            Assert.Equal(0f, (float)highlight["color"]["r"]);
        }
        // A new session on the same data folder must start with every choice restored.
        using (var again = new Session(dataFolder: dataFolder).Connected())
        {
            Assert.Equal(1, again.Get<TMP_Dropdown>("ThemeSettings/Dropdown").value);
            Assert.Equal(new[] { 0f, 255f, 0f }, new[] { "R", "G", "B" }.Select(c => again.Get<Slider>("ColorPicker/RGB_" + c + "/Slider").value));
            Assert.Equal(4f, again.Get<Slider>("HighlightWidthSettings/Slider").value);
            Assert.Equal(3, again.Get<TMP_Dropdown>("MaxFramerateSettings/Dropdown").value);
            Assert.Equal(2, again.Get<TMP_Dropdown>("ImageQualityHolder/Dropdown").value);
            Assert.False(again.Get<Toggle>("ShowDisabledObjectsAtSettings/Toggle").isOn);
            Assert.Null(again.Row("HelpPanel"));
        }
    }

    internal static string[] LogLines(Session session)
    {
        // Each line's text comes with its colour tags, which the assertions below check.
        return session.Named("LogsPanel/ScrollView/Viewport/Content").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();
    }

    [Fact]
    public void J17_LogsAreCapturedFilteredCopiedAndWritten()
    {
        string dataFolder;
        using (var session = new Session(startGame: false))
        {
            dataFolder = session.DataFolder;
            session.Frames(1);
            session.Click("LogsButton");
            Assert.Equal(Vector3.zero, session.Named("LogsPanel").transform.localPosition);
            // Turning Warning off hides warnings, and LogToFile writes the lines to a .log file in
            // the data folder.
            Session.Click(session.Get<Toggle>("LogsPanel/Warning"));
            Session.Click(session.Get<Toggle>("LogsPanel/LogToFile"));
            Debug.LogError("an error");
            Debug.LogWarning("hidden warning");
            Debug.Log("first message");
            // Each line is wrapped in a colour tag that depends on its level, so the info line and
            // the error line carry different tags.
            session.RunUntil(() => LogLines(session).Any(l => l.StartsWith("<#129A25>") && l.EndsWith("first message</color>")));
            session.Click("TopButton");
            session.RunUntil(() => LogLines(session).Any(l => l.StartsWith("<#DB331A>") && l.EndsWith("an error</color>")));

            // Copying takes only the shown lines, so the hidden warning stays out of the
            // clipboard, and a notification confirms the copy.
            session.Click("CopyButton");
            Assert.Contains("first message", GUIUtility.systemCopyBuffer);
            Assert.DoesNotContain("hidden warning", GUIUtility.systemCopyBuffer);
            Assert.Equal("Logs copied", session.Get<TMP_Text>("LogsPanel/Notification").text);
        }
        // After the session ends, exactly one .log file must hold the message; Single throws on
        // none or on several.
        Assert.Contains("first message", File.ReadAllText(Directory.GetFiles(dataFolder, "*.log").Single()));
        // The filter and file toggles must come back as they were left.
        using (var again = new Session(startGame: false, dataFolder: dataFolder))
        {
            again.Frames(1);
            Assert.False(again.Get<Toggle>("LogsPanel/Warning").isOn);
            Assert.True(again.Get<Toggle>("LogsPanel/LogToFile").isOn);
        }
    }

    [Fact]
    public void J18_DisconnectAndConnectionLossClearTheViews()
    {
        using var session = new Session().Connected();
        // The scene toggles are started, then destroyed by the loss; their theme listeners must go
        // with them.
        session.Click("LoadSceneButton");
        session.Frames(1);
        // The listener count after the toggles have started is the baseline for after the
        // reconnect.
        var themeListeners = themeListenerCount();
        // A stopped game found by a refresh must count as a lost connection, with the rows emptied
        // and the screenshot made fully transparent.
        session.Game.Stop();
        session.Click("RefreshButton");
        session.RunUntil(() => session.Rows().Count == 0 && !InspectorController.IsConnected);
        Assert.Equal(Color.clear, session.Get<RawImage>("Screenshot").color);

        session.Game.Start();
        session.Connected();
        session.Frames(1);
        Assert.Equal(themeListeners, themeListenerCount());
        Session.Click(session.Row("StartButton").ObjectSelectionButton);
        session.RunUntil(() => session.Get<TMP_InputField>("ObjectInformation/Name").text == "StartButton");
        // Disconnect must clear the object details and rows at once and the server version one
        // frame later. No getServerVersion request may follow in 250 frames, so no reconnect is
        // tried.
        session.Click("DisconnectButton");
        Assert.Equal("", session.Get<TMP_InputField>("ObjectInformation/Name").text);
        Assert.Empty(session.Rows());
        session.Frames(1);
        Assert.Equal("", session.Get<TMP_InputField>("ServerVersion").text);
        var versions = session.Requests("getServerVersion");
        session.Frames(250);
        Assert.False(InspectorController.IsConnected);
        Assert.Equal(versions, session.Requests("getServerVersion"));
    }

    private static int themeListenerCount()
    {
        // Counts the theme event's runtime listeners through UnityEventBase's non-public Listeners
        // property, read by reflection. A missing property makes GetProperty return null, and this
        // line then throws.
        return ((Array)typeof(UnityEngine.Events.UnityEventBase).GetProperty("Listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UiEvents.Instance.OnThemeChanged)).Length;
    }

    [Fact]
    public void J19_UpdatePopupIsHiddenWhenNoNewerVersionIsOffered()
    {
        using var session = new Session(startGame: false);
        // Show makes the popup visible at once. With no newer version offered, it must then hide
        // itself within the wait.
        session.Get<NewVersionUpdateController>("NewVersionUpdate").Show();
        Assert.True(session.Named("UpdatePopup").activeSelf);
        session.RunUntil(() => !session.Named("UpdatePopup").activeSelf);
    }

    [Fact]
    public void J20_HelpOverlaysAndPanelsShowAndHide()
    {
        using var session = new Session().Connected();
        var liveUpdate = session.Named("LiveUpdateOverlay");
        var timeScale = session.Named("TimeScaleOverlay");
        // The two help overlays exclude each other: opening one closes the other, and clicking the
        // open one's label again closes it.
        session.Click("LiveUpdateLabel");
        Assert.True(liveUpdate.activeSelf && !timeScale.activeSelf);
        session.Click("TimeScaleLabel");
        Assert.True(timeScale.activeSelf && !liveUpdate.activeSelf);
        session.Click("TimeScaleLabel");
        Assert.False(timeScale.activeSelf || liveUpdate.activeSelf);

        session.Click("SettingsButton");
        Assert.True(session.Named("SettingsPanel").activeSelf);
        session.Click("SettingsPanel/Header/BackButton");
        Assert.False(session.Named("SettingsPanel").activeSelf);

        // The header hides and shows the object information section in turn.
        session.Click("ObjectInformationHeader");
        Assert.False(session.Named("ObjectInformation").activeSelf);
        session.Click("ObjectInformationHeader");
        Assert.True(session.Named("ObjectInformation").activeSelf);

        // The help panel stays shown until a component is picked.
        Assert.True(session.Named("HelpPanel").activeSelf);
        session.SelectComponent("Player", "PlayerController");
        Assert.False(session.Named("HelpPanel").activeSelf);
    }

    [Fact]
    public void J21_WindowSizeChangeRelaysRowsOverlaysAndScreenshot()
    {
        using var session = new Session().Connected();
        var screenshots = session.Requests("getScreenshot");
        // preferredWidth is zeroed first, so a positive value later shows the rows were laid out
        // again after the resize.
        session.Row("Canvas").LayoutElement.preferredWidth = 0;
        // A 600 by 400 window must bring a new screenshot request and hide the live-update label,
        // and at 1280 by 720 the label must show again within two frames.
        Host.SetWindowSize(600, 400);
        session.RunUntil(() => session.Requests("getScreenshot") > screenshots);
        session.RunUntil(() => session.Row("Canvas").LayoutElement.preferredWidth > 0);
        Assert.False(session.Named("LiveUpdateLabel").activeSelf);
        Host.SetWindowSize(1280, 720);
        session.Frames(2);
        Assert.True(session.Named("LiveUpdateLabel").activeSelf);
    }

    [Fact]
    public void J22_LinksSlidersFieldsAndScrollbars()
    {
        using var session = new Session(startGame: false);
        session.Frames(1);
        var link = session.Get<OpenHyperlinks>("HelpPanel/Link");
        var corners = new Vector3[4];
        link.Text.rectTransform.GetWorldCorners(corners);
        // Console output is captured while the link is clicked, because opening a URL shows up
        // there as a printed line.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // At font size 14 each character is 7 wide under the half-size measure, so this point is
        // on character 2 and the next one, 12 * 7 + 3 = 87 units in, on character 12. Exactly one
        // line is expected, so only one of the two clicks may hit a link.
        Host.MoveMouse(new Vector2(corners[0].x + 2 * 7, corners[0].y + 10));
        Session.Click(link);
        Host.MoveMouse(new Vector2(corners[0].x + 12 * 7 + 3, corners[0].y + 10));
        Session.Click(link);
        Console.SetOut(console);
        Assert.Equal("OpenURL: https://docs.example/inspector", output.ToString().Trim());

        session.Click("SettingsButton");
        var slider = session.Get<Slider>("HighlightWidthSettings/Slider");
        var field = session.Get<TMP_InputField>("HighlightWidthSettings/InputField (TMP)");
        // The slider and the field mirror each other. 2.5 shows as "2.5", text that is not a
        // number leaves the slider at 2.5, and 42 is clamped to 10, which is written back to the
        // field.
        slider.value = 2.5f;
        Assert.Equal("2.5", field.text);
        field.text = "wide";
        field.onEndEdit.Invoke(field.text);
        Assert.Equal(2.5f, slider.value);
        field.text = "42";
        field.onEndEdit.Invoke(field.text);
        Assert.Equal(10f, slider.value);
        Assert.Equal("10", field.text);
        slider.value = 0;
        Assert.Equal("0", field.text);

        var scrollbar = session.Get<Scrollbar>("HierarchyScrollView/Scrollbar");
        // The Scrollbar itself only clamps size to the range 0 to 1, so the 0.05 seen after the
        // value change is a floor set by the program.
        scrollbar.size = 0.01f;
        scrollbar.value = 0.5f;
        Assert.Equal(0.05f, scrollbar.size);

        var details = session.Get<Scrollbar>("DetailsScrollView/Scrollbar");
        // One scroll step down over the details area must move the details scrollbar off 1, its
        // top.
        Host.MoveMouse(new Vector2(1120, 340));
        Host.Scroll(-1);
        session.Frames(1);
        Assert.True(details.value < 1);
    }
}
