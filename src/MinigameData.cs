/*
 * Plain data holder with one public integer field preset to 3.
 */
using UnityEngine;

public class MinigameData
{
    public int test = 3;
}
