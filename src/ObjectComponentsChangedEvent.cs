/*
 * Serializable Unity event whose listeners receive a list of AltUnityComponent values.
 */
using Altom.AltUnityDriver;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ObjectComponentsChangedEvent : UnityEvent<List<AltUnityComponent>> { }
