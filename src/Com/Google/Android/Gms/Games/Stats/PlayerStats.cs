/*
 * Read-only player statistics from the games service: session count and length, days since last
 * play, purchases, percentiles, and spend and churn estimates.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
		float getAverageSessionLength();
		float getChurnProbability();
		int getDaysSinceLastPlayed();
		int getNumberOfPurchases();
		int getNumberOfSessions();
		float getSessionPercentile();
		float getSpendPercentile();
		float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
	}
}
