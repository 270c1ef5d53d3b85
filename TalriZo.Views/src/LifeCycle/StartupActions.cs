/*
 * Turns command-line arguments into startup actions that GetActions hands out later; GetActions
 * returns null until ReadStartupArguments has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalriZo.Startup;

namespace TalriZo.Views.LifeCycle
{
    public class StartupActions
    {
        private IReadOnlyCollection<StartupAction> _actions;

        public void ReadStartupArguments(IEnumerable<string> arguments)
        {
            if (arguments == null) throw new ArgumentNullException(nameof(arguments));

            var actions = new List<StartupAction>();

            // Compares whole arguments without regard to case, and a repeated flag still adds only
            // one action.
            if (arguments.Contains(StartupConstants.ShowFirewallPage, StringComparer.InvariantCultureIgnoreCase))
            {
                actions.Add(new ShowFirewallScreenAction());
            }

            // Each call replaces the earlier list.
            _actions = actions;
        }

        public IReadOnlyCollection<StartupAction> GetActions()
        {
            return _actions;
        }
    }
}
