/*
 * Holds the lineup builder's state in one shared instance, along with the steps that fill it. Feed
 * rows become points per expert id, a grid fixes the order in which experts are tried, and
 * setCurrentProjectionSource writes the first usable expert's points into every projection. Slots
 * are rebuilt from a slate definition, and locked players go into free slots of their position.
 * The optimiser's list is then refilled from the other players with points. CVR and team
 * attributes are matched against allProjections and teamList, so those must be filled first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using JallaTra.Core.Data.Manager;

namespace JallaTra.Core.Models
{
    /// <summary>
    /// The lineup builder's state for the current slate.
    /// </summary>
    public class LHQManager
    {
        public static readonly LHQManager Manager = new LHQManager();

        public List<string> gameList = new List<string>();
        public List<string> teamList = new List<string>();
        public Slate currentSlate;
        public string slateType;
        public int currentSport;
        public List<IProjection> allProjections = new List<IProjection>();
        public string rg_grid;
        public ExpertTags expertFilters;
        public LHQ_CVRObject my_cvr_obj;
        public LBSportDefinitions slateDefinitions;
        public bool hasMultiplier;
        public List<IProjection> optimalList = new List<IProjection>(); // the projected players open to the optimiser
        public List<IProjection> lockedPlayers = new List<IProjection>();
        // Cleared and refilled, never replaced: the slot adapter keeps this list.
        public List<LHQSlots> current_slots = new List<LHQSlots>();
        public int salaryCap;
        public Dictionary<string, Dictionary<string, double>> teamAttributes = new Dictionary<string, Dictionary<string, double>>();

        private GridExpertSlotObject expertGrid;
        // Points by player id under each expert id, read from the experts' feeds.
        private Dictionary<int, Dictionary<string, double>> expertPoints = new Dictionary<int, Dictionary<string, double>>();

        public List<Slate> parseSlates(Dictionary<string, Slate> slates)
        {
            return slates.Values.ToList();
        }

        /// <summary>
        /// Picks one column by the preferred site's lowered name, using FanDuel's for any unmatched
        /// name. Each row's number is stored under its id cell, and a later row with the same id
        /// overwrites it. Calling again for the same expert replaces its points. A row shorter than
        /// the chosen column throws.
        /// </summary>
        public void setupExpert(int expert, List<string[]> rows, int idSlot, int fdSlot, int dkSlot, int yahooSlot, int superdraftSlot)
        {
            int siteSlot;
            switch (DataManager.Manager.PreferredSite.Name.ToLower())
            {
                case "draftkings":
                    siteSlot = dkSlot;
                    break;
                case "yahoo":
                    siteSlot = yahooSlot;
                    break;
                case "superdraft":
                    siteSlot = superdraftSlot;
                    break;
                default:
                    siteSlot = fdSlot;
                    break;
            }

            var points = new Dictionary<string, double>();
            foreach (string[] row in rows)
            {
                // Parsing uses the invariant culture, so "12.25" reads as 12.25 on any device. A
                // cell that is not a number skips the row, and its id is not read.
                if (double.TryParse(row[siteSlot], NumberStyles.Float, CultureInfo.InvariantCulture, out double fpts))
                {
                    points[row[idSlot]] = fpts;
                }
            }
            expertPoints[expert] = points;
        }

        public void setupExpertGrid(GridExpertSlotObject grid)
        {
            expertGrid = grid;
        }

        /// <summary>
        /// Sets every projection's fpts from the first of the grid's experts that has points, and
        /// returns that expert's id; 0 when none has.
        /// </summary>
        public int setCurrentProjectionSource()
        {
            // setupExpertGrid must run first, since a null grid throws here. Experts are tried in
            // the dictionary's enumeration order.
            foreach (var expert in expertGrid.experts)
            {
                Dictionary<string, double> points;
                // Points read from a feed take priority. The grid's own points are used only when
                // none were read for this id or they came out empty.
                if (!expertPoints.TryGetValue(expert.Key, out points) || points.Count == 0)
                {
                    points = expert.Value;
                }
                if (points == null || points.Count == 0)
                {
                    continue;
                }

                foreach (IProjection proj in allProjections)
                {
                    // A player missing from the chosen points gets 0 rather than keeping an
                    // earlier value.
                    proj.fpts = points.TryGetValue(proj.id, out double fpts) ? fpts : 0;
                }
                return expert.Key;
            }
            // When no expert has points, every projection keeps its current fpts.
            return 0;
        }

        public void cleanOptimal(bool multiplier)
        {
            // Only empties the list and records the flag; setCurrentLineup does the refilling.
            optimalList.Clear();
            hasMultiplier = multiplier;
        }

        /// <summary>
        /// Empties every slot, then puts each locked player, in list order, into the first empty
        /// slot with the same position text. For example, one locked SG with slots PG, PG, SG, SG
        /// fills the third slot. A locked player with no free slot of its position is left out
        /// without an error.
        /// </summary>
        public void setCurrentLineup(bool clearLocked)
        {
            if (clearLocked)
            {
                lockedPlayers.Clear();
            }
            foreach (LHQSlots slot in current_slots)
            {
                slot.proj = null;
            }
            foreach (IProjection locked in lockedPlayers)
            {
                LHQSlots slot = current_slots.FirstOrDefault(arg => arg.proj == null && arg.position == locked.position);
                if (slot != null)
                {
                    slot.proj = locked;
                }
            }

            optimalList.Clear();
            // Takes players with fpts above 0 whose id is not locked. Matching is by id, so a
            // separate locked object with the same id still excludes the listed player.
            optimalList.AddRange(allProjections.Where(arg => arg.fpts > 0 && !lockedPlayers.Any(locked => locked.id == arg.id)));
        }

        public void setLists()
        {
            // Appends without clearing. Distinct keeps first-seen order, e.g. NYK@BOS before
            // CHI@MIA.
            gameList.AddRange(allProjections.Select(arg => arg.game).Distinct());
            teamList.AddRange(allProjections.Select(arg => arg.team).Distinct());
        }

        public void parseCVR(LHQ_CVRObject cvr)
        {
            my_cvr_obj = cvr;
            // Only a JSON object is applied. An array or null leaves every cvr as it was, although
            // my_cvr_obj is still replaced.
            if (cvr?.players is JObject players)
            {
                foreach (IProjection proj in allProjections)
                {
                    // A missing id or a JSON null gives 0.
                    proj.cvr = (double?)players[proj.id] ?? 0;
                }
            }
        }

        public void setupSlots(LBSlateDefinition definition, int salaryCap)
        {
            // Clears and refills the same list instance, one empty slot per position in definition
            // order. A null definition or slot list throws.
            current_slots.Clear();
            current_slots.AddRange(definition.slots.Select(position => new LHQSlots { position = position }));
            this.salaryCap = salaryCap;
        }

        public void parseAttributes(LHQAttributesRoot attrs)
        {
            // Keeps only teams present in teamList, so setLists must run first; an empty teamList
            // gives an empty dictionary.
            teamAttributes = attrs.teams.Where(team => teamList.Contains(team.Key)).ToDictionary(team => team.Key, team => team.Value);
        }
    }
}
