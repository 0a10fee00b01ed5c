/*
 * Shakes this object's local position with Perlin noise for Duration seconds, repeated RepeatSeq
 * times. Only one coroutine runs at a time.
 */
using UnityEngine;
using System.Collections;

public class PerlinShake : MonoBehaviour {
    public float Duration = 0.5f;

    public float Magnitude = 1f;
    public int RepeatSeq = 2;

    private int _shakeCounter;
    private Coroutine _shakeRoutine;

    public void Shake() {
        // Calling Shake during a shake does not start a second coroutine; it resets the remaining
        // repeats to RepeatSeq.
        if (_shakeRoutine != null) {
            _shakeCounter = RepeatSeq;
            return;
        }
        _shakeRoutine = StartCoroutine(StartShake());
    }

    private IEnumerator StartShake() {
        _shakeCounter = RepeatSeq;
        do {
            float elapsed = 0.0f;

            // Random offsets pick a different noise region for each repeat.
            float randY = Random.value * 255.0f;
            float randX = Random.value * 255.0f;
            float randP = Random.value * 255.0f;

            while (elapsed < Duration) {
                elapsed += Time.deltaTime;

                float percentComplete = elapsed / Duration;
                // Full strength until 75% of Duration, then fading linearly to zero: at 87.5% the
                // damper is 1 - (3.5 - 3) = 0.5.
                float damper = 1.0f - Mathf.Clamp((4.0f * percentComplete) - 3.0f, 0.0f, 1.0f);

                // Noise in 0..1 is mapped to -1..1 before scaling.
                float x = Mathf.PerlinNoise(randP * percentComplete, randY) * 2 - 1;
                float y = Mathf.PerlinNoise(randX, randP * percentComplete) * 2 - 1;

                x *= Magnitude * damper;
                y *= Magnitude * damper;

                // The z position is set to 0; the last frame of each pass has a damper of 0, so it
                // ends at the origin.
                transform.localPosition = new Vector3(x, y, 0);

                yield return null;
            }

            _shakeCounter--;
        } while (_shakeCounter > 0);

        _shakeRoutine = null;
    }
}
