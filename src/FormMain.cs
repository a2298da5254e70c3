using Silence.Macro;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Silence
{
    public class FormMain : Form
    {
        private System.ComponentModel.IContainer components = null;
        internal Button recordControlButton;
        internal Button playControlButton;
        internal Button schedulerButton;
        /// <summary>
        /// Internal so the tests and other windows can reach the player that the buttons drive.
        /// </summary>
        internal readonly MacroPlayer _player = new MacroPlayer();

        public FormMain()
        {
            InitializeComponent();
        }

        private void recordControlButton_Click(object sender, EventArgs e)
        {
            // The button text holds the state, as in Scheduler.
            if (recordControlButton.Text == "Record")
            {
                recordControlButton.Text = "Stop recording";
                _player.StartRecording();
            }
            else
            {
                recordControlButton.Text = "Record";
                _player.StopRecording();
            }
        }
        /// <summary>
        /// One button both starts and cancels playback. The player's IsPlaying state decides which,
        /// not the button text.
        /// </summary>
        public void playControlButton_Click(object sender, EventArgs e)
        {
            if (_player.IsPlaying)
            {
                _player.CancelPlayback();
            }
            else
            {
                _player.StartPlayback();
            }
        }
        private void schedulerButton_Click(object sender, EventArgs e)
        {
            // Scheduler casts its Owner to FormMain.
            new Scheduler().Show(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The starting texts are load-bearing. "Record" must equal the string
        /// recordControlButton_Click compares. The tests expect the title "MouseKey Recorder", with
        /// " - Scheduled" or " - Stopped" appended after a scheduled action.
        /// </summary>
        private void InitializeComponent()
        {
            recordControlButton = new Button();
            playControlButton = new Button();
            schedulerButton = new Button();
            SuspendLayout();
            //
            // recordControlButton
            //
            recordControlButton.Location = new Point(12, 12);
            recordControlButton.Name = "recordControlButton";
            recordControlButton.Size = new Size(100, 38);
            recordControlButton.TabIndex = 0;
            recordControlButton.Text = "Record";
            recordControlButton.UseVisualStyleBackColor = true;
            recordControlButton.Click += recordControlButton_Click;
            //
            // playControlButton
            //
            playControlButton.Location = new Point(118, 12);
            playControlButton.Name = "playControlButton";
            playControlButton.Size = new Size(100, 38);
            playControlButton.TabIndex = 1;
            playControlButton.Text = "Play / Stop";
            playControlButton.UseVisualStyleBackColor = true;
            playControlButton.Click += playControlButton_Click;
            //
            // schedulerButton
            //
            schedulerButton.Location = new Point(224, 12);
            schedulerButton.Name = "schedulerButton";
            schedulerButton.Size = new Size(100, 38);
            schedulerButton.TabIndex = 2;
            schedulerButton.Text = "Scheduler";
            schedulerButton.UseVisualStyleBackColor = true;
            schedulerButton.Click += schedulerButton_Click;
            //
            // FormMain
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(336, 62);
            Controls.Add(recordControlButton);
            Controls.Add(playControlButton);
            Controls.Add(schedulerButton);
            Name = "FormMain";
            Text = "MouseKey Recorder";
            ResumeLayout(false);
        }
    }
}
