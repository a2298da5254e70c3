using Silence.Macro;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Silence
{
    public class Scheduler : Form
    {
        private System.ComponentModel.IContainer components;
        internal Label Label4;
        internal Label label3;
        internal Button Button2;
        internal Button Button1;
        internal DateTimePicker dateTimePicker1;
        internal DateTimePicker DateTimePicker2;
        internal DateTimePicker dateTimePicker4;
        internal DateTimePicker dateTimePicker3;
        private Label Label2;
        private Label label1;
        internal Timer Timer1;
        internal Timer Timer2;
        private Label label5;
        private readonly MacroPlayer _player = new MacroPlayer();
        private Stopwatch countDown = new Stopwatch();
        private Stopwatch countDown2 = new Stopwatch();

        public Scheduler()
        {
            InitializeComponent();
            // Replace the designer's fixed values with the current time.
            dateTimePicker1.Value = DateTime.Now;
            DateTimePicker2.Value = DateTime.Now;
            dateTimePicker3.Value = DateTime.Now;
            dateTimePicker4.Value = DateTime.Now;
        }


        private void DateTimePicker2_ValueChanged(object sender, EventArgs e)
        {
            // Enable scheduling only when the combined start date and time is still in the future.
            if (DateTimePicker2.Value.Date + dateTimePicker1.Value.TimeOfDay > DateTime.Now)
            {
                Button1.Enabled = true;
            }
            else
            {
                // A scheduled start stays cancellable.
                Button1.Enabled = Button1.Text == "Scheduled";
            }
        }
        private void DateTimePicker3_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePicker4.Value.Date + dateTimePicker3.Value.TimeOfDay > DateTime.Now)
            {
                Button2.Enabled = true;
            }
            else
            {
                Button2.Enabled = Button2.Text == "Scheduled";
            }
        }
        private void DateTimePicker4_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePicker4.Value.Date + dateTimePicker3.Value.TimeOfDay > DateTime.Now)
            {
                Button2.Enabled = true;
            }
            else
            {
                Button2.Enabled = Button2.Text == "Scheduled";
            }
        }
        private void DateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            if (DateTimePicker2.Value.Date + dateTimePicker1.Value.TimeOfDay > DateTime.Now)
            {
                Button1.Enabled = true;
            }
            else
            {
                Button1.Enabled = Button1.Text == "Scheduled";
            }
        }
        public void Button1_Click(object sender, EventArgs e)
        {
            // The button text holds the state. "OK" schedules, "Scheduled" cancels on the next
            // click, and "DONE" leaves the button disabled.
            if (Button1.Text == "OK")
            {
                Button1.Text = "Scheduled";
                // The date comes from DateTimePicker2, the time of day from dateTimePicker1.
                startDate = DateTimePicker2.Value.Date + dateTimePicker1.Value.TimeOfDay;
                // The pickers show only HH:mm, so drop the seconds to start on the minute shown.
                // Milliseconds stay: 19:36:05.250 becomes 19:36:00.250.
                startDate = startDate.AddSeconds(-startDate.Second);
                // Checked again because the enable check runs only when a picker changes, so the
                // time may have passed since then.
                if (startDate > DateTime.Now)
                {
                    // The wait is timed by the stopwatch, not the wall clock, so a system clock
                    // change after scheduling doesn't move when playback fires.
                    runTime = startDate - DateTime.Now;
                    countDown.Reset();
                    countDown.Start();
                    Timer1.Enabled = true;
                }
                else
                {
                    MessageBox.Show("Select a future time");
                    // Restore the text so the next click schedules again.
                    Button1.Text = "OK";
                }
            }
            else
            {
                Button1.Text = "OK";
                Timer1.Enabled = false;
                countDown.Stop();
            }
        }
        public void Button2_Click(object sender, EventArgs e)
        {
            if (Button2.Text == "OK")
            {
                Button2.Text = "Scheduled";
                endDate = dateTimePicker4.Value.Date + dateTimePicker3.Value.TimeOfDay;
                endDate = endDate.AddSeconds(-endDate.Second);
                if (endDate > DateTime.Now)
                {
                    runTime2 = endDate - DateTime.Now;
                    countDown2.Reset();
                    countDown2.Start();
                    Timer2.Enabled = true;
                }
                else
                {
                    MessageBox.Show("Select a future time");
                    Button2.Text = "OK";
                }
            }
            else
            {
                Button2.Text = "OK";
                Timer2.Enabled = false;
                countDown2.Stop();
            }
        }
        DateTime startDate;
        TimeSpan runTime = new TimeSpan();
        TimeSpan tmLeft;
        DateTime endDate;
        TimeSpan runTime2 = new TimeSpan();
        TimeSpan tmLeft2;
        public void Timer1_Tick(object sender, EventArgs e)
        {
            if (countDown.IsRunning)
            {
                // With a 1000 ms interval, this fires up to about one second after the target.
                if (countDown.Elapsed > runTime)
                {
                    Button1.Text = "DONE";
                    Button1.Enabled = false;
                    countDown.Stop();
                    Timer1.Enabled = false;
                    // Owner must be a FormMain; any other owner type makes this cast throw, and a
                    // null owner throws on the next call.
                    FormMain mainForm = (FormMain)Owner;
                    mainForm.playControlButton_Click(this, EventArgs.Empty);
                    mainForm.Text = "MouseKey Recorder - Scheduled";
                }
                else
                {
                    tmLeft = startDate - DateTime.Now;
                    // Whole hours, so with 1 day 2 h left it shows 26:00:00.
                    Label2.Text = ((int)tmLeft.TotalHours).ToString("00") + tmLeft.ToString(@"\:mm\:ss");
                }
            }
            else
            {
                Label2.Text = "No running";
            }
        }
        public void Timer2_Tick(object sender, EventArgs e)
        {
            if (countDown2.IsRunning)
            {
                if (countDown2.Elapsed > runTime2)
                {
                    Button2.Text = "DONE";
                    Button2.Enabled = false;
                    countDown2.Stop();
                    Timer2.Enabled = false;
                    //macro cancel
                    ((FormMain)Owner)._player.CancelPlayback();
                    ((FormMain)Owner).Text = "MouseKey Recorder - Stopped";
                }
                else
                {
                    tmLeft2 = endDate - DateTime.Now;
                    Label4.Text = ((int)tmLeft2.TotalHours).ToString("00") + tmLeft2.ToString(@"\:mm\:ss");
                }
            }
            else
            {
                Label4.Text = "No running";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Scheduler));
            Label4 = new Label();
            label3 = new Label();
            Button2 = new Button();
            Button1 = new Button();
            dateTimePicker1 = new DateTimePicker();
            DateTimePicker2 = new DateTimePicker();
            dateTimePicker4 = new DateTimePicker();
            dateTimePicker3 = new DateTimePicker();
            Label2 = new Label();
            label1 = new Label();
            Timer1 = new Timer(components);
            Timer2 = new Timer(components);
            label5 = new Label();
            SuspendLayout();
            //
            // Label4
            //
            Label4.AutoSize = true;
            Label4.BackColor = Color.Transparent;
            Label4.ForeColor = SystemColors.ControlLightLight;
            Label4.Location = new Point(92, 137);
            Label4.Name = "Label4";
            Label4.Size = new Size(62, 13);
            Label4.TabIndex = 26;
            Label4.Text = "Not running";
            //
            // label3
            //
            label3.AutoSize = true;
            label3.BackColor = Color.Transparent;
            label3.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.ForeColor = SystemColors.ControlLightLight;
            label3.Location = new Point(29, 88);
            label3.Name = "label3";
            label3.Size = new Size(33, 17);
            label3.TabIndex = 25;
            label3.Text = "End";
            //
            // Button2
            //
            Button2.Enabled = false;
            Button2.Location = new Point(24, 104);
            Button2.Name = "Button2";
            Button2.Size = new Size(55, 38);
            Button2.TabIndex = 24;
            Button2.Text = "OK";
            Button2.UseVisualStyleBackColor = true;
            Button2.Click += Button2_Click;
            //
            // Button1
            //
            Button1.Enabled = false;
            Button1.Location = new Point(24, 26);
            Button1.Name = "Button1";
            Button1.Size = new Size(55, 37);
            Button1.TabIndex = 23;
            Button1.Text = "OK";
            Button1.UseVisualStyleBackColor = true;
            Button1.Click += Button1_Click;
            //
            // dateTimePicker1
            //
            dateTimePicker1.CustomFormat = "HH:mm";
            dateTimePicker1.Font = new Font("Microsoft Sans Serif", 9.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dateTimePicker1.Format = DateTimePickerFormat.Custom;
            dateTimePicker1.Location = new Point(95, 32);
            dateTimePicker1.Name = "dateTimePicker1";
            dateTimePicker1.ShowUpDown = true;
            dateTimePicker1.Size = new Size(68, 21);
            dateTimePicker1.TabIndex = 22;
            dateTimePicker1.Value = new DateTime(2020, 9, 21, 19, 36, 5, 0);
            dateTimePicker1.ValueChanged += DateTimePicker1_ValueChanged;
            //
            // DateTimePicker2
            //
            DateTimePicker2.CustomFormat = "";
            DateTimePicker2.Font = new Font("Microsoft Sans Serif", 9.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            DateTimePicker2.Format = DateTimePickerFormat.Short;
            DateTimePicker2.Location = new Point(169, 32);
            DateTimePicker2.Name = "DateTimePicker2";
            DateTimePicker2.Size = new Size(102, 21);
            DateTimePicker2.TabIndex = 21;
            DateTimePicker2.Value = new DateTime(2020, 9, 21, 19, 36, 15, 0);
            DateTimePicker2.ValueChanged += DateTimePicker2_ValueChanged;
            //
            // dateTimePicker4
            //
            dateTimePicker4.CustomFormat = "";
            dateTimePicker4.Font = new Font("Microsoft Sans Serif", 9.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dateTimePicker4.Format = DateTimePickerFormat.Short;
            dateTimePicker4.Location = new Point(174, 115);
            dateTimePicker4.Name = "dateTimePicker4";
            dateTimePicker4.Size = new Size(97, 21);
            dateTimePicker4.TabIndex = 20;
            dateTimePicker4.Value = new DateTime(2020, 9, 21, 19, 36, 27, 0);
            dateTimePicker4.ValueChanged += DateTimePicker4_ValueChanged;
            //
            // dateTimePicker3
            //
            dateTimePicker3.CustomFormat = "HH:mm";
            dateTimePicker3.Font = new Font("Microsoft Sans Serif", 9.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dateTimePicker3.Format = DateTimePickerFormat.Custom;
            dateTimePicker3.Location = new Point(95, 115);
            dateTimePicker3.Name = "dateTimePicker3";
            dateTimePicker3.ShowUpDown = true;
            dateTimePicker3.Size = new Size(73, 21);
            dateTimePicker3.TabIndex = 19;
            dateTimePicker3.Value = new DateTime(2020, 9, 21, 19, 36, 22, 0);
            dateTimePicker3.ValueChanged += DateTimePicker3_ValueChanged;
            //
            // Label2
            //
            Label2.AutoSize = true;
            Label2.BackColor = Color.Transparent;
            Label2.ForeColor = SystemColors.ControlLightLight;
            Label2.Location = new Point(94, 55);
            Label2.Name = "Label2";
            Label2.Size = new Size(60, 13);
            Label2.TabIndex = 18;
            Label2.Text = "not running";
            //
            // label1
            //
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.ForeColor = SystemColors.ControlLightLight;
            label1.Location = new Point(29, 9);
            label1.Name = "label1";
            label1.Size = new Size(35, 16);
            label1.TabIndex = 17;
            label1.Text = "Start";
            //
            // Timer1
            //
            Timer1.Interval = 1000;
            Timer1.Tick += Timer1_Tick;
            //
            // Timer2
            //
            Timer2.Interval = 1000;
            Timer2.Tick += Timer2_Tick;
            //
            // label5
            //
            label5.AutoSize = true;
            label5.BackColor = Color.Maroon;
            label5.ForeColor = SystemColors.ButtonFace;
            label5.Location = new Point(68, 92);
            label5.Name = "label5";
            label5.Size = new Size(50, 13);
            label5.TabIndex = 27;
            label5.Text = "(optional)";
            //
            // Scheduler
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Maroon;
            ClientSize = new Size(297, 162);
            Controls.Add(label5);
            Controls.Add(Label4);
            Controls.Add(label3);
            Controls.Add(Button2);
            Controls.Add(Button1);
            Controls.Add(dateTimePicker1);
            Controls.Add(DateTimePicker2);
            Controls.Add(dateTimePicker4);
            Controls.Add(dateTimePicker3);
            Controls.Add(Label2);
            Controls.Add(label1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "Scheduler";
            Text = "Scheduler";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
