using UnityEngine;

/// <summary>
/// How many scenes the game has loaded.
/// </summary>
public class SceneData : ScriptableObject
{
    public int loadedScenesCount;
}
