/// <summary>
/// What a pointer on the screenshot does; Swiping marks a swipe in progress.
/// </summary>
public enum ScreenAction { Selecting, Press, Swipe, Swiping }
