/*
 * Plays the game through the example's scenes and commands, with saved prefs in a temporary file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    /// <summary>
    /// Each space-separated entry holds the winning moves for one level, so entry levelNo - 1
    /// belongs to level levelNo. There are 36 entries, and each character is sent as its own key
    /// command.
    /// </summary>
    private static readonly string[] winningMoves = ("dd ddd dddd www ddd dds ass ddd aass aww ddssaa ddd dwwd dddd ddwdsd "
        + "dwwadssd ss ss ss assd assd ddss assd assd ssdd assd ss assd wasdsdwasas wadsas sdddaass daassd wss ssd "
        + "sdssas asddsasas").Split(' ');

    /// <summary>
    /// GetTempFileName creates the file empty, so loading prefs from it starts with no values.
    /// xUnit builds a new instance for each test, so each test gets its own file.
    /// </summary>
    private readonly string prefs = Path.GetTempFileName();
    private readonly StringWriter console = new StringWriter();

    /// <summary>
    /// Saved progress is cleared and Console is redirected before start, so output from start and
    /// from every later command ends up in the captured writer.
    /// </summary>
    public GameTests()
    {
        HistoryManager.clearSavedProgress();
        Console.SetOut(console);
        Program.start(prefs);
    }

    /// <summary>
    /// Only the prefs file is removed; Console stays redirected until the next test's constructor
    /// replaces the writer.
    /// </summary>
    public void Dispose()
    {
        File.Delete(prefs);
    }

    /// <summary>
    /// A command the program refuses fails the test, and the command text is the failure message.
    /// settle runs after every command, so each move finishes before the next one is sent. With no
    /// commands, this only returns the current screen.
    /// </summary>
    private string play(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.True(Program.command(command), command);
            Program.settle();
        }
        return Program.screen();
    }

    /// <summary>
    /// restart loads the chosen level. With an empty moves string the board is left as loaded.
    /// </summary>
    private string playLevel(int levelNo, string moves)
    {
        ProgressManager.setCurrentLevelNo(levelNo);
        play("restart");
        return play(moves.Select(m => m.ToString()).ToArray());
    }

    [Fact]
    public void EveryLevelIsWonByItsMovesAndLoadsTheNext()
    {
        // Levels 1 to 35 must each show the next level's number once their moves are played. Level
        // 36 is checked on its own, because winning it leads to the level select scene, which
        // lists all 36 levels and hides back.
        for (int levelNo = 1; levelNo < 36; levelNo++)
        {
            Assert.Contains("level: " + LevelNumberConverter.intToString(levelNo + 1) + "\n", playLevel(levelNo, winningMoves[levelNo - 1]));
        }
        Assert.Equal("scene: LevelSelect\nlevels: " + string.Join(" ", Enumerable.Range(1, 36).Select(LevelNumberConverter.intToString))
            + "\nback: hidden", playLevel(36, winningMoves[35]));
    }

    [Fact]
    public void MoveMergeAndStuck()
    {
        // On level 2 the first d moves one 木 to the right. The second d merges the two into 林 and
        // logs that it was added to the dictionary.
        Assert.Contains("\nw c木 c木 e林\n", playLevel(2, "d"));
        Assert.Contains("\nw w c林 e林\n", play("d"));
        Assert.Contains("林 was added to the dictionary", console.ToString());
        // On level 10, s cannot change the board, so the move is rejected and the last thing
        // printed is the wrong sound.
        Assert.Contains("\ne森 w\nc木 w\nc木 c木\n", playLevel(10, "s"));
        Assert.EndsWith("sound: wrong\n", console.ToString());
    }

    [Fact]
    public void FillTurnsOnADecorationAndRemoveClearsTheSlot()
    {
        // The first d fills a slot and turns on one decoration. The second d moves the tile off
        // that slot again.
        Assert.Contains("\nw c木 w e木\n", playLevel(5, "d"));
        Assert.Contains("decorations on: 1", Program.screen());
        Assert.Contains("\nw w c木 e木\n", play("d"));
    }

    [Fact]
    public void UndoAfterARemoveStillLetsTheLevelBeWon()
    {
        // The undo after the second move must restore the filled slot, so that the next two moves
        // still win level 5. The last line shows that leaving for the dictionary and coming back
        // does not break undo.
        Assert.Contains("\nw w c木 e木\n", playLevel(5, "dd"));
        Assert.Contains("\nw c木 w e木\n", play("undo"));
        Assert.Contains("level: 六", play("d", "d"));
        Assert.Contains("level: 五\nw c木 w e木\n", playLevel(5, "d"));
        Assert.Contains("level: 五\nw c木 w e木\n", play("dict", "back", "undo", "d"));
    }

    [Fact]
    public void SwipesMoveLikeKeys()
    {
        playLevel(4, "");
        // Two upward swipes put 炎 at the top. A left swipe afterwards leaves the column as it was.
        Assert.Contains("\nc炎\nw\nw\n", play("swipe up", "swipe up"));
        Assert.Contains("\nc炎\nw\nw\n", play("swipe left"));
    }

    [Fact]
    public void MenuHoldsInputUntilClosed()
    {
        // While the menu is open, d does not move the tile; once it is closed, the same key does.
        Assert.Contains("\nc木 w e木\nmenu: open", play("menu", "d"));
        Assert.Contains("\nw c木 e木\nmenu: closed", play("close", "d"));
    }

    [Fact]
    public void LevelSelectPicksALevelAndBackResumesTheBoard()
    {
        playLevel(1, "d");
        // Visiting level 3 and then going back to 1 makes three levels visible, while the current
        // level stays 1.
        ProgressManager.setCurrentLevelNo(3);
        ProgressManager.setCurrentLevelNo(1);
        Assert.Equal("scene: LevelSelect\nlevels: 一 二 三\nback: shown", play("levels"));
        Assert.Contains("\nw c木 e木\n", play("back"));
        Assert.Contains("level: 三\nc日 c月 w w e明\n", play("levels", "3"));
    }

    [Fact]
    public void DictionaryShowsDiscoveredAndReturnsToTheSameBoard()
    {
        playLevel(2, "dd");
        // The first line of the dictionary screen is skipped, so the entries start at index 1 and
        // there is one line per character plus one. A character not yet discovered shows locked on
        // the line after it.
        var cells = play("dict").Split('\n');
        Assert.Equal("木 mù 树木", cells[1]);
        Assert.Equal("林 lín 树林 / 木+木", cells[2]);
        Assert.Equal(DictionaryManager.getCharacters().Count, cells.Length - 1);
        Assert.Equal("locked", cells[cells.ToList().FindIndex(c => c.StartsWith("月")) + 1]);
        Assert.Contains("\nw w c林 e林\n", play("back"));
    }

    [Fact]
    public void DiscoveryShakesTheDictionaryButtonOnce()
    {
        playLevel(2, "d");
        // Here run(2) is used instead of settle, so the button's animation state is read while the
        // move is still fresh. Only the first discovery of 林 should leave it shaking; a repeat
        // ends in Idle.
        Program.command("d");
        Program.run(2);
        Assert.True(Program.boardUI.dictionaryButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Shake"));
        playLevel(2, "d");
        Program.command("d");
        Program.run(2);
        Assert.True(Program.boardUI.dictionaryButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));
    }

    [Fact]
    public void ProgressAndSoundSettingsLastToTheNextStart()
    {
        playLevel(1, "dd");
        play("music", "bgm");
        // The console is emptied before the restart, so the last check sees only output from after
        // start reloads the saved prefs.
        console.GetStringBuilder().Clear();
        Program.start(prefs);
        Assert.Contains("level: 二\n", Program.screen());
        Assert.Contains("music: off, bgm: off", play("d"));
        Assert.DoesNotContain("sound:", console.ToString());
    }

    [Fact]
    public void BackdropFollowsTheLevel()
    {
        playLevel(12, "");
        // On level 12 exactly one of the eight backdrops is active, the one at index 2.
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 8).Where(i => Program.backgroundManager.BgList[i].activeSelf));
    }

    [Fact]
    public void ProgressRules()
    {
        // Going back to a lower level keeps the highest level reached visible, and a level past 36
        // is clamped to 36.
        ProgressManager.setCurrentLevelNo(5);
        ProgressManager.setCurrentLevelNo(2);
        Assert.Equal(5, ProgressManager.getMaxVisibleLevelNo());
        ProgressManager.setCurrentLevelNo(37);
        Assert.Equal(36, ProgressManager.getCurrentLevelNo());
    }

    [Fact]
    public void RestartPutsTheStartBoardBackWithNoHistory()
    {
        // After restart, undo neither changes the board nor plays the undo sound, since the
        // history is empty.
        playLevel(2, "d");
        Assert.Contains("\nc木 c木 w e林\n", play("restart"));
        console.GetStringBuilder().Clear();
        Assert.Contains("\nc木 c木 w e林\n", play("undo"));
        Assert.DoesNotContain("sound: undo", console.ToString());
    }

    [Fact]
    public void AStuckMoveLeavesNoHistory()
    {
        // w is stuck after d, so it records nothing; the single undo therefore takes back the d.
        Assert.Contains("\nw c木 e木\n", playLevel(1, "dw"));
        Assert.EndsWith("sound: wrong\n", console.ToString());
        Assert.Contains("\nc木 w e木\n", play("undo"));
    }

    [Fact]
    public void MergeLooksUpTheRuleInEachDirection()
    {
        MergeRuleManager.loadRulesIfNotLoaded();
        // The moving tile sits at (1,1) and the target at (0,0). The tests show that the result
        // depends on the direction: 木 onto 亻 gives 休 to the left, the reverse order gives it to
        // the right, and 亻 onto 木 to the left gives no merge.
        Func<char, char, UserInput, char?> merge = (current, target, direction) => MergeRuleManager.tryMerge(
            Tile.createCharacterTile(current, 1, 1), Tile.createCharacterTile(target, 0, 0), direction)?.getChar();
        Assert.Equal('休', merge('木', '亻', UserInput.Left));
        Assert.Equal('休', merge('亻', '木', UserInput.Right));
        Assert.Equal('森', merge('林', '木', UserInput.Up));
        Assert.Equal('森', merge('木', '林', UserInput.Down));
        Assert.Null(merge('亻', '木', UserInput.Left));
        Assert.Null(merge('日', '女', UserInput.Right));
    }

    [Fact]
    public void LevelTokensGiveTileTypes()
    {
        // Each tile is written as its type name followed by its character, with the '\0' character
        // left out.
        Func<Tile, string> token = t => t.getType() + (t.getChar() == '\0' ? "" : t.getChar().ToString());
        Assert.Equal("Expecting吕 None None", string.Join(" ", Enumerable.Range(0, 3).Select(c => token(LevelLoadManager.loadLevel(13)[0, c]))));
        Assert.Equal("Character亻 Character亻 ExpectingRemove亻 Character门 Expecting们",
            string.Join(" ", Enumerable.Range(0, 5).Select(c => token(LevelLoadManager.loadLevel(14)[1, c]))));
        Assert.Equal(TileType.Empty, LevelLoadManager.loadLevel(14)[0, 2].getType());
    }

    [Fact]
    public void ExplanationDropsAnEmptyPart()
    {
        // 木 gives only its first part with no newline, while 林 joins both of its parts with a
        // newline.
        Assert.Equal("树木", DictionaryManager.getExplanation('木'));
        Assert.Equal("树林\n木+木", DictionaryManager.getExplanation('林'));
    }
}
