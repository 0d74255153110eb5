/*
 * Builds the level with Level.Build and plays it with timed presses through Level.Run, or frame by
 * frame with EngineLoop.Frame, then checks grades, result texts, dial states, judge popups, the
 * tempo indicator and the workers. Each test starts from the clock and scene that Build resets,
 * and a test that calls Run several times with rising limits continues one clock, since Run skips
 * presses already past.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    // Each note pressed when due: one beat after it appears, (4 room + beat + 1) × 0.5 s.
    static readonly (float, string)[] OnTime = Level.Charts.SelectMany(c => c)
        .Select(n => ((4 * n.room + n.beat + 1) * 0.5f, n.side.ToString().ToLower())).ToArray();

    /// <summary>
    /// In order PERFECT, GOOD, BAD, MISS and combo; the combo text is expected to hold the highest
    /// combo reached, 2 in the second test even though that run ends on misses.
    /// </summary>
    static string[] Counts(ResultUIController r) =>
        new[] { r.PerfectText, r.GoodText, r.BadText, r.MissText, r.ComboText }.Select(t => t.text).ToArray();

    [Fact]
    public void PerfectLevelGradesSAndNextLoadsTheNextScene()
    {
        Level l = Level.Build();
        l.Run(OnTime);
        for (int i = 0; i < 2; ++i)
        {
            Assert.Equal('S', l.Task(i).grade);
            // By the end the third marker child is expected on and the first off.
            Assert.True(l.Task(i).target.transform.GetChild(2).gameObject.activeSelf);
            Assert.False(l.Task(i).target.transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal("End", l.Task(i).GetComponent<Animator>().playing);
            Assert.Equal("Sharpen", l.Task(i).transform.GetChild(3).GetChild(0).GetComponent<Animator>().playing);
        }
        ResultUIController r = l.result;
        Assert.True(r.gameObject.activeSelf);
        // Eight notes, all PERFECT, so a combo of 8.
        Assert.Equal(new[] { "8", "0", "0", "0", "8" }, Counts(r));
        Assert.True(r.FullCombo.activeSelf);
        Assert.Equal("100.00%", r.PercentText.text);
        Assert.Same(r.GradeS, r.Grade.sprite);
        Assert.True(r.nextButton.gameObject.activeSelf);
        r.NextLevel();
        // Build's reset made scene 0 active, so Next makes it 1.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OffPressesAndMissesAreJudgedAndGradeF()
    {
        Level l = Level.Build();
        // GOOD, BAD, a press more than half a beat early (ignored, so a MISS), then PERFECT;
        // task 2 is never pressed.
        l.Run(new[] { (2.625f, "left"), (3.72f, "up"), (4.15f, "down"), (5.5f, "right") });
        Assert.Equal('F', l.Task(0).grade);
        Assert.Equal('F', l.Task(1).grade);
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { l.Task(0).perfectCount, l.Task(0).goodCount, l.Task(0).badCount, l.Task(0).missCount });
        ResultUIController r = l.result;
        // The miss ended the combo of 2, so the PERFECT after it starts again from 1.
        Assert.Equal(new[] { "1", "1", "1", "5", "2" }, Counts(r));
        Assert.False(r.FullCombo.activeSelf);
        // Over all eight notes with the weights of CurrentTotalAccuracy: (1 + 0.6 × 1 + 0.2 × 1) /
        // 8 = 0.225.
        Assert.Equal("22.50%", r.PercentText.text);
        Assert.Same(r.GradeF, r.Grade.sprite);
        Assert.False(r.nextButton.gameObject.activeSelf);
    }

    [Fact]
    public void EachTaskHasADialThatFinishesAfterTheTaskDuration()
    {
        Level l = Level.Build();
        // Task 1 started at 2 s; task 2 waits until 6 s.
        l.Run(OnTime, 2.1f);
        Assert.Equal(UIState.STARTED, l.ui._currentState);
        RadialProgress[] dials = l.ui.radialProgresses;
        Assert.Equal(new[] { 870f, 1050f }, dials.Select(d => d.transform.position.x));
        Assert.Equal(l.ui.taskSprites, dials.Select(d => d.CenterImage.sprite));
        Assert.Equal(new[] { BarState.WAITING_TASK, BarState.NEXT_TASK }, dials.Select(d => d._currentBarState));
        Assert.Equal("", dials[0].TextPercent.text);

        l.Run(OnTime, 4f);
        Assert.Equal(BarState.CURRENT_TASK, dials[0]._currentBarState);
        Assert.Equal("100%", dials[0].TextPercent.text);
        // The bounds expect a dial started near 2 s and lasting 4 s: half full at 4 s, finished
        // between 5.95 and 6.1 s.
        Assert.InRange(dials[0].LoadingBar.fillAmount, 0.48f, 0.52f);

        l.Run(OnTime, 5.95f);
        Assert.False(dials[0].isTaskFinished());
        l.Run(OnTime, 6.1f);
        Assert.True(dials[0].isTaskFinished());
        Assert.Equal(BarState.WAITING_TASK, dials[1]._currentBarState);
        l.Run(OnTime, 10.1f);
        Assert.True(dials[1].isTaskFinished());
        Assert.Equal(UIState.ENDED, l.ui._currentState);
    }

    [Fact]
    public void JudgePopupIsReplacedAndRemovedOneSecondAfterTheLatest()
    {
        Level l = Level.Build();
        Transform task = l.Task(0).transform;
        (float, string)[] presses = { (2.72f, "left"), (3.5f, "up") };
        // 2.72 s is about 0.44 beat after the 2.5 s LEFT note, a BAD; 3.5 s hits the UP note on
        // time.
        l.Run(presses, 2.8f);
        Assert.NotNull(task.Find("BAD"));
        // Past one second after the BAD, so the PERFECT restarted the timer.
        l.Run(presses, 4.4f);
        Assert.Null(task.Find("BAD"));
        Assert.NotNull(task.Find("PERFECT"));
        l.Run(presses, 4.55f);
        // More than one second after the PERFECT at about 3.5 s.
        Assert.Null(task.Find("PERFECT"));
    }

    [Fact]
    public void TempoIndicatorGrowsToFourAndSnapsBackOnceABeat()
    {
        Level l = Level.Build();
        Transform tempo = l.level.tempoIndicator.transform;
        var snaps = new List<float>();
        float last = 0, max = 0;
        // Frames with no keys; a drop in x counts as a snap only if the scale lands on zero.
        while (Time.time < 2.75f)
        {
            EngineLoop.Frame(Level.FrameTime);
            float x = tempo.localScale.x;
            if (x < last)
            {
                Assert.Equal(Vector3.zero, tempo.localScale);
                snaps.Add(Time.time);
            }
            max = Math.Max(max, x);
            last = x;
        }
        Assert.InRange(max, 3.8f, 4f);
        // Five snaps about 0.5 s apart fit before 2.75 s, one per beat at 120 bpm.
        Assert.Equal(5, snaps.Count);
        Assert.All(snaps.Zip(snaps.Skip(1), (a, b) => b - a), d => Assert.InRange(d, 0.49f, 0.52f));
    }

    [Fact]
    public void WorkersWalkInTogetherWorkThenCheerWhenTheirTaskIsDone()
    {
        Level l = Level.Build();
        Worker w = l.level.workers[0];
        // Task 1 and its workers start at 2 s; the walk takes 3 s.
        l.Run(OnTime, 4.9f);
        Assert.Equal(WorkerState.READY, w.state);
        Assert.True(w.workers[0].GetComponent<Animator>().GetBool("isWalk"));
        l.Run(OnTime, 5.1f);
        Assert.Equal(WorkerState.WORKING, w.state);
        for (int i = 0; i < 4; ++i)
        {
            // Each worker stops at its own stop position at z 0.5, and is expected turned 180
            // degrees about y.
            Assert.Equal(new Vector3(w.stopPositions[i], 0, 0.5f), w.workers[i].transform.localPosition);
            Assert.True(w.workers[i].GetComponent<Animator>().GetBool("isWork"));
        }
        Assert.Equal(180, w.workers[0].transform.rotation.eulerAngles.y);
        // Task 2's workers stay NOT_READY until room 3 begins at 6 s.
        Assert.Equal(WorkerState.NOT_READY, l.level.workers[1].state);
        // Task 1's last note is judged at 5.5 s.
        l.Run(OnTime, 5.6f);
        Assert.Equal(WorkerState.FINISHED, w.state);
        Assert.True(w.workers[0].GetComponent<Animator>().GetBool("isHappy"));
    }
}
