/*
 * Serializable Unity event passing a By selector to its listeners.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class SelectorChosen : UnityEvent<By> { }
