/*
 * Plans a firmware or audio-package download as an ordered KindOfDLs list, and caches the GEH data
 * that each planned download loads. PrepareDownloadDataConnectedIS must run before
 * CreateDownloadData. It sets UpdateConnectedISFirst, which decides whether the connected intercom
 * server gets its own download first and which download class, current or new, card and device
 * downloads are planned against. CreateDownloadData then appends the connected-IS download,
 * chainable IS downloads, card and device downloads, and finally the remaining IS downloads.
 * During execution LoadGEHFile and GetLoadedGEHData share one LoadedGEHFiles cache keyed by GEH
 * file and skip setting.
 */
using System;
using System.IO;
using log4net;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;


namespace Lanbevel.Communication.MessageLayer
{
	internal class DLExecuteData
	{
		/// <summary>
		/// Largest chain size. A chain whose IntercomServers count has reached 15 is queued, and a
		/// new chain is started before the next item is added. SIS files in ISDownloads ignore this
		/// limit.
		/// </summary>
		private const int MAX_CHAIN_SIZE = 15;

		private static readonly ILog Logger = LogManager.GetLogger("Communication");
        
		/// <summary>
		/// Download class of the connected server as currently installed. dlClassISConnectedNew is
		/// its class after the update and may be null; in that case DownloadConnectedISFirst always
		/// returns false.
		/// </summary>
		private ISDownloadClass dlClassISConnected;
        private ISDownloadClass dlClassISConnectedNew;
		private IISNr connectedIS;
		private IOnlineIntercomServers onlineISs;
		/// <summary>
		/// Servers that may receive chained card, device and IS downloads. When null, no server is
		/// excluded (see ExcludeS0IS).
		/// </summary>
		private IOnlineIntercomServers onlineISsExclS0;
		/// <summary>
		/// Set only by PrepareDownloadDataConnectedIS and false until then.
		/// </summary>
		private bool updateConnectedISFirst;
		/// <summary>
		/// The resulting plan, filled by CreateDownloadData.
		/// </summary>
		private KindOfDLs kindOfDLs;
		/// <summary>
		/// Cache of loaded GEH data shared by LoadGEHFile and GetLoadedGEHData.
		/// </summary>
		private LoadedGEHFiles loadedGEHFiles;

        /// <summary>
        /// onlineISsExclS0 is not set here, so OnlineISsExclS0 must be assigned before
        /// CreateDownloadData for exclusions to apply.
        /// </summary>
        public DLExecuteData(ISDownloadClass dlClassISConnected, ISDownloadClass dlClassISConnectedNew, IISNr connectedIS, IOnlineIntercomServers onlineISs)
		{
			this.dlClassISConnected = dlClassISConnected;
            this.dlClassISConnectedNew = dlClassISConnectedNew;
			this.connectedIS = connectedIS;
			this.onlineISs = onlineISs;
			kindOfDLs = new KindOfDLs();
			loadedGEHFiles = new LoadedGEHFiles();
		}

		public bool UpdateConnectedISFirst
		{
			get
			{
				return updateConnectedISFirst;
			}
		}

		public IOnlineIntercomServers OnlineISsExclS0
		{
			get
			{
				return onlineISsExclS0;
			}
			set
			{
				onlineISsExclS0 = value;
			}
		}

		/// <summary>
		/// Depends on UpdateConnectedISFirst and also feeds SkipAllowed and each worker's
		/// dlClassConnected. Calls made before PrepareDownloadDataConnectedIS therefore use the
		/// current class.
		/// </summary>
		public ISDownloadClass ConnectedISDownloadClassForDevices
		{
			get
			{
				if (UpdateConnectedISFirst)
				{
                    return dlClassISConnectedNew;
				}
				return dlClassISConnected;
			}
		}

		public KindOfDLs KindOfDLs
		{
			get
			{
				return kindOfDLs;
			}
		}

		internal void PrepareDownloadDataConnectedIS(IFirmwareFiles firmwareFiles)
		{
			updateConnectedISFirst = DownloadConnectedISFirst(firmwareFiles);
		}

