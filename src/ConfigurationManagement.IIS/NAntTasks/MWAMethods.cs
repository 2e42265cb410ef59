/*
 * Builds an IIS application pool with the given runtime, pipeline mode, start mode, process
 * identity, idle timeout and recycling schedule, then commits it. It works on the local server
 * when host is null or empty, and on the named server otherwise. A second method extends Exception
 * to return its full text.
 */
using System;
using Microsoft.Web.Administration;

namespace NAntTasks
{
    public static class MWAMethods
    {
        public static void CreateAppPool(String host, String name, String managedruntimeversion, String managedpipelinemode, String autostart, String identitytype, String processmodelusername, String processmodelpassword, String hostusername, String hostpassword, bool replaceExisting, TimeSpan idleTimeout, String recyclingspecifictimes, TimeSpan recyclingregularinterval)
        {
            using var serverManager = String.IsNullOrEmpty(host) ? new ServerManager() : ServerManager.OpenRemote(host);
            var pool = serverManager.ApplicationPools[name];
            // An existing pool is deleted and re-added, so none of its old settings survive;
            // without replaceExisting the call throws and nothing is changed.
            if (pool != null)
            {
                if (!replaceExisting)
                {
                    throw new Exception("Application Pool " + name + " already exists");
                }
                serverManager.ApplicationPools.Remove(pool);
            }
            pool = serverManager.ApplicationPools.Add(name);
            pool["managedRuntimeVersion"] = managedruntimeversion;
            pool["managedPipelineMode"] = managedpipelinemode;
            pool["autoStart"] = autostart;
            var processModel = pool.GetChildElement("processModel");
            processModel["identityType"] = identitytype;
            processModel["userName"] = processmodelusername;
            processModel["password"] = processmodelpassword;
            processModel["idleTimeout"] = idleTimeout;
            var periodicRestart = pool.GetChildElement("recycling").GetChildElement("periodicRestart");
            // TimeSpan.MaxValue means no regular interval is written, so the new pool keeps its
            // default.
            if (recyclingregularinterval != TimeSpan.MaxValue)
            {
                periodicRestart["time"] = recyclingregularinterval;
            }
            var schedule = periodicRestart.GetCollection("schedule");
            // The list is comma-separated: "03:00,15:30" adds two schedule entries. Empty pieces
            // are skipped, so an empty string adds none. A piece that TimeSpan.Parse rejects
            // throws before anything is committed.
            foreach (String time in recyclingspecifictimes.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var add = schedule.CreateElement("add");
                add["value"] = TimeSpan.Parse(time);
                schedule.Add(add);
            }
            // No change is saved until this commit.
            serverManager.CommitChanges();
        }

        public static String GetAllMessagesAndStackTrace(this Exception e)
        {
            // ToString gives the exception type, message, inner exceptions and stack trace in one
            // string.
            return e.ToString();
        }
    }
}
