// Stand-in for the driver library's client (Altom.AltUnityDriver): one JSON request a line over TCP,
// one JSON answer a line back; an answer that carries an error throws AltUnityException.
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Altom.AltUnityDriver
{
    public class AltUnityException : System.Exception
    {
        public AltUnityException(string message) : base(message) { }
    }

    public class AltUnityDriver
    {
        public static readonly string VERSION = "1.6.5";

        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });
        private readonly TcpClient client;
        private readonly StreamReader reader;
        private readonly StreamWriter writer;

        /// <summary>
        /// This stub connects once and has no retry or timeout, so it throws at once if the game
        /// isn't listening. The library's client instead keeps retrying the connection until a
        /// timeout runs out.
        /// </summary>
        public AltUnityDriver(string host, int port)
        {
            client = new TcpClient(host, port);
            var stream = client.GetStream();
            reader = new StreamReader(stream);
            writer = new StreamWriter(stream) { AutoFlush = true };
        }

        private T send<T>(string command, object parameters = null)
        {
            var request = parameters == null ? new JObject() : JObject.FromObject(parameters, serializer);
            request["command"] = command;
            writer.WriteLine(request.ToString(Formatting.None));
            var line = reader.ReadLine();
            if (line == null)
            {
                throw new IOException("The game closed the connection");
            }
            var answer = JObject.Parse(line);
            if (answer["error"] != null && answer["error"].Type != JTokenType.Null)
            {
                throw new AltUnityException((string)answer["error"]);
            }
            return answer["data"] == null ? default(T) : answer["data"].ToObject<T>();
        }

        public string GetServerVersion() { return send<string>("getServerVersion"); }
        public List<string> GetAllScenes() { return send<List<string>>("getAllScenes"); }
        public List<string> GetAllLoadedScenes() { return send<List<string>>("getAllLoadedScenes"); }

        public List<AltUnityObjectLight> GetAllLoadedScenesAndObjects(bool enabled)
        {
            return send<List<AltUnityObjectLight>>("getAllLoadedScenesAndObjects", new { enabled });
        }

        public AltUnityObject FindObject(By by, string value, string cameraName)
        {
            return send<AltUnityObject>("findObject", new { by, value, cameraName });
        }

        public List<AltUnityObject> FindObjects(By by, string value, string cameraName)
        {
            return send<List<AltUnityObject>>("findObjects", new { by, value, cameraName });
        }

        public List<AltUnityObject> GetAllCameras() { return send<List<AltUnityObject>>("getAllCameras"); }

        public AltUnityTextureInformation GetScreenshot(AltUnityVector2 size, int quality)
        {
            return send<AltUnityTextureInformation>("getScreenshot", new { size, quality });
        }

        public AltUnityTextureInformation GetScreenshot(int id, AltUnityColor color, float width, AltUnityVector2 size, int quality)
        {
            return send<AltUnityTextureInformation>("getScreenshot", new { id, color, width, size, quality });
        }

        /// <summary>
        /// Highlights the object at the point, which comes back in selectedObject (null for none).
        /// </summary>
        public AltUnityTextureInformation GetScreenshot(AltUnityVector2 coordinates, AltUnityColor color, float width, out AltUnityObject selectedObject, AltUnityVector2 size, int quality)
        {
            var answer = send<JObject>("getScreenshot", new { coordinates, color, width, size, quality });
            selectedObject = answer["selectedObject"].ToObject<AltUnityObject>();
            return answer["screenshot"].ToObject<AltUnityTextureInformation>();
        }

        public List<AltUnityComponent> GetAllComponents(AltUnityObject altUnityObject)
        {
            return send<List<AltUnityComponent>>("getAllComponents", new { altUnityObject.id });
        }

        public List<AltUnityProperty> GetAllFields(AltUnityObject altUnityObject, AltUnityComponent component, bool inherited)
        {
            return send<List<AltUnityProperty>>("getAllFields", new { altUnityObject.id, component.componentName, inherited });
        }

        public List<AltUnityProperty> GetAllProperties(AltUnityObject altUnityObject, AltUnityComponent component, bool inherited)
        {
            return send<List<AltUnityProperty>>("getAllProperties", new { altUnityObject.id, component.componentName, inherited });
        }

        public List<string> GetAllMethods(AltUnityObject altUnityObject, AltUnityComponent component, bool inherited)
        {
            return send<List<string>>("getAllMethods", new { altUnityObject.id, component.componentName, inherited });
        }

        /// <summary>
        /// The value at a path such as "a.b[2]", as JSON text.
        /// </summary>
        public string GetComponentProperty(AltUnityObject altUnityObject, AltUnityComponent component, string propertyPath)
        {
            return send<string>("getComponentProperty", new { altUnityObject.id, component.componentName, propertyPath });
        }

        public string GetAltId(AltUnityObject altUnityObject) { return send<string>("getAltId", new { altUnityObject.id }); }
        public void LoadScene(string sceneName, bool loadSingle) { send<string>("loadScene", new { sceneName, loadSingle }); }
        public void UnloadScene(string sceneName) { send<string>("unloadScene", new { sceneName }); }
        public void SetTimeScale(float timeScale) { send<string>("setTimeScale", new { timeScale }); }
        public void Swipe(AltUnityVector2 start, AltUnityVector2 end, float duration) { send<string>("swipe", new { start, end, duration }); }
        public void PressKey(AltUnityKeyCode keyCode, float duration) { send<string>("pressKey", new { keyCode, duration }); }
        public void KeyDown(AltUnityKeyCode keyCode) { send<string>("keyDown", new { keyCode }); }
        public void KeyUp(AltUnityKeyCode keyCode) { send<string>("keyUp", new { keyCode }); }
        public void MoveMouse(AltUnityVector2 position, float duration) { send<string>("moveMouse", new { position, duration }); }
        public int BeginTouch(AltUnityVector2 position) { return send<int>("beginTouch", new { position }); }
        public void MoveTouch(int fingerId, AltUnityVector2 position) { send<string>("moveTouch", new { fingerId, position }); }
        public void EndTouch(int fingerId) { send<string>("endTouch", new { fingerId }); }

        public void Stop()
        {
            client.Close();
        }
    }
}
