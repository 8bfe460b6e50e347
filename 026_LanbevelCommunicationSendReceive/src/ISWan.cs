/*
 * Handles WAN region selection. ISWanRegion copies a region's server number, name and region
 * number and sorts by server number. ISWan wraps CurrentWANRegion and ConnectWAN in a connect and
 * disconnect pair. CurrentWANRegion reads the connected region. ConnectWAN shows a modal form and
 * stores the form's current region in the message layer. ConnectToWAN and DisconnectWAN call the
 * message layer directly, without that pair.
 */
using System;
using Lanbevel.Common;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using log4net;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	public class ISWanRegion : IISWanRegion, ICloneable
	{
		private ushort wanISNr;
		private string name;
		private ushort wanRegionNr;

		internal ISWanRegion()
		{
		}

		public ISWanRegion(IWANRegion wanRegion)
		{
			wanISNr			= wanRegion.WanISNr.Number;
			name			= wanRegion.Name;
			wanRegionNr		= wanRegion.RegionNr;
		}

		public ushort WanISNr
		{
			get
			{
				return wanISNr;
			}
		}


		public string Name
		{
			get
			{
				return name;
			}
		}


		public ushort WanRegionNr
		{
			get
			{
				return wanRegionNr;
			}
		}


		public override string ToString()
		{
			// For example, server 12 named North is shown as "12 (North)".
			return WanISNr.ToString() + " (" + Name + ")";
		}


		/// <summary>
		/// Sets the private fields through the parameterless constructor. The copy is independent
		/// because the fields are ushorts and an immutable string.
		/// </summary>
		public object Clone()
		{
			return new ISWanRegion()
			{
				name		= this.name,
				wanISNr		= this.wanISNr,
				wanRegionNr	= this.wanRegionNr
			};
		}


		/// <summary>
		/// Orders by WanISNr only, so two regions on the same server compare as equal whatever
		/// their names or region numbers. The signature fits Comparison&lt;T&gt; for List.Sort.
		/// </summary>
		internal static int Compare(IISWanRegion wanRegion1, IISWanRegion wanRegion2)
		{
			if (wanRegion1.WanISNr > wanRegion2.WanISNr)
			{
				return 1;
			}
			if (wanRegion1.WanISNr < wanRegion2.WanISNr)
			{
				return -1;
			}
			return 0;
		}
	}

	public class ISWan : ISBase, IISWanDetails, IISWan
	{
		private static readonly ILog Logger = LogManager.GetLogger("Communication");

		public ISWan()
		{
		}


		public IISWanRegion CurrentWANRegion
		{
			get
			{
				// Stays null when the connect fails, when no region is connected, or when an
				// exception is logged.
				IISWanRegion wanRegion = null;

				try
				{
					if (Connect.Connect())
					{
						IWANRegion connectedWANRegion = this.MessageLayer.WANMsgs.ConnectedWANRegion;
						if (connectedWANRegion != null)
						{
							wanRegion = new ISWanRegion(connectedWANRegion);
						}
					}
				}
				catch (Exception exception)
				{
					Logger.Fatal("Exception in ISWan.CurrentWANRegion.", exception);
				}
				finally
				{
					Connect.Disconnect();
				}

				return wanRegion;
			}
		}


		public bool ConnectToWAN(IWANRegion wanRegion)
		{
			return this.MessageLayer.ConnectToWAN(wanRegion);
		}


		public IISWanRegion ConnectWAN()
		{
			ISWanRegion wanRegion = null;

			try
			{
				if (Connect.Connect())
				{
					XtraFormISWan wanForm = new XtraFormISWan(this);

					wanForm.ShowDialog();
					// The form provides two separate values. ConnectedWANRegion is returned to the
					// caller, while the form's CurrentWANRegion is stored in the message layer.
					wanRegion = wanForm.ConnectedWANRegion;

					this.MessageLayer.WANRegion = wanForm.CurrentWANRegion;
				}
			}
			catch (Exception exception)
			{
				Logger.Fatal("Exception in ISWan.ConnectWAN.", exception);
			}
			finally
			{
				Connect.Disconnect();
			}

			return wanRegion;
		}


		public bool DisconnectWAN()
		{
			return this.MessageLayer.DisconnectWAN();
		}


		internal IISWanMsgs ISWanMsgs
		{
			get
			{
				return (IISWanMsgs)MessageLayer.GetMessageGroup(typeof(IISWanMsgs));
			}
		}


		internal void GetWANRegions()
		{
			ISWanMsgs.ExecGetWANRegions();
		}


		internal void ConnectToRegion(IWANRegion region)
		{
			ISWanMsgs.ExecConnectToRegion(region);
		}
	}
}
