/// <summary>
/// Progress bar states: None 0, Empty 1, Work 2 and Take 3.
/// </summary>
public enum ProgressBarState {

    None = 0,
    Empty = 1,
	Work = 2,
	Take = 3
}
