/*
 * Build creates three trees: a root object "Game" carrying every game script, an inactive
 * "Prefabs" object holding the person, item, event and leaderboard-entry templates, and a "Canvas"
 * whose panels start with only startPanel active. Most UI references are filled by Fields. For
 * each public field name it makes a child and stores that child, its Transform or a new component
 * of the field's type, so a field must be filled before any line that adds a listener to it or
 * hides it. Listeners are wired as each panel is built, and the scripts' references to one another
 * and their inspector values are set at the end. Load wraps Build in Engine.LoadScene and hands
 * back the GameHandler it made.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's scene held (shared/SCENE.md): the objects and panels with their
/// first active states, the scripts on them with every reference set, the inspector values, and
/// each button's and input field's listeners.
/// </summary>
public static class MainScene
{
    // The title's id on the PlayFab service, a setting.
    const string TitleId = "4F2A9";
    // The game's page, an inspector value of the link button's OpenURL.
    const string GamePage = "https://example.com/";

    /// <summary>
    /// Loads the scene afresh and runs its first frame.
    /// </summary>
    public static GameHandler Load()
    {
        GameHandler game = null;
        // Build runs inside the callback, and its result comes out only through the captured
        // local, so Load returns null if Engine.LoadScene has not called the callback by the time
        // it returns.
        Engine.LoadScene(() => game = Build());
        return game;
    }

    static GameHandler Build()
    {
        // PlayFabSettings.TitleId is static, so the value holds for the whole process, not for
        // this scene alone.
        PlayFab.PlayFabSettings.TitleId = TitleId;

        GameObject root = new GameObject("Game");
        // Every game script goes on this one root object, and Build hands each one its references
        // by assignment further down.
        GameHandler game = root.AddComponent<GameHandler>();
        ItemGenerator itemGenerator = root.AddComponent<ItemGenerator>();
        PersonGenerator personGenerator = root.AddComponent<PersonGenerator>();
        ItemSelector itemSelector = root.AddComponent<ItemSelector>();
        BattleHandler battle = root.AddComponent<BattleHandler>();
        PlayerHandler player = root.AddComponent<PlayerHandler>();
        PlayerStats stats = root.AddComponent<PlayerStats>();
        PlayFabFunctions pFab = root.AddComponent<PlayFabFunctions>();
        PlayFabLogin login = root.AddComponent<PlayFabLogin>();
        Initialise init = root.AddComponent<Initialise>();
        EventHandler events = root.AddComponent<EventHandler>();
        PersonPreviewer previewer = root.AddComponent<PersonPreviewer>();
        BattleResult battleResult = root.AddComponent<BattleResult>();

        // Prefabs
        GameObject prefabs = new GameObject("Prefabs");
        // The template parent is inactive, so its children stay off screen while each child's own
        // active flag stays true; copies made from them, as in SelectableItem, therefore start
        // active.
        prefabs.SetActive(false);
        GameObject personPrefab = Child(prefabs, "person");
        Person person = personPrefab.AddComponent<Person>();
        // Fields must run before the next line, since deathCross is only set by it; the cross then
        // starts hidden.
        Fields(person, personPrefab, "personIcon", "nameText", "ageText", "deathCross");
        person.deathCross.SetActive(false);
        // The Button sits on the person object itself, so a click on a listed person calls that
        // Person's ShowInfo.
        personPrefab.AddComponent<Button>().onClick.AddListener(person.ShowInfo);
        GameObject itemPrefab = Child(prefabs, "item");
        Item item = itemPrefab.AddComponent<Item>();
        Fields(item, itemPrefab, "nameText", "itemImage", "statBonusText", "takenImage");
        item.takenImage.SetActive(false);
        GameObject eventPrefab = Child(prefabs, "event");
        // The event template has no script, only a child named text carrying a Text.
        Child(eventPrefab, "text").AddComponent<Text>();
        GameObject entryPrefab = Child(prefabs, "entry");
        Fields(entryPrefab.AddComponent<LeaderboardEntry>(), entryPrefab, "avatarImage", "positionText", "scoreText", "nameText");

        GameObject canvas = new GameObject("Canvas");
        // startPanel is the only Canvas child created active; every other panel passes false, so
        // the sign-in text is all that shows at first.
        GameObject startPanel = Child(canvas, "startPanel");
        startPanel.AddComponent<Text>().text = "Signing in...";

        // characterCreationPanel
        GameObject creation = Child(canvas, "characterCreationPanel", false);
        CharacterCreator creator = creation.AddComponent<CharacterCreator>();
        Fields(creator, creation, "nickNameInput", "firstNameInput", "lastNameInput", "ageInput");
        // onEndEdit hands each setter the field's final text; these listeners need the inputs that
        // Fields has just created.
        creator.nickNameInput.onEndEdit.AddListener(creator.SetNickName);
        creator.firstNameInput.onEndEdit.AddListener(creator.SetFirstName);
        creator.lastNameInput.onEndEdit.AddListener(creator.SetLastName);
        creator.ageInput.onEndEdit.AddListener(creator.SetAge);
        // Each gender button also gets an Image, kept on the creator as genderM, genderF or
        // genderN; selectedColour and notSelectedColour below are the two tints given to the
        // creator for them.
        creator.genderM = AddButton(creation, "male", () => creator.SetGender("Male")).gameObject.AddComponent<Image>();
        creator.genderF = AddButton(creation, "female", () => creator.SetGender("Female")).gameObject.AddComponent<Image>();
        creator.genderN = AddButton(creation, "other", () => creator.SetGender("Other")).gameObject.AddComponent<Image>();
        creator.selectedColour = new Color(1, 0.8f, 0);
        creator.notSelectedColour = Color.white;
        Fields(creator, creation, "avatarImage", "plusArrow", "minusArrow", "startButton", "userNameNotAvailable");
        creator.plusArrow.AddComponent<Button>().onClick.AddListener(() => creator.SelectAvatar(true));
        creator.minusArrow.AddComponent<Button>().onClick.AddListener(() => creator.SelectAvatar(false));
        // The minus arrow, the start button and the taken-name message are created hidden, unlike
        // the plus arrow and the avatar image.
        creator.minusArrow.SetActive(false);
        creator.startButton.AddComponent<Button>().onClick.AddListener(creator.CreateCharacter);
        creator.startButton.SetActive(false);
        creator.userNameNotAvailable.AddComponent<Animator>();
        creator.userNameNotAvailable.AddComponent<Text>().text = "That nickname is taken.";
        creator.userNameNotAvailable.SetActive(false);

        // existingCharacterPanel
        GameObject existing = Child(canvas, "existingCharacterPanel", false);
        Fields(stats, existing, "avatarImg", "nameText");
        // This button gets no listener here; its SwapPanel listener is added with the panel swaps
        // below.
        Button welcomeContinue = Child<Button>(existing, "continue");

        // mainPanel
        GameObject mainPanel = Child(canvas, "mainPanel", false);
        Fields(stats, mainPanel, "menuAvatarImg", "menuNameText", "menuAgeText", "menuGenderText", "menuKillsText", "menuWinsText",
            "menuXpText", "menuXpBar", "menuStrengthBar", "menuStrengthText", "menuAgilityBar", "menuAgilityText", "menuDefenceBar",
            "menuDefenceText", "menuSmartsBar", "menuSmartsText", "skillPointsText");
        // The four upgrade buttons are kept as upgrade1 to upgrade4 in the order strength,
        // agility, defence, smarts, and each passes its stat's lower-case name.
        stats.upgrade1 = AddButton(mainPanel, "upgradeStrength", () => stats.UpgradeStat("strength"));
        stats.upgrade2 = AddButton(mainPanel, "upgradeAgility", () => stats.UpgradeStat("agility"));
        stats.upgrade3 = AddButton(mainPanel, "upgradeDefence", () => stats.UpgradeStat("defence"));
        stats.upgrade4 = AddButton(mainPanel, "upgradeSmarts", () => stats.UpgradeStat("smarts"));
        // The difficulties are 0, 1 and 2. The easy button is not kept, while standard and hard
        // are stored on stats and each gets a Text child named label that is not kept here.
        AddButton(mainPanel, "easy", () => game.StartBattle(0));
        stats.difficulty2 = AddButton(mainPanel, "standard", () => game.StartBattle(1));
        Child<Text>(stats.difficulty2.gameObject, "label");
        stats.difficulty3 = AddButton(mainPanel, "hard", () => game.StartBattle(2));
        Child<Text>(stats.difficulty3.gameObject, "label");
        // Opens the same board, index 0, as the wins button on the leaderboard panel.
        AddButton(mainPanel, "leaderboards", () => pFab.GetLeaderboard(0));
        OpenURL link = Child<OpenURL>(mainPanel, "link");
        link.gameObject.AddComponent<Button>().onClick.AddListener(() => link.Open(GamePage));

        // leaderboardPanel and loadScreen
        GameObject leaderboardPanel = Child(canvas, "leaderboardPanel", false);
        leaderboardPanel.AddComponent<Animator>();
        Fields(pFab, leaderboardPanel, "avatarImage", "firstNameText", "firstLevelText", "firstWinsText", "firstMatchesText", "firstKillsText",
            "strengthImage", "firstStrengthText", "agilityImage", "firstAgilityText", "defenceImage", "firstDefenceText", "smartsImage",
            "firstSmartsText");
        // Each list is the child of its own view object, as in leaderboardPanel/winsView/winsList.
        Fields(pFab, Child(leaderboardPanel, "winsView"), "winsList");
        Fields(pFab, Child(leaderboardPanel, "killsView"), "killsList");
        Fields(pFab, Child(leaderboardPanel, "matchesView"), "matchesList");
        // The boards are indexed as wired here: 0 wins, 1 kills, 2 matches.
        pFab.winsButton = AddButton(leaderboardPanel, "wins", () => pFab.GetLeaderboard(0));
        pFab.killsButton = AddButton(leaderboardPanel, "kills", () => pFab.GetLeaderboard(1));
        pFab.matchesButton = AddButton(leaderboardPanel, "matches", () => pFab.GetLeaderboard(2));
        AddButton(leaderboardPanel, "close", () => leaderboardPanel.SetActive(false));
        GameObject loadScreen = Child(canvas, "loadScreen", false);
        loadScreen.AddComponent<Text>().text = "Loading...";

        // battlePanel
        GameObject battlePanel = Child(canvas, "battlePanel", false);
        Fields(battle, battlePanel, "timerImage", "leftText");
        Fields(player, battlePanel, "avatarImage", "nameText", "levelText", "ageText", "genderText", "winsText", "playedText", "healthBar",
            "healthText", "xpImage", "xPText", "strengthImage", "strengthText", "bonusStrText", "agilityImage", "agilityText", "bonusAgiText",
            "defenceImage", "defenceText", "bonusDefText", "smartsImage", "smartsText", "bonusSmtText", "eventTimerImage");
        // personGenerator and battle share the one personList Transform through the chained
        // assignment.
        personGenerator.personParent = battle.personList = Child(battlePanel, "personList").transform;
        itemGenerator.itemParent = Child(battlePanel, "itemList").transform;
        Fields(events, battlePanel, "playerBox", "globalBox");

        // The three selectable items are copies of the item template, placed inside the hidden
        // selection panel.
        GameObject itemSelection = Child(battlePanel, "itemSelectionPanel", false);
        itemSelector.item1Obj = SelectableItem(itemPrefab, itemSelection, "item1");
        itemSelector.item2Obj = SelectableItem(itemPrefab, itemSelection, "item2");
        itemSelector.item3Obj = SelectableItem(itemPrefab, itemSelection, "item3");

        GameObject doBattle = Child(battlePanel, "doBattlePanel", false);
        Fields(player, doBattle, "battlePanelStr", "battlePanelStrText", "battlePanelAgi", "battlePanelAgiText", "battlePanelDef", "battlePanelDefText");
        AddButton(doBattle, "attack", player.ChooseAttack);
        AddButton(doBattle, "defend", player.ChooseDefend);
        AddButton(doBattle, "run", player.ChooseRun);

        // idlePanel is the one sub-panel of battlePanel created active; the selection, battle,
        // result, preview and end panels all start hidden.
        GameObject idle = Child(battlePanel, "idlePanel");
        idle.AddComponent<Text>().text = "Waiting for the next event...";

        GameObject resultPanel = Child(battlePanel, "battleResultPanel", false);
        // The result panel's Animator is kept on battleResult as anim; the Animators added to the
        // end and leaderboard panels are not kept here.
        battleResult.anim = resultPanel.AddComponent<Animator>();
        Fields(battleResult, resultPanel, "playerIconImage", "playerNameText", "playerKills", "enemyIconImage", "enemyNameText", "enemyKills",
            "player1Text", "player1Backbar", "player1Bar", "playerScore", "playerScoreText", "player2Text", "player2BackBar", "player2Bar",
            "enemyScore", "enemyScoreText", "damageText");
        AddButton(resultPanel, "continue", battleResult.ResetPanel);

        GameObject preview = Child(battlePanel, "previewPanel", false);
        Fields(previewer, preview, "headshotImage", "nameText", "ageText", "genderText", "killsText", "strengthImage", "strengthText",
            "bonusStrText", "agilityImage", "agilityText", "bonusAgiText", "defenceImage", "defenceText", "bonusDefText", "smartsImage",
            "smartsText", "bonusSmtText", "bioText", "itemPanel");
        AddButton(preview, "close", () => preview.SetActive(false));

        GameObject endPanel = Child(battlePanel, "endBattlePanel", false);
        endPanel.AddComponent<Animator>();
        Fields(game, endPanel, "positionText", "killsText", "itemsText", "battlesText", "totalXpText");
        // The end panel's continue button runs ResetGame, added here, and SwapPanels, added with
        // the panel swaps below.
        Button endContinue = AddButton(endPanel, "continue", game.ResetGame);

        // The panel swaps
        SwapPanel welcomeSwap = welcomeContinue.gameObject.AddComponent<SwapPanel>();
        welcomeSwap.curPanel = existing;
        welcomeSwap.newPanel = mainPanel;
        welcomeContinue.onClick.AddListener(welcomeSwap.SwapPanels);
        SwapPanel endSwap = endContinue.gameObject.AddComponent<SwapPanel>();
        endSwap.curPanel = endPanel;
        endSwap.newPanel = mainPanel;
        endContinue.onClick.AddListener(endSwap.SwapPanels);

        // Cross references and inspector values
        game.previewer = previewer;
        game.personGenerator = personGenerator;
        game.itemGenerator = itemGenerator;
        game.ItemSelector = itemSelector;
        game.battle = battle;
        game.player = player;
        game.stats = stats;
        game.events = events;
        game.endBattlePanel = endPanel;
        game.mainPanel = mainPanel;
        game.battlePanel = battlePanel;

        itemGenerator.game = game;
        itemGenerator.weaponPrefab = itemPrefab;
        itemGenerator.prefixes = new[] { "Rusty", "Shiny", "Heavy", "Ancient", "Cursed" };
        itemGenerator.meleeNames = new[] { "Sword", "Axe", "Club", "Dagger" };
        itemGenerator.rangedNames = new[] { "Bow", "Crossbow", "Sling" };
        itemGenerator.armourNames = new[] { "Chainmail", "Leather Vest", "Plate Armour" };
        itemGenerator.helmetNames = new[] { "Helm", "Cap", "Hood" };
        itemGenerator.bootsNames = new[] { "Boots", "Sandals", "Greaves" };
        // Each icon array has as many sprites as its name array has names: four melee and three of
        // every other kind.
        itemGenerator.meleeIcons = Sprites("melee", 4);
        itemGenerator.rangedIcons = Sprites("ranged", 3);
        itemGenerator.armourIcons = Sprites("armour", 3);
        itemGenerator.helmetIcons = Sprites("helmet", 3);
        itemGenerator.bootsIcons = Sprites("boots", 3);

        personGenerator.game = game;
        personGenerator.personPrefab = personPrefab;
        // The generator gets twelve first names, twelve last names, six traits and eight
        // headshots, with numTraits 3, minAge 18 and maxAge 60.
        personGenerator.firstNames = new[] { "Ada", "Ben", "Cleo", "Dev", "Eli", "Fay", "Gus", "Hana", "Ivo", "Jun", "Kai", "Lea" };
        personGenerator.lastNames = new[] { "Archer", "Brook", "Carter", "Dale", "Ember", "Frost", "Grove", "Hale", "Irons", "Jett", "Knox", "Lane" };
        personGenerator.allTraits = new[] { "Quick to anger", "Loves a plan", "Never sleeps", "Trusts nobody", "Sings while fighting", "Afraid of the dark" };
        personGenerator.headshots = Sprites("headshot", 8);
        personGenerator.minAge = 18;
        personGenerator.maxAge = 60;
        personGenerator.numTraits = 3;

        itemSelector.game = game;

        battle.game = game;
        battle.personPrefab = personPrefab;
        battle.battlePanel = battlePanel;

        player.game = game;
        player.itemSelector = itemSelector;
        player.itemSelectionPanel = itemSelection;
        player.doBattlePanel = doBattle;
        player.idlePanel = idle;
        player.battleResult = battleResult;
        player.maxHp = 100;
        player.curHp = 100;
        // Nothing in src/ sets playing, and the stat and timer displays refresh only while it is set.
        player.playing = true;

        stats.player = player;
        stats.pFab = pFab;
        // There are six avatars, avatar1 to avatar6. They must be set before the creator's avatar
        // image takes avatars[0] at the end of Build.
        stats.avatars = Sprites("avatar", 6);
        // Rising xp totals, one a level; [1] = 10 matches a new profile's nextXp.
        stats.xpBoundaries = Enumerable.Range(0, 101).Select(level => 5 * level * (level + 1)).ToArray();

        pFab.entryPrefab = entryPrefab;
        // pFab and login hold the PlayerStats component under the name player, while game.player
        // and stats.player are the PlayerHandler.
        pFab.player = stats;
        pFab.loadScreen = loadScreen;
        pFab.leaderboardPanel = leaderboardPanel;

        login.characterCreationPanel = creation;
        login.existingCharacterPanel = existing;
        login.init = init;
        login.player = stats;

        init.startPanel = startPanel;

        events.eventPrefab = eventPrefab;

        previewer.game = game;
        previewer.previewPanel = preview;
        previewer.itemPrefab = itemPrefab;

        battleResult.battleResultPanel = resultPanel;
        battleResult.game = game;
        // Each stat has a bar colour and a back colour that is darker in every channel, for
        // example strength 0.85/0.2/0.2 over 0.4/0.1/0.1.
        battleResult.strCol = new Color(0.85f, 0.2f, 0.2f);
        battleResult.strColBack = new Color(0.4f, 0.1f, 0.1f);
        battleResult.agiCol = new Color(0.2f, 0.8f, 0.3f);
        battleResult.agiColBack = new Color(0.1f, 0.35f, 0.15f);
        battleResult.defCol = new Color(0.2f, 0.4f, 0.9f);
        battleResult.defColBack = new Color(0.1f, 0.2f, 0.4f);
        battleResult.smtCol = new Color(0.7f, 0.3f, 0.9f);
        battleResult.smtColBack = new Color(0.3f, 0.1f, 0.4f);

        // This needs stats.avatars, set above, and shows the first avatar before any is chosen.
        creator.avatarImage.sprite = stats.avatars[0];
        creator.stats = stats;
        creator.mainPanel = mainPanel;
        creator.thisPanel = creation;
        creator.pFab = pFab;
        return game;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// Always makes an active child, adds one component of type T to it and returns the component.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

    /// <summary>
    /// Makes a new active child with a Button whose click calls onClick; the Button is returned so
    /// callers can keep it.
    /// </summary>
    static Button AddButton(GameObject parent, string name, UnityAction onClick)
    {
        Button button = Child<Button>(parent, name);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Each named UI field of the script is a child of the panel named after the field, with that
    /// one component.
    /// </summary>
    static void Fields(object script, GameObject panel, params string[] names)
    {
        foreach (string name in names)
        {
            // GetField finds only public instance fields, so each name must be one on the script's
            // type; for any other name, field is null and the lines below throw
            // NullReferenceException.
            FieldInfo field = script.GetType().GetField(name);
            // Each field gets a new child named after it, even when the same script is filled
            // twice, as the creator is.
            GameObject child = Child(panel, name);
            // The field's type picks what is stored. A GameObject field gets the child itself, a
            // Transform field gets its transform, and any other type, such as Text or Image, gets
            // a new component of that type added to the child.
            field.SetValue(script, field.FieldType == typeof(GameObject) ? child : field.FieldType == typeof(Transform) ? child.transform : child.AddComponent(field.FieldType));
        }
    }

    /// <summary>
    /// A copy of the item prefab, named, with a button on it that selects that item.
    /// </summary>
    static GameObject SelectableItem(GameObject itemPrefab, GameObject panel, string name)
    {
        // Instantiate with a parent puts the copy inside the panel; renaming it lets it be found
        // by name, as in "click item1".
        GameObject copy = Object.Instantiate(itemPrefab, panel.transform);
        copy.name = name;
        // The Button and its listener go on the copy, not the template, and call the copy's own
        // Item.
        copy.AddComponent<Button>().onClick.AddListener(copy.GetComponent<Item>().SelectItem);
        return copy;
    }

    /// <summary>
    /// Names count from 1: Sprites("avatar", 6) makes sprites from avatar1 to avatar6, and a count
    /// of 0 gives an empty array.
    /// </summary>
    static Sprite[] Sprites(string name, int count) => Enumerable.Range(1, count).Select(i => new Sprite(name + i)).ToArray();
}
