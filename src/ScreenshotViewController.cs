/*
 * Shows screenshots received from the connected app, lets the user zoom and pan them, and turns
 * mouse and keyboard input over the image into commands sent through InspectorController. Update
 * dispatches on the ScreenAction received from the radio group event. Press forwards keys plus
 * throttled mouse moves, Selecting zooms, drags and selects at a click point, and Swipe/Swiping
 * drives a touch gesture. For the Press and Swipe modes, a server version above 1.6.4 gets
 * fine-grained down/move/up events, and any other version gets whole presses or swipes with
 * durations. Every outgoing position goes through coordinatesInApplication. The shared
 * frameMoveMouseCounter and _prevMousePosition throttle and deduplicate move commands across the
 * press and swipe handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Altom.AltUnityDriver;

public class ScreenshotViewController : MonoBehaviour
{
    /// <summary>
    /// Texture height divided by width, set for each new screenshot. Mask fitting and zoom steps
    /// use it to keep the image's aspect.
    /// </summary>
    private float heightRatio = 0;
    private Texture2D currentTexture = null;
    private float timeActionStarted = 0;
    private AltUnityVector2 coordinateActionStarted = new AltUnityVector2();
    private AltUnityVector2 coordinateActionEnded = new AltUnityVector2();
    private Vector2 resolution;
    private bool resolutionChanged = false;
    /// <summary>
    /// Drag anchor for right-button panning. (-1,-1,-1) means no drag is in progress.
    /// </summary>
    private Vector3 mousePostion;
    private bool zoomedOut = false;
    /// <summary>
    /// Both speeds are multiplied by Time.deltaTime, so they are per-second rates.
    /// </summary>
    private float zoomSpeed = 2000;
    private float dragSpeed = 50;
    private float maskPadding = 10;
    /// <summary>
    /// A move is sent once the counter has reached this limit, and sending resets it to 0. So under
    /// constant calls, 15 frames increment it from 0 to 15 and the 16th frame sends.
    /// </summary>
    private int frameMoveMouseCounterLimit = 15;
    private int frameMoveMouseCounter = 0;
    /// <summary>
    /// scaleDifference from the last screenshot. When zoom is off, coordinatesInApplication uses it
    /// to scale image offsets into app coordinates.
    /// </summary>
    private AltUnityVector2 originalSize = new AltUnityVector2();
    /// <summary>
    /// Older press path: key to the Time.time it went down, used to compute the press duration on
    /// release.
    /// </summary>
    private Dictionary<KeyCode, float> keyPressed = new Dictionary<KeyCode, float>();
    /// <summary>
    /// Newer press path: keys reported down and not yet reported up.
    /// </summary>
    private Dictionary<KeyCode, bool> keysDown = new Dictionary<KeyCode, bool>();
    public ScreenshotData ScreenshotData;
    public RawImage Screenshot;
    public RectTransform Mask;
    /// <summary>
    /// Starts at (-1,-1) so that the first real position differs and is sent.
    /// </summary>
    private AltUnityVector2 _prevMousePosition = new AltUnityVector2(-1f, -1f);
    /// <summary>
    /// Empty until the version event arrives. Until then Version.TryParse fails and the older
    /// handlers run.
    /// </summary>
    private string serverVersion = string.Empty;
    private ScreenAction screenAction;
    public RectTransform ScreenshotArea;
    /// <summary>
    /// Update handles input only while this is true, and nothing in this class sets it.
    /// </summary>
    public bool MouseOnScreenshot = false;
    public SettingsData SettingsData;
    public RawImage ImageScreenshot;
    private Texture2D texture;
    /// <summary>
    /// Reused from one screenshot to the next and is the texture actually displayed.
    /// </summary>
    private Texture2D nonCompressedTexture;


    protected void Start()
    {
        UiEvents.Instance.OnScreenshotChanged.AddListener(setScreenshot);
        UiEvents.Instance.OnConnectionLost.AddListener(onConnectionLost);
        UiEvents.Instance.OnScreenActionChanged.AddListener(setAction);
        UiEvents.Instance.OnScreensizeChanged.AddListener(onScreenSizeChanged);
        UiEvents.Instance.OnServerVersionReceived.AddListener(setServerVersion);
        resolution = new Vector2(Screen.width, Screen.height);

        // Usable size is the area minus maskPadding, and zoomInOrOut compares against it. The int
        // cast truncates before the float padding is subtracted, e.g. 800.7 becomes 800 and then
        // 790.
        ScreenshotData.Size = new AltUnityVector2(
            (int)ScreenshotArea.rect.width - maskPadding,
            (int)ScreenshotArea.rect.height - maskPadding
        );
    }

    protected void Update()
    {
        if (MouseOnScreenshot)
        {
            // Above 1.6.4, key down and key up are sent separately; otherwise whole presses are
            // sent with their durations.
            if (screenAction == ScreenAction.Press)
            {
                // Compared as version numbers; an empty or unparsable version takes the older path.
                if(Version.TryParse(serverVersion, out var serverVersionNumber) && serverVersionNumber > new Version(1, 6, 4))
                {
                    handlePress();
                }
                else
                {
                    handlePressBackwards();
                }
            }

            // zoomInOrOut runs first, so this frame's scroll decides whether dragging and edge
            // clamping apply.
            if (screenAction == ScreenAction.Selecting && isScreenshotZoomableAndPanable())
            {
                zoomInOrOut();
                if (!zoomedOut)
                {
                    dragPanel();
                    repositionPicture();
                }
            }

            // A left click in selection mode sends the mapped point so the element there can be
            // selected.
            if (screenAction == ScreenAction.Selecting && Input.GetMouseButtonDown(0))
            {
                coordinateActionStarted = coordinatesInApplication(Input.mousePosition);
                InspectorController.Instance.OnSelectInScreenshot(coordinateActionStarted);
            }

            // Both values land here because the swipe handlers switch screenAction between Swipe
            // and Swiping during a gesture.
            if (screenAction == ScreenAction.Swipe || screenAction == ScreenAction.Swiping)
            {
                if(Version.TryParse(serverVersion, out var serverVersionNumber) && serverVersionNumber > new Version(1, 6, 4))
                {
                    handleSwipe();
                }
                else
                {
                    handleSwipeBackwards();
                }
                return;
            }
        }
        else
        {
            // Leaving the image clears the drag anchor, so a drag resumed later does not jump by
            // the distance moved outside.
            mousePostion = Vector3.one * -1;
        }
    }

    private bool isScreenshotZoomableAndPanable()
    {
        // True when live screenshots are off, or when they are on and ZoomInWhenLiveUpdate is set.
        // This also switches coordinatesInApplication between its two mappings.
        return !(InspectorController.Instance.LiveScreenShoting) || (InspectorController.Instance.LiveScreenShoting && InspectorController.Instance.SettingsData.ZoomInWhenLiveUpdate);
    }
    private void setServerVersion(string version)
    {
        serverVersion = version;
    }
    private void handleSwipeBackwards()
    {
        // Mouse down records the start time and point. Mouse up sends one swipe with the elapsed
        // seconds, e.g. down at 2.0 and up at 2.5 gives 0.5, then rearms Swipe.
        if (screenAction == ScreenAction.Swipe && Input.GetMouseButtonDown(0))
        {
            timeActionStarted = Time.time;
            coordinateActionStarted = coordinatesInApplication(Input.mousePosition);
            screenAction = ScreenAction.Swiping;
        }
        if (screenAction == ScreenAction.Swiping &&
            Input.GetMouseButtonUp(0))
        {
            float time = Time.time - timeActionStarted;
            coordinateActionEnded = coordinatesInApplication(Input.mousePosition);
            InspectorController.Instance.OnSwipe(coordinateActionStarted, coordinateActionEnded, time);
            screenAction = ScreenAction.Swipe;
        }
    }

    private void handleSwipe()
    {
        if (screenAction == ScreenAction.Swipe &&
            Input.GetMouseButtonDown(0))
        {
            AltUnityVector2 _mousePosition = coordinatesInApplication(Input.mousePosition);
            // A touch begins at the pressed point, which also seeds _prevMousePosition so an
            // unmoved first move is skipped.
            InspectorController.Instance.OnBeginTouch(_mousePosition);
            screenAction = ScreenAction.Swiping;
            _prevMousePosition = coordinatesInApplication(Input.mousePosition);
        }
        if (screenAction == ScreenAction.Swiping && frameMoveMouseCounter >= frameMoveMouseCounterLimit && MouseOnScreenshot)
        {
            sendTouchMove();
        }
        else
        {
            // The counter also grows on frames outside a gesture, so the first move after a press
            // can go out at once.
            frameMoveMouseCounter++;
        }
        if (screenAction == ScreenAction.Swiping &&
            Input.GetMouseButtonUp(0))
        {
            // A final move before ending the touch delivers the release point if it differs from
            // the last one sent.
            sendTouchMove();
            InspectorController.Instance.OnEndTouch();
            screenAction = ScreenAction.Swipe;
        }
    }

    private void handlePressBackwards()
    {
        // The anyKeyDown gate avoids scanning every KeyCode on frames with no new press.
        if (Input.anyKeyDown)
        {
            foreach (KeyCode kcode in Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(kcode))
                {
                    try
                    {
                        Debug.Log("PressedKey: " + kcode);
                        // Dictionary.Add throws when the key is already tracked. In that case the
                        // entry is removed instead, so that release sends no press.
                        keyPressed.Add(kcode, Time.time);
                    }
                    catch (ArgumentException)
                    {
                        keyPressed.Remove(kcode);
                    }
                }
            }
        }
        // ToList iterates a copy, which lets entries be removed inside the loop.
        foreach (KeyValuePair<KeyCode, float> pressedKey in keyPressed.ToList())
        {
            if (Input.GetKeyUp(pressedKey.Key))
            {
                Debug.Log("PressedKeyUP: " + pressedKey.Key);
                float pressTime = Time.time - pressedKey.Value;
                // Enum.Parse throws when the KeyCode name has no AltUnityKeyCode member of the
                // same name.
                var _key = (AltUnityKeyCode)Enum.Parse(typeof(AltUnityKeyCode), pressedKey.Key.ToString());
                // The pointer position is sent first, so the app sees the mouse where the key was
                // released.
                sendMouseMove();

                InspectorController.Instance.OnPress(_key, pressTime);
                keyPressed.Remove(pressedKey.Key);
            }
        }
        if (frameMoveMouseCounter >= frameMoveMouseCounterLimit && MouseOnScreenshot)
        {
            sendMouseMove();
        }
        else
        {
            frameMoveMouseCounter++;
        }
    }

    private void handlePress()
    {

        // Every KeyCode is scanned each frame, including mouse buttons, with no anyKeyDown gate.
        foreach (KeyCode kcode in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(kcode))
            {
                // Indexer assignment rather than Add, so a repeated down for a tracked key does
                // not throw.
                keysDown[kcode] = true;
                InspectorController.Instance.OnKeyDown(kcode);
            }
        }
        // ToArray copies the keys so they can be removed while looping.
        foreach (KeyCode pressedKey in keysDown.Keys.ToArray())
        {
            if (Input.GetKeyUp(pressedKey))
            {
                sendMouseMove();
                InspectorController.Instance.OnKeyUp(pressedKey);
                keysDown.Remove(pressedKey);
            }
        }
        if (frameMoveMouseCounter >= frameMoveMouseCounterLimit && MouseOnScreenshot)
        {
            sendMouseMove();
        }
        else
        {
            frameMoveMouseCounter++;
        }
    }

    private void setScreenshot(AltUnityTextureInformation textureInformation)
    {
        // Screenshots arriving while disconnected are dropped.
        if (!InspectorController.IsConnected)
        {
            return;
        }
        try
        {
            Debug.Log("GetScreenshot response received!");

            int imageQuality = SettingsData.ImageQuality;

            // The old texel size and display size are kept, so a screenshot of the same dimensions
            // can keep the user's zoom.
            Vector2 oldTexelSize = Vector2.zero;
            Vector2 oldSize = Vector2.zero;
            Texture oldTexture = Screenshot.texture;
            if (oldTexture != null)
            {
                oldTexelSize = oldTexture.texelSize;
                oldSize = Screenshot.rectTransform.sizeDelta;
            }

            Screenshot.color = Color.white;
            DestroyImmediate(Screenshot.texture);

            // The texture is built without mipmaps at the sent size and format. LoadRawTextureData
            // needs the byte count to match that layout.
            texture = new Texture2D((int)textureInformation.textureSize.x, (int)textureInformation.textureSize.y, textureInformation.textureFormat, false);
            originalSize = textureInformation.scaleDifference;
            texture.LoadRawTextureData(textureInformation.imageData);

            // Unity's == treats a destroyed texture as null, so this branch also runs when the
            // texture destroyed above was this one.
            if (nonCompressedTexture == null)
            {
                nonCompressedTexture = new Texture2D(texture.width, texture.height);
            }
            else
            {
                nonCompressedTexture.Resize(texture.width, texture.height);
            }

            var pixels = texture.GetPixels32();
            nonCompressedTexture.SetPixels32(pixels);
            // Integer scaling, e.g. 640 wide at ImageQuality 50 gives 640*100/50 = 1280. An
            // ImageQuality of 0 throws DivideByZeroException, which the catch below logs.
            AltUnityTextureScale.Bilinear(nonCompressedTexture, texture.width * 100 / imageQuality, texture.height * 100 / imageQuality);
            
            Screenshot.texture = nonCompressedTexture;
            // E.g. 1280x720 gives 0.5625, which calculateMaskSize needs before it runs.
            heightRatio = (float)Screenshot.texture.height / Screenshot.texture.width;

            calculateMaskSize();

            // Zoom is kept only for equal pixel dimensions, a prior size, no resolution change and
            // zoom allowed. Otherwise the image snaps to fit the mask and the resolution flag is
            // cleared.
            if (oldTexelSize == Screenshot.texture.texelSize && oldSize != Vector2.zero && !resolutionChanged && isScreenshotZoomableAndPanable())
            {
                Screenshot.rectTransform.sizeDelta = oldSize;
            }
            else
            {
                Screenshot.rectTransform.sizeDelta = Mask.sizeDelta;
                Screenshot.transform.position = Mask.position;
                resolutionChanged = false;
            }

            // The raw texture is only a source for the pixel copy, so it is freed once the copy is
            // shown.
            DestroyImmediate(texture);

            ScreenshotData.Size = new AltUnityVector2(
                (int)ScreenshotArea.rect.width - maskPadding,
                (int)ScreenshotArea.rect.height - maskPadding
            );
        }
        catch (Exception e)
        {
            // Any failure is only logged, leaving the view in whatever state was reached.
            Debug.Log(e);
        }
    }
    private void clearScreenshot()
    {
        DestroyImmediate(ImageScreenshot.texture);
        // Clear color hides the image, and setScreenshot sets it back to white.
        ImageScreenshot.color = Color.clear;
    }

    private void setAction(ScreenAction action)
    {
        screenAction = action;
    }

    private void sendMouseMove()
    {
        AltUnityVector2 _mousePosition = coordinatesInApplication(Input.mousePosition);
        // Only a changed position is sent, but the counter resets either way, so the throttle
        // restarts.
        if (!_prevMousePosition.Equals(_mousePosition))
        {
            InspectorController.Instance.OnMoveMouse(_mousePosition, 0.01f);
        }
        _prevMousePosition = _mousePosition;
        frameMoveMouseCounter = 0;
    }

    private void sendTouchMove()
    {
        AltUnityVector2 _mousePosition = coordinatesInApplication(Input.mousePosition);
        if (!_prevMousePosition.Equals(_mousePosition))
        {
            InspectorController.Instance.OnMoveTouch(_mousePosition);
        }
        _prevMousePosition = _mousePosition;
        frameMoveMouseCounter = 0;
    }

    private void calculateMaskSize()
    {
        float width = ScreenshotArea.rect.width;
        float height = ScreenshotArea.rect.height;

        // Fits the image aspect inside the area. For 800x600 at ratio 0.5625, height becomes 450
        // and the mask 790x440. For 800x400, width becomes about 711.1 and the mask about
        // 701.1x390.
        if (height / width < heightRatio)
        {
            width = height / heightRatio;
        }
        else
        {
            height = width * heightRatio;
        }

        Mask.sizeDelta = new Vector2(width - maskPadding, height - maskPadding);
    }
    private void dragPanel()
    {
        if (Input.GetMouseButton(1)) //right Mouse click to drag
        {
            // The first frame of a drag only records the anchor. Later frames move the image by
            // the mouse delta scaled by dragSpeed*deltaTime.
            if (mousePostion != Vector3.one * -1)
            {
                Vector3 offset = mousePostion - Input.mousePosition;
                RectTransform rectTransform = Screenshot.rectTransform;

                rectTransform.position -= offset * dragSpeed * Time.deltaTime;
            }

            mousePostion = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(1)) //right Mouse click to drag end
        {
            mousePostion = Vector3.one * -1;
        }
    }

    private void zoomInOrOut()
    {
        float axis = Input.mouseScrollDelta.y;

        // Only scrolling up clears zoomedOut. The size check below sets it again if the image is
        // still too small.
        if (axis > 0)
        {
            zoomedOut = false;
        }

        // One notch at deltaTime 0.016 adds 0.016*2000 = 32 to the width and 32*0.5625 = 18 to the
        // height, keeping the aspect.
        float height = Screenshot.rectTransform.rect.height + axis * Time.deltaTime * zoomSpeed * heightRatio;
        float width = Screenshot.rectTransform.rect.width + axis * Time.deltaTime * zoomSpeed;

        Screenshot.rectTransform.sizeDelta = new Vector2(width, height);

        if (Screenshot.rectTransform.sizeDelta.x < ScreenshotData.Size.x && Screenshot.rectTransform.sizeDelta.y < ScreenshotData.Size.y)
        {
            // Once both sides are below the usable size, the image snaps back to the mask's size
            // and position.
            Screenshot.rectTransform.sizeDelta = Mask.sizeDelta;
            Screenshot.transform.position = Mask.position;

            zoomedOut = true;
        }
    }

    private void repositionPicture()
    {
        Vector3[] v = new Vector3[4];
        Screenshot.rectTransform.GetWorldCorners(v);

        Vector3[] maskV = new Vector3[4];
        Mask.GetWorldCorners(maskV);

        // Corner 0 is bottom-left and corner 2 is top-right. Each check shifts the image by the
        // gap, so a zoomed image always covers the mask.
        if (v[0].x > maskV[0].x)
        {
            Screenshot.transform.position += Vector3.left * Math.Abs(v[0].x - maskV[0].x);
        }

        if (v[2].x < maskV[2].x)
        {
            Screenshot.transform.position += Vector3.right * Math.Abs(v[2].x - maskV[2].x);
        }

        if (v[0].y > maskV[0].y)
        {
            Screenshot.transform.position += Vector3.down * Math.Abs(v[0].y - maskV[0].y);
        }

        if (v[2].y < maskV[2].y)
        {
            Screenshot.transform.position += Vector3.up * Math.Abs(v[2].y - maskV[2].y);
        }
    }

    private AltUnityVector2 coordinatesInApplication(Vector2 coordinates)
    {
        Vector3[] v = new Vector3[4];
        Screenshot.rectTransform.GetWorldCorners(v);
        // The offset is measured from the image's bottom-left corner in screen pixels, so y counts
        // upward.
        var _mouseOffset = new AltUnityVector2(coordinates.x - v[0].x, coordinates.y - v[0].y);
        

        if (isScreenshotZoomableAndPanable())
        {
            float widthOffset = v[2].x - v[0].x;
            float heightOffset = v[2].y - v[0].y;
            float widthMouseOffset = coordinates.x - v[0].x;
            float heightMouseOffset = coordinates.y - v[0].y;

            // Fraction across the displayed image times texture size, e.g. 300 px into a 600 px
            // wide image with a 1280 wide texture gives 640.
            _mouseOffset.x = widthMouseOffset / widthOffset * Screenshot.texture.width;
            _mouseOffset.y = heightMouseOffset / heightOffset * Screenshot.texture.height;

            return _mouseOffset;
        }


        // Without zoom the same offset is scaled by originalSize over the displayed width and
        // height instead.
        _mouseOffset.x = _mouseOffset.x * originalSize.x / (v[2].x - v[0].x);
        _mouseOffset.y = _mouseOffset.y * originalSize.y / (v[2].y - v[0].y);

        return _mouseOffset;

    }

    private void onConnectionLost(ConnectionLostReason reason)
    {
        // The image is cleared on a lost connection except when the inspector itself was
        // destroyed.
        if (reason != ConnectionLostReason.InspectorDestroyed)
        {
            clearScreenshot();
        }
    }

    private void onScreenSizeChanged()
    {
        // The flag makes the next screenshot reset to fit the mask. A new screenshot is requested
        // only when live mode is off.
        resolutionChanged = true;
        resolution.x = Screen.width;
        resolution.y = Screen.height;

        if (InspectorController.IsConnected && InspectorController.Instance.LiveScreenShoting == false)
        {
            InspectorController.Instance.OnGetScreenshot();
        }
    }
}
