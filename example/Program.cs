/*
 * Starts the game in a console: builds the Board, LevelSelect and Dictionary scenes as the editor
 * scenes wire them, runs frames at 60 a second, turns typed commands into key presses, swipes and
 * button clicks, and prints what the screen shows after the board settles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main points PlayerPrefs at a file in the user's home folder, registers three scene builders with
/// Host and loads the board, then loops. Each typed command goes to command, which checks
/// Host.sceneName and then feeds Input, calls a manager method or invokes a button's onClick. A
/// taken command is followed by settle, and screen then rebuilds the text view from the live
/// objects. The static manager fields are the state all of these share: each builder fills its own,
/// and because loadScene drops every object, only the current scene's fields point at live objects.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame of game time, so the 60 frames that settle runs make one second.
    /// </summary>
    private const float frameTime = 1 / 60f;
    /// <summary>
    /// A pressed key lasts through the next Host.step, which ends with Input.clear.
    /// </summary>
    private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> { { "w", KeyCode.W }, { "a", KeyCode.A }, { "s", KeyCode.S }, { "d", KeyCode.D } };
    /// <summary>
    /// Unit directions; command scales them to a swipe a tenth of the screen width long, 108 pixels
    /// at 1080 wide.
    /// </summary>
    private static readonly Dictionary<string, Vector2> swipes = new Dictionary<string, Vector2> { { "up", new Vector2(0, 1) }, { "down", new Vector2(0, -1) }, { "left", new Vector2(-1, 0) }, { "right", new Vector2(1, 0) } };
    /// <summary>
    /// Maps a foreground tile's sprite name to its token letter in board(); a sprite name missing
    /// here makes board() throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<string, string> kinds = new Dictionary<string, string> { { "Character", "c" }, { "Expecting", "e" }, { "Fulfilled", "f" }, { "ExpectingRemove", "r" } };

    public static GameManager gameManager;
    public static BackgroundManager backgroundManager;
    public static AudioManager audioManager;
    public static BoardUIManager boardUI;
    public static MoreMenuElementComponent moreMenuElement;
    public static LevelSelectUIManager levelSelect;
    public static DictionaryUIManager dictionary;

    public static void Main()
    {
        // Progress is saved outside the program folder, so it carries over between runs.
        start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tilemerge-prefs"));
        Console.WriteLine(screen());
        string line;
        // Stops on end of input (null) as well as on "quit"; the screen is printed after every
        // line, taken or not.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (command(line.Trim()))
            {
                // Presses, touches and scene fades only take effect once frames run.
                settle();
            }
            Console.WriteLine(screen());
        }
    }

    public static void start(string prefsPath)
    {
        // The fixed portrait size is the base for the swipe centre and length and for every
        // full-screen UI object the builders make.
        Screen.width = 1080;
        Screen.height = 1920;
        PlayerPrefs.path = prefsPath;
        // Host.loadScene runs a builder with messages held back, so a builder can set fields after
        // AddComponent and Awake still sees them.
        Host.registerScene("Board", buildBoard);
        Host.registerScene("LevelSelect", buildLevelSelect);
        Host.registerScene("Dictionary", buildDictionary);
        Host.loadScene("Board");
    }

    /// <summary>
    /// Applies one command and returns whether it was taken; frames are not run.
    /// </summary>
    public static bool command(string name)
    {
        // Every branch checks the current scene, so a word taken in one scene is an unknown
        // command in the others.
        var scene = Host.sceneName;
        if (scene == "Board" && keys.ContainsKey(name))
        {
            Input.press(keys[name]);
        }
        else if (scene == "Board" && name.StartsWith("swipe ") && swipes.ContainsKey(name.Substring(6)))
        {
            // Integer division puts the touch at the screen centre, (540, 960).
            var start = new Vector2(Screen.width / 2, Screen.height / 2);
            var way = swipes[name.Substring(6)];
            // The Began touch gets a frame of its own, so it is seen apart from the Moved touch.
            Input.setTouches(new Touch { phase = TouchPhase.Began, position = start });
            Host.step(frameTime);
            // "swipe left" moves 108 pixels to (432, 960); this Moved touch is only read by the
            // first frame of settle.
            var end = new Vector2(start.x + way.x * Screen.width * 0.1f, start.y + way.y * Screen.width * 0.1f);
            Input.setTouches(new Touch { phase = TouchPhase.Moved, position = end });
        }
        else if (scene == "Board" && name == "undo")
        {
            gameManager.undoHandler();
        }
        else if (scene == "Board" && name == "restart")
        {
            gameManager.restart();
        }
        else if (scene == "Board" && name == "menu")
        {
            boardUI.showMenu();
        }
        else if (scene == "Board" && name == "close")
        {
            // Closing hides the menu through both the board UI and the menu element component.
            boardUI.hideMenu();
            moreMenuElement.hideMenuCanvas();
        }
        else if (scene == "Board" && name == "music")
        {
            audioManager.MusicObj.GetComponent<Toggle>().isOn ^= true;
            audioManager.ChangeMusic();
        }
        else if (scene == "Board" && name == "bgm")
        {
            audioManager.BGMObj.GetComponent<Toggle>().isOn ^= true;
            audioManager.ChangeBGM();
        }
        else if (scene == "Board" && name == "levels")
        {
            gameManager.jumpToLevelSelectScene(true);
        }
        else if (scene == "Board" && name == "dict")
        {
            gameManager.jumpToDictionaryScene();
        }
        else if (scene == "LevelSelect" && name == "back" && levelSelect.backButton.activeSelf)
        {
            // With the back button hidden, "back" fails this test and the int parse below, and
            // ends as an unknown command.
            levelSelect.backButton.GetComponent<Button>().onClick.Invoke();
        }
        else if (scene == "LevelSelect" && int.TryParse(name, out var levelNo) && levelButton(levelNo) is GameObject button)
        {
            button.GetComponent<Button>().onClick.Invoke();
        }
        else if (scene == "Dictionary" && name == "back")
        {
            dictionary.returnToLevel();
        }
        else
        {
            Console.WriteLine("unknown command: " + name);
            // A false result makes Main skip settle and only reprint the screen.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs frames for a second, then on while a scene fades.
    /// </summary>
    public static void settle()
    {
        run(60);
        while (Initiate.isFading())
        {
            run(1);
        }
    }

    public static void run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.step(frameTime);
        }
    }

    public static string screen()
    {
        // The first line always names the scene; the rest depends on it.
        var text = new List<string> { "scene: " + Host.sceneName };
        if (Host.sceneName == "Board")
        {
            text.Add("level: " + boardUI.levelTitle.GetComponent<Text>().text);
            text.AddRange(board());
            // The decoration count is the number of ObjList entries whose own active flag is set.
            text.Add(string.Format("menu: {0}, music: {1}, bgm: {2}, decorations on: {3}",
                boardUI.moreMenuCanvas.GetComponent<Canvas>().enabled ? "open" : "closed",
                audioManager.MusicObj.GetComponent<Toggle>().isOn ? "on" : "off",
                audioManager.BGMObj.GetComponent<Toggle>().isOn ? "on" : "off",
                backgroundManager.ObjList.Count(o => o.activeSelf)));
        }
        else if (Host.sceneName == "LevelSelect")
        {
            // Only active children of content are listed, so the inactive template, which sits
            // under the canvas, never appears.
            var labels = buttons().Select(b => b.transform.GetChild(0).gameObject.GetComponent<Text>().text);
            text.Add("levels: " + string.Join(" ", labels));
            text.Add("back: " + (levelSelect.backButton.activeSelf ? "shown" : "hidden"));
        }
        else
        {
            // This branch serves the Dictionary scene: each active cell prints "locked" when its
            // thumbnail is inactive, otherwise its sprite name, pronunciation and explanation,
            // with line breaks turned into " / ".
            foreach (Transform cell in children(dictionary.content))
            {
                var controller = cell.gameObject.GetComponent<DictionaryCellController>();
                text.Add(!controller.thumbnail.activeSelf ? "locked" : string.Format("{0} {1} {2}",
                    controller.thumbnail.GetComponent<Image>().sprite.name,
                    controller.pronounciation.GetComponent<Text>().text,
                    controller.explanation.GetComponent<Text>().text.Replace("\n", " / ")));
            }
        }
        return string.Join("\n", text);
    }

    /// <summary>
    /// One row of level-file tokens per board row, read off the tiles' sprites: f is a filled slot,
    /// w an empty cell and n no cell.
    /// </summary>
    private static IEnumerable<string> board()
    {
        // Each background tile stands for one cell at a whole world position, with y growing
        // upward.
        var cells = Host.sceneObjects.Where(o => o.name == "Background Tile").ToList();
        // Rows are flipped so the highest y comes first: with height 5, a tile at y 5 lands in row
        // 0 and one at y 1 in row 4. Tiles are expected at y of 1 or more and x of 0 or more, and
        // with no background tile at all, Max throws.
        int height = (int) Math.Round(cells.Max(o => o.transform.position.y));
        int width = (int) Math.Round(cells.Max(o => o.transform.position.x)) + 1;
        var tokens = new string[height, width];
        foreach (var cell in cells)
        {
            // Cell positions are rounded, so small float drift still hits the right slot.
            tokens[height - (int) Math.Round(cell.transform.position.y), (int) Math.Round(cell.transform.position.x)] = "w";
        }
        foreach (var tile in Host.sceneObjects.Where(o => o.name == "Foreground Tile"))
        {
            // The token is the kind letter and then the sprite name of the tile's first child: a
            // Fulfilled tile whose child sprite is named "k" gives "fk".
            var kind = kinds[tile.GetComponent<SpriteRenderer>().sprite.name];
            var ch = tile.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite.name;
            // A foreground token overwrites the w written for the same cell.
            tokens[height - (int) Math.Round(tile.transform.position.y), (int) Math.Round(tile.transform.position.x)] = kind + ch;
        }
        for (int row = 0; row < height; row++)
        {
            // Positions that no tile wrote are still null and print as n.
            yield return string.Join(" ", Enumerable.Range(0, width).Select(col => tokens[row, col] ?? "n"));
        }
    }

    private static IEnumerable<GameObject> buttons()
    {
        return children(levelSelect.content).Select(t => t.gameObject);
    }

    private static GameObject levelButton(int levelNo)
    {
        // Buttons carry numeral labels, so the number is converted the same way Awake labelled
        // them before comparing.
        var label = LevelNumberConverter.intToString(levelNo);
        // No match gives null, which fails the pattern test in command.
        return buttons().FirstOrDefault(b => b.transform.GetChild(0).gameObject.GetComponent<Text>().text == label);
    }

    private static IEnumerable<Transform> children(GameObject parent)
    {
        // Only active children count; the list is built at once.
        return Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i))
            .Where(t => t.gameObject.activeSelf).ToList();
    }

    /// <summary>
    /// A UI object with a RectTransform of the given size, an Image and the given parent.
    /// </summary>
    private static GameObject uiObject(string name, GameObject parent, float width, float height)
    {
        var gameObject = new GameObject(name);
        // In the stub engine, the RectTransform replaces the plain transform, and the size is set
        // on it.
        var rect = gameObject.AddComponent<RectTransform>();
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        gameObject.AddComponent<Image>();
        if (parent != null)
        {
            // SetParent keeps the world position, so a new object at the origin gets a local
            // offset of minus its parent's position.
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject;
    }

    private static GameObject animated(string name, GameObject parent)
    {
        var gameObject = uiObject(name, parent, 200, 100);
        gameObject.AddComponent<Animator>();
        return gameObject;
    }

    private static void buildBoard()
    {
        // The camera is handed to GameManager and can also be found through Camera.main.
        var camera = new GameObject("Main Camera").AddComponent<Camera>();

        var scenery = uiObject("Background", null, Screen.width, Screen.height);
        // GameManager and BackgroundManager live on the same background object.
        gameManager = scenery.AddComponent<GameManager>();
        gameManager.mainCamera = camera;
        backgroundManager = scenery.AddComponent<BackgroundManager>();
        backgroundManager.BgList = new List<GameObject>();
        // All eight backdrops start inactive.
        for (int i = 0; i < 8; i++)
        {
            var backdrop = uiObject("Backdrop " + i, scenery, Screen.width, Screen.height);
            backdrop.SetActive(false);
            backgroundManager.BgList.Add(backdrop);
        }
        backgroundManager.TowerList = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            var tower = uiObject("Tower " + i, scenery, 200, 600);
            // The towers sit 600 units below the background's centre.
            tower.transform.localPosition = new Vector3(0, -600, 0);
            backgroundManager.TowerList.Add(tower);
        }
        uiObject("Cloud", scenery, 400, 200).AddComponent<BgMove>().MoveTime = 40;
        var boat = uiObject("Boat", scenery, 300, 150);
        boat.AddComponent<ShipMove>().MoveTime = 20;
        var balloon = uiObject("Balloon", scenery, 150, 200);
        var flight = balloon.AddComponent<ShipMove>();
        flight.MoveTime = 30;
        flight.IsFly = true;
        var tree = uiObject("Tree", scenery, 200, 300);
        // The tree and house start fully transparent, with an AppearingAnimator each.
        tree.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        tree.AddComponent<AppearingAnimator>();
        var house = uiObject("House", scenery, 300, 300);
        house.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        house.AddComponent<AppearingAnimator>();
        var birds = uiObject("Birds", scenery, 200, 100);
        birds.AddComponent<BgMove>().MoveTime = 15;
        // screen() counts the active entries of this list; every entry starts inactive.
        backgroundManager.ObjList = new List<GameObject> { boat, balloon, tree, house, birds };
        foreach (var decoration in backgroundManager.ObjList)
        {
            decoration.SetActive(false);
        }

        // The stub AudioSource prints "sound: " and the clip name unless muted, so these clip
        // names are what the console shows.
        var sound = new GameObject("Audio");
        sound.AddComponent<AudioSource>();
        audioManager = sound.AddComponent<AudioManager>();
        audioManager.moveSoundEffects = new List<AudioClip> { new AudioClip("move1"), new AudioClip("move2"), new AudioClip("move3") };
        audioManager.undoSoundEffect = new AudioClip("undo");
        audioManager.wrongSoundEffect = new AudioClip("wrong");
        audioManager.rightSoundEffect = new AudioClip("right");
        audioManager.combineSoundEffect = new AudioClip("combine");
        // The background music plays through its own object and AudioSource.
        audioManager.BGM = new GameObject("BGM");
        audioManager.BGM.AddComponent<AudioSource>();

        var canvas = uiObject("Canvas", null, Screen.width, Screen.height);
        boardUI = canvas.AddComponent<BoardUIManager>();
        boardUI.levelTitle = uiObject("Level Title", canvas, 400, 100);
        boardUI.levelTitle.AddComponent<Text>();
        boardUI.dictionaryButton = animated("Dictionary Button", canvas);
        // The menu canvas is a root object whose Canvas starts disabled; screen() reports "open"
        // or "closed" from that flag.
        boardUI.moreMenuCanvas = uiObject("More Menu Canvas", null, Screen.width, Screen.height);
        boardUI.moreMenuCanvas.AddComponent<Canvas>().enabled = false;
        boardUI.moreMenuBackground = animated("More Menu Background", boardUI.moreMenuCanvas);
        boardUI.moreMenuPanel = animated("More Menu Panel", boardUI.moreMenuCanvas);
        // The menu element gets a reference back to the board UI.
        moreMenuElement = boardUI.moreMenuPanel.AddComponent<MoreMenuElementComponent>();
        moreMenuElement.uiManager = boardUI;
        // Both toggles are children of the menu panel; command flips them and screen() reads them.
        audioManager.MusicObj = uiObject("Music", boardUI.moreMenuPanel, 100, 100);
        audioManager.MusicObj.AddComponent<Toggle>();
        audioManager.BGMObj = uiObject("BGM Toggle", boardUI.moreMenuPanel, 100, 100);
        audioManager.BGMObj.AddComponent<Toggle>();
    }

    private static void buildLevelSelect()
    {
        var canvas = uiObject("Canvas", null, Screen.width, Screen.height);
        levelSelect = canvas.AddComponent<LevelSelectUIManager>();
        levelSelect.content = uiObject("Content", canvas, Screen.width, Screen.height);
        // The template button keeps its Label as child 0, where Awake, screen() and levelButton
        // read the text. Being inactive and under the canvas rather than content, it never appears
        // among the listed buttons.
        levelSelect.levelButton = uiObject("Level Button", canvas, 200, 200);
        levelSelect.levelButton.AddComponent<Button>();
        uiObject("Label", levelSelect.levelButton, 200, 200).AddComponent<Text>();
        levelSelect.levelButton.SetActive(false);
        levelSelect.backButton = uiObject("Back Button", canvas, 200, 100);
        // Awake sets whether this button is shown; its click resumes the board.
        levelSelect.backButton.AddComponent<Button>().onClick.AddListener(levelSelect.returnToLevel);
    }

    private static void buildDictionary()
    {
        var canvas = uiObject("Canvas", null, Screen.width, Screen.height);
        dictionary = canvas.AddComponent<DictionaryUIManager>();
        dictionary.contentContainer = uiObject("Content Container", canvas, Screen.width, Screen.height);
        // The cells go under content, which carries the grid layout that DictionaryUIManager
        // configures.
        dictionary.content = uiObject("Content", dictionary.contentContainer, Screen.width, Screen.height);
        dictionary.content.AddComponent<AutoGridLayout>();
        // The sample cell keeps child order thumbnail, pronunciation, explanation, starts inactive
        // and is handed over as the template.
        var cell = uiObject("Cell", canvas, 300, 300);
        var controller = cell.AddComponent<DictionaryCellController>();
        controller.thumbnail = uiObject("Thumbnail", cell, 200, 200);
        controller.pronounciation = uiObject("Pronunciation", cell, 300, 50);
        controller.pronounciation.AddComponent<Text>();
        controller.explanation = uiObject("Explanation", cell, 300, 50);
        controller.explanation.AddComponent<Text>();
        controller.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
        cell.SetActive(false);
        dictionary.sampleCell = cell;
        // The back button is wired as well, though command calls returnToLevel directly.
        uiObject("Back Button", canvas, 200, 100).AddComponent<Button>().onClick.AddListener(dictionary.returnToLevel);
    }
}
