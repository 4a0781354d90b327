/*
 * Plain pair of a reward sid and its count.
 */
using UnityEngine;

public class CinemaRewardItemVO
{
	public int sid;
	public int count;

	public CinemaRewardItemVO(int sid, int count)
	{
		this.sid = sid;
		this.count = count;
	}
}
