/*
 * While the button is held, ButtonPress is raised repeatedly with takenEnergy, and the wait
 * between raises shortens each time; StopCount ends the loop and resets the speed.
 */
using System;
using System.Collections;
using UnityEngine;

public class EnergyButton : MonoBehaviour
{
    [SerializeField] private int takenEnergy;
    
    public event Action<int> ButtonPress;
    private GameObject _particle;
    /// <summary>
    /// Static, so every button shares one speed.
    /// </summary>
    private static float _currentSpeedValue = 1f;
    private static float speedCoefficient = 1.2f;
    private bool _isPointerDown;

    public void OnPointerDown()
    {
        _isPointerDown = true;
        // Stops any earlier loop so two loops never raise events together.
        StopAllCoroutines();
        StartCoroutine(PoinerDownCoroutine());
    }

    private IEnumerator PoinerDownCoroutine()
    {
        while (_isPointerDown)
        {
           ButtonPress?.Invoke(takenEnergy);
            
            // The delay starts at 0.5s, then about 0.42s and 0.35s, and bottoms at 0.1s once speed
            // caps at 5.
            yield return new WaitForSeconds(0.5f / _currentSpeedValue);

            var tmpSpeed = _currentSpeedValue * speedCoefficient;
            _currentSpeedValue = tmpSpeed > 5 ? 5 : tmpSpeed;
        }
    }

    public void StopCount()
    {
        Destroy(_particle);
        _isPointerDown = false;
        // Resets the shared speed, so the next hold on any button starts slow again.
        _currentSpeedValue = 1;
    }

    private void OnDisable() 
    {
        StopCount();
    }
}
