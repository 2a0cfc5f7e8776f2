/*
 * Argument-less serializable Unity event; listeners can be assigned in the editor.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class ShowHideTimeScaleOverlayEvent : UnityEvent { }
