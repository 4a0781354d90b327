/*
 * A scene component whose Start and Update contain no code.
 */
using UnityEngine;
using UnityEngine.UI;

public class MGGalaxyEffectManager : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }
}
