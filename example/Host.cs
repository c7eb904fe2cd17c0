// The host's part, not the game: runs the player loop and turns typed commands into the events that
// a player, the touch screen or the physics would cause, then prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns a single Scene. Each command but "show" and "wait" runs in exactly one 0.02 s frame, so its
/// effects are settled before the answer is printed.
/// </summary>
public class Host
{
    /// <summary>
    /// Set once by the constructor. Every command reaches the managers, player and level through
    /// it.
    /// </summary>
    public readonly Scene scene;

    /// <summary>
    /// Row, Show and most events read the built level, so they work only after this first frame has
    /// run.
    /// </summary>
    public Host(Scene scene)
    {
        this.scene = scene;
        // The first frame: every Start runs and the first level is built.
        PlayerLoop.Frame(0.02f);
    }

    /// <summary>
    /// Reads until end of input. A blank line prints an empty line and runs no frame.
    /// </summary>
    public static void Main()
    {
        Host host = new Host(Scene.Build());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(host.Do(line));
    }

    /// <summary>
    /// Obstacles carry their row number as their name, so "3" selects row 3. Entries that compare
    /// equal to null, as a destroyed Unity object does, are skipped.
    /// </summary>
    public IEnumerable<GameObject> Row(string row)
    {
        return scene.level.allObstacles.Where(o => o != null && o.name == row);
    }

    /// <summary>
    /// Materialised as a list because Show counts and groups it several times.
    /// </summary>
    public List<GameObject> Live()
    {
        return scene.level.allObstacles.Where(o => o != null).ToList();
    }

    /// <summary>
    /// A panel counts as open exactly when its background Image is enabled, the flag Scene.Show
    /// sets.
    /// </summary>
    public static bool Open(GameObject panel)
    {
        return panel.GetComponent<Image>().enabled;
    }

