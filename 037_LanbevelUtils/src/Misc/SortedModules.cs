/*
 * Groups modules by an integer startup order and runs caller-supplied callbacks over them. Start
 * and Reload walk from the lowest order up, and Stop walks from the highest order down. The
 * callbacks live in a dictionary keyed by the Start, Stop and Reload names, and a missing callback
 * makes the matching method return false. Each module is paired with a ModuleKey flag that Start
 * and Reload set and Stop clears, so Stop calls back only the modules that were brought up.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Lanbevel.Utils.Misc {
    /// <summary>
    /// A mutable started flag that is used as a dictionary key. It has no equality override, so
    /// every instance is a distinct key and modules in one order group never collide.
    /// </summary>
    internal class ModuleKey {

        public ModuleKey(bool started) {
            Started = started;
        }
        public bool Started { get; set; }
    }

    public class SortedModules<T> {
        public delegate bool ModuleAction(T t);

        private static readonly ILog Logger = LogManager.GetLogger(typeof(SortedModules<T>));

        public const string ReloadAction = "Reload";
        public const string StartAction = "Start";
        public const string StopAction = "Stop";

        private readonly SortedDictionary<int, IDictionary<ModuleKey, T>> sortedModules = new SortedDictionary<int, IDictionary<ModuleKey, T>>();
        private readonly Dictionary<string, ModuleAction> moduleCallbacks;

        public SortedModules(Dictionary<string, ModuleAction> moduleCallbacks) {
            this.moduleCallbacks = moduleCallbacks;
        }

        public SortedModules(ModuleAction startModuleCallback, ModuleAction stopModuleCallback) {
            moduleCallbacks = new Dictionary<string, ModuleAction>();
            moduleCallbacks.Add(StartAction, startModuleCallback);
            moduleCallbacks.Add(StopAction, stopModuleCallback);
        }

        public SortedModules(ModuleAction startModuleCallback, ModuleAction stopModuleCallback, ModuleAction reloadModuleCallback) {
            moduleCallbacks = new Dictionary<string, ModuleAction>();
            moduleCallbacks.Add(StartAction, startModuleCallback);
            moduleCallbacks.Add(StopAction, stopModuleCallback);
            moduleCallbacks.Add(ReloadAction, reloadModuleCallback);
        }

        /// <summary>
        /// A group is created the first time an order value is used, and equal orders share a
        /// group. Add(2, a) followed by Add(2, b) puts both modules under key 2.
        /// </summary>
        public void Add(int startupOrder, T module) {
            IDictionary<ModuleKey, T> moduleList = null;
            sortedModules.TryGetValue(startupOrder, out moduleList);
            if (moduleList == null) {
                moduleList = new Dictionary<ModuleKey, T>();
                sortedModules.Add(startupOrder, moduleList);
            }
            moduleList.Add(new ModuleKey(false), module);
        }

        /// <summary>
        /// Reload does not check Started. It calls every module in order and marks each one started
        /// when its callback succeeds.
        /// </summary>
        public bool Reload() {
            ModuleAction loader = GetAction(ReloadAction);
            if (loader == null) {
                return false;
            }

            foreach(var moduleOrdering in sortedModules) {
                if(moduleOrdering.Value != null) {
                    foreach(var modulePairing in moduleOrdering.Value) {
                        if(!loader(modulePairing.Value)) {
                            Logger.FatalFormat("Error reloading {0} module", modulePairing.Value.ToString());
                            return false;
                        }
                        modulePairing.Key.Started = true;
                    }
                }
            }

            return true;
        }

        public bool Start() {
            ModuleAction starter = GetAction(StartAction);
            if (starter == null) {
                return false;
            }

            foreach(var moduleOrdering in sortedModules) {
                if(moduleOrdering.Value != null) {
                    foreach(var modulePairing in moduleOrdering.Value) {
                        if(!starter(modulePairing.Value)) {
                            Logger.FatalFormat("Error starting {0} module", modulePairing.Value.ToString());
                            // Start stops at the first failing callback. Modules already handled
                            // keep Started set to true and later ones are not attempted, so Stop
                            // can still undo the ones that succeeded.
                            return false;
                        }
                        modulePairing.Key.Started = true;
                    }
                }
            }

            return true;
        }

        public bool Stop() {
            ModuleAction stopper = GetAction(StopAction);
            if (stopper == null) {
                return false;
            }

            // Reverse walks the groups from the highest order to the lowest. The stop callback's
            // result is ignored, and every started module is flagged as stopped either way.
            foreach(var moduleOrdering in sortedModules.Reverse()) {
                if(moduleOrdering.Value != null) {
                    foreach(var modulePairing in moduleOrdering.Value) {
                        if(modulePairing.Key.Started) {
                            stopper(modulePairing.Value);
                            modulePairing.Key.Started = false;
                        }
                    }
                }
            }

            return true;
        }

        private ModuleAction GetAction(string action) {
            ModuleAction foundAction = null;
            // The dictionary constructor accepts null, in which case every action lookup fails.
            if(moduleCallbacks == null) {
                return null;
            }
            moduleCallbacks.TryGetValue(action, out foundAction);
            return foundAction;
        }
    }
}
