/// <summary>
/// Animal state base: Go enters, Click handles taps, Die cleans up, NextState chains states.
/// </summary>
public abstract class AnimalState
{
    protected AnimalExtraInfo _extraInfo;
    public AnimalState NextState;
    
    public abstract void Click();

    public abstract void Go();

    public virtual void Die()
    {
        
    }
}
