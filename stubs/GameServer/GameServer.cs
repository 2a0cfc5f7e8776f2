// Stand-in for a running game with its test server: answers the driver's requests from a game
// described in a JSON file (see game.json), one JSON request and one JSON answer a line, on
// 127.0.0.1. It prints every request it gets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Altom.AltUnityDriver;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace StandInGame
{
    public class GameServer
    {
        private readonly JObject game;
        private readonly List<string> loadedScenes;
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private int nextFinger;

        public float TimeScale { get; private set; } = 1;

        private readonly List<string> received = new List<string>();

        /// <summary>
        /// Every request as printed, oldest first.
        /// </summary>
        public string[] Received
        {
            get { lock (received) { return received.ToArray(); } }
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Port 0 takes a free one.
        /// </summary>
        public GameServer(string gameJson, int port = 0)
        {
            game = JObject.Parse(gameJson);
            loadedScenes = scenes().Where(s => (bool?)s["loaded"] ?? false).Select(s => (string)s["name"]).ToList();
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 13000;
            var file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "game.json");
            var server = new GameServer(File.ReadAllText(file), port);
            server.Start();
            Console.WriteLine("Game server " + server.game["serverVersion"] + " serving " + file + " on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        lock (clients)
                        {
                            clients.Add(client);
                        }
                        new Thread(() => serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Close());
                clients.Clear();
            }
        }

        private void serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                var writer = new StreamWriter(stream) { AutoFlush = true };
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var answer = new JObject();
                    lock (game)
                    {
                        try
                        {
                            answer["data"] = Handle(JObject.Parse(line));
                        }
                        catch (Exception e)
                        {
                            answer["error"] = e.Message;
                        }
                    }
                    writer.WriteLine(answer.ToString(Formatting.None));
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            client.Close();
            Console.WriteLine("The driver disconnected");
        }

        private void print(string text)
        {
            Console.WriteLine(text);
            lock (received)
            {
                received.Add(text);
            }
        }

        public JToken Handle(JObject request)
        {
            var command = (string)request["command"];
            print(command + " " + request.ToString(Formatting.None));
            switch (command)
            {
                case "getServerVersion":
                    return game["serverVersion"];
                case "getAllScenes":
                    return new JArray(scenes().Select(s => s["name"]));
                case "getAllLoadedScenes":
                    return new JArray(loadedScenes);
                case "getAllLoadedScenesAndObjects":
                    return elementList((bool)request["enabled"]);
                case "findObject":
                    return findObjects(request).FirstOrDefault() ?? throw new Exception("Object not found");
                case "findObjects":
                    return new JArray(findObjects(request));
                case "getAllCameras":
                    return new JArray(cameras().Select(c => new JObject { ["name"] = c["name"], ["id"] = c["id"] }));
                case "getScreenshot":
                    return screenshot(request);
                case "getAllComponents":
                    return new JArray(components(request).Select(c => new JObject { ["componentName"] = c["class"], ["assemblyName"] = c["assembly"] }));
                case "getAllFields":
                    return members(request, (bool)request["inherited"] ? "inheritedFields" : "fields");
                case "getAllProperties":
                    return members(request, (bool)request["inherited"] ? "inheritedProperties" : "properties");
                case "getAllMethods":
                    return component(request)[(bool)request["inherited"] ? "inheritedMethods" : "methods"] ?? new JArray();
                case "getComponentProperty":
                    return valueAt(component(request), (string)request["propertyPath"]).ToString(Formatting.None);
                case "getAltId":
                    return objectById((int)request["id"])["altId"] ?? "";
                case "loadScene":
                    return loadScene((string)request["sceneName"], (bool)request["loadSingle"]);
                case "unloadScene":
                    return unloadScene((string)request["sceneName"]);
                case "setTimeScale":
                    // The value is only recorded in TimeScale and nothing runs slower or faster,
                    // whereas a game's test server sets the engine's time scale with it.
                    TimeScale = (float)request["timeScale"];
                    return "Ok";
                case "beginTouch":
                    return ++nextFinger;
                // These input commands are acknowledged with Ok and change nothing, whereas a
                // game's test server feeds them to the engine's input.
                case "swipe":
                case "pressKey":
                case "keyDown":
                case "keyUp":
                case "moveMouse":
                case "moveTouch":
                case "endTouch":
                    return "Ok";
                default:
                    throw new Exception("Unknown command " + command);
            }
        }

        private IEnumerable<JObject> scenes()
        {
            return game["scenes"].Cast<JObject>();
        }

        private IEnumerable<JObject> cameras()
        {
            return (game["cameras"] ?? new JArray()).Cast<JObject>();
        }

        /// <summary>
        /// Loaded scenes in load order, then DontDestroyOnLoad when it holds objects.
        /// </summary>
        private IEnumerable<(string name, JArray objects)> loaded()
        {
            foreach (var name in loadedScenes)
            {
                yield return (name, (JArray)scenes().First(s => (string)s["name"] == name)["objects"]);
            }
            if (game["dontDestroyOnLoad"] is JArray persistent && persistent.Count > 0)
            {
                yield return ("DontDestroyOnLoad", persistent);
            }
        }

        /// <summary>
        /// Objects parents first, each with its parent and whether it and all its parents are enabled.
        /// </summary>
        private static IEnumerable<(JObject node, JObject parent, bool active)> walk(JArray objects, JObject parent = null, bool parentActive = true)
        {
            foreach (JObject node in objects ?? new JArray())
            {
                var active = parentActive && ((bool?)node["enabled"] ?? true);
                yield return (node, parent, active);
                foreach (var child in walk((JArray)node["children"], node, active))
                {
                    yield return child;
                }
            }
        }

        private IEnumerable<(JObject node, JObject parent, bool active)> loadedObjects()
        {
            return loaded().SelectMany(scene => walk(scene.objects));
        }

        private static int transformId(JObject node)
        {
            return (int)node["id"] + 10000;
        }

        private JArray elementList(bool enabledOnly)
        {
            var list = new JArray();
            foreach (var scene in loaded())
            {
                list.Add(new JObject { ["name"] = scene.name, ["id"] = 0, ["transformId"] = 0, ["transformParentId"] = 0, ["enabled"] = true });
                foreach (var (node, parent, active) in walk(scene.objects).Where(o => o.active || !enabledOnly))
                {
                    list.Add(new JObject
                    {
                        ["name"] = node["name"],
                        ["id"] = node["id"],
                        ["transformId"] = transformId(node),
                        ["transformParentId"] = parent == null ? 0 : transformId(parent),
                        ["enabled"] = (bool?)node["enabled"] ?? true
                    });
                }
            }
            return list;
        }

        private JObject objectById(int id)
        {
            return loadedObjects().Select(o => o.node).FirstOrDefault(n => (int)n["id"] == id) ?? throw new Exception("Object not found");
        }

        /// <summary>
        /// The screen position is the centre of the object's rect, shifted by the camera's offset.
        /// </summary>
        private JObject toAltUnityObject(JObject node, string cameraName)
        {
            var rect = node["rect"]?.ToObject<float[]>() ?? new float[4];
            var world = node["world"]?.ToObject<float[]>() ?? new float[3];
            var offset = cameras().FirstOrDefault(c => (string)c["name"] == cameraName)?["offset"]?.ToObject<float[]>() ?? new float[2];
            return JObject.FromObject(new AltUnityObject
            {
                name = (string)node["name"],
                id = (int)node["id"],
                x = rect[0] + rect[2] / 2 + offset[0],
                y = rect[1] + rect[3] / 2 + offset[1],
                z = world[2],
                worldX = world[0],
                worldY = world[1],
                worldZ = world[2],
                transformId = transformId(node),
                enabled = (bool?)node["enabled"] ?? true
            });
        }

        private IEnumerable<JObject> findObjects(JObject request)
        {
            var by = request["by"].ToObject<By>();
            var value = (string)request["value"];
            Func<(JObject node, JObject parent, bool active), bool> matches;
            switch (by)
            {
                case By.ID:
                    var id = int.TryParse(value, out var parsed) ? parsed : throw new Exception("The id " + value + " is not a number");
                    matches = o => (int)o.node["id"] == id;
                    break;
                case By.PATH:
                    if (!value.StartsWith("/"))
                    {
                        throw new Exception("A path must start with /: " + value);
                    }
                    matches = o => path(o.node) == value;
                    break;
                case By.COMPONENT:
                    matches = o => (o.node["components"] ?? new JArray()).Any(c => (string)c["class"] == value);
                    break;
                default:
                    var key = by.ToString().ToLower();
                    matches = o => (string)o.node[key] == value;
                    break;
            }
            return loadedObjects().Where(matches).Select(o => toAltUnityObject(o.node, (string)request["cameraName"])).ToList();
        }

        private string path(JObject node)
        {
            var parent = loadedObjects().FirstOrDefault(o => o.node == node).parent;
            return (parent == null ? "" : path(parent)) + "/" + node["name"];
        }

        private IEnumerable<JObject> components(JObject request)
        {
            return (objectById((int)request["id"])["components"] ?? new JArray()).Cast<JObject>();
        }

        private JObject component(JObject request)
        {
            return components(request).FirstOrDefault(c => (string)c["class"] == (string)request["componentName"]) ?? throw new Exception("Component not found");
        }

        private JArray members(JObject request, string kind)
        {
            var list = new JArray();
            foreach (var member in ((JObject)component(request)[kind] ?? new JObject()).Properties())
            {
                var type = member.Value.Type == JTokenType.Array ? AltUnityType.array
                    : member.Value.Type == JTokenType.Object || member.Value.Type == JTokenType.Null ? AltUnityType.Object
                    : AltUnityType.primitive;
                var value = member.Value is JValue primitive ? primitive.ToString(CultureInfoInvariant()) : member.Value.ToString(Formatting.None);
                list.Add(JObject.FromObject(new AltUnityProperty { name = member.Name, value = value, type = type }));
            }
            return list;
        }

        private static IFormatProvider CultureInfoInvariant()
        {
            return System.Globalization.CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// A path such as "a.b[2]": the first name is a field or property of the component, then
        /// members and indexes of its value.
        /// </summary>
        private static JToken valueAt(JObject component, string propertyPath)
        {
            JToken current = null;
            foreach (Match part in Regex.Matches(propertyPath, @"([^.\[\]]+)|\[(\d+)\]"))
            {
                if (current == null)
                {
                    current = new[] { "fields", "inheritedFields", "properties", "inheritedProperties" }
                        .Select(kind => component[kind]?[part.Value]).FirstOrDefault(v => v != null);
                }
                else if (part.Groups[2].Success && current is JArray array && int.Parse(part.Groups[2].Value) < array.Count)
                {
                    current = array[int.Parse(part.Groups[2].Value)];
                }
                else
                {
                    current = current is JObject obj ? obj[part.Value] : null;
                }
                if (current == null)
                {
                    throw new Exception("No member at " + propertyPath);
                }
            }
            return current ?? throw new Exception("No member at " + propertyPath);
        }

        private JToken loadScene(string sceneName, bool loadSingle)
        {
            if (!scenes().Any(s => (string)s["name"] == sceneName))
            {
                throw new Exception("Scene not found: " + sceneName);
            }
            if (loadSingle)
            {
                loadedScenes.Clear();
            }
            if (!loadedScenes.Contains(sceneName))
            {
                loadedScenes.Add(sceneName);
            }
            return "Ok";
        }

        private JToken unloadScene(string sceneName)
        {
            if (!loadedScenes.Contains(sceneName))
            {
                throw new Exception("Scene not loaded: " + sceneName);
            }
            if (loadedScenes.Count == 1)
            {
                throw new Exception("The last loaded scene cannot be unloaded");
            }
            loadedScenes.Remove(sceneName);
            return "Ok";
        }

        /// <summary>
        /// The screen scaled by quality, fitted to the requested size when one is given: a plain
        /// background with the highlighted object's rect outlined in the given colour and width.
        /// </summary>
        private JToken screenshot(JObject request)
        {
            var screenWidth = (int)game["screen"]["width"];
            var screenHeight = (int)game["screen"]["height"];
            var scale = (int)request["quality"] / 100f;
            var size = request["size"].ToObject<AltUnityVector2>();
            if (size.x > 0 && size.y > 0)
            {
                scale = Math.Min(size.x / screenWidth, size.y / screenHeight);
            }
            var width = Math.Max(1, (int)(screenWidth * scale));
            var height = Math.Max(1, (int)(screenHeight * scale));
            var pixels = new byte[width * height * 4];
            for (var i = 0; i < pixels.Length; i += 4)
            {
                pixels[i] = 40;
                pixels[i + 1] = 44;
                pixels[i + 2] = 52;
                pixels[i + 3] = 255;
            }

            JObject highlighted = null;
            JToken selectedObject = null;
            if (request["id"] != null)
            {
                highlighted = objectById((int)request["id"]);
            }
            else if (request["coordinates"] != null)
            {
                var point = request["coordinates"].ToObject<AltUnityVector2>();
                highlighted = loadedObjects().Where(o => o.active && o.node["rect"] != null).Select(o => o.node).LastOrDefault(n =>
                {
                    var r = n["rect"].ToObject<float[]>();
                    return point.x >= r[0] && point.x <= r[0] + r[2] && point.y >= r[1] && point.y <= r[1] + r[3];
                });
                selectedObject = highlighted == null ? JValue.CreateNull() : toAltUnityObject(highlighted, null);
            }
            if (highlighted?["rect"] != null)
            {
                var color = request["color"].ToObject<AltUnityColor>();
                var r = highlighted["rect"].ToObject<float[]>().Select(v => (int)(v * scale)).ToArray();
                var border = Math.Max(1, (int)((float)request["width"] * scale));
                for (var y = Math.Max(0, r[1]); y < Math.Min(height, r[1] + r[3]); y++)
                {
                    for (var x = Math.Max(0, r[0]); x < Math.Min(width, r[0] + r[2]); x++)
                    {
                        if (x < r[0] + border || x >= r[0] + r[2] - border || y < r[1] + border || y >= r[1] + r[3] - border)
                        {
                            var i = (y * width + x) * 4;
                            pixels[i] = (byte)(color.r * 255);
                            pixels[i + 1] = (byte)(color.g * 255);
                            pixels[i + 2] = (byte)(color.b * 255);
                        }
                    }
                }
            }

            var texture = JObject.FromObject(new AltUnityTextureInformation
            {
                imageData = pixels,
                scaleDifference = new AltUnityVector2(screenWidth, screenHeight),
                textureSize = new AltUnityVector3 { x = width, y = height },
                textureFormat = TextureFormat.RGBA32
            });
            return selectedObject == null ? texture : new JObject { ["screenshot"] = texture, ["selectedObject"] = selectedObject };
        }
    }
}
