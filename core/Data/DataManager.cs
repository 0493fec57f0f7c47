/*
 * Wraps the data server's GET endpoints in one shared instance. Each endpoint method builds a
 * request path from its arguments and returns WebService's task. It also holds the preferred sport
 * and site, which other code reads to pick a path segment or a feed column, and the per-expert
 * column tables used with the two expert feed properties. The feed properties are computed, so
 * every read sends a new request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;

namespace JallaTra.Core.Data.Manager
{
    /// <summary>
    /// The data server's calls, each giving the body, or null when the request fails.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// LHQManager and the view model read PreferredSite from this instance, so a change here
        /// affects the next load.
        /// </summary>
        public static readonly DataManager Manager = new DataManager();

        /// <summary>
        /// These are defaults until replaced. Readers lower the site's name, so its case matters to
        /// neither the players path nor setupExpert's switch.
        /// </summary>
        public Sport PreferredSport = new Sport { Id = 3, Hashtag = "NBA" };
        public Site PreferredSite = new Site { Name = "FanDuel" };

        // The column of the player id and of each site's points in an expert feed's rows, by
        // expert slot: slot 0 is theBatList's, slot 3 theBlitzList's.
        public int[] playerIDSlot = { 0, 0, 0, 0 };
        /// <summary>
        /// Each array has one entry per expert slot, four in all. Indexing with a slot past 3
        /// throws IndexOutOfRangeException.
        /// </summary>
        public int[] fdProjSlot = { 2, 2, 2, 2 };
        public int[] dkProjSlot = { 3, 3, 3, 3 };
        public int[] yahooProjSlot = { 4, 4, 4, 4 };
        public int[] superdraftProjSlot = { 5, 5, 5, 5 };

        /// <summary>
        /// Every access blocks on a fresh request and parses again, so a caller needing the rows
        /// twice should keep the list.
        /// </summary>
        public List<string[]> theBatList => GetExpertFeed("experts/thebat.json");

        public List<string[]> theBlitzList => GetExpertFeed("experts/theblitz.json");

        private static List<string[]> GetExpertFeed(string path)
        {
            // A failed request gives an empty list rather than null, so setupExpert then records
            // no points for that expert.
            string feed = WebService.Get(path).Result;
            return feed == null ? new List<string[]>() : JsonConvert.DeserializeObject<List<string[]>>(feed);
        }

        public Task<string> getLHQXSlates(string sport, string date)
        {
            // Segments are joined unescaped, e.g. sport "nba" gives "slates/nba.json?date="
            // followed by the date.
            return WebService.Get("slates/" + sport + ".json?date=" + date);
        }

        public Task<string> getLHQXPlayers(string site, string importId)
        {
            return WebService.Get("players/" + site + "/" + importId + ".json");
        }

        public Task<string> getGenericSlots()
        {
            return WebService.Get("slots.json");
        }

        public Task<string> getLoadableGrids()
        {
            return WebService.Get("grids.json");
        }

        public Task<string> getLHQ_CVR()
        {
            return WebService.Get("cvr.json");
        }

        public Task<string> getExpertTagsForSlate(string site, string importId)
        {
            return WebService.Get("tags/" + site + "/" + importId + ".json");
        }

        public Task<string> getLHQXAttributes(string sport, string date, string importId, string site)
        {
            // The path puts site before importId, unlike the parameter order: ("nba", d, "x",
            // "fanduel") gives "attributes/nba/fanduel/x.json?date=" plus d.
            return WebService.Get("attributes/" + sport + "/" + site + "/" + importId + ".json?date=" + date);
        }

        public Grid getCurrentGrid(List<Grid> grids, string source)
        {
            // Returns the first grid whose source equals the given text by ordinal comparison, or
            // null when none matches or grids is null.
            return grids?.FirstOrDefault(grid => grid.source == source);
        }
    }
}
