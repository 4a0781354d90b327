/*
 * A result that reports its Status; the result types below build on it.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result 
	{
		Status getStatus();
	}
}
