/// <summary>
/// An order's state as the orders window names it, in the codes of OrderItemVO.state that OrderItem
/// draws: inactive is a cancelled order waiting for its reload, active_completed a just-filled slot
/// whose new order is still to appear.
/// </summary>
public static class OrderState
{
	public const int inactive = OrderItemVO.Reload;
	public const int active_have_material = OrderItemVO.Ready;
	public const int active_no_material = OrderItemVO.InProgress;
	public const int active_completed = OrderItemVO.WaitingInitialization;
}
