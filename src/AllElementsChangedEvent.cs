/*
 * Serializable Unity event whose listeners receive a list of AltUnityObjectLight values.
 */
using Altom.AltUnityDriver;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class AllElementsChangedEvent : UnityEvent<List<AltUnityObjectLight>> { }
