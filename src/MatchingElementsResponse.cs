/*
 * Serializable Unity event whose listeners receive a list of AltUnityObject values.
 */
using Altom.AltUnityDriver;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class MatchingElementsResponse : UnityEvent<List<AltUnityObject>> { }
