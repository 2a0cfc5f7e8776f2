/*
 * Argument-less serializable Unity event; listeners can be assigned in the editor.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine.Events;
[Serializable]
public class MaxFramerateChangedEvent : UnityEvent { }
