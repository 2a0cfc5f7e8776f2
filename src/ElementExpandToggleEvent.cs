/*
 * Serializable Unity event passing a single int to its listeners.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class ElementExpandToggleEvent : UnityEvent<int> { }
