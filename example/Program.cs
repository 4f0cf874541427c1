/*
 * Loads the room scene once, then turns each input line into held keys, mouse motion and a frame
 * count (a leading number, or one frame if the first word isn't a number), runs that many frames
 * and prints the first RoomGame's view pose followed by the last frame's GUI texts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine's part: plays each line of standard input and prints the screen.
Host.Load();
for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Host.Play(line));

public static class Host
{
    public static void Load()
    {
        SceneManager.scenes = new Action[] { RoomBuilder.Build };
        SceneManager.LoadScene(0);
    }

    public static string Play(string line)
    {
        var words = line.Split();
        // Sums every word with that prefix, so "X=3 X=2" gives 5 on each frame played, and a line
        // with no such word gives 0.
        float Mouse(string axis) => words.Where(w => w.StartsWith(axis)).Sum(w => float.Parse(w[2..]));
        var keys = Enum.GetValues<KeyCode>().Where(key => words.Contains($"{key}")).ToHashSet();
        Application.isFocused = !words.Contains("Unfocused");
        float x = Mouse("X="), y = Mouse("Y=");
        for (int i = int.TryParse(words[0], out int frames) ? frames : 1; i > 0; i--) PlayerLoop.Frame(keys, x, y);
        var view = GameObject.all.Select(o => o.GetComponent<RoomGame>()).First(game => game != null).view;
        return string.Join(" | ", GUI.texts.Prepend($"{view.position} {view.forward}")).Replace('\n', ' ');
    }
}
