/*
 * Serializable Unity event passing an AltUnityObject and a bool to listeners.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SelectedElementChangedEvent : UnityEvent<AltUnityObject, bool> { }
