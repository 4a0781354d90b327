using System;

[Serializable]
public enum GameDataType
{
	/// <summary>
	/// Nothing is 0, the value of an unset field and of an unknown ID.
	/// </summary>
	Nothing = 0,
	All = 1,
	Animal = 2,
	Barter = 3,
	Box = 4,
	Building = 5,
	Collection = 6,
	Decor = 7,
	FoodPlants = 8,
	Golden = 9,
	Material = 10,
	Resource = 11,
	Walkgolden = 12,
	Hut = 13,
	Plant = 14,
	Field = 15,
	Singledecor = 16,
	Invader = 17
}
