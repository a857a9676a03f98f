/*
 * Locates the connector's compiled help file once, in the static constructor, and opens topics in
 * it by id.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using HelpNavigator = System.Windows.Forms.HelpNavigator;
using Process = System.Diagnostics.Process;
namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI
{
    internal class ServiceHelper
    {
        public static string HLP_MAP_ID_ActivateSkill = "101";
        public static string HLP_MAP_ID_GetStatusActivity = "105";
        public static string HLP_MAP_ID_MapResult = "107";
        private static readonly string HelpPath;
        static ServiceHelper()
        {
            try
            {
                var helper = new ServiceHelper();
                var path = helper.GetType().Assembly.Location;
                // Takes the assembly path up to the first "lib", appends "content", and expects
                // exactly one .chm file there. For example, ".../pkg/lib/net461/x.dll" gives the
                // folder ".../pkg/content". A missing "lib", a missing folder, or zero or several
                // .chm files all throw into the catch, which leaves HelpPath null.
                HelpPath = Directory.EnumerateFiles(Path.Combine(path.Substring(0, path.IndexOf("lib", StringComparison.Ordinal)), "content"))
                    .Single(f => f.EndsWith(".chm"));
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(
                    @"Failed to detect the location of Help file for TORLATIX Vantage Connector for UiPath",
                    "TORLATIX Vantage Connector for UiPath",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
        public static void ShowHelp(string topicId)
        {
            // Opens the given topic id in the file found at startup, with no owner window.
            System.Windows.Forms.Help.ShowHelp(null, HelpPath, HelpNavigator.TopicId, topicId);
        }
    }
}
