/*
 * Replaces the Help entry of a designer's context menu and handles F1, so both open one fixed
 * topic through ServiceHelper.ShowHelp. The owning designer forwards its context-menu-loaded,
 * lost-focus and key-up events here. When the menu loads, the Help item is found once, its
 * original command is saved, and a routed command with its own binding is swapped in. When focus
 * is lost, the original command is put back and the item is forgotten, so the next menu load
 * searches for it again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI
{
    public class HelpProvider
    {
        private ICommand VantageHelpCommand;
        private ICommand _origCommand;
        private MenuItem _origMenuitem;
        private CommandBinding _helpCommandBinding;
        private string topicId;

        public HelpProvider(Type activitytype, string topicId)
        {
            this.topicId = topicId;
            VantageHelpCommand = new RoutedCommand("VantageHelpCommand", activitytype);

            _helpCommandBinding = new CommandBinding(VantageHelpCommand);
            _helpCommandBinding.Executed += HelpCmdExecuted;
            _helpCommandBinding.CanExecute += HelpCmdCanExecute;
        }

        public void OnContextMenuLoaded(ContextMenu menu)
        {
            if (_origMenuitem == null)
            {
                var mentuitems = menu.Items.OfType<MenuItem>();
                // Picks the first item whose header text, lowercased, starts with "help", e.g.
                // "Help" or "Help Topics". If no item matches, the menu is left unchanged and
                // nothing is saved.
                _origMenuitem = mentuitems.Where(s => s.Header.ToString().ToLower().StartsWith("help")).FirstOrDefault();
                if (_origMenuitem == null)
                    return;
                _origCommand = _origMenuitem.Command;
            }
            // These steps run on every menu load, not only the first, because OnLostFocus restores
            // the original command in between.
            _origMenuitem.Command = VantageHelpCommand;
            _origMenuitem.CommandBindings.Clear();
            _origMenuitem.CommandBindings.Add(_helpCommandBinding);
            _origMenuitem.CommandTarget = null;
        }
        public void OnLostFocus(RoutedEventArgs e)
        {
            if (_origMenuitem != null)
            {
                _origMenuitem.Command = _origCommand;
                _origMenuitem.CommandTarget = null;
                _origMenuitem.CommandBindings.Clear();
                _origMenuitem = null;
            }
        }
        public void OnKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                ServiceHelper.ShowHelp(topicId);
                e.Handled = true;
            }

        }
        private void HelpCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void HelpCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == VantageHelpCommand)
            {
                ServiceHelper.ShowHelp(topicId);
            }
        }
    }
}
