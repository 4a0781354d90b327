namespace Bears
{
	/// <summary>
	/// State of a bear's work slot, in the codes ActionSlotVO.State holds (BearSlotVO's constants):
	/// opened is an idle open slot, available a filled one ready to be taken, closed a locked one.
	/// </summary>
	public enum SlotState
	{
		IS_AVAILABLE = BearSlotVO.HARVEST,
		IS_OPENED = BearSlotVO.OPEN,
		IS_CLOSED = BearSlotVO.CLOSED
	}
}
