using UnityEngine;

/// <summary>
/// Marks the help panel, whose OverlayHelpController hides it once a component is selected.
/// </summary>
public class HelpPanelController : MonoBehaviour
{
}
