/*
 * Wraps the rule list in a BindingList, which raises change notifications for data-bound views.
 */
using System.ComponentModel;

namespace Lanbevel.ComLog
{
	public class ColorRules
	{
		private BindingList<ColorRule> entries=new BindingList<ColorRule>();
		public BindingList<ColorRule> Entries
		{
			get { return this.entries; }
			set { this.entries = value; }
		}

	}
}
