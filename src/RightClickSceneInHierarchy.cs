/*
 * Serializable Unity event passing an int and a string to its listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class RightClickSceneInHierarchy : UnityEvent<int, string> { }
