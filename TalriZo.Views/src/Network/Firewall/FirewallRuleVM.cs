/*
 * Wraps one firewall rule for display, exposing text for its name, protocol, action, state,
 * profiles and direction. It also picks a border and background brush pair that signals the rule's
 * effect.
 */
using System;
using System.Windows.Media;
using TalriZo.Views.Common;
using WindowsFirewallHelper;
using WindowsFirewallHelper.FirewallRules;

namespace TalriZo.Views.Network.Firewall
{
	public class FirewallRuleVM
	{
		private class ColorPair
		{
			public SolidColorBrush Border { get; set; }
			public SolidColorBrush Background { get; set; }
		}

		public FirewallRuleVM(FirewallWASRule rule)
		{
			Rule = rule;
			Colors = GetColors(rule);
		}

		public FirewallWASRule Rule { get; }

		public string Name => Rule.Name;
		public string ProtocolText => FirewallHelpers.ToText(Rule.Protocol);

		public string AllowedText
		{
			get
			{
				// Any action other than Allow, not only Block, is shown as blocking.
				switch (Rule.Action)
				{
					case FirewallAction.Allow:
						return "Allow connections";
					case FirewallAction.Block:
					default:
						return "Block connections";
				}
			}
		}

		public string EnabledText
		{
			get
			{
				if (Rule.IsEnable)
				{
					return "Enabled";
				}
				else
				{
					return "Disabled";
				}
			}
		}

		public string ProfilesText => Rule.Profiles.ToString();
		public string DirectionText => Rule.Direction.ToString();

		public string Characteristics => $"{ProfilesText}, {ProtocolText}";

		/// <summary>
		/// The colours are computed once in the constructor, whereas the text properties read the
		/// rule on each access.
		/// </summary>
		private ColorPair Colors { get; }

		public SolidColorBrush BorderColor => Colors.Border;

		public SolidColorBrush BackgroundColor => Colors.Background;

		private static ColorPair GetColors(FirewallWASRule rule)
		{
			if (rule == null)
			{
				throw new ArgumentNullException(nameof(rule));
			}

			// The checks run in priority order: a disabled rule is grey whatever its action, an
			// enabled Block rule is red, and every other enabled rule is green.
			if (!rule.IsEnable)
			{
				return new ColorPair()
				{
					Border = BrandColors.PrimaryGray,
					Background = BrandColors.BackgroundGray,
				};
			}

			if (rule.Action == FirewallAction.Block)
			{
				return new ColorPair()
				{
					Border = BrandColors.PrimaryRed,
					Background = BrandColors.BackgroundRed,
				};
			}

			return new ColorPair()
			{
				Border = BrandColors.PrimaryGreen,
				Background = BrandColors.BackgroundGreen,
			};
		}
	}
}
