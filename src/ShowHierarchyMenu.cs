/*
 * Declares four corner directions and a serializable event passing a position, a string and a
 * Direction.
 */
using Altom.AltUnityDriver;
using System;
using UnityEngine;
using UnityEngine.Events;
public enum Direction { TopLeft, TopRight, BottomLeft, BottomRight };
[Serializable]
public class ShowHierarchyMenu : UnityEvent<Vector3, string, Direction> { }
