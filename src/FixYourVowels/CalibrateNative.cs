namespace FixYourVowels {
	/// <summary>
	/// Maps the native speakers' vowels into the reference vowel space, each speaker by the
	/// corner vowels of the experiment's cornerVowels.table.
	/// </summary>
	internal class CalibrateNative {
		private FormantTableRec reference;
		private FormantTableRec[] speakers;
		private FormantTableRec speaker;
		private Calibration calibration;

		public CalibrateNative(string referenceTable, string cornerTable) {
			reference = Calibration.LoadCornerVowels(referenceTable)[0];
			speakers = Calibration.LoadCornerVowels(cornerTable);
		}

		public void SetSpeakerID(int speakerID) {
			foreach (FormantTableRec rec in speakers) {
				if (rec.speakerID == speakerID) {
					speaker = rec;
					calibration = new Calibration(reference, Calibration.GetCorner(rec, 'a'),
						Calibration.GetCorner(rec, 'i'), Calibration.GetCorner(rec, 'u'));
				}
			}
		}

		public NormRec GetNormalization(FormantTableRec ftRec) {
			return new NormRec(calibration, ftRec.f1, ftRec.f2);
		}

		/// <summary>
		/// The speaker's corner vowels mapped into the reference space, for the chart's axes.
		/// </summary>
		public FormantTableRec CreateAxes() {
			NormRec n = new NormRec(calibration, speaker.f1, speaker.f2);
			FormantTableRec axes = new FormantTableRec(speaker.f1.Length);
			axes.vowel = speaker.vowel;
			axes.f1 = n.f1;
			axes.f2 = n.f2;
			return axes;
		}
	}
}
