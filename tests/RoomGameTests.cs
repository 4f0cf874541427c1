/*
 * Drives the game through Host one line at a time and asserts substrings of the screen text.
 * Expect reloads the scene and clicks once before its pairs, so each test starts in a fresh room,
 * and Collect chains lines to reach a core and come back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomGameTests
{
    /// <summary>
    /// Only the last line's screen is kept, with the cursor lock state appended so tests can check
    /// Locked or None.
    /// </summary>
    static string Play(params string[] lines) => lines.Aggregate("", (_, line) => Host.Play(line)) + " | " + Cursor.lockState;

    // After ENTER ROOM, each line and a text of the screen (and cursor) after it.
    static void Expect(params string[] linesAndTexts)
    {
        Host.Load();
        Play("", "Mouse0");
        // An empty expected text passes on any screen, so such a pair only plays its line.
        for (int i = 0; i < linesAndTexts.Length; i += 2) Assert.Contains(linesAndTexts[i + 1], Play(linesAndTexts[i]));
    }

    // Turns, walks to the core, waits for it to bob into aim, presses E and walks back.
    static string Collect(string turn)
    {
        Play(turn, "45 W");
        // Any stops at the first frame showing RECOVER, so at most 200 frames pass; if none shows
        // it, E is still pressed.
        Enumerable.Range(0, 200).Any(_ => Play("").Contains("RECOVER"));
        return Play("E") + Play("45 S");
    }

    [Fact]
    public void EnterRoomStartsPlay() => Expect("", "ENERGY CORES   0 / 6", "", "Locked");

    [Fact]
    public void MouseTurnsAndPitchStopsAt85Degrees() => Expect("X=45 Y=-100", "(0.09, -1.00, 0.00)", "Y=200", "(0.09, 1.00, 0.00)");

    [Fact]
    public void WalkSprintAndJump() => Expect("50 W", "(0.00, 0.16, 0.36)", "50 W D LeftShift", "(0.51, 0.16, 0.87)",
        "11 Space", "0.29, 0.87)", "", "", "5 Space", "0.24, 0.87)", "30 Space", "0.16, 0.87)");

    [Fact]
    public void FlyRisesAndDescendsWithoutGravity() =>
        Expect("F", "FLIGHT", "50 Space", "", "50", "0.96, 0.00)", "25 LeftControl", "0.56, 0.00)", "F", "WALK", "50", "0.16, 0.00)");

    [Fact]
    public void ResetAndFallingReturnToSpawn() =>
        Expect("20 W Y=-5", "", "R", "", "", "(0.00, 0.16, 0.00) (0.00, 0.00, 1.00)", "160 W", "(0.00, -0.", "200", "(0.00, 0.16, 0.00)");

    [Fact]
    public void PauseAndUnfocusedWindowHaltPlay() => Expect("Escape", "PAUSED - Click to resume", "100 W", "None", "Mouse0", "Locked",
        "100 W Unfocused", "| 0s ", "50 W", "(0.00, 0.16, 0.36)");

    [Fact]
    public void CoresSpinBobAndAreRecoveredOnce()
    {
        Expect("X=7.5", "", "47", "");
        var core = GameObject.all.First(o => o.GetComponent<RoomToken>() != null).transform;
        float y = core.position.y;
        Assert.Equal("(0.82, 0.00, 0.57)", $"{core.forward}");
        do Play(""); while (core.position.y - RoomGame.EyeHeight is > 0.01f or < -0.01f);
        Assert.NotEqual(y, core.position.y);
        Assert.Contains("0 / 6", Play("E"));
        Assert.Contains("1 / 6", Collect(""));
        // Collecting in the same direction again leaves the count at 1, so a recovered core is not
        // counted twice.
        Assert.Contains("1 / 6", Collect(""));
    }

    [Fact]
    public void LastCoreCompletesTheRoomAndPlayAgainReloads()
    {
        Expect("X=-22.5", "");
        for (int i = 0; i < 5; i++) Collect("X=30");
        Assert.Matches("All 6 energy cores recovered in .* None", Collect("X=30"));
        Assert.Contains("0 / 6 | 0s ", Play("Mouse0", "", "Mouse0", ""));
        Assert.Equal(6, GameObject.all.Count(o => o.GetComponent<RoomToken>() != null));
    }
}
