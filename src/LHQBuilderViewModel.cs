/*
 * Loads the day's slates for the preferred sport and site, picks one, and prepares the shared
 * lineup manager so a lineup can be built for it. Slate discovery runs on a worker task, then
 * FinishThisSlateSetup fetches projections, generic slot definitions, loadable grids, expert tags
 * and CVR data, blocking on each piece the next step needs. When the optimal list comes out
 * non-empty, SelectSlate hands off, after a short delay, to FinishSlateSelect, which rebuilds
 * slots, multipliers and attributes. Nearly all state lives on the LHQManager and DataManager
 * singletons, and progress is reported through isLoading and showError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using AndroidX.Lifecycle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JallaTra.Core.Data;
using JallaTra.Core.Data.Manager;
using JallaTra.Core.Events;
using JallaTra.Core.Logging;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Boolean = Java.Lang.Boolean;

namespace JallaTra.Android
{
    public partial class LHQBuilderViewModel : ViewModel
    {
        /// <summary>
        /// Set on every failure path and cleared at the start of InitializeSlateData and after a
        /// successful setup; the catch in FinishSlateSelect leaves it unchanged.
        /// </summary>
        public bool showError = false;

        /// <summary>
        /// Holds a Java Boolean because MutableLiveData stores Java objects; it is updated with
        /// PostValue because the setup runs off the main thread.
        /// </summary>
        public MutableLiveData isLoading = new MutableLiveData(new Boolean(false));

        public Slate slate = new Slate();

        /// <summary>
        /// Visible slates for the preferred site, with hidden ones and those whose source is "-1"
        /// removed, sorted by start.
        /// </summary>
        public List<Slate> sportList = new List<Slate>();

        public List<Grid> allGrids = new List<Grid>();

        public List<String> games = new List<string>(); //games that are in our slate

        private GenericSportsObject genericSport;

        /// <summary>
        /// Camel-case contract resolver, used only when reading the loadable grid list.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Starts a fresh load and returns at once; the actual work runs on the thread pool, so
        /// callers should watch isLoading instead of waiting.
        /// </summary>
        public void InitializeSlateData()
        {
            showError = false;

            LHQManager.Manager.gameList.Clear();
            LHQManager.Manager.teamList.Clear();
            Task.Run(GetLHQXSlates);
        }

        public Task GetLHQXSlates()
        {
            DateTime myDate = DateTime.Now;
            // Builds a slash-separated date of four-digit year, two-digit month and two-digit day
            // from the local clock.
            string currentDate = myDate.ToString("yyyy") + "/" + myDate.ToString("MM") + "/" + myDate.ToString("dd");
            return DataManager.Manager.getLHQXSlates(DataManager.Manager.PreferredSport.Hashtag.ToLower(), currentDate).ContinueWith(task =>
            {
                string res = task.Result;
                try
                {
                    // The reply maps a lowercased site name to that site's slates, keyed by
                    // string.
                    Dictionary<string, Dictionary<string, Slate>> lhqxSlates = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Slate>>>(res);

                    if (lhqxSlates != null && lhqxSlates.ContainsKey(DataManager.Manager.PreferredSite.Name.ToLower()))
                    {
                        current_site = lhqxSlates[DataManager.Manager.PreferredSite.Name.ToLower()];

                        sportList = LHQManager.Manager.parseSlates(current_site)
                            .Where(arg => !arg.hidden && !arg.source.Equals("-1"))
                            .OrderBy(arg => arg.start).ToList();

                        if (sportList != null && sportList.Count > 0)
                        {
                            // A slate flagged as default wins; otherwise the earliest-starting
                            // slate is used, since sportList is already ordered by start.
                            List<Slate> defaultSlate = sportList.Where(arg => arg.@default).ToList();

                            if (defaultSlate.Count > 0)
                            {
                                FinishThisSlateSetup(defaultSlate[0]);
                            }
                            else
                            {
                                FinishThisSlateSetup(sportList[0]);
                            }
                        }
                        else
                        {
                            showError = true;
                            System.Console.WriteLine(Class.SimpleName + ": 80");
                            isLoading.PostValue(new Boolean(false));
                        }
                    }
                    else
                    {
                        showError = true;
                        System.Console.WriteLine(Class.SimpleName + ": 87");
                        isLoading.PostValue(new Boolean(false));
                    }
                }
                catch (Exception e)
                {
                    showError = true;
                    System.Console.WriteLine(Class.SimpleName + ": 95");
                    isLoading.PostValue(new Boolean(false));
                }

            });
        }
        public long current_grid = 0L;
        /// <summary>
        /// The preferred site's slate map from the last successful slate reply.
        /// </summary>
        private Dictionary<string, Slate> current_site;

        /// <summary>
        /// Runs synchronously on the calling thread and blocks on several network tasks, so it must
        /// not be called on the main thread.
        /// </summary>
        public void FinishThisSlateSetup(Slate slate)
        {
            isLoading.PostValue(new Boolean(true));
            try
            {
                // this.slate has to be set before the expert-tag task starts below, because
                // GetExpertFilters reads slate.importId when it runs.
                this.slate = slate;
                LHQManager.Manager.currentSlate = slate;
                LHQManager.Manager.slateType = slate.type;
                List<Projection> projections = GetThisSlate(slate);

                if (projections == null || projections.Count < 1)
                {
                    showError = true;
                    System.Console.WriteLine(Class.SimpleName + ": 115");

                    isLoading.PostValue(new Boolean(false));
                    return;
                }

                // Expert tags and CVR data are requested in parallel with the remaining setup and
                // only collected once the grid check has passed.
                var getExpertTask = Task.Run(GetExpertFilters);
                var getCvrResultTask = Task.Run(() => DataManager.Manager.getLHQ_CVR());

                LHQManager.Manager.currentSport = DataManager.Manager.PreferredSport.Id;

                // set default values and add to the sport projection list
                List<IProjection> sportProjections = new List<IProjection>();

                foreach (Projection pr in projections)
                {
                    // Every projection starts with zero fantasy points before it goes into the
                    // manager's list.
                    pr.fpts = 0;
                    sportProjections.Add(pr);
                }

                // Setting up the generic object for sports
                GetGenericSlots().Wait();
                LHQManager.Manager.allProjections = sportProjections;
                
                // Sport id 1 passes 3 to setupExpert along with index 3 of each slot array, while
                // sport id 2 passes 1 with index 0; other sports skip this step.
                if(DataManager.Manager.PreferredSport.Id == 1)
                {
                    LHQManager.Manager.setupExpert(3, DataManager.Manager.theBlitzList, DataManager.Manager.playerIDSlot[3],
                        DataManager.Manager.fdProjSlot[3], DataManager.Manager.dkProjSlot[3], DataManager.Manager.yahooProjSlot[3],
                        DataManager.Manager.superdraftProjSlot[3]);
                } else if (DataManager.Manager.PreferredSport.Id == 2) {
                    LHQManager.Manager.setupExpert(1, DataManager.Manager.theBatList, DataManager.Manager.playerIDSlot[0],
                        DataManager.Manager.fdProjSlot[0], DataManager.Manager.dkProjSlot[0], DataManager.Manager.yahooProjSlot[0],
                        DataManager.Manager.superdraftProjSlot[0]);
                }
                
                // Blocks until allGrids is refreshed so that getCurrentGrid below sees the current
                // list for this slate's source.
                GetLoadableGrids().Wait();

                var gridData = DataManager.Manager.getCurrentGrid(allGrids, this.slate.source);

                if (gridData != null)
                {
                    LHQManager.Manager.rg_grid = gridData.this_grid_id.ToString();
                    current_grid = gridData.this_grid_id;
                    if (!CheckThisSlateForPremiumProjections(gridData, slate))
                    {
                        showError = true;
                        System.Console.WriteLine(Class.SimpleName + ": 151");

                        isLoading.PostValue(new Boolean(false));
                        return;
                    }
                }
                else
                {
                    showError = true;
                    System.Console.WriteLine(Class.SimpleName + ": 161");

                    isLoading.PostValue(new Boolean(false));
                    return;
                }

                // Reading Result blocks until the expert-tag request finishes; ParseExperts
                // returns null on bad JSON, so expertFilters may end up null.
                string expertResult = getExpertTask.Result;

                ExpertTags filters = ParseExperts(expertResult);
                LHQManager.Manager.expertFilters = filters;

                string cvr_object = getCvrResultTask.Result;
                if (cvr_object != null)
                {
                    parseCVR(cvr_object);
                }

                LHQManager.Manager.setCurrentLineup(false);
                if (LHQManager.Manager.optimalList.Count > 0)
                {
                    showError = false;
                    // SelectSlate clears loading when its work is done.
                    SelectSlate();
                }
                else
                {
                    showError = true;
                    System.Console.WriteLine(Class.SimpleName + ": 192");

                    isLoading.PostValue(new Boolean(false));
                }

            } 
            catch (Exception ex)
            {
                showError = true;
                System.Console.WriteLine(Class.SimpleName + ": 200");
                isLoading.PostValue(new Boolean(false));
            }
        }

        /// <summary>
        /// Resets the optimal data, with the flag set for showdown slates, loads the grid's expert
        /// slots, and reports false when setCurrentProjectionSource returns 0.
        /// </summary>
        private bool CheckThisSlateForPremiumProjections(GridExpertSlotObject gridslots, Slate slate)
        {
            LHQManager.Manager.cleanOptimal( slate.type.Equals("showdown") );
            LHQManager.Manager.setupExpertGrid(gridslots);
            var checker = LHQManager.Manager.setCurrentProjectionSource();
            if (checker == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows loading, waits 50 ms, then runs FinishSlateSelect on the thread pool; it returns
        /// before any of that work is done.
        /// </summary>
        public void SelectSlate()
        {
            isLoading.PostValue(new Boolean(true));
            Task.Delay(50).ContinueWith(task =>
            {
                Task.Run(FinishSlateSelect);
            });
           
        }

        /// <summary>
        /// Reapplies the chosen slate to the manager and rebuilds lists, CVR data, slots and
        /// multipliers in order; a slate type missing from slateDefinitions or a null salary cap
        /// throws and ends up in the catch.
        /// </summary>
        void FinishSlateSelect()
        {
            LHQManager.Manager.currentSlate = slate;

            try
            {
                LHQManager.Manager.gameList.Clear();
                LHQManager.Manager.teamList.Clear();
                LHQManager.Manager.slateType = slate.type;

                LHQManager.Manager.cleanOptimal(false);
                LHQManager.Manager.setLists();
                // Reuses the CVR object the manager already holds instead of downloading it again.
                LHQManager.Manager.parseCVR(LHQManager.Manager.my_cvr_obj);
                LHQManager.Manager.setCurrentLineup(false);

                // Slots depend on the slate type's definition and the salary cap, so the lineup is
                // recalculated after this call.
                LHQManager.Manager.setupSlots(LHQManager.Manager.slateDefinitions.types[slate.type], slate.salaryCap.Value);
                LHQManager.Manager.setCurrentLineup(false);

                // A slate type counts as having multipliers only when its fpts_multipliers map
                // holds at least one value; for example, an empty map sets hasMultiplier to false.
                var multipliers = LHQManager.Manager.slateDefinitions.types[slate.type].fpts_multipliers;
                if (multipliers != null && multipliers.Values.Count > 0)
                {
                    LHQManager.Manager.hasMultiplier = true;
                }
                else
                {
                    LHQManager.Manager.hasMultiplier = false;
                }
                LHQManager.Manager.cleanOptimal(LHQManager.Manager.hasMultiplier);

                // Attributes are fetched only for sport ids 1, 2, 3 and 6, and this thread waits
                // for them before clearing loading.
                if ((DataManager.Manager.PreferredSport.Id == 1 || DataManager.Manager.PreferredSport.Id == 2 ||
                            DataManager.Manager.PreferredSport.Id == 3 || DataManager.Manager.PreferredSport.Id == 6))
                {
                    Task.Run(() => GetAttributes(this.slate, DateTime.Now)).Wait();
                }

                isLoading.PostValue(new Boolean(false));
            }
            catch (Exception ex)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(ex, Class.SimpleName));
                isLoading.PostValue(new Boolean(false));
            }
            
        }

        /// <summary>
        /// Applies the slate type, slots, lineup and multiplier flag, the same steps
        /// FinishSlateSelect runs after its list and CVR rebuild.
        /// </summary>
        void SetSlateInfo()
        {
            LHQManager.Manager.slateType = slate.type;
            LHQManager.Manager.setupSlots(LHQManager.Manager.slateDefinitions.types[slate.type], slate.salaryCap.Value);
            LHQManager.Manager.setCurrentLineup(false);
            var multipliers = LHQManager.Manager.slateDefinitions.types[slate.type].fpts_multipliers;
            if (multipliers != null && multipliers.Values.Count > 0)
            {
                LHQManager.Manager.hasMultiplier = true;
            }
            else
            {
                LHQManager.Manager.hasMultiplier = false;
            }
            LHQManager.Manager.cleanOptimal(LHQManager.Manager.hasMultiplier);
        }

        /// <summary>
        /// Returns null and logs the stack trace when the tag JSON can't be deserialized.
        /// </summary>
        ExpertTags ParseExperts(string experts)
        {
            try
            {
                return JsonConvert.DeserializeObject<ExpertTags>(experts);
            }
            catch (Exception ex)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(ex, Class.SimpleName));
                return null;
            }
        }
        
        private static Task GetGenericSlots()
        {
            return DataManager.Manager.getGenericSlots().ContinueWith(task =>
            {
                var res = task.Result;

                // Definitions are keyed first by lowercased site name and then by lowercased sport
                // hashtag.
                Dictionary<string, Dictionary<string, LBSportDefinitions>> sports =
                    JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, LBSportDefinitions>>>(res);

                // An empty reply keeps the earlier slateDefinitions. A missing site or sport key,
                // or a reply that can't be parsed, fails the setup's Wait, so no other sport's
                // definitions are used.
                if (sports == null) return;

                Dictionary<string, LBSportDefinitions> siteSports = sports[DataManager.Manager.PreferredSite.Name.ToLower()];
                LHQManager.Manager.slateDefinitions = siteSports[DataManager.Manager.PreferredSport.Hashtag.ToLower()];
            });
        }

        /// <summary>
        /// Expects a reply of the form data.results holding an array of grids; if any level is
        /// missing, the null passed to the deserializer throws, the catch swallows it, and allGrids
        /// keeps its previous contents.
        /// </summary>
        private Task GetLoadableGrids()
        {
            return DataManager.Manager.getLoadableGrids().ContinueWith(task =>
            {
                var res = task.Result;

                try
                {
                    JObject loadable = JsonConvert.DeserializeObject<JObject>(res);
                    JObject loadableData = (JObject)loadable?.GetValue("data");
                    //init loadable grid view
                    allGrids = JsonConvert.DeserializeObject<List<Grid>>(loadableData?.GetValue("results")?.ToString(), DefaultSerializerSettings);
                }
                catch (Exception ex)
                {
                }
            });
        }

        /// <summary>
        /// Hands the parsed CVR data to the manager only when its players value is not a JArray.
        /// </summary>
        private void parseCVR(string cvr_object)
        {
            // if jarray, then that means there is no CVR because the cvr object is empty
            try
            {
                LHQ_CVRObject cvrData = JsonConvert.DeserializeObject<LHQ_CVRObject>(cvr_object);
                if (!(cvrData?.players is JArray))
                {
                    LHQManager.Manager.parseCVR(cvrData);
                }
            }
            catch (Exception ex)
            {
                EventLogger.Logger.logEvent(Logging.GetStackTrace(ex, Class.SimpleName));
            }

        }
        
        /// <summary>
        /// Passes the raw expert-tag JSON through unchanged, for the current slate's importId and
        /// the lowercased site name.
        /// </summary>
        private Task<string> GetExpertFilters()
        {
            return DataManager.Manager.getExpertTagsForSlate(DataManager.Manager.PreferredSite.Name.ToLower(), slate.importId).ContinueWith(task =>
            {
                return task.Result;
            });
        }

        /// <summary>
        /// Uses a dash-separated date, unlike the slash form in GetLHQXSlates; parse errors are
        /// ignored, so the manager keeps whatever attributes it had before.
        /// </summary>
        public Task GetAttributes(Slate slate, DateTime myDate)
        {
            string date = myDate.ToString("yyyy") + "-" + myDate.ToString("MM") + "-" + myDate.ToString("dd");

            return DataManager.Manager.getLHQXAttributes(DataManager.Manager.PreferredSport.Hashtag.ToLower(),
                date, slate.importId, DataManager.Manager.PreferredSite.Name.ToLower())
                .ContinueWith(task =>
            {
                var res = task.Result;
                
                try
                {
                    LHQAttributesRoot attrs = JsonConvert.DeserializeObject<LHQAttributesRoot>(res);
                    LHQManager.Manager.parseAttributes(attrs);
                }
                catch (Exception ex)
                {
                }
                
            });
        }
    }
}
