/*
 * Drives the app end to end against the launcher's static file server. Each test sets the
 * preferred sport and site, runs a load or a launch, and waits on the stub host's count of
 * LiveData hand-overs. It then checks the shared managers or the printed screen. Because the
 * managers are singletons, tests put back what they change, such as locked players or the CVR
 * sample file, in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using JallaTra.Android;
using JallaTra.Core.Data.Manager;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Xunit;

namespace JallaTra.Tests
{
    // One class, so the tests run one at a time: the managers are singletons.
    public class LHQBuilderTests
    {
        static LHQBuilderTests()
        {
            // Starts the server once for this class, before the first test runs, and leaves it
            // running for the rest of the process.
            JallaTra.Launcher.Program.Serve(WebService.baseUrl);
        }

        static void Prefer(int sportId, string hashtag, string site)
        {
            DataManager.Manager.PreferredSport = new Sport { Id = sportId, Hashtag = hashtag };
            DataManager.Manager.PreferredSite = new Site { Name = site };
        }

        // Runs the step and waits until isLoading has been posted that many times: a load that
        // selects its slate posts true, true, false.
        static void Run(Action step, int posts = 3)
        {
            // Counting from the current total means posts from earlier tests are not counted.
            int start = AndroidHost.handOvers;
            step();
            // Polls until the count has grown by posts, failing the test if 10 seconds pass first.
            Assert.True(SpinWait.SpinUntil(() => AndroidHost.handOvers - start >= posts, 10000));
        }

        static LHQBuilderViewModel Load(int sportId, string hashtag, string site, int posts = 3)
        {
            Prefer(sportId, hashtag, site);
            var viewModel = new LHQBuilderViewModel();
            Run(viewModel.InitializeSlateData, posts);
            return viewModel;
        }

        static string Launch()
        {
            Prefer(3, "NBA", "FanDuel");
            // Waits for the same three posts, then returns the text printed after the last one.
            Run(() => AndroidHost.Start(new LHQBuilderActivity()));
            return AndroidHost.screen;
        }

        /// <summary>
        /// Reads the last posted value; a non-Boolean value throws on the cast.
        /// </summary>
        static bool Loading(LHQBuilderViewModel viewModel) => ((Java.Lang.Boolean)viewModel.isLoading.Value).BooleanValue();

        [Fact]
        public void StartShowsTheDefaultSlatesEmptySlots()
        {
            // Nine rows, one per slot of the default slate, each showing only its position because
            // nothing is locked.
            Assert.Equal("PG\nPG\nSG\nSG\nSF\nSF\nPF\nPF\nC", Launch());
        }

        [Fact]
        public void SlotListShowsALockedPlayerInTheFirstSlotOfItsPosition()
        {
            // The locked SG goes into the first SG slot, and its row joins position, name, "$"
            // with the salary, and one-decimal fpts.
            LHQManager.Manager.lockedPlayers.Add(new Projection { id = "n2", name = "Jay Cole", position = "SG", salary = 7100, fpts = 31.5 });
            try
            {
                Assert.Equal("PG\nPG\nSG | Jay Cole | $7100 | 31.5\nSG\nSF\nSF\nPF\nPF\nC", Launch());
            }
            finally
            {
                // Cleared so that later tests start with no locked players.
                LHQManager.Manager.lockedPlayers.Clear();
            }
        }

        [Fact]
        public void LoadDropsHiddenAndUnsourcedSlatesAndPicksTheDefaultElseTheEarliest()
        {
            var nba = Load(3, "NBA", "FanDuel");
            Assert.Equal(new[] { "nba-main", "nba-showdown", "nba-late" }, nba.sportList.Select(slate => slate.importId));
            Assert.Equal("nba-main", nba.slate.importId);

            Assert.Equal("mlb-main", Load(2, "MLB", "FanDuel").slate.importId);
        }

        [Fact]
        public void ProjectionSourceIsTheGridsFirstExpertWithPointsElseTheExpertsFeed()
        {
            Load(3, "NBA", "FanDuel");
            Assert.Equal("11", LHQManager.Manager.rg_grid);
            // The fifth player has no points from the chosen expert, so setCurrentProjectionSource
            // gives it 0.
            Assert.Equal(new[] { 42.5, 31.5, 28.0, 25.5, 0 }, LHQManager.Manager.allProjections.Select(proj => proj.fpts));

            // Expert 1's points are empty in the MLB grid: they come from the FanDuel column of its
            // feed, where m2's cell is not a number.
            Load(2, "MLB", "FanDuel");
            Assert.Equal(new[] { 38.5, 0, 12.25 }, LHQManager.Manager.allProjections.Select(proj => proj.fpts));
        }

        [Fact]
        public void SelectionTakesSlotsCapAndMultipliersFromTheSlateType()
        {
            var viewModel = Load(3, "NBA", "FanDuel");
            Assert.Equal(9, LHQManager.Manager.current_slots.Count);
            Assert.Equal(60000, LHQManager.Manager.salaryCap);
            // With nine slots and a 60000 cap, the default slate's setup leaves hasMultiplier
            // false.
            Assert.False(LHQManager.Manager.hasMultiplier);

            // Waits for the default three posts after selecting the showdown slate.
            Run(() => viewModel.FinishThisSlateSetup(viewModel.sportList.Single(slate => slate.type == "showdown")));
            Assert.Equal(new[] { "MVP", "STAR", "PRO", "UTIL", "UTIL" }, LHQManager.Manager.current_slots.Select(slot => slot.position));
            Assert.True(LHQManager.Manager.hasMultiplier);
            Assert.False(viewModel.showError);
        }

        [Fact]
        public void SelectionKeepsTheSlatesListsTagsCvrAndTeamAttributes()
        {
            Load(3, "NBA", "FanDuel");
            Assert.Equal(new[] { "NYK@BOS", "CHI@MIA" }, LHQManager.Manager.gameList);
            Assert.Equal(new[] { "BOS", "NYK", "MIA", "CHI" }, LHQManager.Manager.teamList);
            Assert.Equal(new[] { "n1", "n4" }, LHQManager.Manager.expertFilters.tags.Keys);
            // cvr is matched by id, and players missing from cvr.json get 0.
            Assert.Equal(new[] { 0.25, 0.5, 0, 0, 0 }, LHQManager.Manager.allProjections.Select(proj => proj.cvr));
            // NYK is in teamList but absent here, since parseAttributes keeps only listed teams
            // that the attributes data has.
            Assert.Equal(new[] { "BOS", "MIA", "CHI" }, LHQManager.Manager.teamAttributes.Keys);

            // An empty CVR array applies none, from the app's start.
            string cvr = Path.Combine(AppContext.BaseDirectory, "data", "cvr.json");
            string sample = File.ReadAllText(cvr);
            // The server reads from this folder, so the next load is served the empty array.
            File.WriteAllText(cvr, "{\"players\": []}");
            try
            {
                LHQManager.Manager.my_cvr_obj = null;
                Load(3, "NBA", "FanDuel");
                // parseCVR skips a JArray, so the freshly loaded projections keep cvr 0.
                Assert.All(LHQManager.Manager.allProjections, proj => Assert.Equal(0, proj.cvr));
            }
            finally
            {
                // Restored even when an assertion fails, so that later loads read the sample
                // again.
                File.WriteAllText(cvr, sample);
            }
        }

        [Fact]
        public void FailuresEndInShowErrorWithLoadingFalse()
        {
            // Yahoo has no slates.
            var viewModel = Load(3, "NBA", "Yahoo", 1);
            Assert.True(viewModel.showError);
            Assert.False(Loading(viewModel));

            // A slate whose source has no grid, and one with no players.
            viewModel = Load(3, "NBA", "FanDuel");
            // Called without Run, so the test expects showError and isLoading to be final by the
            // time the call returns.
            viewModel.FinishThisSlateSetup(viewModel.sportList.Single(slate => slate.importId == "nba-late"));
            Assert.True(viewModel.showError);
            Assert.False(Loading(viewModel));

            // Reset so the next assertions reflect only the players failure.
            viewModel.showError = false;
            // The server has no players file for this importId, and only two posts are awaited.
            Run(() => viewModel.FinishThisSlateSetup(new Slate { importId = "none", type = "classic", source = "nba-main" }), 2);
            Assert.True(viewModel.showError);
            Assert.False(Loading(viewModel));
        }
    }
}
