/*
 * Exposes one shared instance, created in the static constructor; the private constructor blocks
 * any other.
 */
using UnityEngine;

public class GetUnitTypes
{
    
	static readonly GetUnitTypes instance;
	
	static GetUnitTypes()
		{
			instance = new GetUnitTypes();
		}
	
	GetUnitTypes() { }
	
	public static GetUnitTypes Instance
		{
			get
			{
				return instance;
			}
		}


}
