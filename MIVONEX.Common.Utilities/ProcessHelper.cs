/*
 * Reads a running process's CPU share and private memory from Windows performance counters. The
 * process is first matched to its "Process" counter instance by reading the "ID Process" counter
 * of each candidate instance name until one holds the process's ID. A PID-suffixed name is tried
 * as a fallback. When the English category or counter names are rejected, they are turned into the
 * machine's localized names using the English Perflib list in the registry and
 * PdhLookupPerfNameByIndex. Sampling waits one second between two reads, so GetStatusInformation
 * blocks its caller for about that long.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using MIVONEX.Common.DTO.MIVONEXSystem;

namespace MIVONEX.Common.Utilities
{

    public static class ProcessHelper
    {
        /// <summary>
        /// Gets the the status informations for the process by using the instance name located in the process name.
        /// </summary>
        /// <param name="process">The process reference and any process instance id</param>
        /// <returns>A DTO of the status</returns>
        public static DtoResourceStatus GetStatusInformation(Process process)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }
            PerformanceCounter cpuCounter = null;
            PerformanceCounter memoryCounter = null;
            try
            {
                DtoResourceStatus status = new DtoResourceStatus();
                status.ProcessID = process.Id;
                // A null result means no instance matched. The DTO then keeps the bare process
                // name, and both readings are reported as zero.
                string instanceName = GetInstanceNameEx(process.ProcessName, process.Id);
                status.InstanceName = instanceName ?? process.ProcessName;
                if (string.IsNullOrWhiteSpace(instanceName))
                {
                    status.Cpu = 0;
                    status.Memory = 0;
                }
                else
                {
                    cpuCounter = GetMultiInstanceCounter("Process", "% Processor Time", instanceName);
                    memoryCounter = GetMultiInstanceCounter("Process", "Working Set - Private", instanceName);
                    if (cpuCounter != null && memoryCounter != null)
                    {
                        // Rate counters return 0 on their first read, which only sets a baseline.
                        // The second read after the one-second sleep gives the average over that
                        // interval, so dropping the first read or the sleep would report 0 CPU.
                        cpuCounter.NextValue();
                        memoryCounter.NextValue();
                        Thread.Sleep(1000);

                        float cpuValue = cpuCounter.NextValue();
                        // "% Processor Time" adds up all cores, so a process using two full cores
                        // on a 4-core machine reads 200, which becomes 50 here.
                        status.Cpu = cpuValue / Environment.ProcessorCount;
                        // 1048576 is 1024 × 1024 bytes, so 52428800 bytes of private working set
                        // is reported as 50.
                        status.Memory = memoryCounter.NextValue() / 1048576; //show memory in megabytes.
                    }
                    else
                    {
                        status.Cpu = 0;
                        status.Memory = 0;
                    }
                }
                return status;
            }
            catch (InvalidOperationException)
            {
                // The returned DTO has only IsAlive set, and its other fields keep their defaults.
                return new DtoResourceStatus { IsAlive = true, };
            }
            finally
            {
                // This runs on the success, zero and exception paths alike, so counters created
                // above are always released.
                if (memoryCounter != null)
                {
                    memoryCounter.Dispose();
                }
                if (cpuCounter != null)
                {
                    cpuCounter.Dispose();
                }
            }
        }

        /// <summary>
        /// Tries the names as given first. If that fails, each English name is found in the
        /// Perflib\009 list by its index and turned into the local name. The localized pair is
        /// tried, then the localized category with the English counter, then the English category
        /// with the localized counter. The first counter that can be built is returned, or null if
        /// none.
        /// </summary>
        private static PerformanceCounter GetMultiInstanceCounter(string englishCategoryName, string englishCounterName, string instanceName)
        {
            // Get the performance counter with regular (presumably english) name.
            try
            {
                return new PerformanceCounter(englishCategoryName, englishCounterName, instanceName);
            }
            catch (InvalidOperationException)
            {
            }

            // Fallback if run in non-english machines.
            string[] englishNames = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Perflib\009", "Counter", null) as string[];
            var categoryName = GetNameByIndex(FindNameId(englishNames, englishCategoryName));
            var counterName = GetNameByIndex(FindNameId(englishNames, englishCounterName));

            return GetCounterIfExists(categoryName, counterName, instanceName)
                ?? GetCounterIfExists(categoryName, englishCounterName, instanceName)
                ?? GetCounterIfExists(englishCategoryName, counterName, instanceName);
        }

        /// <summary>
        /// Turns the constructor's InvalidOperationException into null so the ?? chain above can
        /// move on to the next name pair.
        /// </summary>
        private static PerformanceCounter GetCounterIfExists(string categoryName, string counterName, string instanceName)
        {
            try
            {
                return new PerformanceCounter(categoryName, counterName, instanceName);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        // instanceName is just process name by default, if that instance name is already in use then instance name
        // is <instanceName>#<index> where index is numbered from zero, "#0" being omitted.
        private static string GetInstanceNameEx(string instanceName, int processID)
        {
            const string englishProcessCategory = "Process";
            const string englishCounterName = "ID Process";
            // English names are tried first. A null result sends the search through the same three
            // localized combinations as GetMultiInstanceCounter.
            var resultName = GetInstanceNameEx(instanceName, processID, englishProcessCategory, englishCounterName);
            if (resultName == null)
            {
                // Try with language dependent counter names if English did not work:
                string[] englishNames = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Perflib\009", "Counter", null) as string[];
                string processCategory = GetNameByIndex(FindNameId(englishNames, englishProcessCategory));
                string counterName = GetNameByIndex(FindNameId(englishNames, englishCounterName));

                resultName = GetInstanceNameEx(instanceName, processID, processCategory, counterName)
                    ?? GetInstanceNameEx(instanceName, processID, processCategory, englishCounterName)
                    ?? GetInstanceNameEx(instanceName, processID, englishProcessCategory, counterName);
            }

            return resultName;
        }

        /// <summary>
        /// Probes the names instanceName, instanceName#1, instanceName#2 and so on. The loop leaves
        /// only by a return. For example, with process ID 4312, if "app" reads 1200 and "app#1"
        /// reads 4312, the result is "app#1".
        /// </summary>
        private static string GetInstanceNameEx(string instanceName, int processID, string categoryName, string counterName)
        {
            int index = 0;
            string currentInstance = instanceName;
            do
            {
                try
                {
                    using (var counter = new PerformanceCounter(categoryName, counterName, currentInstance))
                    {
                        // The counter's float value is cast to int so it can be compared with the
                        // process ID.
                        if (processID == (int)counter.NextValue())
                        {
                            // Found the instance.
                            return currentInstance;
                        }
                        else
                        {
                            // Increase instance index and try again:
                            index++;
                            currentInstance = string.Format(@"{0}#{1}", instanceName, index);
                            continue;
                        }
                    }
                }
                catch (SystemException ex) when (ex is InvalidOperationException || ex is UnauthorizedAccessException || ex is PlatformNotSupportedException || ex is Win32Exception)
                {
                    // Asking for a name past the last existing instance ends up here, as do access
                    // or platform failures. The PID-style name is then tried once.
                    return GetInstanceNameIfUsingPID(instanceName, processID, categoryName, counterName);
                }
            }
            while (true);
        }

        /// <summary>
        /// Builds the name as name_pid, for example "app_4312", and returns it only if that
        /// instance's "ID Process" value equals the ID. Only InvalidOperationException is turned
        /// into null here.
        /// </summary>
        private static string GetInstanceNameIfUsingPID(string instanceName, int processID, string categoryName, string counterName)
        {
            // if could not find counter with sequence number, try the PID based version, in windows 7/2008 their instance_names seems to contain pid.
            try
            {
                using (var pidCounter = new PerformanceCounter(categoryName, counterName, string.Format("{0}_{1}", instanceName, processID)))
                {
                    if (processID == (int)pidCounter.NextValue())
                    {
                        return string.Format("{0}_{1}", instanceName, processID);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// The Perflib "Counter" value is a flat array of index and name pairs: even slots hold
        /// index numbers and odd slots hold names. The scan checks the odd slots and parses the
        /// slot before the first match, returning -1 when the name is absent.
        /// </summary>
        private static int FindNameId(string[] englishNames, string name)
        {
            for (int i = 1; i < englishNames.Length; i += 2) 
            {
                if (englishNames[i] == name)
                    return int.Parse(englishNames[i - 1]);
            }
            return -1;
        }

        private static string GetNameByIndex(int id)
        {
            // The -1 from FindNameId becomes a null name.
            if (id < 0)
            {
                return null;
            }
            // The buffer's capacity is passed in as szLength. A nonzero PDH status or an empty
            // result both count as not found, and the null machine name means the local computer.
            var name = new System.Text.StringBuilder(1024);
            uint szLength = (uint)name.Capacity;
            if (NativeMethods.PdhLookupPerfNameByIndex(null, (uint)id, name, ref szLength) != 0 || name.Length == 0)
            {
                return null;
            }
            return name.ToString();
        }
    }
}
