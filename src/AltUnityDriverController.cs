/*
 * Wraps an AltUnityDriver connection in a CommandQueue that owns both the connect attempts and the
 * requests. startConnecting builds the queue with connect, onConnected and onFailed. onConnected
 * sets IsConnected, which enqueue checks before passing on any Command. Every public request
 * describes its work as a function of the driver that returns the follow-up to run with the
 * result, so the driver call and the InspectorController call stay apart. Update pumps finished
 * results each frame through TakeResults, and Stop tears the queue down, building a fresh one only
 * for a lost connection.
 */
using System;
using System.Collections.Generic;
using Altom.AltUnityDriver;
using Altom.AltUnityInspector.MethodCaller;
using UnityEngine;

namespace Altom.AltUnityInspector.General.Ride
{
    using AltUnityDriver = Altom.AltUnityDriver.AltUnityDriver;

    /// <summary>
    /// Connects to the game by itself at Start, trying every second until it answers. Each public
    /// method queues one request; the answers reach InspectorController on the main thread, in
    /// Update. A dropped connection is reported and waited for again; any other stop is final.
    /// </summary>
    public class AltUnityDriverController : MonoBehaviour
    {
        /// <summary>
        /// Read by connect on every attempt, so a change made before an attempt starts is used by
        /// that attempt.
        /// </summary>
        public string Host = "localhost";
        public int Port = 13000;
        /// <summary>
        /// Copied into FindElement and GetMatchingElements requests when they are queued; a null or
        /// empty value is passed to the driver as it stands.
        /// </summary>
        public string SelectedCamera;

        private CommandQueue commandQueue;
        /// <summary>
        /// Holds only the last finger BeginTouch got; a second touch begun before EndTouch replaces
        /// it, and MoveTouch and EndTouch then act on the newer finger.
        /// </summary>
        private int fingerId;

        /// <summary>
        /// True only from onConnected until Stop; enqueue drops every request while it is false.
        /// </summary>
        public bool IsConnected { get; private set; }

        protected void Start()
        {
            startConnecting();
        }

        protected void Update()
        {
            // The queue is null only before Start or after a Stop whose reason is not
            // ConnectionLost, so no results are collected after a final stop.
            if (commandQueue != null)
            {
                commandQueue.TakeResults();
            }
        }

        /// <summary>
        /// Requests already queued are sent before the connection closes.
        /// </summary>
        public void Stop(ConnectionLostReason reason)
        {
            // Cleared before the queue stops, so requests made from here on are dropped by enqueue
            // rather than reaching a stopping queue.
            IsConnected = false;
            if (commandQueue != null)
            {
                commandQueue.Stop();
                // Set to null so Update no longer pumps the stopped queue.
                commandQueue = null;
            }
            // Any other reason, such as IncompatibleVersion, leaves the controller stopped with no
            // queue.
            if (reason == ConnectionLostReason.ConnectionLost)
            {
                startConnecting();
            }
        }

        private void startConnecting()
        {
            // Replaces any earlier queue reference; IsConnected stays false until onConnected runs
            // for this queue.
            commandQueue = new CommandQueue(connect, onConnected, onFailed);
        }

        /// <summary>
        /// Runs on the worker thread; a server whose major version differs from the driver's is
        /// refused.
        /// </summary>
        private AltUnityDriver connect()
        {
            // Host and Port are read here, when the attempt runs, not when the controller was
            // created.
            var driver = new AltUnityDriver(Host, Port);
            var serverVersion = driver.GetServerVersion();
            // Only the text before the first dot is compared: server "1.6.2" against driver
            // "1.7.0" gives "1" and "1", accepted; server "2.0.0" gives "2", refused. A version
            // with no dot is compared whole.
            if (serverVersion.Split('.')[0] != AltUnityDriver.VERSION.Split('.')[0])
            {
                // The driver is stopped before the throw, so the refused connection does not stay
                // open.
                driver.Stop();
                throw new IncompatibleVersionException("The game's server version " + serverVersion + " is not compatible with the driver's version " + AltUnityDriver.VERSION);
            }
            return driver;
        }

        private void onConnected()
        {
            IsConnected = true;
            Debug.Log("Connected to the game at " + Host + ":" + Port);
            InspectorController.Instance.OnConnect();
        }

        private void onFailed(Exception exception)
        {
            Debug.LogError("Connection to the game ended: " + exception.Message);
            // Only IncompatibleVersionException maps to IncompatibleVersion; every other failure
            // is reported as ConnectionLost, the one reason on which Stop starts connecting again.
            InspectorController.Instance.OnDisconnect(exception is IncompatibleVersionException ? ConnectionLostReason.IncompatibleVersion : ConnectionLostReason.ConnectionLost);
        }

        /// <summary>
        /// The run function receives the driver and returns the action that hands the result on;
        /// while not connected the request is dropped and no response ever comes.
        /// </summary>
        private void enqueue(string name, ICommandParams parameters, Func<AltUnityDriver, Action> run)
        {
            if (IsConnected)
            {
                commandQueue.Enqueue(new Command { Name = name, Params = parameters, Run = run });
            }
        }

