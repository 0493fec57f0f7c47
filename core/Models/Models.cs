using System;
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class Sport
    {
        public int Id;
        public string Hashtag;
    }

    public class Site
    {
        public string Name;
    }

    public class Slate
    {
        public string importId, type, source;
        public DateTime start;
        public bool hidden, @default;
        public int? salaryCap;
    }

    public interface IProjection
    {
        string id { get; set; }
        string name { get; set; }
        string position { get; set; }
        string team { get; set; }
        string game { get; set; }
        int salary { get; set; }
        double fpts { get; set; }
        double cvr { get; set; }
    }

    public class Projection : IProjection
    {
        public string id { get; set; }
        public string name { get; set; }
        public string position { get; set; }
        public string team { get; set; }
        public string game { get; set; }
        public int salary { get; set; }
        public double fpts { get; set; }
        public double cvr { get; set; }
    }

    public class LHQSlots
    {
        public string position;
        public IProjection proj;
    }

    /// <summary>
    /// A grid's projection sources: points by player id under each expert id, in the grid's order of
    /// preference. A premium expert's points may be empty here and come from its feed.
    /// </summary>
    public class GridExpertSlotObject
    {
        public long this_grid_id;
        public Dictionary<int, Dictionary<string, double>> experts;
    }

    public class Grid : GridExpertSlotObject
    {
        public string source;
    }

    public class LBSportDefinitions
    {
        public Dictionary<string, LBSlateDefinition> types; // by slate type
    }

    public class LBSlateDefinition
    {
        public List<string> slots;
        public Dictionary<string, double> fpts_multipliers;
    }

    public class ExpertTags
    {
        public Dictionary<string, List<string>> tags;
    }

    public class LHQ_CVRObject
    {
        public object players; // a JObject of values by player id, or a JArray when there is none
    }

    public class LHQAttributesRoot
    {
        public Dictionary<string, Dictionary<string, double>> teams;
    }

    public class GenericSportsObject
    {
    }
}
