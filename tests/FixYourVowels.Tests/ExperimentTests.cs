/*
 * Tests Experiment against the Experiments folder in the test output folder, without a child
 * process, plus the item-count list of NumOfFormants. xUnit makes a new instance of this class for
 * each test, so each test builds its own Experiment from the folder.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// The experiments beside the program and moving through their items.
    /// </summary>
    public class ExperimentTests
    {
        private Experiment experiment = new Experiment(Path.Combine(Host.Folder, "Experiments"));

        /// <summary>
        /// Goes back to the first item and reads five names, moving on after each read. The last
        /// IncIndex runs past the fifth item and stays on the last one, as the next test relies on.
        /// </summary>
        private string[] Names()
        {
            string[] names = new string[5];
            experiment.FirstIndex();
            for (int n = 0; n < 5; n++, experiment.IncIndex()) names[n] = Experiment.GetName();
            return names;
        }

        [Fact]
        public void ExperimentsAreItsFoldersInOrderAndTheFirstIsLoaded()
        {
            Assert.Equal(new[] { "Palabras", "Vocales" }, experiment.experiments);
            Assert.Equal("Palabras", experiment.GetExperiment());
            Assert.Equal("casa.wav", Experiment.GetFileName());
            // expMainFolder is joined to the file name with no separator added, so the file exists
            // only if the folder string ends in one.
            Assert.True(File.Exists(experiment.expMainFolder + Experiment.GetFileName()));
            experiment.LoadExp(1);
            Assert.Equal("Vocales", experiment.GetExperiment());
            Assert.Equal(new[] { "a", "e", "i", "o", "u" }, Names());
        }

        [Fact]
        public void MovesStayBetweenTheFirstAndTheLastItem()
        {
            // Stepping back from the first item stays on it; GetIndex gives the 1-based position
            // as text.
            experiment.DecIndex();
            Assert.Equal("1", experiment.GetIndex());
            Assert.Equal(new[] { "casa", "piso", "luna", "mesa", "todo" }, Names());
            experiment.IncIndex();
            Assert.Equal("todo", Experiment.GetName());
            // GotoIndex is 1-based and clamped: 2 gives piso, 0 gives position 1, 99 gives
            // position 5, and one step back from 5 gives mesa.
            experiment.GotoIndex(2);
            Assert.Equal("piso", Experiment.GetName());
            experiment.GotoIndex(0);
            Assert.Equal("1", experiment.GetIndex());
            experiment.GotoIndex(99);
            Assert.Equal("5", experiment.GetIndex());
            experiment.DecIndex();
            Assert.Equal("mesa", Experiment.GetName());
        }

        [Fact]
        public void ItemsAreOrderedByIndexByNameOrShuffled()
        {
            // Name order is alphabetical. A shuffle is only checked to hold the same five names,
            // by sorting them. Index order restores the folder's own order.
            experiment.Randomize(Experiment.RandomizeCategory.Name);
            Assert.Equal(new[] { "casa", "luna", "mesa", "piso", "todo" }, Names());
            experiment.Randomize(Experiment.RandomizeCategory.Random);
            Assert.Equal(new[] { "casa", "luna", "mesa", "piso", "todo" }, Names().OrderBy(n => n));
            experiment.Randomize(Experiment.RandomizeCategory.Index);
            Assert.Equal(new[] { "casa", "piso", "luna", "mesa", "todo" }, Names());
        }

        [Fact]
        public void VowelCountCombosListAllThenOneToTheMost()
        {
            // Two as the most gives "All" followed by 1 and 2. The one extra entry, "All", is
            // counted by extraItems.
            Assert.Equal(new[] { "All", "1", "2" }, new NumOfFormants(2).CreateComboList());
            Assert.Equal(1, NumOfFormants.extraItems);
        }
    }
}
