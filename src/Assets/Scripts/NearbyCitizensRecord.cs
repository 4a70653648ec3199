/*
 * A static, scene-wide set of citizens whose triggers are currently touched, filled by Citizen's
 * trigger callbacks. GetNearestCitizen chooses the closest citizen that has not voted, and falls
 * back to the closest of all. Setup is lazy and runs again when the stored player transform no
 * longer exists, for example after a scene reload, which also empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class NearbyCitizensRecord
{
    private static bool initialized = false;
    private static List<Citizen> nearbyCitizens;
    private static Transform player;

    private static void Initialize()
    {
        if (initialized && player)
        {
            return;
        }

        nearbyCitizens = new List<Citizen>();
        // Needs a PlayerControl in the scene; distances are measured from its transform.
        player = Object.FindObjectOfType<PlayerControl>().transform;
        initialized = true;
    }

    public static void AddCitizen(Citizen newCitizen)
    {
        if (!initialized || !player)
        {
            Initialize();
        }

        if (!nearbyCitizens.Contains(newCitizen))
        {
            nearbyCitizens.Add(newCitizen);
        }
    }

    public static void RemoveCitizen(Citizen oldCitizen)
    {
        if (nearbyCitizens.Contains(oldCitizen))
        {
            nearbyCitizens.Remove(oldCitizen);
        }
    }

    public static Citizen GetNearestCitizen()
    {
        if (!initialized || !player)
        {
            Initialize();
        }
        if (nearbyCitizens.Count == 0)
        {
            return null;
        }
        // A single entry is returned without any distance or vote check, even if it has already
        // voted.
        if (nearbyCitizens.Count == 1)
        {
            return nearbyCitizens[0];
        }

        // A single pass tracks two minimums: the closest citizen overall and the closest one that
        // has not voted.
        Citizen nearestCitizen = nearbyCitizens[0];
        Citizen votableCitizen = null;
        float shortestDist = float.MaxValue;
        float votableDist = float.MaxValue;
        foreach (Citizen c in nearbyCitizens)
        {
            float distance = (c.transform.position-player.position).magnitude;
            if (distance < shortestDist)
            {
                nearestCitizen = c;
                shortestDist = distance;
            }
            if (!c.alreadyVoted && distance < votableDist)
            {
                votableCitizen = c;
                votableDist = distance;
            }
        }

        if (votableCitizen != null)
        {
            return votableCitizen;
        }
        else
        {
            return nearestCitizen;
        }
    }
}
