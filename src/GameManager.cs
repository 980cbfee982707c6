public enum GameState { PLAYING, GAMEOVER, MOVEIP };

/// <summary>
/// Matches TutorialOverlay.postMerge, which advances only when didMerge is true.
/// </summary>
public delegate void MergedEventHandler(bool didMerge);
