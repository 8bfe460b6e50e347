/*
 * Holds the editor window's bindable options and the Active Directory sync schedule, raising
 * change notifications through SetPropertyValue. Size setters clamp each size to a minimum, and
 * that minimum itself cannot drop below fixed floors. Raising a minimum reapplies the current
 * size. The next sync time is found by stepping forward from today's start time in whole-hour
 * intervals.
 */
using System;
using System.Windows;
using Lanbevel.Utils.Misc;
using Lanbevel.UserManagement.Contract;

namespace Lanbevel.UserManagement.Client
{
	public class UserManagementEditorSettings : NotifyPropertyBase
	{
		public const double MinimumHeight = 410d;
		public const double MinimumWidth = 662d;

		public Visibility LanguageSelectorVisibility => HideLanguageSelector ? Visibility.Collapsed : Visibility.Visible;
		private bool hideLanguageSelector;
		public bool HideLanguageSelector
		{
			get { return hideLanguageSelector; }
			// LanguageSelectorVisibility is derived from this flag, so it is notified too.
			set { SetPropertyValue(ref hideLanguageSelector, value, nameof(HideLanguageSelector), nameof(LanguageSelectorVisibility)); }
		}

		private PermissionSortOption permissionSortOption;

		public PermissionSortOption PermissionSortOption
		{
			get { return permissionSortOption; }
			set { SetPropertyValue(ref permissionSortOption, value, nameof(PermissionSortOption)); }
		}

		private double minHeight = MinimumHeight;
		private double height = MinimumHeight;

		public double Height
		{
			get { return height; }
			// For example, setting 300 while MinHeight is 410 stores 410.
			set { SetPropertyValue(ref height, Math.Max(value, MinHeight), nameof(Height)); }
		}
		public double MinHeight
		{
			get { return minHeight; }
			// Reassigning Height re-runs its clamp. With MinHeight 500 and Height 450, Height
			// becomes 500. Lowering the minimum never shrinks the size.
			set { SetPropertyValue(ref minHeight, Math.Max(value, MinimumHeight), nameof(MinHeight)); Height = Height; }
		}

		private bool useActiveDirectory;

		public bool UseActiveDirectory
		{
			get { return useActiveDirectory; }
			set { SetPropertyValue(ref useActiveDirectory, value, nameof(UseActiveDirectory)); }
		}

		private double minWidth = MinimumWidth;

		private double width = MinimumWidth;

		public double Width
		{
			get { return width; }
			set { SetPropertyValue(ref width, Math.Max(value, MinWidth), nameof(Width)); }
		}

		public double MinWidth
		{
			get { return minWidth; }
			// Same pattern as MinHeight: raising the minimum lifts a smaller Width up to it.
			set { SetPropertyValue(ref minWidth, Math.Max(value, MinimumWidth), nameof(MinWidth)); Width = Width; }
		}

		private WindowStyle windowStyle;

		public WindowStyle WindowStyle
		{
			get { return windowStyle; }
			set { SetPropertyValue(ref windowStyle, value, nameof(WindowStyle)); }
		}

		private bool allowPermissionSorting = true;

		public bool AllowPermissionSorting
		{
			get { return allowPermissionSorting; }
			set { SetPropertyValue(ref allowPermissionSorting, value, nameof(AllowPermissionSorting)); }
		}

		private ActiveDirectorySyncInterval syncInterval;

		public ActiveDirectorySyncInterval SyncInterval
		{
			get { return syncInterval; }
			set { SetPropertyValue(ref syncInterval, value, nameof(SyncInterval)); }
		}

		private TimeSpan syncTimeStart;

		public TimeSpan SyncTimeStart
		{
			get { return syncTimeStart; }
			set
			{
				// Keeps the start time within one day: negative values become zero and anything
				// over 24 hours becomes 24 hours.
				if ((value) > TimeSpan.FromDays(1))
				{
					value = TimeSpan.FromDays(1);
				}
				else if (value < TimeSpan.Zero)
				{
					value = TimeSpan.Zero;
				}
				SetPropertyValue(ref syncTimeStart, value, nameof(SyncTimeStart));
			}
		}

		private DateTime lastSync;

		public DateTime LastSync
		{
			get { return lastSync; }
			// Stored as UTC, so Local and Unspecified values are converted on assignment.
			set { SetPropertyValue(ref lastSync, value.ToUniversalTime(), nameof(LastSync)); }
		}

		/// <summary>
		/// When syncing is disabled, the delay is zero and this is simply the current UTC time.
		/// </summary>
		public DateTime ScheduledSyncDateTime => DateTime.UtcNow + GetDelayToNextInterval();

		private TimeSpan GetDelayToNextInterval()
		{
			if (SyncInterval == ActiveDirectorySyncInterval.Disabled)
			{
				return TimeSpan.Zero;
			}
			var now = DateTime.Now;
			var startdate = now.Date + SyncTimeStart;
			while (startdate <= now)
			{
				// The interval's numeric value is the step in hours. With a start of 02:00, a
				// value of 6 and a current time of 09:30, the steps are 02:00, 08:00 and 14:00,
				// giving a delay of 4:30.
				startdate += new TimeSpan((int)syncInterval, 0, 0);
			}
			return startdate - now;
		}
	}
}
