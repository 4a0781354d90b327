/*
 * Unity component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class FakeGuiClick : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
