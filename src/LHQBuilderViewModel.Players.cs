/*
 * Fetches the slate's players for the preferred site, blocking on the request, and parses them as
 * projections.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JallaTra.Core.Data.Manager;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public partial class LHQBuilderViewModel
    {
        /// <summary>
        /// The slate's players, or null when the request fails.
        /// </summary>
        List<Projection> GetThisSlate(Slate slate)
        {
            // Blocks until the request ends. The site segment is the lowered name, e.g. "fanduel".
            string players = DataManager.Manager.getLHQXPlayers(DataManager.Manager.PreferredSite.Name.ToLower(), slate.importId).Result;
            return players == null ? null : JsonConvert.DeserializeObject<List<Projection>>(players);
        }
    }
}
