/*
 * Serializable Unity event passing a single string to its listeners.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class PropertyValueReceivedEvent : UnityEvent<string> { }
