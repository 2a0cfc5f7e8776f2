/*
 * Serializable Unity event passing two string lists to its listeners, in order.
 */
using Altom.AltUnityDriver;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class ComponentMethodsChangedEvent : UnityEvent<List<string>, List<string>> { }
