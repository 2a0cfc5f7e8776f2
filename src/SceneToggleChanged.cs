/*
 * Unity event passing a string and a bool to its listeners, in that order.
 */
using Altom.AltUnityDriver;
using Altom.AltUnityInspector.General.Ride;
using Altom.AltUnityInspector.MethodCaller;
using UnityEngine;
using UnityEngine.Events;

public class SceneToggleChanged : UnityEvent<string, bool> { }