        private void send(string name, Action<AltUnityDriver> run)
        {
            // Adapts a command with no result: the wrapped work makes the driver call and returns
            // null instead of a follow-up action.
            enqueue(name, null, driver =>
            {
                run(driver);
                return null;
            });
        }

        public void GetAllElements()
        {
            // Read from the settings at call time and captured, so a settings change after queuing
            // does not alter this request; it is also part of the request's name.
            var enabledOnly = !InspectorController.Instance.SettingsData.ShowDisabledObjects;
            enqueue("GetAllElements " + enabledOnly, null, driver =>
            {
                var elements = driver.GetAllLoadedScenesAndObjects(enabledOnly);
                // The returned closure captures elements, carrying the driver's answer into the
                // InspectorController call.
                return () => InspectorController.Instance.OnGetAllElementsResponse(elements);
            });
        }

        public void GetScreenshot(AltUnityVector2 size, int quality)
        {
            enqueue("GetScreenshot", new GetScreenshotCommandParams { Vector = size, Quality = quality }, driver =>
            {
                var texture = driver.GetScreenshot(size, quality);
                return () => InspectorController.Instance.OnGetScreenshotResponse(texture);
            });
        }

        public void GetScreenshotIdHighlight(int id, AltUnityColor color, float width, AltUnityVector2 size, int quality)
        {
            var parameters = new GetScreenshotIdHighlightParams { Id = id, HighlightColor = color, HighlightWidth = width, Vector2 = size, Quality = quality };
            enqueue("GetScreenshotIdHighlight", parameters, driver =>
            {
                var texture = driver.GetScreenshot(id, color, width, size, quality);
                return () => InspectorController.Instance.OnGetScreenshotResponse(texture);
            });
        }

        public void GetScreenshotCoordinatesHighlight(AltUnityVector2 coordinates, AltUnityColor color, float width, AltUnityVector2 size, int quality)
        {
            var parameters = new GetScreenshotCoordinatesHighlightParams { Coordinates = coordinates, HighlightColor = color, HighlightWidth = width, Vector2 = size, Quality = quality };
            enqueue("GetScreenshotCoordinatesHighlight", parameters, driver =>
            {
                // The out parameter also yields the object found at the coordinates, passed along
                // with the texture to the coordinates response.
                var texture = driver.GetScreenshot(coordinates, color, width, out var selectedObject, size, quality);
                return () => InspectorController.Instance.OnGetScreenshotFromCoordinatesResponse(texture, selectedObject);
            });
        }

        public void FindElement(int id)
        {
            // Copied before queuing, so the request uses the camera selected now even if
            // SelectedCamera changes before the work runs.
            var camera = SelectedCamera;
            enqueue("FindElement " + id + " " + camera, null, driver =>
            {
                var element = driver.FindObject(By.ID, id.ToString(), camera);
                return () => InspectorController.Instance.OnFindElementResponse(element);
            });
        }

        public void GetAllComponentsForObject(AltUnityObject altUnityObject)
        {
            enqueue("GetAllComponentsForObject " + altUnityObject.id, null, driver =>
            {
                var components = driver.GetAllComponents(altUnityObject);
                return () => InspectorController.Instance.OnGetAllComponentsForObjectResponse(components);
            });
        }

        public void GetAltIdForObject(AltUnityObject altUnityObject)
        {
            enqueue("GetAltIdForObject " + altUnityObject.id, null, driver =>
            {
                var altId = driver.GetAltId(altUnityObject);
                return () => InspectorController.Instance.OnGetAltIDResponse(altId);
            });
        }

        public void GetAllPropertiesOrFields(AltUnityObject altUnityObject, AltUnityComponent altUnityComponent, bool properties)
        {
            // Either argument may be null: ?. then yields null and the concatenation an empty
            // part, e.g. "GetAllPropertiesOrFields True  ".
            enqueue("GetAllPropertiesOrFields " + properties + " " + altUnityObject?.id + " " + altUnityComponent?.componentName, null, driver =>
            {
                // Each branch makes two driver calls, with false and then true, for the class's
                // own and the inherited members, and hands both lists back together.
                if (properties)
                {
                    var classProperties = driver.GetAllProperties(altUnityObject, altUnityComponent, false);
                    var inheritedProperties = driver.GetAllProperties(altUnityObject, altUnityComponent, true);
                    return () => InspectorController.Instance.OnGetAllPropertiesResponse(classProperties, inheritedProperties, altUnityComponent);
                }
                var classFields = driver.GetAllFields(altUnityObject, altUnityComponent, false);
                var inheritedFields = driver.GetAllFields(altUnityObject, altUnityComponent, true);
                return () => InspectorController.Instance.OnGetAllFieldsResponse(classFields, inheritedFields, altUnityComponent);
            });
        }

