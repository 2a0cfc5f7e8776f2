/*
 * Serializable Unity event passing an Exception object to its listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class GetMatchingElementsError : UnityEvent<Exception> { }
