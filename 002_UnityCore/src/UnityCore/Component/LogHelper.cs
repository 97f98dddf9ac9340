/*
 * Listens to Unity's log stream from Awake until OnDestroy and turns warnings, errors and
 * exceptions into warning reports sent through a logger from GlobalState. HandleLog filters by
 * type, and IsDistinctLog drops messages holding LOGGER_ID as well as repeats keyed on the start
 * of the stack trace. BuildReport then appends the trace, the active scene name and the blockade
 * service's current blockades. The list of seen keys only grows while the component lives.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using gs.log;
using UnityCore.Service.Blockade;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityCore.Component
{
    public class LogHelper : UnityCoreBehaviour
    {
        private const string LOGGER_ID = "LOG_HELPER";

        private gs.log.Logger logger = null;

        private readonly List<string> listOfPreviousErrors = new List<string>();

        protected virtual StringBuilder BuildReport(StringBuilder report, string stackTrace)
        {
            report.AppendLine(stackTrace);

            report.AppendLine("AdditionalInfo:");

            report.Append("Scene:").AppendLine(SceneManager.GetActiveScene().name);

            return GetBlockadeOutput(report);
        }

        protected StringBuilder GetBlockadeOutput(StringBuilder report)
        {
            IBlockadeService service = GlobalState.Get<IBlockadeService>();

            // Reads the service's private blockades field by reflection, so this depends on the
            // concrete service class having a non-public instance HashSet field with exactly that
            // name.
            HashSet<IBlockade> blockades = (HashSet<IBlockade>)service
                .GetType()
                .GetField("blockades", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(service);

            if (blockades != null)
            {
                report.AppendLine("BlockadeList:");

                foreach (IBlockade blockade in blockades)
                {
                    report.Append("\t").AppendLine(blockade.ToString());
                }
            }

            return report;
        }

        private void Awake()
        {
            Application.logMessageReceived += HandleLog;
        }

        protected override void OnDestroy()
        {
            Application.logMessageReceived -= HandleLog;
        }

        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            if (IsCorrectLogType(type) && IsDistinctLog(logString, stackTrace))
            {
                SendReport(BuildReport(new StringBuilder(logString), stackTrace));
            }
        }

        private bool IsCorrectLogType(LogType type)
        {
            return type == LogType.Exception || type == LogType.Error || type == LogType.Warning;
        }

        private bool IsDistinctLog(string logString, string stackTrace)
        {
            bool isDistinct = false;

            // Messages containing LOGGER_ID are skipped before deduplication, so they are neither
            // reported nor added to the seen list.
            if (!logString.Contains(LOGGER_ID))
            {
                // The key is the first stack-trace line up to its last space, because . does not
                // match newlines and the greedy .+ backtracks to the final space. For example,
                // 'Foo.Bar () (at x.cs:10)' is keyed as 'Foo.Bar () (at '.
                Match match = Regex.Match(stackTrace, ".+ ");
                if (!listOfPreviousErrors.Contains(match.Value))
                {
                    listOfPreviousErrors.Add(match.Value);
                    isDistinct = true;
                }
            }

            return isDistinct;
        }

        private void SendReport(StringBuilder report)
        {
            // The logger is fetched on the first report and cached, so GlobalState only has to be
            // ready once a report is sent.
            logger = logger ?? GlobalState.GetLogger(LOGGER_ID);
            logger.Warn(report.ToString());
        }
    }
}
