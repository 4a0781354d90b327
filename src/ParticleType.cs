/// <summary>
/// Particle effect kinds with explicit codes 0 to 27 and no gaps. Empty is 0 and is therefore the
/// default value of a ParticleType field.
/// </summary>
public enum ParticleType
{
	Empty = 0,
	SmokePuff = 1,
	LightAir = 2,
	Misc = 3,
	Stars = 4,
	LightGlowAir = 5,
	PowderExplosion = 6,
	ExplosionStarSmoke = 7,
	Shining = 8,
	ProdItem = 9,
	FoodPlantFeed = 10,
	Gather = 11,
	HideInSmoke = 12,
	StarYellow = 13,
	StarWhite = 14,
	StarBlue = 15,
	SpiritFire = 16,
	BlueLights=17,
	YellowLights=18,
	ProfessorSmoke=19,
	CoinsStar =20,
	GemsStar =21,
	ExperienceStars =22,
    StarsUI = 23,
    SplashUI = 24,
    LightAirGreen = 25,
    FireworkGreen = 26,
    YellowStarsSelection = 27,
}
