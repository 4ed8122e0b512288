/*
 * Loads firmware-update tasks from an information file, groups them by hook, and runs a hook's
 * tasks when the device's versions and variants meet each task's condition string. ParseUpdateFile
 * replaces the hook table with entries built from the file's task elements. RunTasksForHook later
 * configures each entry, checks its conditions against the Current* properties, and runs it.
 * Callers must set those properties before running a hook, because EvaluateConditions reads them.
 * GetStringMatchingRegex pulls the operator and the value out of a condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using DorsaTro.Common.FileHandling;
using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;

namespace DorsaTro.ConfigSuite
{
    public class FirmwareUpdateTaskManager
    {
        int mCurrentHardwareVariant;

        /// <summary>
        /// Maps each hook to its tasks in file order. BuildTask fills it and ParseUpdateFile
        /// empties it.
        /// </summary>
        Dictionary<FirmwareTaskHook, List<TaskEntry>> mTasks;

        public Version CurrentModuleVersion { get; set; }

        public Version ProposedModuleVersion { get; set; }

        public int CurrentModuleVariant { get; set; }

        /// <summary>
        /// For example, 0xC5 (197) masks to 0x45 (69), while values up to 0x7F pass through
        /// unchanged.
        /// </summary>
        public int CurrentModuleVariant_Alt
        {
            // We need to filter out the NC(7th) & NO(8th) Bit from module variant value because ,the Xml file Hardware Conditions
            // contain a value with operators as as per given range. For Relay modules, the NC & NO bits would create unexpected
            // behavior during Range checks so these bits need to be striped out.

            get { return CurrentModuleVariant & 0x7F; }
        }

        public int CurrentHardwareVariant
        {
            get { return mCurrentHardwareVariant; }
            set { mCurrentHardwareVariant = value; }
        }

        public int CurrentHardwareVariant_Alt
        {
            // We need to filter out the NC(7th) & NO(8th) Bit from hardware variant value because ,the Xml file Firmware Conditions
            // contain a value with operators as as per given range. For Relay modules, the NC & NO bits would create unexpected
            // behavior during Range checks so these bits need to be striped out.

            get { return CurrentHardwareVariant & 0x7F; } 
        }
        public FirmwareUpdateTaskManager()
        {
            mTasks = new Dictionary<FirmwareTaskHook, List<TaskEntry>>();
        }

        /// <summary>
        /// The table is cleared first, so it holds only this file's tasks. If loading or building
        /// fails, the error is logged and any tasks built before the failure stay registered.
        /// </summary>
        public void ParseUpdateFile(string pInfoFile)
        {
            ClearExistingTasks();

            WrapAssemblyBuilder wrapAssembly = new WrapAssemblyBuilder();
            List<XElement> tasksElements = new List<XElement>();
            try
            {
                wrapAssembly.LoadFrom(pInfoFile, ref tasksElements);
                tasksElements.ForEach(BuildTask);
            }
            catch (Exception)
            {
                Diagnostics.Log(DiagnosticsLevel.Error,
                    "Malformed Firmware Information File, skipping custom tasks");
                return;
            }
        }

        /// <summary>
        /// Returns true when the hook has no tasks, when no task's conditions hold, or when every
        /// task that runs returns true. The first task to return false stops the loop, and its
        /// false is returned. Each task is configured even if its conditions then fail, and
        /// exceptions from condition checks propagate to the caller.
        /// </summary>
        public bool RunTasksForHook(FirmwareTaskHook pHook)
        {
            bool result = true;
            List<TaskEntry> hookTasks;
            if (mTasks.TryGetValue(pHook, out hookTasks))
            {
                foreach (TaskEntry taskEntry in hookTasks)
                {
                    taskEntry.Task.Configure(taskEntry.Parameters);

                    if (EvaluateConditions(taskEntry.Conditions))
                    {
                        result = taskEntry.Task.Run();
                        if (!result)
                        {
                            break;
                        }
                    }
                }

            }
            else
            {
                Diagnostics.Log(
                    String.Format("Unable to run tasks for hook {0} as there are no tasks defined.", pHook));
            }

            return result;
        }

        /// <summary>
        /// Reads the Class, Hook and Conditions attributes and the Parameters child, whose
        /// attributes become the parameter dictionary. A missing one throws when its Value is read,
        /// and an unknown hook name throws from Enum.Parse; ParseUpdateFile catches both.
        /// </summary>
        void BuildTask(XElement pTask)
        {
            string taskType = pTask.Attribute("Class").Value;
            FirmwareTaskHook hook = (FirmwareTaskHook)Enum.Parse(typeof(FirmwareTaskHook), pTask.Attribute("Hook").Value);
            string conditions = pTask.Attribute("Conditions").Value;
            Dictionary<string, string> parameters = pTask.Element("Parameters").Attributes().ToDictionary(a => a.Name.ToString(), a => a.Value);

            IConfigurableTask task = null;
            // Only this Class value produces a DialogTask.
            if (taskType == "DorsaTro.ConfigSuite.ShowMessageTask")
            {
                task = new DialogTask();
            }


            TaskEntry entry = new TaskEntry();
            entry.Parameters = parameters;
            entry.Conditions = conditions;
            entry.Task = task;

            List<TaskEntry> hookTasks;
            // The first task for a hook creates its list, and later ones are appended, which keeps
            // file order.
            if (mTasks.TryGetValue(hook, out hookTasks))
            {
                hookTasks.Add(entry);
            }
            else
            {
                mTasks[hook] = new List<TaskEntry>() { entry };

            }
        }

        void ClearExistingTasks()
        {
            mTasks.Clear();
        }

        /// <summary>
        /// A null or empty string passes. Otherwise each regex must match exactly once, or a
        /// DSEException reaches the caller. For example, "HW&gt;3" gives hwVariant "HW&gt;" (the
        /// whole match), condition "&gt;" and hwVersion "3", so the result is
        /// CurrentHardwareVariant_Alt &gt; 3. With a hardware variant of 0x85 that is 5 &gt; 3,
        /// which is true.
        /// </summary>
        bool EvaluateConditions(string pConditions)
        {
            bool conditionsMet = false;
            if (string.IsNullOrEmpty(pConditions))
            {
                conditionsMet = true;
            }
            else
            {
                try
                {
                    string hwVariant = GetStringMatchingRegex(@"HW[\s]*([=<>]{1})", pConditions);
                    string condition = GetStringMatchingRegex(@"HW[\s]*([<=>]{1})", pConditions, true);
                    string hwVersion = GetStringMatchingRegex(@"HW[\s]*[<=>]{1}[\s]*(\S+)", pConditions, true);
                    // Defaults to false. The pattern admits only <, = or >, so one of the branches
                    // below replaces it.
                    Func<int, int, bool> hwComparison = (x, y) => { return false; };
                    if (condition.Equals("<"))
                    {
                        hwComparison = (x, y) => { return x < y; };
                    }
                    else if (condition.Equals(">"))
                    {
                        hwComparison = (x, y) => { return x > y; };
                    }
                    else if (condition.Equals("="))
                    {
                        hwComparison = (x, y) => { return x == y; };
                    }
                    // Passes only when the current module version is set and is older than the
                    // parsed one. Version.Parse throws on a malformed value.
                    if (hwVariant.Equals("MV"))
                    {
                        Version proposedVersion = Version.Parse(hwVersion);
                        if (CurrentModuleVersion != null && CurrentModuleVersion < proposedVersion)
                        {
                            conditionsMet = true;
                        }
                    }
                    // Each of these branches assigns conditionsMet outright, so a later matching
                    // branch overrides an earlier result.
                    if (hwVariant.StartsWith("MD"))
                    {
                        // The "((bit)&(bit))" form compares the unmasked variant, and any other
                        // form compares the value with bit 7 cleared.
                        int _moduleVariant = (hwVariant.Equals("MD((bit)&(bit))")) ? CurrentModuleVariant : CurrentModuleVariant_Alt;
                        conditionsMet = hwComparison(_moduleVariant, int.Parse(hwVersion));
                    }
                    if (hwVariant.StartsWith("HW"))
                    {
                        int _hardwareVariant = (hwVariant.Equals("HW((bit)&(bit))")) ? CurrentHardwareVariant : CurrentHardwareVariant_Alt;
                        conditionsMet = hwComparison(_hardwareVariant, int.Parse(hwVersion));
                    }

                }
                catch (Exception)
                {
                    conditionsMet = false;
                    throw;
                }
            }

            return conditionsMet;
        }
        
        /// <summary>
        /// Requires exactly one match of pRegex and throws DSEException otherwise. It returns the
        /// whole match (group 0), or the last group when pRetrieveVersionValue is set. For example,
        /// "HW = 12" with HW[\s]*[&lt;=&gt;]{1}[\s]*(\S+) gives "12" with the flag and "HW = 12"
        /// without it.
        /// </summary>
        string GetStringMatchingRegex(string pRegex, string pFullString, bool pRetrieveVersionValue = false)
        {
            Regex regex = new Regex(pRegex);
            MatchCollection matches = regex.Matches(pFullString);
            if (matches.Count != 1)
            {
                throw new DSEException("Firmware information file match pattern invalid");
            }
            int regexGroup = 0;
            if (pRetrieveVersionValue)
            {
                regexGroup = matches[0].Groups.Count - 1;
            }
            return matches[0].Groups[regexGroup].Value;
        }

        /// <summary>
        /// Holds one parsed task: its task object, its raw condition string, and the parameters
        /// handed to Configure before each run.
        /// </summary>
        private class TaskEntry
        {
            IConfigurableTask mTask;
            string mConditions;
            Dictionary<string, string> mParameters;


            public IConfigurableTask Task
            {
                get { return mTask; }
                set { mTask = value; }
            }

            public string Conditions
            {
                get { return mConditions; }
                set { mConditions = value; }
            }

            public Dictionary<string, string> Parameters
            {
                get { return mParameters; }
                set { mParameters = value; }
            }
        }
    }
}
