/*
 * Creates a pool of hidden citizen objects as children at Start. PlaceCitizens, called by
 * GameProgress each day, hides them all and then activates a count that depends on today's events.
 * Each active citizen gets its own random location, a sprite, a random facing, a cleared vote
 * flag, a random influence and a random passion. Citizens are taken by child index, so the pool
 * order decides which objects appear.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CitizenManager : MonoBehaviour
{
    [SerializeField] private GameProgress progress;
    [SerializeField] private GameObject citizenPrefab;
    [SerializeField] private Vector3[] potentialLocations;
    [SerializeField] private Sprite[] npcSprites;
    [SerializeField] private int influencerPower;
    [SerializeField] private float influencerRarity;
    [SerializeField] private int citizenAmount;
    [SerializeField] private int citizenAmountRain;
    [SerializeField] private int citizenAmountParade;
    /// <summary>
    /// Set once the pool exists, so PlaceCitizens can build it if it runs before Start and Start
    /// will not build a second pool.
    /// </summary>
    private bool citizensInstantiated = false;

    private void Start()
    {
        InstantiateCitizens();
    }

    private void RecordCurrentLocations()
    {
        potentialLocations = new Vector3[transform.childCount];
        for (int i = 0; i < potentialLocations.Length; i++)
        {
            Vector3 currPos = transform.GetChild(i).localPosition;
            float xPos = Mathf.Round(currPos.x * 100) / 100;
            float yPos = Mathf.Round((currPos.z - 0.05f) * 100) / 100;
            potentialLocations[i] = new Vector3(xPos, yPos, yPos);
        }
    }

    private void InstantiateCitizens()
    {
        if (citizensInstantiated)
        {
            return;
        }

        // The pool size is the parade count, so citizenAmountParade must be at least as large as
        // the other two counts; PlaceCitizens activates children 0 to count-1.
        for (int i = 0; i < citizenAmountParade; i++)
        {
            GameObject newCitizen = Instantiate(citizenPrefab);
            newCitizen.transform.SetParent(transform);
            newCitizen.SetActive(false);
        }

        citizensInstantiated = true;
    }

    public void PlaceCitizens()
    {
        if (!citizensInstantiated)
        {
            InstantiateCitizens();
        }

        HideAllCitizens();
        // A working copy, so each chosen location is removed for the rest of today and the
        // serialized array is kept. It needs at least as many entries as today's count.
        List<Vector3> availableLocations = potentialLocations.ToList();

        int citizenCount = GetTodaysCitizenCount();
        for (int i = 0; i < citizenCount; i++)
        {
            int choice = Random.Range(0, availableLocations.Count);
            Vector3 pos = availableLocations[choice];
            availableLocations.RemoveAt(choice);
            // Sprites repeat by index: with 3 sprites, the citizen at i = 3 gets sprite 0 again.
            SetupCitizen(transform.GetChild(i).gameObject, pos, npcSprites[i%npcSprites.Length]);
        }
    }

    private void HideAllCitizens()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private int GetTodaysCitizenCount()
    {
        // Parade is checked first. StartNewEvent removes both Rain and Parade before it draws a
        // new event, so at most one of them is active.
        if (progress.currEvents.Contains(GameProgress.WorldEvent.Parade))
        {
            return citizenAmountParade;
        }
        else if (progress.currEvents.Contains(GameProgress.WorldEvent.Rain))
        {
            return citizenAmountRain;
        }
        return citizenAmount;
    }

    private void SetupCitizen(GameObject newCitizen, Vector3 pos, Sprite sprite)
    {
        newCitizen.transform.position = pos;
        // The SpriteRenderer and the Citizen script sit on the first child of the pooled object,
        // not on its root.
        SpriteRenderer sr = newCitizen.transform.GetChild(0).GetComponent<SpriteRenderer>();
        sr.sprite = sprite;
        sr.flipX = Random.value < 0.5f;
        Citizen citizenScript = newCitizen.transform.GetChild(0).GetComponent<Citizen>();
        citizenScript.alreadyVoted = false;
        // Random.value lies in [0,1]. With influencerRarity 0.1, only draws above 0.9 give
        // influencerPower, which is about one citizen in ten; all others get 1.
        citizenScript.influence = Random.value > 1 - influencerRarity ? influencerPower : 1;
        citizenScript.passion = (Citizen.Passion)Random.Range(0, (int)Citizen.Passion.MAX);
        newCitizen.SetActive(true);
    }
}
