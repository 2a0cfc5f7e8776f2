/*
 * Serializable Unity event whose listeners receive a list of strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class GetAllLoadedScene : UnityEvent<List<string>> { }
