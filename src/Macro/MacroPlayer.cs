using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Silence.Macro
{
    // Records the mouse pointer's path and plays it back. The path and the timer are shared
    // by all players, so any player can cancel the playback that another one started.
    public class MacroPlayer
    {
        private static readonly List<Point> path = new List<Point>();
        // A Windows Forms timer ticks on the UI thread, where the pointer may be read and moved.
        private static readonly Timer timer = new Timer { Interval = 50 };
        private static bool recording;
        private static int step;

        static MacroPlayer()
        {
            timer.Tick += Timer_Tick;
        }

        public bool IsPlaying
        {
            get { return timer.Enabled && !recording; }
        }

        public void StartRecording()
        {
            path.Clear();
            recording = true;
            timer.Enabled = true;
        }
        public void StopRecording()
        {
            recording = false;
            timer.Enabled = false;
        }
        public void StartPlayback()
        {
            // Nothing recorded leaves nothing to play.
            if (path.Count > 0 && !recording)
            {
                step = 0;
                timer.Enabled = true;
            }
        }
        public void CancelPlayback()
        {
            if (!recording)
            {
                timer.Enabled = false;
            }
        }

        private static void Timer_Tick(object sender, EventArgs e)
        {
            if (recording)
            {
                path.Add(Cursor.Position);
            }
            else
            {
                // The macro repeats until the playback is cancelled.
                Cursor.Position = path[step];
                step = (step + 1) % path.Count;
            }
        }
    }
}