    /// <summary>
    /// Splits into at most two parts, so the argument may contain spaces. For example, "hit 3"
    /// gives verb "hit" and argument "3".
    /// </summary>
    public string Do(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        if (words[0] == "show") return Show();
        if (words[0] == "wait")
        {
            // Invariant culture, so "0.5" is half a second whatever the machine's locale.
            PlayerLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture));
            return "waited " + arg + " s";
        }
        string answer = Event(words[0], arg);
        // The event happened in a frame, which runs to its end.
        PlayerLoop.Frame(0.02f);
        return answer;
    }

    /// <summary>
    /// Sends the message the engine would send for the verb and returns a description. Failed
    /// lookups return early with a reason and change nothing.
    /// </summary>
    string Event(string verb, string arg)
    {
        GameObject player = scene.player.gameObject;
        GameObject found;
        switch (verb)
        {
            case "swipe":
                UIManager.Panels p = scene.ui.panels;
                // Checked in this order, and the first open panel is named. The menu and in-game
                // panels are not in the list, so a swipe over them starts the game.
                foreach (GameObject panel in new[] { p.pnl_continue, p.pnl_restart, p.pnl_gameEnd, p.pnl_settings, p.pnl_rate })
                    if (Open(panel)) return panel.name + " is open and takes the touch";
                scene.gameManager.StartGame();
                return "swiped";
            case "climb":
                Vector3 at = player.transform.position;
                // Only y changes. x and z keep their current values.
                player.transform.position = new Vector3(at.x, float.Parse(arg, CultureInfo.InvariantCulture), at.z);
                return "player at height " + arg;
            case "hit":
                // PlayerController.OnCollisionEnter reads the row back from this enemy's name and
                // passes it to GameOver.
                found = Row(arg).FirstOrDefault(o => o.CompareTag("Enemy"));
                if (found == null) return "no enemy in row " + arg;
                player.SendMessage("OnCollisionEnter", new Collision(found));
                return "the player touched an enemy of row " + arg;
            case "finish":
                // PlayerController compares the collider's object with levelGenerator.finishLine,
                // so any other collider would be ignored.
                player.SendMessage("OnTriggerEnter", scene.level.finishLine.GetComponent<Collider>());
                return "the player entered the finish line";
            case "click":
                // A hidden button has interactable and enabled both false (see Scene.Control), so
                // it is reported rather than clicked.
                found = GameObject.Find(arg);
                Button button = found == null ? null : found.GetComponent<Button>();
                if (button == null) return "no button " + arg;
                if (!button.interactable || !button.enabled) return arg + " is not interactable";
                button.onClick.Invoke();
                return "clicked " + arg;
            case "laser":
                // The laser is the row's obstacle carrying ColorSwap. Its handler ignores any
                // collider but the player's.
                found = Row(arg).FirstOrDefault(o => o.GetComponent<ColorSwap>() != null);
                if (found == null) return "no laser in row " + arg;
                found.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
                return "the player passed the laser of row " + arg;
            case "break":
                found = Row(arg).FirstOrDefault(o => o.GetComponent<Glass>() != null);
                if (found == null) return "no glass in row " + arg;
                // Glass breaks only when the collision's object has a PlayerController.
                found.SendMessage("OnCollisionEnter", new Collision(player));
                return "the player hit the glass of row " + arg;
            case "offscreen":
                // The row is copied first, so handlers that change allObstacles cannot break the
                // loop.
                foreach (GameObject o in Row(arg).ToList())
                    o.SendMessage("OnBecameInvisible");
                return "row " + arg + " is no longer rendered";
            case "trigger":
                found = GameObject.Find(arg);
                Collider2D collider = found == null ? null : found.GetComponent<Collider2D>();
                if (collider == null) return "no Collider2D on " + arg;
                // Scene.Build creates a "Creator" object with a Collider2D, so "trigger Creator"
                // finds one.
                scene.lineSpawner.SendMessage("OnTriggerEnter2D", collider);
                return arg + " entered the line spawner's trigger";
        }
        // "show" and "wait" are handled in Do and never reach this line.
        return "unknown command: " + verb + " (wait, show, swipe, climb, hit, finish, click, laser, break, offscreen, trigger)";
    }

    string Show()
    {
        UIManager ui = scene.ui;
        LevelGenerator level = scene.level;
        List<GameObject> live = Live();
        UIManager.Panels p = ui.panels;
        GameObject[] panels = { p.pnl_menu, p.pnl_inGame, p.pnl_settings, p.pnl_continue, p.pnl_restart, p.pnl_gameEnd, p.pnl_rate };
        // By row, each name is followed by the first letter of each tag. For example, a row "3"
        // holding Enemy, Friend, Enemy prints "3 EFE".
        List<string> lines = new List<string>
        {
            "level " + SaveLoadManager.getLevel() + " from level file " + level.levelNumber,
            "obstacles: " + string.Join(", ", new[] { "Friend", "Enemy", "Neutral" }.Select(t => live.Count(o => o.CompareTag(t)) + " " + t)),
            "by row: " + string.Join(", ", live.GroupBy(o => o.name).Select(r => r.Key + " " + string.Concat(r.Select(o => o.tag[0])))),
            "open panels: " + string.Join(", ", panels.Where(Open).Select(o => o.name)),
            "stage: " + ui.txts.txt_welcome.text + "; bar from " + ui.txts.txt_lvlStart.text + " to " + ui.txts.txt_lvlEnd.text
                + ", filled " + ui.imgs.img_bar.fillAmount.ToString("0.00", CultureInfo.InvariantCulture),
            "time scale " + Time.timeScale.ToString("0.0", CultureInfo.InvariantCulture) + "; timer " + ui.txts.txt_timer.text
                + "; continue question: " + ui.txts.txt_continueQ.text,
            "player at " + scene.player.transform.position + ", colour " + scene.player.GetComponent<MeshRenderer>().material.color,
            "vibration " + (SaveLoadManager.vibrationActive() ? "on" : "off") + "; music volume "
                + ui.Music.GetComponent<AudioSource>().volume + ", icon " + ui.btns.btn_noAds.transform.parent.GetChild(0).GetChild(0).GetComponent<Image>().sprite.name,
            "success rate: " + (ui.txts.successRate.gameObject.activeSelf ? ui.txts.successRate.text : "hidden")
        };
        // Listed after the fixed lines, one line per obstacle that has a CustomMotion.
        foreach (GameObject o in live.Where(o => o.GetComponent<CustomMotion>() != null))
            lines.Add("moving obstacle of row " + o.name + " at " + o.transform.position);
        return string.Join(Environment.NewLine, lines);
    }
}
