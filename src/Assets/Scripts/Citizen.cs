/*
 * Holds one citizen's vote flag, passion and influence, and keeps NearbyCitizensRecord updated: it
 * is re-added each physics step a collider stays in its trigger and removed when one leaves.
 */
using UnityEngine;

public class Citizen : MonoBehaviour
{
    public bool alreadyVoted = false;
    [System.Serializable]
    public enum Passion { Old, Culture, Tourism, Politics, MAX };
    public Passion passion;
    public int influence = 1;

    public void ChoosePassion()
    {
        passion = (Passion)Random.Range(0, (int)Passion.MAX);
    }

    private void OnTriggerStay(Collider other)
    {
        NearbyCitizensRecord.AddCitizen(this);
    }

    private void OnTriggerExit(Collider other)
    {
        NearbyCitizensRecord.RemoveCitizen(this);
    }
}
