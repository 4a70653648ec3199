/*
 * Jitters a UI element around its resting local position with Perlin noise until EndShake puts it
 * back. Shake starts one coroutine per element, since the shake flag blocks a second. That
 * coroutine keeps running until EndShake clears the flag, and it exits on its next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageFrightSimulator : MonoBehaviour
{
    [SerializeField] private float amplitude = 0.75f, roughness = 20;


    private bool shake;
    private Vector3 startPos;
    
    public void Shake() { if (!shake) { StartCoroutine(Shake_Co()); } }
    private IEnumerator Shake_Co()
    {
        shake = true;

        // Random seeds up to 10000 place each axis at a different point in the noise field, so
        // every element and axis moves differently.
        float startX1 = Random.value * 10000;
        float startY1 = Random.value * 10000;
        float startX2 = Random.value * 10000;
        float startY2 = Random.value * 10000;
        
        
        float startTime = Time.time;

        // Saved on each start and used by EndShake as the spot to restore.
        startPos = transform.localPosition;

        while (shake) {
            float time = Time.time - startTime;

            //generate movement that's similar but not identical along x and y axes
            float xOff = 2 * amplitude * (Mathf.PerlinNoise(startX1 + time * roughness, startY1) - 0.5f);
            // PerlinNoise returns values around 0 to 1, so each offset lies roughly within
            // ±amplitude; roughness sets how fast the noise changes.
            float yOff = 2 * amplitude * (Mathf.PerlinNoise(startX2, startY2 + time * roughness) - 0.5f);

            //give movement a pixel grid (since the cursor is a low resolution character)
            xOff = Mathf.Round(xOff);
            // With the default amplitude of 0.75, rounding leaves offsets of -1, 0 or 1.
            yOff = Mathf.Round(yOff);



            transform.localPosition = new Vector3(xOff, yOff, 0) + startPos;

            yield return null;
        }
    }

    public void EndShake() { if (shake) { transform.localPosition = startPos; } shake = false; }
}
