/*
 * Serializable Unity event passing a string and a FieldElement to listeners.
 */
using Altom.AltUnityDriver;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ComponentPropertyAddedEvent : UnityEvent<string, FieldElement> { }
