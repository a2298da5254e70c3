using Silence;
using Silence.Macro;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of the program, through FormMain and the Scheduler it opens.
public class JobTests : IDisposable
{
    static readonly Point[] path = { new Point(40, 40), new Point(90, 60), new Point(140, 80) };
    /// <summary>
    /// A point off the path, so a replay shows up as the cursor leaving it.
    /// </summary>
    static readonly Point away = new Point(300, 200);
    readonly FormMain main = new FormMain();

    public JobTests()
    {
        // PerformClick does nothing on a hidden button, so the window must be visible.
        main.Show();
    }

    public void Dispose()
    {
        new MacroPlayer().CancelPlayback();
        // Owned schedulers are disposed here so none outlives its test.
        foreach (Form owned in main.OwnedForms)
        {
            owned.Dispose();
        }
        main.Dispose();
    }

    static void Click(Control form, string name)
    {
        ((Button)form.Controls[name]).PerformClick();
    }

    /// <summary>
    /// Runs the message loop, so Forms timers and UI updates still run on this thread. Returns the
    /// condition's final value, so it is true only if the condition held by the deadline. With
    /// ()=&gt;false it is just a pumped wait.
    /// </summary>
    static bool Pump(Func<bool> until, int milliseconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!until() && watch.ElapsedMilliseconds < milliseconds)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return until();
    }

    void Record()
    {
        // The recording starts at the first point, not wherever the cursor was.
        Cursor.Position = path[0];
        Click(main, "recordControlButton");
        foreach (Point point in path)
        {
            Cursor.Position = point;
            // Holds each position for 150 ms while pumping so it gets recorded.
            Pump(() => false, 150);
        }
        Click(main, "recordControlButton");
        Cursor.Position = away;
    }

    bool Plays()
    {
        Cursor.Position = away;
        // True only if, within 500 ms, the cursor leaves `away` and lands exactly on a recorded
        // point.
        return Pump(() => Cursor.Position != away, 500) && path.Contains(Cursor.Position);
    }

    Scheduler OpenScheduler()
    {
        Click(main, "schedulerButton");
        // Single throws unless exactly one Scheduler is open.
        return main.OwnedForms.OfType<Scheduler>().Single();
    }

    // Sets a date and time picker pair to the next whole minute (plus hours) and clicks its button.
    static DateTime Schedule(Scheduler scheduler, string button, string time, string date, int hours = 0)
    {
        DateTime next = DateTime.Now.AddMinutes(1).AddHours(hours);
        // Drops the seconds so the action fires on a whole minute. At 14:37:42 this gives
        // 14:38:00, 18 s ahead. The gap is never more than 60 s, hence the 65 s waits.
        next = next.Date + new TimeSpan(next.Hour, next.Minute, 0);
        ((DateTimePicker)scheduler.Controls[date]).Value = next;
        ((DateTimePicker)scheduler.Controls[time]).Value = next;
        Click(scheduler, button);
        return next;
    }

    [Fact]
    public void Start_TitleIsTheOneTheSchedulerWritesWithoutSuffix()
    {
        Assert.Equal("MouseKey Recorder", main.Text);
    }

    [Fact]
    public void SchedulerButton_OpensSchedulerOwnedByMainWindow()
    {
        Scheduler scheduler = OpenScheduler();
        Assert.Same(main, scheduler.Owner);
        Assert.True(scheduler.Visible);
    }

    [Fact]
    public void PlayControl_ReplaysRecordedPathAndStopsIt()
    {
        Record();
        Click(main, "playControlButton");
        Assert.True(Plays());
        Click(main, "playControlButton");
        Assert.False(Plays());
    }

    [Fact]
    public void PlayControl_WithNothingRecordedMovesNothing()
    {
        Click(main, "recordControlButton");
        Click(main, "recordControlButton");
        Click(main, "playControlButton");
        Assert.False(Plays());
    }

    [Fact]
    public void ScheduledStart_CountsDownThenStartsPlayback()
    {
        Record();
        Scheduler scheduler = OpenScheduler();
        Control button = scheduler.Controls["Button1"];
        Schedule(scheduler, "Button1", "dateTimePicker1", "DateTimePicker2");
        Assert.Equal("Scheduled", button.Text);
        Assert.True(Pump(() => Regex.IsMatch(scheduler.Controls["Label2"].Text, @"^00:00:\d\d$"), 1500));
        Assert.True(Pump(() => main.Text == "MouseKey Recorder - Scheduled", 65000));
        Assert.Equal("DONE", button.Text);
        Assert.False(button.Enabled);
        Assert.True(Plays());
    }

    [Fact]
    public void ScheduledStart_CancelledFiresNothing()
    {
        Record();
        Scheduler scheduler = OpenScheduler();
        DateTime start = Schedule(scheduler, "Button1", "dateTimePicker1", "DateTimePicker2");
        Click(scheduler, "Button1");
        Assert.Equal("OK", scheduler.Controls["Button1"].Text);
        // Waits past the cancelled time, so a start that still fired would show.
        Pump(() => DateTime.Now > start.AddSeconds(2), 65000);
        Assert.Equal("MouseKey Recorder", main.Text);
        Assert.False(Plays());
    }

    [Fact]
    public void ScheduledEnd_CancelsRunningPlayback()
    {
        Record();
        Click(main, "playControlButton");
        Scheduler scheduler = OpenScheduler();
        Schedule(scheduler, "Button2", "dateTimePicker3", "dateTimePicker4");
        Assert.Equal("Scheduled", scheduler.Controls["Button2"].Text);
        Assert.True(Pump(() => main.Text == "MouseKey Recorder - Stopped", 65000));
        Assert.Equal("DONE", scheduler.Controls["Button2"].Text);
        Assert.False(Plays());
    }

    [Fact]
    public void ScheduledEnd_CancelledLeavesPlaybackRunning()
    {
        Record();
        Click(main, "playControlButton");
        Scheduler scheduler = OpenScheduler();
        DateTime end = Schedule(scheduler, "Button2", "dateTimePicker3", "dateTimePicker4");
        Click(scheduler, "Button2");
        Assert.Equal("OK", scheduler.Controls["Button2"].Text);
        Pump(() => DateTime.Now > end.AddSeconds(2), 65000);
        Assert.Equal("MouseKey Recorder", main.Text);
        Assert.True(Plays());
    }

    [Fact]
    public void PastTime_ShowsSelectAFutureTime()
    {
        Scheduler scheduler = OpenScheduler();
        // The minute shown must not turn over between enabling OK and clicking it.
        Pump(() => DateTime.Now.Second < 55, 6000);
        // With seconds below 55, three seconds ahead stays in the current minute.
        DateTime soon = DateTime.Now.AddSeconds(3);
        ((DateTimePicker)scheduler.Controls["DateTimePicker2"]).Value = soon;
        ((DateTimePicker)scheduler.Controls["dateTimePicker1"]).Value = soon;
        Form shown = null;
        // A Forms timer, because the click blocks in a modal dialog and only the dialog's loop
        // keeps ticks running.
        var closer = new System.Windows.Forms.Timer { Interval = 200 };
        closer.Tick += (sender, e) =>
        {
            shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is FormMain || f is Scheduler));
            if (shown != null)
            {
                closer.Stop();
                shown.Close();
            }
        };
        closer.Start();
        Click(scheduler, "Button1");
        // Stops the timer even if no dialog appeared.
        closer.Stop();
        Assert.NotNull(shown);
        Assert.Equal("OK", scheduler.Controls["Button1"].Text);
    }

    [Fact]
    public void Countdown_CountsHoursPastADay()
    {
        Scheduler scheduler = OpenScheduler();
        Schedule(scheduler, "Button1", "dateTimePicker1", "DateTimePicker2", hours: 26);
        // Calling the tick directly updates the label without waiting. At 14:37:42 plus 26 hours
        // the start is 16:38:00 two days on, so the label reads "26:00:18".
        scheduler.Timer1_Tick(scheduler, EventArgs.Empty);
        Assert.Matches(@"^26:00:\d\d$", scheduler.Controls["Label2"].Text);
    }
}
