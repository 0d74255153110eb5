// Does the engine's part for one level: builds the scene that the editor would hold, reads
// arrow-key presses ("3.0 left", one a line) from standard input and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in code, one task and one worker group per Charts entry, and drives EngineLoop
/// one frame at a time.
/// </summary>
public class Level
{
    /// <summary>
    /// Each Run step moves the clock on by this, 1/60 s, so at 120 bpm a beat is 30 frames.
    /// </summary>
    public const float FrameTime = 1 / 60f;

    /// <summary>Each task's notes, sorted by room and beat.</summary>
    public static readonly (int room, int beat, Side side)[][] Charts = {
        new[] { (1, 0, Side.LEFT), (1, 2, Side.UP), (2, 0, Side.DOWN), (2, 2, Side.RIGHT) },
        new[] { (3, 0, Side.RIGHT), (3, 2, Side.DOWN), (4, 0, Side.UP), (4, 2, Side.LEFT) },
    };

    public LevelController level;
    public UIManager ui;
    public ResultUIController result;

    public static Level Build()
    {
        // Without this, behaviours from an earlier Build in the same process would keep running
        // and the clock would not start again from zero.
        EngineLoop.Reset();
        // Prefabs are assets, not in the scene: they wait under an inactive holder.
        var prefabs = new GameObject("Prefabs");
        // An inactive parent keeps its children out of activeInHierarchy, so EngineLoop never
        // starts or updates the Note and dial templates placed under it.
        prefabs.SetActive(false);
        GameObject notePrefab = Child(prefabs, "Note");
        notePrefab.AddComponent<Note>();

        var l = new Level { level = new GameObject("Level").AddComponent<LevelController>() };
        // 120 bpm is 0.5 s a beat and, at four beats a room, 2 s a room, so room 1 begins at 2 s.
        l.level.bpm = 120;
        l.level.tempoIndicator = new GameObject("Tempo").AddComponent<TempoIndicator>();
        l.level.taskers = new GameObject[Charts.Length];
        l.level.workers = new Worker[Charts.Length];
        for (int i = 0; i < Charts.Length; ++i)
        {
            var task = new GameObject("Task" + i);
            // Stays off until LevelController reaches beat 0 of its startRoom, so its Start and
            // Update wait until then too.
            task.SetActive(false);
            task.AddComponent<Animator>();
            TaskController tc = task.AddComponent<TaskController>();
            // Child order matters: NoteGroup, Back, Frame and Line take indices 0 to 3, and the
            // tests read Line's Edge animator through GetChild(3).GetChild(0).
            tc.noteGroup = Child(task, "NoteGroup");
            Child(task, "Back");
            Child(task, "Frame");
            Child(Child(task, "Line"), "Edge").AddComponent<Animator>();
            tc.target = new GameObject("Marker" + i);
            for (int k = 0; k < 3; ++k)
            {
                Child(tc.target, "Mark" + k).SetActive(k == 0);
            }
            // Task 0 starts at room 1 and task 1 at room 3, matching Charts, whose notes for task
            // i fill rooms 1 + 2i and 2 + 2i.
            tc.startRoom = 1 + 2 * i;
            tc.duration = 2;
            tc.notePrefab = notePrefab;
            tc.perfectJudge = Child(prefabs, "PERFECT");
            tc.goodJudge = Child(prefabs, "GOOD");
            tc.badJudge = Child(prefabs, "BAD");
            tc.missJudge = Child(prefabs, "MISS");
            tc.notes = new List<Note>();
            foreach (var n in Charts[i])
            {
                // Made with new, not AddComponent, so this Note is never registered with
                // EngineLoop and runs no Update; it carries room, beat, side and pattern to
                // AddNote.
                tc.AddNote(new Note { room = n.room, beat = n.beat, side = n.side, pattern = Pattern.NORMAL });
            }
            l.level.taskers[i] = task;

            Worker w = new GameObject("Workers" + i).AddComponent<Worker>();
            for (int k = 0; k < 4; ++k)
            {
                Child(w.gameObject, "Worker" + k).AddComponent<Animator>();
            }
            w.taskController = tc;
            w.stopPositions = new[] { 10.5f, 9f, 7.5f, 6f };
            l.level.workers[i] = w;
        }

        l.ui = new GameObject("UI").AddComponent<UIManager>();
        l.ui.level = l.level.gameObject;
        GameObject dial = Child(prefabs, "Dial");
        RadialProgress rp = dial.AddComponent<RadialProgress>();
        rp.CenterImage = Child(dial, "Center").AddComponent<Image>();
        rp.LoadingBar = Child(dial, "Bar").AddComponent<Image>();
        rp.TextPercent = Child(dial, "Percent").AddComponent<Text>();
        l.ui.TaskUIOrigin = dial;
        l.ui.taskSprites = Charts.Select((c, i) => new Sprite { name = "Task" + i }).ToArray();

        var screen = new GameObject("Result");
        l.result = screen.AddComponent<ResultUIController>();
        // Filled as the inspector would, field by field.
        foreach (string t in new[] { "Perfect", "Good", "Bad", "Miss", "Combo", "Percent" })
        {
            // Reflection needs each name to match a public field of ResultUIController exactly: a
            // renamed field makes GetField return null and Build throw at run time, not at compile
            // time.
            typeof(ResultUIController).GetField(t + "Text").SetValue(l.result, Child(screen, t).AddComponent<Text>());
        }
        foreach (char g in "SABCDF")
        {
            typeof(ResultUIController).GetField("Grade" + g).SetValue(l.result, new Sprite { name = g.ToString() });
        }
        l.result.FullCombo = Child(screen, "FullCombo");
        l.result.FullCombo.SetActive(false);
        l.result.Grade = Child(screen, "Grade").AddComponent<Image>();
        l.result.nextButton = Child(screen, "Next").AddComponent<Button>();
        screen.SetActive(false);
        l.ui.resultScreen = screen;
        return l;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var g = new GameObject(name);
        // A new object sits at the world origin, so keeping the world position on parenting leaves
        // localPosition at zero; children keep the order they were added in, which GetChild relies
        // on.
        g.transform.parent = parent.transform;
        return g;
    }

