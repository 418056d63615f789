/*
 * Runs four project-wide check items and passes each result to the check items registered under
 * the same key. Init loads each item from a JSON file in the project root, or builds a new one.
 * Check runs the items not yet checked, and Reset drops the registrations. Init must run before
 * Check, because Check walks the dictionary that Init builds.
 */
using BidVerificationCore.Base;
using BidVerificationCore.CheckItems;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using Common;
using System.Collections.Generic;
using System.Linq;

namespace BidVerificationCore.ProjectManage
{
    public class GlobalCheckItemProvider
    {
        /// <summary>
        /// Maps a check key to the items that receive that key's result; JsonIgnore keeps this map
        /// out of JSON serialization.
        /// </summary>
        [JsonIgnore]
        public IDictionary<string, List<CheckItem>> NotifyCheckItems { get; set; } = new Dictionary<string, List<CheckItem>>();

        private IDictionary<string, CheckItem> GlobalEnterpriseUrlCheckItems;
        private ProjectManage _projManage;
        public IList<string> CheckParams { get; set; }
        public void Init(ProjectManage projManage, string bidFilePath, List<string> tenderFilePaths, bool? isInit = null)
        {
            _projManage = projManage;
            // Each key is also a file name under RootPath; when deserializing that file gives
            // null, a newly built item takes its place.
            GlobalEnterpriseUrlCheckItems = new Dictionary<string, CheckItem>
            {
                {
                    "TBDWYQTTBDWCZGQGX",
                    JsonConvert.DeserializeObject<GlobalEnterpriseUrlCheckItem>(
                            Common.Utils.LoadFile(projManage.RootPath + "\\TBDWYQTTBDWCZGQGX")) ??
                        new GlobalEnterpriseUrlCheckItem(projManage)
                },
                {
                    "TBDWYQTTBDWCZGLGX",
                    JsonConvert.DeserializeObject<GlobalEnterpriseUrlCheckItem>(
                            Common.Utils.LoadFile(projManage.RootPath + "\\TBDWYQTTBDWCZGLGX")) ??
                        new GlobalEnterpriseUrlCheckItem(projManage)
                },
                {
                    "TBDWGJGLRYYQTTBDWGJGLRYXT",
                    JsonConvert.DeserializeObject<GlobalEnterpriseUrlCheckItem>(
                            Common.Utils.LoadFile(projManage.RootPath + "\\TBDWGJGLRYYQTTBDWGJGLRYXT")) ??
                        new GlobalEnterpriseUrlCheckItem(projManage)
                },
                {
                    "BUSSINESSBIDS",
                    JsonConvert.DeserializeObject<BussinessBidsCheckItem>(
                        Common.Utils.LoadFile(projManage.RootPath + "\\BUSSINESSBIDS")) ??
                    new BussinessBidsCheckItem(
                        projManage, bidFilePath, tenderFilePaths)
                }
            };
            // A null isInit keeps the Init flag each item was loaded with; any other value
            // overwrites it on all four items.
            if (isInit != null)
            {
                foreach (var i in this.GlobalEnterpriseUrlCheckItems)
                {
                    i.Value.Init = isInit.Value;
                }
            }
        }

        public void Check()
        {
            foreach (var i in GlobalEnterpriseUrlCheckItems)
            {
                ResponseInfoDto res = null;
                if (!i.Value.IsChecked)
                {
                    if (i.Value is GlobalEnterpriseUrlCheckItem item)
                    {
                        // ProjManage is set here so the item works against the project given to
                        // Init; CheckParams must be assigned beforehand, since ToList on a null
                        // source throws.
                        item.ProjManage = _projManage;
                        res = item.Check(CheckParams.ToList(), i.Key);
                    }
                    else if (i.Value is BussinessBidsCheckItem item1 &&
                        !ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:InternalIntf"]))
                    {
                        // Reached only while the InternalIntf setting converts to false; otherwise
                        // res stays null and nobody is notified.
                        item1.ProjManage = _projManage;
                        res = item1.Check();
                    }
                    List<CheckItem> checkItems;
                    // A key notifies only when it has a result and registered items, and each
                    // registered item gets the result of its own Clone call.
                    if (res != null && NotifyCheckItems.TryGetValue(i.Key, out checkItems))
                        foreach (var ci in checkItems)
                        {
                            ci.CheckResultInfo = res.Clone();
                        }
                }
            }
        }

        public void Reset()
        {
            // Only the registrations are cleared; the loaded check items keep their IsChecked
            // state.
            this.NotifyCheckItems.Clear();
        }
    }
}
