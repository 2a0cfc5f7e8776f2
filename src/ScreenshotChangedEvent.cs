/*
 * Serializable Unity event passing an AltUnityTextureInformation to its listeners.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ScreenshotChangedEvent : UnityEvent<AltUnityTextureInformation> { }