    public TaskController Task(int i) => level.taskers[i].GetComponent<TaskController>();

    /// <summary>
    /// Runs frames until the result screen shows or the clock reaches `until`; each press still
    /// to come goes to the frame whose time first reaches it.
    /// </summary>
    public void Run(IEnumerable<(float at, string key)> presses, float until = 60)
    {
        // Presses at or before the current clock are dropped, so calling Run again with the same
        // list, as the tests do with rising limits, goes on from where it stopped without
        // replaying them.
        var queue = new Queue<(float at, string key)>(presses.Where(p => p.at > Time.time).OrderBy(p => p.at));
        while (!result.gameObject.activeSelf && Time.time < until)
        {
            var keys = new List<string>();
            // The frame about to run ends at Time.time + FrameTime, so a press at 2.625 s (157.5
            // frames) goes to the frame that moves the clock from about 2.617 to 2.633 s; several
            // presses in one frame are all passed, and the same key twice counts once.
            while (queue.Count > 0 && queue.Peek().at <= Time.time + FrameTime)
            {
                keys.Add(queue.Dequeue().key);
            }
            EngineLoop.Frame(FrameTime, keys.ToArray());
        }
    }

    public static int Main()
    {
        var presses = new List<(float, string)>();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A line must hold exactly two tokens, time and key, or it is skipped; a bad number
            // makes float.Parse throw, and InvariantCulture reads a dot as the decimal point
            // whatever the machine's settings.
            string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 2)
            {
                presses.Add((float.Parse(p[0], CultureInfo.InvariantCulture), p[1]));
            }
        }
        Level l = Build();
        l.Run(presses);
        for (int i = 0; i < Charts.Length; ++i)
        {
            Console.WriteLine($"Task {i + 1}: {l.Task(i).grade}");
        }
        ResultUIController r = l.result;
        // Exit code 1 when the level did not finish within Run's 60 s limit; the grades above
        // still print.
        if (!r.gameObject.activeSelf)
        {
            Console.WriteLine("The result screen did not show.");
            return 1;
        }
        Console.WriteLine($"PERFECT {r.PerfectText.text}, GOOD {r.GoodText.text}, BAD {r.BadText.text}, MISS {r.MissText.text}");
        Console.WriteLine($"Combo {r.ComboText.text}, full combo: {r.FullCombo.activeSelf}");
        Console.WriteLine($"{r.PercentText.text}, grade {r.Grade.sprite.name}, next: {r.nextButton.gameObject.activeSelf}");
        // Build's reset made scene 0 active, so a clicked Next makes the active scene 1.
        if (r.nextButton.gameObject.activeSelf)
        {
            r.NextLevel();
            Console.WriteLine($"Next clicked: scene {SceneManager.GetActiveScene().buildIndex} loads");
        }
        return 0;
    }
}