		/// <summary>
		/// Liste mit KindOfDLs erstellen
		/// </summary>
		internal void CreateDownloadData(IFirmwareFiles firmwareFiles)
		{
			// Entries are appended in this sequence, so the connected-IS download, when needed, is
			// first in the list.
			if (UpdateConnectedISFirst)
			{
				AddConnectedIS(firmwareFiles);
			}

			// The first pass puts chainable IS entries straight into kindOfDLs. The second pass
			// collects every unprocessed IS entry into a separate list. That list is consulted for
			// device download classes and is appended only after the card and device downloads.
			AddISsChainDownloads(firmwareFiles);
			KindOfDLs remainingISDownloads = GetRemainingISDownloads(firmwareFiles);
			AddCardAndDeviceDownloads(firmwareFiles, remainingISDownloads);            

			// Die restlichen IS-DLs einfügen
			foreach (KindOfDL kindOfDLTemp in remainingISDownloads)
			{
				kindOfDLs.Add(kindOfDLTemp);
			}
			
			// Einen Audiopaket-DL sortieren
			if (firmwareFiles.TypeOfDownload == DownloadType.AudioPackage)
			{
				// Only audio-package plans are re-sorted by KindOfDLs' own ordering; firmware
				// plans keep insertion order.
				kindOfDLs.Sort();
			}
		}

		/// <summary>
		/// The worker loads the data only when the cache has nothing for this GEH file and skip
		/// setting. The method returns false only when the worker returns null.
		/// </summary>
		internal bool LoadGEHFile(KindOfDL kindOfDL, IISNr connectedIS)
		{
			if (!loadedGEHFiles.NeedToLoad(kindOfDL, SkipAllowed(kindOfDL)))
			{
				return true;
			}

			ILoadedGEHData loadedGEHData = null;
			loadedGEHData = kindOfDL.DLWorker.LoadGEHFile(
				kindOfDL, connectedIS, ConnectedISDownloadClassForDevices);

			if (loadedGEHData == null)
			{
				// The worker's GEHCalcChecksum is logged in hex; for example 4660 appears as 1234.
				string errStr = "Error loading GEH-File: " +
					kindOfDL.DLWorker.GEHCalcChecksum.ToString("X");

				Logger.Error(errStr);
				return false;
			}

			loadedGEHFiles.Add(kindOfDL, SkipAllowed(kindOfDL), loadedGEHData);
			return true;
		}

		internal ILoadedGEHData GetLoadedGEHData(KindOfDL kindOfDL)
		{
			// Returns null when nothing is cached for this file and the current skip setting, for
			// example after LoadGEHFile failed.
			return loadedGEHFiles.GetGEHData(kindOfDL, SkipAllowed(kindOfDL));
		}

		/// <summary>
		/// Kann das Paket ohne die langen FF...-Zeilen heruntergeladen werden?
		/// </summary>
		private bool SkipAllowed(KindOfDL kindOfDL)
		{
			// Non-short-circuit AND on bools: skipping is allowed only if both the download's
			// class and ConnectedISDownloadClassForDevices allow it. The result is part of the
			// cache key, so one GEH file can have an entry per setting.
			return (kindOfDL.DownloadClass.SkipLongSequences &
				ConnectedISDownloadClassForDevices.SkipLongSequences);
		}

		private bool DownloadConnectedISFirst(IFirmwareFiles firmwareFiles)
		{
			// Without a new class for the connected server, it is not updated first.
			if (dlClassISConnectedNew != null)
			{
				// Only downlod with newer protocoll if connected S0 is a Bench-Reset generation
				if (!dlClassISConnected.Chain &&
					(dlClassISConnected.Chain != dlClassISConnectedNew.Chain))
				{
					// Reached when the current class cannot chain and the new one can.
					return true;
				}


				// Second case: the new class chains and supports simultaneous download while the
				// current one does not. The connected server then goes first only if some non-IS
				// file has at least one data entry.
				if (dlClassISConnectedNew.Chain &&
					dlClassISConnectedNew.SimultaneousDownload &&
					(dlClassISConnected.SimultaneousDownload !=
					dlClassISConnectedNew.SimultaneousDownload))
				{
					foreach (IFirmwareFile firmwareFile in firmwareFiles)
					{
						if (!firmwareFile.IsISFile)
							if (firmwareFile.Data.Count > 0)
								return true;
					}
				}
			}

			return false;
		}

