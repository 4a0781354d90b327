using UnityEngine;

using UnityEngine;

/// <summary>
/// This and RequireToAttach each require the other, so adding either brings in both.
/// </summary>
[RequireComponent(typeof(RequireToAttach))]
public class RequireAttached : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
    
	// Update is called once per frame
	void Update ()
	{
	}
}
