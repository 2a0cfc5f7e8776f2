/*
 * Serializable Unity event passing a ConnectionLostReason value to its listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;


[Serializable]
public class ConnectionLostEvent : UnityEvent<ConnectionLostReason> { }
