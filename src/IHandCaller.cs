/*
 * Internal contract for hand actions by sid: take, harvest, feed and plant.
 */
using UnityEngine;

internal interface IHandCaller
{
    int takeSid { get; }
    void TakeHand(int inSid);
    void OnHarvest(int inSid);
    void OnFeed(int inSid);
    void OnPlant(int inSid);
}
