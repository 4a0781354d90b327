/// <summary>
/// Fade directions, each available plain or tied to a collision.
/// </summary>
public enum FadeInOutStatus {
    In,
    Out,
    InOut,
    In_OutAfterCollision,
    InAfterCollision,
    OutAfterCollision,
    InOutAfterCollision
}
