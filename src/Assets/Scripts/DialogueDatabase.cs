/*
 * Builds two lookup tables in Start from inspector text: opening lines for each citizen passion,
 * and an intro string for each world event. All five WorldEvent values except MAX get an entry, so
 * GameProgress's eventIntros lookup always finds its key. The tables are null until Start runs.
 * GameProgress first reads them on day 1, never on day 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogueDatabase : MonoBehaviour
{
    public Dictionary<Citizen.Passion, string[]> openingLines;
    public Dictionary<GameProgress.WorldEvent, string> eventIntros;

    [SerializeField] private string[] oldOpeners;
    [SerializeField] private string[] cultureOpeners;
    [SerializeField] private string[] tourismOpeners;
    [SerializeField] private string[] politicsOpeners;
    [SerializeField] private string fogIntro;
    [SerializeField] private string coffeeIntro;
    [SerializeField] private string stageFrightIntro;
    [SerializeField] private string nullIntro;
    [SerializeField] private string paradeIntro;
    [SerializeField] private string rainIntro;

    private void Start()
    {
        openingLines = new Dictionary<Citizen.Passion, string[]>();

        openingLines[Citizen.Passion.Old] = oldOpeners;
        openingLines[Citizen.Passion.Culture] = cultureOpeners;
        openingLines[Citizen.Passion.Tourism] = tourismOpeners;
        openingLines[Citizen.Passion.Politics] = politicsOpeners;

        eventIntros = new Dictionary<GameProgress.WorldEvent, string>();

        eventIntros[GameProgress.WorldEvent.Fog] = fogIntro;
        eventIntros[GameProgress.WorldEvent.Coffee] = coffeeIntro;
        eventIntros[GameProgress.WorldEvent.StageFright] = stageFrightIntro;
        eventIntros[GameProgress.WorldEvent.Parade] = paradeIntro;
        eventIntros[GameProgress.WorldEvent.Rain] = rainIntro;
    }
}
