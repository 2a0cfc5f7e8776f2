using System.Text;
using UnityEngine;

/// <summary>
/// The text of the logs shown, as copied by the logs panel.
/// </summary>
public class LogsData : ScriptableObject
{
    public StringBuilder LogText = new StringBuilder();
}
