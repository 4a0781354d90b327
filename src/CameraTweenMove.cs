/*
 * Empty component; Start and Update do nothing.
 */
using UnityEngine;

public class CameraTweenMove : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
