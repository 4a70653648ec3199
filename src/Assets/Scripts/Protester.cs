/*
 * Makes a crowd member bob 0.01 units forward and back forever, holding each position for animTime
 * seconds after a random first delay between 0 and animTime, so protesters move out of step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Protester : MonoBehaviour
{
    [SerializeField] private float animTime;

    private void Start()
    {
        StartCoroutine(Protest());
    }

    IEnumerator Protest()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0,animTime));


            transform.position += Vector3.forward * 0.01f;

            yield return new WaitForSeconds(animTime);

            transform.position += Vector3.back * 0.01f;

            yield return new WaitForSeconds(animTime);
        }
        

        
    }
}
