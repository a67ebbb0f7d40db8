/*
 * Records the user's a, i and u and keeps them in a Calibration that starts as the reference
 * corner vowels. On Load the saved calibration is read into that same object, copied into the
 * pending measured values and shown, and a recorder is made and hooked to the static capture-done
 * event. Holding a vowel button captures one recording; the capture handler measures F1 and F2 off
 * the UI thread and queues the label update back to it. OK copies the pending values into the
 * calibration and writes them to the user's folder; FormClosed unhooks the event.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Phonetic;

namespace FixYourVowels
{
    /// <summary>
    /// Calibration dialog: the user holds a button while saying a, i or u, and the vowel's F1 and
    /// F2 are measured. OK saves these corner vowels to the user's folder; they map the user's
    /// vowels into the reference vowel space of conf\CornerVowels.table.
    /// </summary>
    public class CalibrateUser : Form
    {
        /// <summary>
        /// The user's corner vowels with the reference ones. Form1 installs it for NormRec; OK
        /// changes it in place, so the installed one follows.
        /// </summary>
        public Calibration calibration;

        /// <summary>
        /// First row of the reference table, whose a, i and u the user's corners are mapped onto.
        /// </summary>
        private FormantTableRec reference;
        private StreamSound streamSound;
        /// <summary>
        /// The vowel being recorded, or ' ' when none is.
        /// </summary>
        private char recordVowel = ' ';
        /// <summary>
        /// Pending F1/F2 for each vowel, shown in the labels; they reach calibration only on OK, so
        /// Cancel keeps what Load read.
        /// </summary>
        private int[] measuredA;
        private int[] measuredI;
        private int[] measuredU;

        #region Windows Forms Designer

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Button buttonA;
        private System.Windows.Forms.Button buttonI;
        private System.Windows.Forms.Button buttonU;
        private System.Windows.Forms.Label labelA;
        private System.Windows.Forms.Label labelI;
        private System.Windows.Forms.Label labelU;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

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
            this.labelInfo = new System.Windows.Forms.Label();
            this.buttonA = new System.Windows.Forms.Button();
            this.buttonI = new System.Windows.Forms.Button();
            this.buttonU = new System.Windows.Forms.Button();
            this.labelA = new System.Windows.Forms.Label();
            this.labelI = new System.Windows.Forms.Label();
            this.labelU = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(12, 9);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(290, 30);
            this.labelInfo.TabIndex = 0;
            this.labelInfo.Text = "Hold a button down while you say its vowel.";
            // 
            // buttonA
            // 
            this.buttonA.Location = new System.Drawing.Point(29, 50);
            this.buttonA.Name = "buttonA";
            this.buttonA.Size = new System.Drawing.Size(75, 23);
            this.buttonA.TabIndex = 1;
            this.buttonA.Text = "a";
            this.buttonA.UseVisualStyleBackColor = true;
            this.buttonA.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonVowel_MouseDown);
            this.buttonA.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonVowel_MouseUp);
            // 
            // buttonI
            // 
            this.buttonI.Location = new System.Drawing.Point(29, 90);
            this.buttonI.Name = "buttonI";
            this.buttonI.Size = new System.Drawing.Size(75, 23);
            this.buttonI.TabIndex = 2;
            this.buttonI.Text = "i";
            this.buttonI.UseVisualStyleBackColor = true;
            this.buttonI.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonVowel_MouseDown);
            this.buttonI.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonVowel_MouseUp);
            // 
            // buttonU
            // 
            this.buttonU.Location = new System.Drawing.Point(29, 130);
            this.buttonU.Name = "buttonU";
            this.buttonU.Size = new System.Drawing.Size(75, 23);
            this.buttonU.TabIndex = 3;
            this.buttonU.Text = "u";
            this.buttonU.UseVisualStyleBackColor = true;
            this.buttonU.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonVowel_MouseDown);
            this.buttonU.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonVowel_MouseUp);
            // 
            // labelA
            // 
            this.labelA.AutoSize = true;
            this.labelA.Location = new System.Drawing.Point(120, 55);
            this.labelA.Name = "labelA";
            this.labelA.Size = new System.Drawing.Size(0, 13);
            this.labelA.TabIndex = 4;
            // 
            // labelI
            // 
            this.labelI.AutoSize = true;
            this.labelI.Location = new System.Drawing.Point(120, 95);
            this.labelI.Name = "labelI";
            this.labelI.Size = new System.Drawing.Size(0, 13);
            this.labelI.TabIndex = 5;
            // 
            // labelU
            // 
            this.labelU.AutoSize = true;
            this.labelU.Location = new System.Drawing.Point(120, 135);
            this.labelU.Name = "labelU";
            this.labelU.Size = new System.Drawing.Size(0, 13);
            this.labelU.TabIndex = 6;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(146, 180);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(227, 180);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // CalibrateUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(314, 218);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelU);
            this.Controls.Add(this.labelI);
            this.Controls.Add(this.labelA);
            this.Controls.Add(this.buttonU);
            this.Controls.Add(this.buttonI);
            this.Controls.Add(this.buttonA);
            this.Controls.Add(this.labelInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CalibrateUser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Calibration";
            this.Load += new System.EventHandler(this.CalibrateUser_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CalibrateUser_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Until a calibration is loaded or recorded, the user's corner vowels are the reference
        /// ones.
        /// </summary>
        public CalibrateUser(string referenceTable)
        {
            InitializeComponent();
            reference = Calibration.LoadCornerVowels(referenceTable)[0];
            // With the reference's own corners as the user's, Normalize maps each vowel to itself:
            // F1 500 gives refI + (500 − refI)·1 = 500.
            calibration = new Calibration(reference, GetCornerVowel('a'), GetCornerVowel('i'), GetCornerVowel('u'));
        }

        /// <summary>
        /// A reference corner vowel, {F1, F2}.
        /// </summary>
        public int[] GetCornerVowel(char c)
        {
            return Calibration.GetCorner(reference, c);
        }

        public FormantTableRec GetAllCornerVowels()
        {
            return reference;
        }

        /// <summary>
        /// The user's a, i or u, {F1, F2}.
        /// </summary>
        public int[] GetUserCornerVowel(char c)
        {
            if (c == 'a') return calibration.a;
            if (c == 'i') return calibration.i;
            return calibration.u;
        }

        /// <summary>
        /// Reads the calibration saved in the user's folder; without one, the reference corner
        /// vowels are used.
        /// </summary>
        public void LoadCalibrationFile(string userName)
        {
            string path = CalibrationFileName(userName);
            // The values go into the existing calibration object rather than a new one, so a
            // Calibration already installed through LoadToNormRec sees them too.
            FormantTableRec rec = File.Exists(path) ? Calibration.LoadCornerVowels(path)[0] : reference;
            calibration.a = Calibration.GetCorner(rec, 'a');
            calibration.i = Calibration.GetCorner(rec, 'i');
            calibration.u = Calibration.GetCorner(rec, 'u');
        }

        private static string CalibrationFileName(string userName)
        {
            return Application.StartupPath + @"\Users\" + userName + @"\calibration.table";
        }

        private void CalibrateUser_Load(object sender, EventArgs e)
        {
            LoadCalibrationFile(PersonInfo.userName);
            // Starting the pending values from the loaded ones lets OK keep any vowel that was not
            // recorded again.
            measuredA = calibration.a;
            measuredI = calibration.i;
            measuredU = calibration.u;
            ShowMeasured();
            // A new recorder each time, so a sample rate changed in Settings is used.
            streamSound = new StreamSound(Handle, PersonInfo.sampleRate);
            // The event is static, so it outlives this dialog; FormClosed must remove this
            // handler.
            StreamSound.captureDoneEventHandler += new StreamSound.CaptureDoneEventHandler(this.StreamSound_captureDoneEventHandler);
        }

        private void CalibrateUser_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Delegates compare equal by target and method, so this new delegate removes the one
            // added in Load.
            StreamSound.captureDoneEventHandler -= new StreamSound.CaptureDoneEventHandler(this.StreamSound_captureDoneEventHandler);
        }

        private void ShowMeasured()
        {
            labelA.Text = "F1: " + measuredA[0] + "   F2: " + measuredA[1];
            labelI.Text = "F1: " + measuredI[0] + "   F2: " + measuredI[1];
            labelU.Text = "F1: " + measuredU[0] + "   F2: " + measuredU[1];
        }

        private void buttonVowel_MouseDown(object sender, MouseEventArgs e)
        {
            // As Form1's Record: the capture lasts while the button is held.
            recordVowel = ((Button)sender).Text[0];
            streamSound.recordBusy = true;
            streamSound.CreateRecordSoundThread(StreamSound.SingleShot);
        }

        private void buttonVowel_MouseUp(object sender, MouseEventArgs e)
        {
            streamSound.recordBusy = false;
        }

        /// <summary>
        /// Runs on the capture thread: measures F1 and F2 at the loudest point of the recording.
        /// </summary>
        public void StreamSound_captureDoneEventHandler(object o, CaptureDoneEventArgs e)
        {
            // Reading and clearing the vowel first makes each recording fill one vowel only, and a
            // capture event with no vowel pending is ignored.
            char vowel = recordVowel;
            recordVowel = ' ';
            if (vowel == ' ') return;
            try
            {
                // The samples start at x[1] while x[0] stays 0, each scaled by 1/32768 into [−1,
                // 1): 16384 becomes 0.5, −32768 becomes −1.0.
                double[] x = new double[e.devBuf.Length + 1];
                for (int i = 0; i < e.devBuf.Length; i++)
                {
                    x[i + 1] = (double)e.devBuf[i] / 32768;
                }
                FormantsRec fr = new LPC().GetLPC(x, Settings.lpcOrder, e.audioFormat.sampleRate);
                // The first two formants LPC finds are taken as F1 and F2; if there are fewer than
                // two, the access throws and the catch below reports it.
                int[] formants = new int[] { fr.formants[0].formant, fr.formants[1].formant };
                if (vowel == 'a') measuredA = formants;
                else if (vowel == 'i') measuredI = formants;
                else measuredU = formants;
                // Labels belong to the UI thread, so the update is queued there instead of run on
                // the capture thread.
                BeginInvoke(new MethodInvoker(ShowMeasured));
            }
            catch (Exception e2)
            {
                MessageBox.Show("Can't measure the vowel\n" + e2.Message, "Error", MessageBoxButtons.OK);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            calibration.a = measuredA;
            calibration.i = measuredI;
            calibration.u = measuredU;
            // Writes a header and one row in the layout LoadCornerVowels reads back: speaker 0,
            // the user's name as label, an empty file column, then each vowel's columns.
            File.WriteAllLines(CalibrationFileName(PersonInfo.userName), new string[] {
                "speakerID\tlabel\tfile\tvowel\tcentre\tstart\tend\tF1\tF2",
                "0\t" + PersonInfo.userName + "\t" + CornerColumns('a', measuredA) + CornerColumns('i', measuredI) + CornerColumns('u', measuredU) });
        }

        /// <summary>
        /// The columns of one vowel in the layout of formants.table, without its times.
        /// </summary>
        private static string CornerColumns(char vowel, int[] formants)
        {
            // Centre, start and end stay empty: CornerColumns('a', {700, 1300}) gives tab, a, four
            // tabs, 700, tab, 1300.
            return "\t" + vowel + "\t\t\t\t" + formants[0] + "\t" + formants[1];
        }
    }
}