		private void AddConnectedIS(IFirmwareFiles firmwareFiles)
		{
			// Finds the IS file that holds an entry for the connected server.
			IFirmwareFile isFirmwareFile = GetISFirmwareFile(firmwareFiles, connectedIS);

			// A chain is built only when the file has more than one entry and both the current and
			// new classes of the connected server can chain. Otherwise a single download of the
			// connected entry is planned.
			if ((isFirmwareFile.Data.Count > 1) &&
				dlClassISConnected.Chain && dlClassISConnectedNew.Chain)
			{
                ChainDL chainDL = new ChainDL(isFirmwareFile, dlClassISConnected, new DLWorkerOnline(), dlClassISConnectedNew);

				// Die zu aktivierende IS muss zuletzt kommen
				foreach (IFirmwareDLData firmwareDLData in isFirmwareFile.Data)
				{
					if (!firmwareDLData.Processed &&
						(firmwareDLData.ISPasswd.Number.CompareTo(connectedIS) != 0))
					{
						// Each other unprocessed server's entry is classified by its old version.
						// Entries that cannot chain, or whose SkipLongSequences differs from the
						// chain's, are left out of this chain.
						ISDownloadClass isDLClassTemp = new ISDownloadClass(
							firmwareDLData.ISVersionOld);
						
						if (isDLClassTemp.Chain)
						{
							// Chains on offline intercom server downloads (old and
							// new version) can only be chained together if they have
							// the same 'SkipLongSequences' setting
							if (isDLClassTemp.SkipLongSequences.CompareTo(chainDL.DownloadClass.SkipLongSequences) == 0)
							{
								// A full chain is queued and replaced by a fresh one with the same
								// classes and a new online worker.
								if (chainDL.IntercomServers >= MAX_CHAIN_SIZE)
								{
									this.kindOfDLs.Add(chainDL);
	                                chainDL = new ChainDL(isFirmwareFile, dlClassISConnected, new DLWorkerOnline(), dlClassISConnectedNew);
								}

								chainDL.AddItem(new KindOfDLItem(firmwareDLData, isDLClassTemp, dlClassISConnectedNew));
							}
						}
					}
				}

				// Das am Ende einordnen
				KindOfDLItem kindOfDLItem = new KindOfDLItem(
					GetISFirmwareData(isFirmwareFile, connectedIS), dlClassISConnected, dlClassISConnectedNew);
				
				// The connected server's item goes last. If the previous chain is full, it becomes
				// the only item of a fresh chain.
				if (chainDL.IntercomServers >= MAX_CHAIN_SIZE)
				{
					this.kindOfDLs.Add(chainDL);
					chainDL = new ChainDL(isFirmwareFile, dlClassISConnected, new DLWorkerOnline(), dlClassISConnectedNew);
				}

				chainDL.AddItem(kindOfDLItem);
				this.kindOfDLs.Add(chainDL);
			}
			else
			{
				IDownloadWorker dlWorker = null;
				// Only one data entry exists or not both classes can chain, so a single download
				// of the connected server's data entry is used.
				if (dlClassISConnected.Chain && dlClassISConnectedNew.Chain)
				{
					// When both classes chain, the online worker is used; otherwise the offline
					// worker builds offline-format GEH lines.
					dlWorker = new DLWorkerOnline();
				}
				else
				{
					dlWorker = new DLWorkerISOffline();
				}

				this.kindOfDLs.Add(new SingleDL(GetISFirmwareData(isFirmwareFile, connectedIS),
					dlClassISConnected, isFirmwareFile, dlWorker, dlClassISConnectedNew));
			}
		}

		/// <summary>
		/// Plans chains only for IS files whose new version can chain, and only for entries whose
		/// new version gains ProgFlashWithoutRestart over the old one. Entries that cannot chain
		/// become offline single downloads here.
		/// </summary>
		private void AddISsChainDownloads(IFirmwareFiles firmwareFiles)
		{
			ISDownloads(kindOfDLs, firmwareFiles, true, true);
		}

