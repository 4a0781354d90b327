using UnityEngine;

/// <summary>
/// Paired with RequireAttached; see its attribute.
/// </summary>
[RequireComponent(typeof(RequireAttached))]
public class RequireToAttach : MonoBehaviour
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
