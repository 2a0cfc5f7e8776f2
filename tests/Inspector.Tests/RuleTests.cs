using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void HierarchyRowsFollowGenerationsScenesDisabledSubtreesAndPaths()
    {
        using var session = new Session().Connected();
        // Indentation grows by 11 per generation, starting at 2: scene MainMenu at 2, Canvas at
        // 13, Panel at 24, StartButton at 35.
        Assert.Equal(new[] { 2f, 13f, 24f, 35f }, new[] { "MainMenu", "Canvas", "Panel", "StartButton" }.Select(n => session.Row(n).RectTransformPanel.offsetMin.x));
        // A scene row shows its scene icon and cannot be selected; an object row hides the icon
        // and keeps its selection button enabled.
        Assert.True(session.Row("MainMenu").SceneIconImage.gameObject.activeSelf && !session.Row("MainMenu").ObjectSelectionButton.enabled);
        Assert.True(!session.Row("Canvas").SceneIconImage.gameObject.activeSelf && session.Row("Canvas").ObjectSelectionButton.enabled);
        Assert.True(session.Row("Canvas").IsExpandable && !session.Row("StartButton").IsExpandable);
        // HelpPanel and Hint are expected at alpha 0.6, and the other rows at full alpha.
        Assert.Equal(new[] { 1f, 0.6f, 0.6f, 1f, 1f }, new[] { "Title", "HelpPanel", "Hint", "Player", "OptionsRoot" }.Select(n => session.Row(n).Text.color.a));

        Session.Click(session.Row("Player").ObjectSelectionButton);
        // The path of a root object is its name after a leading slash.
        session.RunUntil(() => session.Get<TMP_InputField>("ObjectInformation/Path").text == "/Player");
    }

    /// <summary>
    /// Runs one frame after the press and one after the release, so each edge of the key is read in
    /// its own frame.
    /// </summary>
    private static void pressKey(Session session, KeyCode key)
    {
        Host.PressKey(key);
        session.Frames(1);
        Host.ReleaseKey(key);
        session.Frames(1);
    }

    [Fact]
    public void MatchesAreCountedMarkedAndSteppedThroughWithWrap()
    {
        using var session = new Session().Connected();
        var search = session.Get<SearchHierarchyController>("SearchBar");
        Session.Click(search);
        session.Frames(1);
        session.Click("LayerOption");
        search.SearchInputField.text = "UI";
        // With the layer option chosen, "UI" matches six objects, and the counter starts on the
        // first one.
        session.RunUntil(() => search.CurrentMatchOutOfAllMatches.text == "1 of 6");
        // Matched rows are drawn pure red (r 1, g 0); the unmatched Player keeps a nonzero green.
        Assert.Equal(1f, session.Row("Panel").Text.color.r);
        Assert.Equal(0f, session.Row("Panel").Text.color.g);
        Assert.NotEqual(0f, session.Row("Player").Text.color.g);

        // Five steps down move from match 1 to match 6. The next step wraps to 1, and a step up
        // wraps back to 6.
        for (var i = 0; i < 5; i++)
        {
            pressKey(session, KeyCode.DownArrow);
        }
        Assert.Equal("6 of 6", search.CurrentMatchOutOfAllMatches.text);
        pressKey(session, KeyCode.DownArrow);
        Assert.Equal("1 of 6", search.CurrentMatchOutOfAllMatches.text);
        pressKey(session, KeyCode.UpArrow);
        Assert.Equal("6 of 6", search.CurrentMatchOutOfAllMatches.text);
        // Stepping to a match also selects it, so the object panel ends on match 6, Hint.
        session.RunUntil(() => session.Get<TMP_InputField>("ObjectInformation/Name").text == "Hint");

        session.Click("SettingsButton");
        Session.Click(session.Get<Toggle>("ShowDisabledObjectsAtSettings/Toggle"));
        // After this toggle the count falls from 6 to 4, so the search is run again and two
        // matches leave it.
        session.RunUntil(() => search.CurrentMatchOutOfAllMatches.text == "1 of 4");

        session.Click("ResetSearchButton");
        session.Click("IdOption");
        search.SearchInputField.text = "abc";
        // An id query of letters tints the search field to (128, 89, 89).
        session.RunUntil(() => search.SearchInputField.GetComponent<Image>().color.Equals((Color)new Color32(128, 89, 89, 255)));
    }

    [Fact]
    public void ExpandedValuesAreFetchedByPathAndEmptyValuesShownAsText()
    {
        using var session = new Session().Connected();
        session.SelectComponent("Player", "PlayerController");
        session.Click("FieldsButton");
        // Ten top-level fields. Expanding target, settings and tags adds no rows, because null and
        // empty values are shown as text. Expanding path adds its two items, giving 12, and
        // expanding item "1" adds its x, giving 13.
        session.RunUntil(() => JobTests.FieldRows(session).Length == 10);
        foreach (var name in new[] { "target", "settings", "tags", "path" })
        {
            JobTests.Expand(session, name);
        }
        session.RunUntil(() => JobTests.FieldRows(session).Length == 12);
        JobTests.Expand(session, "1");
        session.RunUntil(() => JobTests.FieldRows(session).Length == 13);

        // Rows 4 to 10 show path's children in order, the nested x=2 under "1", then the empty
        // values as text.
        Assert.Equal(new[] { "path", "0", "1", "x=2", "target=null", "settings={}", "tags=[]" }, JobTests.FieldRows(session).Skip(4).Take(7).Select(JobTests.FieldText));
        // Each expansion asks the game for one property path, and a nested item is addressed by
        // index as path[1].
        Assert.Equal(new[] { "target", "settings", "tags", "path", "path[1]" }, Enumerable.Range(0, 5).Select(i => (string)JobTests.Sent(session, "getComponentProperty", i)["propertyPath"]));
    }

    [Fact]
    public void OldServerLoadsSingleAndTakesTimedPressAndOneSwipe()
    {
        // Against server 1.6.2 only single scene loading is offered: the additive toggle is
        // disabled and its label faded to 0.6.
        using var session = new Session(game => game["serverVersion"] = "1.6.2").Connected();
        session.RunUntil(() => session.Get<Toggle>("SingleToggle").isOn);
        Assert.False(session.Get<Toggle>("AdditiveToggle").interactable);
        Assert.Equal(0.6f, session.Get<TMP_Text>("AdditiveLabel").color.a);

        session.Get<MouseOverThisObject>("Screenshot").OnPointerEnter(new PointerEventData());
        Host.MoveMouse(session.OnScreenshot(320, 180));
        // The pointer must be over the screenshot before the Press action turns a key into a
        // single timed pressKey request.
        Session.Click(session.Get<Toggle>("Actions/Press"));
        pressKey(session, KeyCode.A);
        session.RunUntil(() => session.Requests("pressKey") == 1);
        Assert.Equal("A", (string)JobTests.Sent(session, "pressKey")["keyCode"]);

        Session.Click(session.Get<Toggle>("Actions/Swipe"));
        Host.PressKey(KeyCode.Mouse0);
        session.Frames(1);
        Host.MoveMouse(session.OnScreenshot(400, 180));
        Host.ReleaseKey(KeyCode.Mouse0);
        session.RunUntil(() => session.Requests("swipe") == 1);
        // The swipe ends at screenshot x 400 within half a unit. It is sent as one swipe request,
        // never as key or touch steps.
        Assert.Equal(400, (float)JobTests.Sent(session, "swipe")["end"]["x"], 0.5f);
        Assert.Equal(0, session.Requests("keyDown") + session.Requests("beginTouch"));
    }

    [Fact]
    public void ServerVersionsAreComparedAsNumbers()
    {
        // 1.10.0 must count as newer than 1.6.x, which a text comparison would get wrong, so
        // additive loading is offered.
        using (var session = new Session(game => game["serverVersion"] = "1.10.0").Connected())
        {
            Assert.True(session.Get<Toggle>("AdditiveToggle").interactable);
        }
        // At 1.6.10 a key press is sent as keyUp and not as pressKey, which places the cutoff
        // above 1.6.2.
        using (var session = new Session(game => game["serverVersion"] = "1.6.10").Connected())
        {
            session.Get<MouseOverThisObject>("Screenshot").OnPointerEnter(new PointerEventData());
            Session.Click(session.Get<Toggle>("Actions/Press"));
            pressKey(session, KeyCode.A);
            session.RunUntil(() => session.Requests("keyUp") == 1);
            Assert.Equal(0, session.Requests("pressKey"));
        }
    }

    [Fact]
    public void LastLoadedSceneStaysLoaded()
    {
        // With scene 2 marked unloaded, MainMenu is left as the only loaded scene.
        using var session = new Session(game => game["scenes"][2]["loaded"] = false).Connected();
        session.Click("LoadSceneButton");
        var mainMenu = session.Named("SceneList/Viewport/Content").GetComponentsInChildren<SceneToggleController>().First(t => t.SceneName == "MainMenu").Toggle;
        session.RunUntil(() => mainMenu.isOn);
        // Unticking the only loaded scene is refused: the toggle stays on and no unloadScene goes
        // out in 20 frames.
        Session.Click(mainMenu);
        Assert.True(mainMenu.isOn);
        session.Frames(20);
        Assert.Equal(0, session.Requests("unloadScene"));
    }

    [Fact]
    public void EqualRequestsStillWaitingAreSentOnce()
    {
        using var session = new Session().Connected();
        session.Frames(20);
        // The count is taken after 20 frames so that earlier screenshot requests do not enter the
        // difference.
        var before = session.Requests("getScreenshot");
        for (var i = 0; i < 10; i++)
        {
            InspectorController.Instance.OnGetScreenshot();
        }
        session.Frames(40);
        // Ten equal calls while one is still waiting collapse into few requests. The range allows
        // for requests the session makes by itself during the 40 frames.
        Assert.InRange(session.Requests("getScreenshot") - before, 1, 3);
    }

    [Fact]
    public void IncompatibleServerIsReportedAndNotRetried()
    {
        // Left unconnected, so the version check itself is under test.
        using var session = new Session(game => game["serverVersion"] = "2.0.0");
        session.RunUntil(() =>
        {
            session.Click("TopButton");
            // The incompatible version is logged in the colour tag DB331A and includes the
            // server's version string.
            return JobTests.LogLines(session).Any(l => l.StartsWith("<#DB331A>") && l.Contains("2.0.0"));
        });
        session.Frames(300);
        Assert.False(InspectorController.IsConnected);
        // Across 300 further frames the version is asked for only once, and no hierarchy is
        // loaded.
        Assert.Equal(1, session.Requests("getServerVersion"));
        Assert.Empty(session.Rows());
    }

    [Fact]
    public void LogsAreClearedAtTheRecycleCount()
    {
        // No game is started, so only the log panel is exercised.
        using var session = new Session(startGame: false);
        session.Frames(1);
        session.Click("LogsButton");
        session.Get<Slider>("RecycleSlider").value = 3;
        Assert.Equal("3", session.Get<TMP_Text>("RecycleCounter").text);
        session.Click("ClearButton");
        Debug.Log("one");
        Debug.Log("two");
        // With a recycle count of 3, two messages stay, the third clears the list to zero, and the
        // fourth starts it again at one.
        session.RunUntil(() => JobTests.LogLines(session).Length == 2);
        Debug.Log("three");
        session.RunUntil(() => JobTests.LogLines(session).Length == 0);
        Debug.Log("four");
        session.RunUntil(() => JobTests.LogLines(session).Length == 1);
        // The slider value is stored in player prefs.
        Assert.Equal(3, PlayerPrefs.GetInt("DEBUG_LOG_RECYCLE_COUNT"));
    }

    [Fact]
    public void ErrorStackTracesEndTheirEntryAndClearingResetsTheWidth()
    {
        using var session = new Session(startGame: false);
        session.Frames(1);
        session.Click("LogsButton");
        Debug.LogError("an error");
        Debug.Log("next message");
        session.RunUntil(() => JobTests.LogLines(session).Any(l => l.Contains("next message")));
        session.Click("CopyButton");
        // An error entry ends with its stack-trace lines. The next message begins a new
        // timestamped entry.
        Assert.Matches(@"    at .*\n\d{4}-\d\d-\d\d \d\d:\d\d:\d\d: next message", GUIUtility.systemCopyBuffer);

        session.Click("ClearButton");
        session.Frames(1);
        // Clearing sets the content width back to zero.
        Assert.Equal(0f, session.Get<RectTransform>("LogsPanel/ScrollView/Viewport/Content").sizeDelta.x);
    }

    [Fact]
    public void CameraDropDownShowsADisabledPlaceholderWithoutCameras()
    {
        // An empty camera list gives a single placeholder option, a disabled dropdown and a grey
        // label.
        using var session = new Session(game => game["cameras"] = new JArray()).Connected();
        var dropdown = session.Get<TMP_Dropdown>("CameraDropDown");
        Assert.Equal("No Camera Available", dropdown.options.Single().text);
        Assert.False(dropdown.enabled);
        Assert.Equal(Color.grey, session.Get<TextMeshProUGUI>("CameraDropDown/Label").color);
        Session.Click(session.Row("Player").ObjectSelectionButton);
        session.RunUntil(() => session.Requests("findObject") == 1);
        // With no camera, findObject is sent without a camera name.
        Assert.Null((string)JobTests.Sent(session, "findObject")["cameraName"]);
    }
}
