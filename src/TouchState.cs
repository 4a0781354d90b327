/// <summary>
/// Touch phases: none, started or ended; None is the default.
/// </summary>
public enum TouchState {
    None,
    TouchStart,
    TouchEnd
}