		/// <summary>
		/// Collects into a separate list all unprocessed entries of all IS files, without the chain
		/// and flash checks.
		/// </summary>
		private KindOfDLs GetRemainingISDownloads(IFirmwareFiles firmwareFiles)
		{
			KindOfDLs kindOfDLs = new KindOfDLs();

			ISDownloads(kindOfDLs, firmwareFiles, false, false);                        

			return kindOfDLs;
		}

		private void AddCardAndDeviceDownloads(IFirmwareFiles firmwareFiles, KindOfDLs remainingISDownloads)
		{
			// Each non-IS file gets its own chain. The chain starts with the class and worker of
			// its first chainable entry, is queued when it reaches 15 servers, and is queued once
			// more after the file.
			foreach (IFirmwareFile firmwareFile in firmwareFiles)
			{                
				if (!firmwareFile.IsISFile)
				{
					ChainDL chainDL = null;

					// Je Datendatei (Geraete-DAT) alle Geraete auflisten
					foreach (IFirmwareDLData firmwareDLData in firmwareFile.Data)
					{
						ISDownloadClass isDLClass = null;
						// Without an old version in the entry, the server's class comes from an IS
						// download already in kindOfDLs, then from the old class in the remaining
						// IS downloads. When neither knows the server, the entry is logged and
						// skipped.
						if (firmwareDLData.ISVersionOld == null)
						{
                            // Determine the is download class from the acutel device status
							isDLClass = kindOfDLs.GetISDownloadClass(firmwareDLData.ISPasswd.Number);
							if (isDLClass == null)
							{
								isDLClass = remainingISDownloads.GetOldISDownloadClass(firmwareDLData.ISPasswd.Number);
							}
						}
						else
						{
							// OSC contains the "old" version and get only temporary usage
                            // Chain-Only downloads (e.g. M1-120-Pro)
                            isDLClass = new ISDownloadClass(firmwareDLData.ISVersionOld);
						}

						if (isDLClass == null)
						{
							Logger.Error("No download class found for device " +
								firmwareDLData.ISPasswd.Number + " " + firmwareDLData.Address);
							continue;
						}

						IDownloadWorker dlWorker = null;

						// A single download is planned whenever either the server's class or the
						// connected server's class cannot chain. GTEL_ASC files use the ASC worker
						// in both branches.
						if (!isDLClass.Chain || !ConnectedISDownloadClassForDevices.Chain)
						{
							// Cards and Devices only via older protocol (send to Generator)

							if (firmwareFile.GEHFile.IsGTEL_ASCFile)
							{
								dlWorker = new DLWorkerASC();
							}
							else
							{
								dlWorker = new DLWorkerOnline();
							}
							kindOfDLs.Add(new SingleDL(firmwareDLData, isDLClass, firmwareFile, dlWorker));
						}
						else
						{
							// Cards and Devices via new protocol (send to Intercom Server)

							if (firmwareFile.GEHFile.IsGTEL_ASCFile)
							{
								dlWorker = new DLWorkerASC();
							}
							else
							{
								dlWorker = new DLWorkerOnline();
							}

							// Non-excluded entries of download types other than Firmware and
							// AudioPackage get no download in this branch.
							if (!ExcludeS0IS(firmwareDLData.ISPasswd.Number))
							{
								// ISs are not blocked (via config file)
								if (firmwareFiles.TypeOfDownload == DownloadType.Firmware)
								{
									// The chain is created lazily with the first entry's class and
									// worker; later entries join it whatever their own class.
									if ((chainDL == null) || (chainDL.IntercomServers >= MAX_CHAIN_SIZE))
									{
										if (chainDL != null)
										{
											kindOfDLs.Add(chainDL);
										}
										chainDL = new ChainDL(firmwareFile, isDLClass, dlWorker);
									}

									chainDL.AddItem(new KindOfDLItem(firmwareDLData, isDLClass));
								}
								else if (firmwareFiles.TypeOfDownload == DownloadType.AudioPackage)
								{
									// Audio entries chain only when their class supports audio
									// chain downloads. Both chains and singles are marked
									// AudioPackage.
									if (isDLClass.IsAudioChainDownload)
									{
										if ((chainDL == null) || (chainDL.IntercomServers >= MAX_CHAIN_SIZE))
										{
											if (chainDL != null)
											{
												kindOfDLs.Add(chainDL);
											}
											chainDL = new ChainDL(firmwareFile, isDLClass, dlWorker);
											chainDL.TypeOfDownload = DownloadType.AudioPackage;
										}

										chainDL.AddItem(new KindOfDLItem(firmwareDLData, isDLClass));
									}
									else
									{
										// Kein Chain-DL: Auch kein Audiosamples-DL
										SingleDL singleDL = new SingleDL(firmwareDLData, isDLClass, firmwareFile, dlWorker);
										singleDL.TypeOfDownload = DownloadType.AudioPackage;
										kindOfDLs.Add(singleDL);
									}
								}
							}
							else
							{
								// In service.cfg wurde eine IS S0 ausgeschlossen, der
								// Download wird aber nicht die ganze Chain wegschmeissen
								// sondern als Single-DL abarbeiten
								Logger.Debug("Adding Single Download because of S0.");
								kindOfDLs.Add(new SingleDL(firmwareDLData, isDLClass, firmwareFile, dlWorker));
							}
						}
					}

					// Queues the last, possibly partly filled chain of this file.
					if (chainDL != null)
					{
						kindOfDLs.Add(chainDL);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first file for which GetISFirmwareData finds an entry, or null.
		/// </summary>
		private IFirmwareFile GetISFirmwareFile(IFirmwareFiles firmwareFiles, IISNr isNr)
		{
			foreach (IFirmwareFile firmwareFile in firmwareFiles)
			{
				if (GetISFirmwareData(firmwareFile, isNr) != null)
				{
					return firmwareFile;
				}
			}

			return null;
		}

		private IFirmwareDLData GetISFirmwareData(IFirmwareFile firmwareFile, IISNr isNr)
		{
			if (firmwareFile.IsISFile)
			{
				foreach (IFirmwareDLData firmwareDLData in firmwareFile.Data)
				{
					if (firmwareDLData.ISPasswd.Number.CompareTo(connectedIS) == 0)
					{
						return firmwareDLData;
					}
				}
			}

			return null;
		}

		private bool IsOnlineIS(IISNr isNr)
		{
			if (onlineISs == null)
			{
				return false;
			}

			IOnlineIntercomServer onlineIntercomServer = onlineISs.GetAt(isNr);

			if (onlineIntercomServer == null)
			{
				return false;
			}

			return onlineIntercomServer.IsOnline;
		}

		/// <summary>
		/// onlineISsExclS0 lists the servers that are not excluded. With a list set, a server
		/// missing from it is excluded; with no list, none is.
		/// </summary>
		private bool ExcludeS0IS(IISNr isNr)
		{
			if (onlineISsExclS0 == null)
			{
				return false;
			}

			if (onlineISsExclS0.GetAt(isNr) == null)
			{
				return true;
			}
            
			return false;
		}

		/// <summary>
		/// Create downloads for IS depending on firmwareFiles
		/// 
		/// </summary>
		/// <param name="kinfOfDownloads"></param>
		/// <param name="firmwareFiles"></param>
		/// <param name="fileChainCheck">Shoulkd a check against Download.Chain acturs</param>
		/// <param name="progFlashWithoutRestartCheck"></param>
		private void ISDownloads(KindOfDLs kinfOfDownloads, IFirmwareFiles firmwareFiles,
			bool fileChainCheck, bool progFlashWithoutRestartCheck)
		{
			foreach (IFirmwareFile firmwareFile in firmwareFiles)
			{
				// SIS files are never split into several chains.
				int maxChainSize = MAX_CHAIN_SIZE;

				
				if (firmwareFile.IsSisFile)
				{
					maxChainSize = Int32.MaxValue;
				}

				if (firmwareFile.IsISFile)
				{
					ISDownloadClass isDLClassNew;
                    // SIS files take the new class from NewSoftwareVersionSIS; other IS files take
                    // it from NewSoftwareVersion.
                    if (firmwareFile.GEHFile.FileType != DownloadFileType.SIS)
					{
						isDLClassNew = new ISDownloadClass(firmwareFile.GEHFile.NewSoftwareVersion);
					}
					else
					{
						isDLClassNew = new ISDownloadClass(
							firmwareFile.GEHFile.NewSoftwareVersionSIS);
					}

					ChainDL chainDL = null;
					KindOfDLItem kindOfDLItem = null;

					// With fileChainCheck set, a file whose new version cannot chain adds nothing.
					if ((!fileChainCheck) || (isDLClassNew.Chain))
					{
						// Je Datendatei (IS-DAT) alle IS-Nummern auflisten
						foreach (IFirmwareDLData firmwareDLData in firmwareFile.Data)
						{
							// Entries already marked Processed are not planned again.
							if (!firmwareDLData.Processed)
							{
								// OSC contains the "old" version and get only temporary usage
								ISDownloadClass isDLClassOld = new ISDownloadClass(
									firmwareDLData.ISVersionOld);

								// Entries whose old version cannot chain become offline single
								// downloads in both passes.
								if (!isDLClassOld.Chain)
								{
									// no chain capability -> single download
									kinfOfDownloads.Add(
										new SingleDL(firmwareDLData, isDLClassOld, firmwareFile,
										new DLWorkerISOffline(), isDLClassNew));
									continue;
								}
								else if ((!progFlashWithoutRestartCheck) ||
									((isDLClassNew.ProgFlashWithoutRestart) &&
									(isDLClassOld.Chain) &&
									(!isDLClassOld.ProgFlashWithoutRestart)))
								{
									// ISs are not blocked (via config file)
									if (!ExcludeS0IS(firmwareDLData.ISPasswd.Number))
									{
										// Reached when the flash check is off, or when the new
										// version has ProgFlashWithoutRestart and the old one
										// lacks it. Excluded servers instead get online single
										// downloads.
										if ((chainDL == null) ||
											(chainDL.IntercomServers >= maxChainSize))
										{
											if (chainDL != null)
											{
												// Gib die alte Chain ans DL weiter
												kinfOfDownloads.Add(chainDL);
											}

											// Legen eine neue Chain an
											chainDL = new ChainDL(firmwareFile,
												isDLClassOld, new DLWorkerOnline(),
												isDLClassNew);
										}

										// Unterscheiden zwischen der IS, die
										// durch den OSC approved wird und
										// denjenigen, die die "normale"
										// Firmware kriegen
										if (firmwareDLData.ISPasswd.Number.CompareTo(
											connectedIS) == 0)
										{
											// The connected server's item is held back and
											// appended after all others.
											kindOfDLItem = new KindOfDLItem(
												firmwareDLData, isDLClassOld,
												isDLClassNew);
										}
										else
										{
											chainDL.AddItem(
												new KindOfDLItem(firmwareDLData,
												isDLClassOld, isDLClassNew));
										}
									}
									else
									{
										kinfOfDownloads.Add(new SingleDL(firmwareDLData, isDLClassOld,
											firmwareFile, new DLWorkerOnline(), isDLClassNew));
									}
								}
							}
						}
					}

					// chainDL is created before the connected item is set, so the held-back item
					// always has a chain. If that chain is full, it is queued and the item starts
					// a new chain with its own current class.
					if (chainDL != null)
					{
						if (kindOfDLItem != null)
						{
							if (chainDL.IntercomServers >= maxChainSize)
							{
								// Gib die alte Chain ans DL weiter
								kinfOfDownloads.Add(chainDL);
								
								// Legen eine neue Chain an
								chainDL = new ChainDL(firmwareFile,
									kindOfDLItem.DLClassCurrent, new DLWorkerOnline(), isDLClassNew);
							}

							chainDL.AddItem(kindOfDLItem);
						}

						kinfOfDownloads.Add(chainDL);
					}
				}
			}
		}
	}
}
