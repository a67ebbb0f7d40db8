namespace FixYourVowels {
	/// <summary>
	/// The items of the combos that choose how many vowels of a word the chart shows: "All"
	/// (a count of 0), then "1" up to the most vowels a word of the experiment has.
	/// </summary>
	internal class NumOfFormants {
		/// <summary>
		/// Number of items before "1".
		/// </summary>
		public static int extraItems = 1;

		private int maxFormants;

		public NumOfFormants(int maxFormants) {
			this.maxFormants = maxFormants;
		}

		public string[] CreateComboList() {
			string[] list = new string[extraItems + maxFormants];
			list[0] = "All";
			for (int i=1; i<=maxFormants; i++) list[extraItems + i - 1] = i.ToString();
			return list;
		}
	}
}
