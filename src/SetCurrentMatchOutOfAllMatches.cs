/*
 * Serializable Unity event passing a single string to its listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class SetCurrentMatchOutOfAllMatches : UnityEvent<string> { }
