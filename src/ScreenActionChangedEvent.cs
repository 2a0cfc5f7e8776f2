/*
 * Serializable Unity event passing a ScreenAction value to its listeners.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class ScreenActionChangedEvent : UnityEvent<ScreenAction> { }
