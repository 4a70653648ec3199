/*
 * Each builder creates the objects of one scene, lays them out with Place, Ui and Text, and wires
 * them through Set, which writes fields by reflection. Register has to run before a scene is
 * loaded, because the engine looks the builder up by scene name. Nothing a builder makes runs
 * during the build. The engine calls Start on the active behaviours in the following frame, in the
 * order the components were added.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Builds the game's four scenes from its own classes, with placeholder sprites and text, and sets each
// component's serialized fields by name as a scene file would.
public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["Menu"] = BuildMenu;
        Engine.scenes["Cutscene"] = BuildCutscene;
        Engine.scenes["Game"] = BuildGame;
        Engine.scenes["OperaDestruction"] = BuildOperaDestruction;
    }

    private static void BuildMenu()
    {
        MenuControl menu = new GameObject("Menu").AddComponent<MenuControl>();
        // Its text starts empty, and the renderer skips empty text, so it shows only once
        // something sets it.
        Text("Screen size", null, 0, 60, "").gameObject.AddComponent<ScreenSizeDebug>();
        // Each button's name is also its label and is what the click command finds it by.
        MakeButton("Play", null, 0, 0, menu.Play);
        MakeButton("Cutscene", null, 0, -20, menu.ViewCutscene);
        MakeButton("Quit", null, 0, -40, menu.Quit);
    }

    private static void BuildCutscene()
    {
        GameObject canvas = new GameObject("Canvas");
        Image portrait = Ui("Portrait", canvas.transform, -60, -30).AddComponent<Image>();
        MakeDialogueBox(canvas, null, portrait);
        // Added after the text control on the same canvas, so its Start and Update run after that
        // control's in each frame.
        canvas.AddComponent<OpeningCutsceneManager>();
    }

    private static void BuildGame()
    {
        GameObject canvas = new GameObject("Canvas");
        GameObject playerObject = Place(new GameObject("Player"), null, 0, 0, -0.5f);
        // The Rigidbody makes the engine move the player by its velocity each frame and test its
        // box against triggers.
        playerObject.AddComponent<Rigidbody>();
        // The box is 10 tall, so only x and z decide contact: against a citizen trigger 0.15 wide,
        // the player touches it when both x and z lie within (0.1 + 0.15) / 2 = 0.125 of it.
        playerObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 10, 0.1f);
        PlayerControl player = playerObject.AddComponent<PlayerControl>();
        // The sprite is not parented to the player, so moving the player's transform does not
        // carry it along.
        GameObject playerSprite = Place(new GameObject("Player sprite"), null, 0, 0.57f, -0.5f);
        playerSprite.AddComponent<SpriteRenderer>().sprite = new Sprite("player");
        Animator walking = playerSprite.AddComponent<Animator>();

        GameObject talkWindow = Ui("Talk window", canvas.transform, 0, -40);
        TextMeshProUGUI opener = Text("Opener", talkWindow.transform, 0, 20, "");
        string[] answers = { "History", "Culture", "Tourism", "Politics" };
        // Four answer buttons sit in a 2 by 2 grid: even index at x -30, odd at 30, the first two
        // at y 0 and the last two at -15. Each one passes Citizen.Passion.Old plus its index, so
        // History gives Old and Politics gives Old + 3.
        RectTransform[] buttons = answers.Select((answer, i) => (RectTransform)MakeButton(answer, talkWindow.transform,
            i % 2 == 0 ? -30 : 30, i < 2 ? 0 : -15, () => player.GetCitizenResult((int)Citizen.Passion.Old + i)).transform).ToArray();
        foreach (RectTransform button in buttons)
        {
            Set(button.gameObject.AddComponent<StageFrightSimulator>(), "amplitude", 3f);
        }
        CutsceneTextControl lines = MakeDialogueBox(canvas, player, null);
        DialogueDatabase dialogue = new GameObject("Dialogue").AddComponent<DialogueDatabase>();
        // Opener lists hold three numbered lines such as "history opener 2 of 3", and each intro
        // is a single line.
        Set(dialogue, "oldOpeners", Lines("history opener", 3), "cultureOpeners", Lines("culture opener", 3),
            "tourismOpeners", Lines("tourism opener", 3), "politicsOpeners", Lines("politics opener", 3),
            "fogIntro", "fog intro", "coffeeIntro", "coffee intro", "stageFrightIntro", "stage fright intro",
            "nullIntro", "null intro", "paradeIntro", "parade intro", "rainIntro", "rain intro");

        GameObject citizen = new GameObject("Citizen");
        // The template is inactive, so its body's Citizen never starts or updates and its trigger
        // is left out of physics; copies made with Instantiate keep activeSelf false until they
        // are set active.
        citizen.SetActive(false);
        GameObject body = Place(new GameObject("Citizen body"), citizen.transform, 0, 0, 0);
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<Citizen>();
        BoxCollider reach = body.AddComponent<BoxCollider>();
        reach.isTrigger = true;
        reach.size = new Vector3(0.15f, 10, 0.15f);
        CitizenManager citizens = new GameObject("Citizens").AddComponent<CitizenManager>();
        // Twelve spots form a 4 by 3 grid: x steps by 0.4 from -0.6, and each row adds 0.3 to y
        // and z together, so i = 5 gives (-0.2, 0, 0).
        Vector3[] spots = Enumerable.Range(0, 12).Select(i => new Vector3(-0.6f + 0.4f * (i % 4), -0.3f + 0.3f * (i / 4), -0.3f + 0.3f * (i / 4))).ToArray();

        GameObject bar = Ui("Bar", canvas.transform, 70, 0);
        Image barFill = bar.AddComponent<Image>();
        barFill.sprite = new Sprite("bar");
        TextMeshProUGUI barText = Text("Bar text", bar.transform, 0, 0, "");
        GameObject bombObject = Ui("Bomb", bar.transform, 0, 60);
        bombObject.AddComponent<Image>().sprite = new Sprite("bomb");
        Image fuse = Ui("Fuse", canvas.transform, 0, 65).AddComponent<Image>();
        fuse.sprite = new Sprite("fuse");
        GameObject spark = Ui("Spark", fuse.transform, 0, 0);
        spark.AddComponent<Image>().sprite = new Sprite("spark");
        GameObject titleCard = Ui("Title card", canvas.transform, 0, 0);
        CanvasGroup titleGroup = titleCard.AddComponent<CanvasGroup>();
        // With alpha 0 the renderer hides the card and both texts under it, though they stay
        // active.
        titleGroup.alpha = 0;
        GameObject fog = Place(new GameObject("Fog"), null, 0, 0, 0);
        fog.AddComponent<SpriteRenderer>().sprite = new Sprite("fog");
        fog.SetActive(false);
        GameProgress progress = new GameObject("Progress").AddComponent<GameProgress>();
        // Every name must be a field of GameProgress and each value of that field's type, or Set
        // throws; both per-day arrays hold five entries, as many as totalDays.
        Set(progress, "barFill", barFill, "player", player, "titleCard", titleGroup, "titleText", Text("Title", titleCard.transform, 0, 10, ""),
            "dialogue", dialogue, "titleInstruction", Text("Instruction", titleCard.transform, 0, -20, "Press space to continue."),
            "citizenManager", citizens, "barTextRT", barText.transform, "barText", barText, "bomb", bombObject.AddComponent<Animator>(),
            "fuse", fuse, "fuseSpark", spark.transform, "cutTextCont", lines, "totalDays", 5,
            "timeInEachDay", new float[] { 20, 20, 20, 20, 20 }, "signaturesNeededEachDay", new[] { 3, 6, 10, 14, 18 },
            "titleFadeTime", 0.5f, "startPos", new Vector3(0, 0, -0.5f), "timeSpeedWhenDone", 4f, "coffeeWalkSpeed", 0.6f, "fog", fog);
        Set(citizens, "progress", progress, "citizenPrefab", citizen, "potentialLocations", spots,
            "npcSprites", new[] { new Sprite("citizen A"), new Sprite("citizen B"), new Sprite("citizen C") },
            "influencerPower", 3, "influencerRarity", 0.2f, "citizenAmount", 6, "citizenAmountRain", 3, "citizenAmountParade", 10);
        Set(player, "progress", progress, "talkUI", talkWindow, "optionButtons", buttons, "npcText", opener, "dialogue", dialogue,
            "playerSprite", walking, "cutsceneText", lines, "walkSpeed", 0.3f, "minX", -0.7f, "maxX", 0.7f, "minZ", -0.6f, "maxZ", 0.5f);
        for (int i = 0; i < 3; i++)
        {
            GameObject protester = Place(new GameObject("Protester"), null, -0.2f + 0.2f * i, 0.6f, 0.6f);
            protester.AddComponent<SpriteRenderer>().sprite = new Sprite("protester");
            Set(protester.AddComponent<Protester>(), "animTime", 0.5f);
        }
    }

    private static void BuildOperaDestruction()
    {
        Transform cam = Place(new GameObject("Camera"), null, 0, 0, -10).transform;
        cam.gameObject.AddComponent<Camera>();
        Place(new GameObject("Opera house"), null, 0, 0.5f, 0).AddComponent<SpriteRenderer>().sprite = new Sprite("opera house");
        Animator destruction = Place(new GameObject("Destruction"), null, 0, 0.5f, 0).AddComponent<Animator>();
        // This is the only controller entry: a Destroy trigger moves the animator to state Gone,
        // and any other trigger leaves it in Idle.
        destruction.controller["Destroy"] = "Gone";
        GameObject endCard = Ui("End card", null, 0, 0);
        CanvasGroup endGroup = endCard.AddComponent<CanvasGroup>();
        endGroup.alpha = 0;
        Text("End text", endCard.transform, 0, 0, "end card: the opera house is gone");
        Set(new GameObject("Destroyer").AddComponent<OperaHouseDestroyer>(), "cam", cam, "vfx", destruction, "endCard", endGroup,
            "camRiseTime", 2f, "finalCamY", 1f, "endCardFadeTime", 1f);
    }

    private static CutsceneTextControl MakeDialogueBox(GameObject canvas, PlayerControl player, Image portrait)
    {
        // The box starts inactive, so neither it nor its line is rendered or found by name until
        // something activates it.
        GameObject textBox = Ui("Text box", canvas.transform, 0, -50);
        TextMeshProUGUI line = Text("Line", textBox.transform, 0, 0, "");
        textBox.SetActive(false);
        // Eighteen speakers cycle through the Portrait values 0 to 3, one for each opening
        // cutscene line below.
        CutsceneTextControl.Portrait[] speakers = Enumerable.Range(0, 18).Select(i => (CutsceneTextControl.Portrait)(i % 4)).ToArray();
        // The cutscene passes no player and the game passes no portrait; Set writes those nulls
        // into the fields as given.
        return Set(canvas.AddComponent<CutsceneTextControl>(), "textBox", textBox, "textObj", line, "player", player, "portraitImg", portrait,
            "notHistory", "not history line", "notPolitics", "not politics line", "notTourism", "not tourism line", "notCulture", "not culture line",
            "correctResponse", Lines("correct line", 3), "alreadyTalked", Lines("repeat line", 4),
            "correctInfluencer", Lines("influencer line", 3), "openingCutscene", Lines("cutscene line", 18), "openingPortraits", speakers,
            "vitoriaPortrait", new Sprite("Vitoria"), "charliePortrait", new Sprite("Charlie"),
            "npcMadPortrait", new Sprite("mad citizen"), "npcSadPortrait", new Sprite("sad citizen"));
    }

    private static GameObject MakeButton(string name, Transform parent, float x, float y, Action onClick)
    {
        GameObject button = Text(name, parent, x, y, name).gameObject;
        button.AddComponent<Button>().onClick = onClick;
        return button;
    }

    private static TextMeshProUGUI Text(string name, Transform parent, float x, float y, string text)
    {
        TextMeshProUGUI shown = Ui(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        shown.text = text;
        return shown;
    }

    private static GameObject Ui(string name, Transform parent, float x, float y)
    {
        GameObject ui = new GameObject(name);
        // A RectTransform replaces the Transform that the GameObject constructor attached, so
        // ui.transform is now the RectTransform, as barTextRT in the game scene relies on.
        ui.AddComponent<RectTransform>();
        return Place(ui, parent, x, y, 0);
    }

    private static GameObject Place(GameObject target, Transform parent, float x, float y, float z)
    {
        // With worldPositionStays the parent change keeps the old world position, so the local
        // position is set after it.
        target.transform.SetParent(parent);
        target.transform.localPosition = new Vector3(x, y, z);
        return target;
    }

    private static string[] Lines(string what, int count)
    {
        return Enumerable.Range(1, count).Select(i => $"{what} {i} of {count}").ToArray();
    }

    private static T Set<T>(T component, params object[] namesAndValues)
    {
        // Arguments come in name, value pairs. An odd count makes namesAndValues[i + 1] throw
        // IndexOutOfRangeException for the last name. A name with no field on T leaves GetField
        // null, so SetValue throws NullReferenceException.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            typeof(T).GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(component, namesAndValues[i + 1]);
        }
        return component;
    }
}
