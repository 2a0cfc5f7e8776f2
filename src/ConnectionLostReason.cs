/// <summary>
/// Why the connection to the game ended.
/// </summary>
public enum ConnectionLostReason { ConnectionLost, UserDisconnect, InspectorDestroyed, IncompatibleVersion }
