using System;
using System.IO;
using System.Text;

namespace FixYourVowels {
	/// <summary>
	/// The experiments in the Experiments folder (one subfolder each) and the items of the loaded
	/// one: the rows of its formants.table. The current item is static, so GetName and
	/// GetFileName can be called without the instance.
	/// </summary>
	internal class Experiment {
		public enum RandomizeCategory { Index, Name, Random }

		public string[] experiments;
		public string expMainFolder;

		private string folder;
		private int expIndex;
		private RandomizeCategory category = RandomizeCategory.Index;
		private static Random random = new Random();

		// The items in table order, the same items in the order they are shown, and the position
		// of the current item in that order.
		private static FormantTableRec[] items;
		private static FormantTableRec[] order;
		private static int index;

		public Experiment(string folder) {
			this.folder = folder;
			string[] dirs = Directory.GetDirectories(folder);
			experiments = new string[dirs.Length];
			for (int i=0; i<dirs.Length; i++) experiments[i] = Path.GetFileName(dirs[i]);
			Array.Sort(experiments, StringComparer.Ordinal);
			LoadExp(0);
		}

		/// <summary>
		/// Loads the items of another experiment, in the order chosen last, and goes to the first.
		/// </summary>
		public void LoadExp(int expIndex) {
			this.expIndex = expIndex;
			expMainFolder = folder + @"\" + experiments[expIndex] + @"\";
			string[] lines = File.ReadAllLines(expMainFolder + "formants.table", Encoding.Default);
			// Line 0 is a header, as in FormantTable.
			items = new FormantTableRec[lines.Length - 1];
			for (int i=1; i<lines.Length; i++) items[i-1] = new FormantTableRec(lines[i]);
			Randomize(category);
		}

		public string GetExperiment() {
			return experiments[expIndex];
		}

		public static string GetName() {
			return order[index].rowLabel;
		}

		public static string GetFileName() {
			return order[index].fileName;
		}

		/// <summary>
		/// The 1-based position of the current item.
		/// </summary>
		public string GetIndex() {
			return (index + 1).ToString();
		}

		public void FirstIndex() {
			index = 0;
		}

		public void DecIndex() {
			if (index > 0) index--;
		}

		public void IncIndex() {
			if (index < order.Length - 1) index++;
		}

		public void LastIndex() {
			index = order.Length - 1;
		}

		/// <summary>
		/// Goes to the 1-based position n, kept between the first and the last item.
		/// </summary>
		public void GotoIndex(int n) {
			index = Math.Max(0, Math.Min(n - 1, order.Length - 1));
		}

		/// <summary>
		/// Orders the items as in the table, by label, or shuffled, and goes to the first.
		/// </summary>
		public void Randomize(RandomizeCategory category) {
			this.category = category;
			order = (FormantTableRec[])items.Clone();
			if (category == RandomizeCategory.Name) {
				string[] keys = new string[order.Length];
				for (int i=0; i<order.Length; i++) keys[i] = order[i].rowLabel;
				Array.Sort(keys, order, StringComparer.CurrentCulture);
			}
			else if (category == RandomizeCategory.Random) {
				for (int i=order.Length-1; i>0; i--) {
					int j = random.Next(i + 1);
					FormantTableRec tmp = order[i];
					order[i] = order[j];
					order[j] = tmp;
				}
			}
			index = 0;
		}
	}
}
