using Altom.AltUnityDriver;
using UnityEngine;

/// <summary>
/// Size of the screenshot area, shared by the screenshot view and the requests it sizes.
/// </summary>
public class ScreenshotData : ScriptableObject
{
    public AltUnityVector2 Size;
}
