/*
 * Replays the attached particle system on a repeating timer. The first replay waits for the
 * system's configured duration plus its start delay. Each later replay waits a random interval
 * between minDuration and maxDuration.
 */
using UnityEngine;

public class ParticleRandomEmission : MonoBehaviour
{

    private ParticleSystem particle;
    [SerializeField]
    private float curDurationTime = 1.0f;
    [SerializeField]
    private float minDuration = 0.8f;
    [SerializeField]
    private float maxDuration = 1.2f;

	void Start () {
        particle = this.GetComponent<ParticleSystem>();
        // This overwrites the serialized starting value, so the inspector setting of
        // curDurationTime never affects the first wait.
        curDurationTime = particle.duration + particle.startDelay;
        Invoke("GenerateNewDuration", curDurationTime);
    }

    private void GenerateNewDuration()
    {
        curDurationTime = Random.Range(minDuration, maxDuration);
        particle.Play();
        // Rescheduling itself from inside the callback is what makes the replay loop repeat.
        Invoke("GenerateNewDuration", curDurationTime);
    }


}
