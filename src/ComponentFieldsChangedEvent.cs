/*
 * Serializable Unity event passing two AltUnityProperty lists plus an AltUnityComponent, in that
 * order.
 */
using Altom.AltUnityDriver;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class ComponentFieldsChangedEvent : UnityEvent<List<AltUnityProperty>, List<AltUnityProperty>, AltUnityComponent> { }
