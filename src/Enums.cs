/// <summary>
/// Enums shared by the trading units.
/// </summary>
public static class Enums
{
	/// <summary>
	/// An order slot's state as the trading post reads it, in the codes of OrderItemVO.state:
	/// delivered is a closed slot, complete a just-filled one waiting for its new order.
	/// </summary>
	public enum TradeStates
	{
		OnReload = OrderItemVO.Reload,
		Ready = OrderItemVO.Ready,
		InProgress = OrderItemVO.InProgress,
		Delivered = OrderItemVO.Closed,
		Complete = OrderItemVO.WaitingInitialization
	}
}