        public void GetAllMethods(AltUnityObject altUnityObject, AltUnityComponent altUnityComponent)
        {
            enqueue("GetAllMethods " + altUnityObject?.id + " " + altUnityComponent?.componentName, null, driver =>
            {
                var classMethods = driver.GetAllMethods(altUnityObject, altUnityComponent, false);
                var inheritedMethods = driver.GetAllMethods(altUnityObject, altUnityComponent, true);
                return () => InspectorController.Instance.OnGetAllMethodsResponse(classMethods, inheritedMethods);
            });
        }

        public void GetPropertyValue(string property, AltUnityObject altUnityObject, AltUnityComponent altUnityComponent, FieldElement parent)
        {
            var parameters = new GetPropertyInfoCommandParams { AltUnityObject = altUnityObject, PropertyPath = property, AltUnityComponent = altUnityComponent, Parent = parent };
            enqueue("GetPropertyValue", parameters, driver =>
            {
                // parent is not sent to the game; it only travels with the answer into
                // OnGetPropertyResponse.
                var value = driver.GetComponentProperty(altUnityObject, altUnityComponent, property);
                return () => InspectorController.Instance.OnGetPropertyResponse(value, parent);
            });
        }

        /// <summary>
        /// A search the game rejects is reported with the game's error.
        /// </summary>
        public void GetMatchingElements(By selector, string value)
        {
            var camera = SelectedCamera;
            enqueue("GetMatchingElements", new GetMatchingElementsCommandParams { Selector = selector, Value = value }, driver =>
            {
                try
                {
                    // Only AltUnityException is turned into an error response; other exception
                    // types are not caught here.
                    var matches = driver.FindObjects(selector, value, camera);
                    return () => InspectorController.Instance.OnGetMatchingElementsResponse(matches);
                }
                catch (AltUnityException e)
                {
                    return () => InspectorController.Instance.OnGetMatchingElementsError(e);
                }
            });
        }

        public void GetAllScenes()
        {
            enqueue("GetAllScenes", null, driver =>
            {
                var scenes = driver.GetAllScenes();
                return () => InspectorController.Instance.OnGetAllScenesResponse(scenes);
            });
        }

        public void GetLoadedScenes()
        {
            enqueue("GetLoadedScenes", null, driver =>
            {
                var scenes = driver.GetAllLoadedScenes();
                return () => InspectorController.Instance.OnGetAllLoadedScenes(scenes);
            });
        }

        public void GetAllCameras()
        {
            enqueue("GetAllCameras", null, driver =>
            {
                var cameras = driver.GetAllCameras();
                return () => InspectorController.Instance.OnGetAllCamerasResponse(cameras);
            });
        }

        public void GetServerVersion()
        {
            enqueue("GetServerVersion", null, driver =>
            {
                var serverVersion = driver.GetServerVersion();
                return () => InspectorController.Instance.OnGetServerVersionResponse(serverVersion);
            });
        }

        public void LoadScene(string sceneName, bool loadSingle)
        {
            enqueue("LoadScene " + sceneName + " " + loadSingle, null, driver =>
            {
                driver.LoadScene(sceneName, loadSingle);
                return () => InspectorController.Instance.OnLoadSceneResponse();
            });
        }

        public void UnloadScene(string sceneName)
        {
            enqueue("UnloadScene " + sceneName, null, driver =>
            {
                driver.UnloadScene(sceneName);
                return () => InspectorController.Instance.OnUnloadSceneResponse();
            });
        }

        public void SetTimeScale(float timeScale)
        {
            // Like every command built through send, no InspectorController call follows it.
            send("SetTimeScale " + timeScale, driver => driver.SetTimeScale(timeScale));
        }

        public void Swipe(AltUnityVector2 start, AltUnityVector2 end, float duration)
        {
            send("Swipe " + start.x + " " + start.y + " " + end.x + " " + end.y, driver => driver.Swipe(start, end, duration));
        }

        public void PressKey(AltUnityKeyCode keyCode, float duration)
        {
            send("PressKey " + keyCode + " " + duration, driver => driver.PressKey(keyCode, duration));
        }

        public void KeyDown(AltUnityKeyCode keyCode)
        {
            send("KeyDown " + keyCode, driver => driver.KeyDown(keyCode));
        }

        public void KeyUp(AltUnityKeyCode keyCode)
        {
            send("KeyUp " + keyCode, driver => driver.KeyUp(keyCode));
        }

        public void MoveMouse(AltUnityVector2 position, float duration)
        {
            send("MoveMouse " + position.x + " " + position.y, driver => driver.MoveMouse(position, duration));
        }

        /// <summary>
        /// The finger the game gives back is used by the moves and the end of the touch.
        /// </summary>
        public void BeginTouch(AltUnityVector2 position)
        {
            // The assignment happens when the queued work runs, not when BeginTouch returns;
            // MoveTouch and EndTouch read the field only when their own work runs.
            send("BeginTouch " + position.x + " " + position.y, driver => fingerId = driver.BeginTouch(position));
        }

        public void MoveTouch(AltUnityVector2 position)
        {
            send("MoveTouch " + position.x + " " + position.y, driver => driver.MoveTouch(fingerId, position));
        }

        public void EndTouch()
        {
            send("EndTouch", driver => driver.EndTouch(fingerId));
        }
    }
}
