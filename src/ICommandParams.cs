/// <summary>
/// Parameters of one request to the game; a request equal to one still waiting is not queued
/// again.
/// </summary>
public interface ICommandParams { }
