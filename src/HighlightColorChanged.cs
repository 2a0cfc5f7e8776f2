/*
 * Argument-less serializable Unity event; listeners can be assigned in the editor.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class HighlightColorChanged : UnityEvent { }
