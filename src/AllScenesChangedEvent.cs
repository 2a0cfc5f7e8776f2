/*
 * Serializable Unity event whose listeners receive a list of strings.
 */
using Altom.AltUnityDriver;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class AllScenesChangedEvent : UnityEvent<List<string>> { }
