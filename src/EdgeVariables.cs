/*
 * Min/max x and y limits that CheckMaxCoords clamps against.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EdgeVariables
{
	public float EdgeXmin;
	public float EdgeXmax;
	public float EdgeYmin;
	public float EdgeYmax;
}
