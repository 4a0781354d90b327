/// <summary>
/// A bear's work in one of its action slots.
/// </summary>
public class BearAction
{
	/// <summary>
	/// States of an action slot, as stored in ActionSlotVO.State (BearSlotVO's codes).
	/// </summary>
	public static class BearActionState
	{
		/// <summary>
		/// The bear works in this slot.
		/// </summary>
		public const int Mining = BearSlotVO.MINING;
		/// <summary>
		/// The work is done and the yield can be taken.
		/// </summary>
		public const int Harvest = BearSlotVO.HARVEST;
		/// <summary>
		/// Bought and free for work.
		/// </summary>
		public const int Open = BearSlotVO.OPEN;
		/// <summary>
		/// Not bought yet.
		/// </summary>
		public const int Closed = BearSlotVO.CLOSED;
		/// <summary>
		/// Paid for and waiting until the slot that is mining finishes.
		/// </summary>
		public const int Selected = BearSlotVO.SELECTED;
	}
}
