/*
 * Gives names to fields of a unit's saved data: Lifetime is stored in crafted, ProductTime in
 * upgrade, and the collect flag as the first extraInfo string.
 */
using System.Collections.Generic;

public class AnimalExtraInfo
{
    private UnitData _unitData;

	public AnimalExtraInfo(UnitData unitData, int lifeTime)
    {
        _unitData = unitData;

		// Set only when the saved value is zero, so a loaded animal keeps its original death time.
		if(Lifetime == 0)
			Lifetime = lifeTime;

        if (_unitData.extraInfo == null)
            _unitData.extraInfo = new List<string>();
    }

    public int Lifetime
    {
        get { return _unitData.crafted; }
        private set { _unitData.crafted = value; }
    }

    public int ProductTime
    {
        get { return _unitData.upgrade; }
        set { _unitData.upgrade = value; }
    }

    public bool NeedsCollect
    {
        // A missing entry reads as false. An entry that is not "True" or "False" makes bool.Parse
        // throw.
        get { return _unitData.extraInfo.Count > 0 && bool.Parse(_unitData.extraInfo[0]); }
        set
        {
            if (_unitData.extraInfo.Count > 0)
                _unitData.extraInfo[0] = value.ToString();
            else
                _unitData.extraInfo.Add(value.ToString());
        }
    }
}
