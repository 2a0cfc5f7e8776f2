/*
 * Serializable Unity event passing a single string to its listeners.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine.Events;
[Serializable]
public class ObjectAltIdChangedEvent : UnityEvent<string> { }
