/*
 * Wraps a loaded CCT project file and a ProjectLogic instance behind calls that never throw. Each
 * public method catches any exception, logs it and returns a neutral value such as false, 0,
 * Undefined or Unknown. Read should run first: it loads the file when it exists and then hands the
 * file, or null, to ProjectLogic.Init. Feature levels and active client counts are answered by the
 * file, feature use and feature licensing by ProjectLogic. Category and scope checks go to the
 * shared LicenseHandler instance, which does not depend on Read.
 */
using System;
using System.IO;
using log4net;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.Communication.Common.Logic;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.Common.Cct
{
    public class CCTProject
    {
        /// <summary>
        /// One logger for all instances; each caught exception is written here together with the
        /// name of the method that failed.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("CCTProject");

        public CCTProject()
        {
            ProjectLogic = new ProjectLogic();
        }

        #region Query Licenses

        /// <summary>
        /// Set once in the constructor; Read calls Init on it with the loaded file, or with null
        /// when the name is null or no such file exists.
        /// </summary>
        private ProjectLogic ProjectLogic { get; set; }

        /// <summary>
        /// Null until Read finds an existing file; Write, GetFeatureLevel and
        /// GetCardsActiveClientCount all work through it.
        /// </summary>
        private CCTFile File { get; set; }

        #endregion

        #region Read and write project and project files

        public void Read(string fileName)
        {
            try
            {
                // A missing file is not an error here: File becomes null and ProjectLogic is still
                // initialized with null, so GetFeatureLevel returns Undefined afterwards.
                if (fileName == null || !System.IO.File.Exists(fileName))
                {
                    this.File = null;
                }
                else
                {
                    this.File = new CCTFile(null);

                    if (!this.File.Load(fileName))
                    {
                        // Throwing skips the Init call below; the exception is caught and logged
                        // and never reaches the caller.
                        throw new FileLoadException();
                    }
                }

                this.ProjectLogic.Init(this.File);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CCTProject.Read()", ex);
            }
        }

        /// <summary>
        /// False when no file has been read or the file could not be saved.
        /// </summary>
        public bool Write(string fileName)
        {
            try
            {
                // The second argument is passed as true on every write; when File is null the call
                // throws and the catch returns false.
                return this.File.Save(fileName, true);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CCTProject.Write()", ex);
                return false;
            }
        }

        public LicenseFeatureLevel GetFeatureLevel(byte isNr, byte slot, byte clientAddress, CardType cardType)
        {
            try
            {
                // Raw bytes are wrapped in ISNr and ClientAddress before the lookup; a null File
                // gives Undefined without anything being logged.
                return this.File == null ? LicenseFeatureLevel.Undefined : this.File.GetFeatureLevel(new ISNr(isNr), new ClientAddress(slot, clientAddress), cardType);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CCTProject.GetFeatureLevel()", ex);

                return LicenseFeatureLevel.Undefined;
            }
        }

        public int GetCardsActiveClientCount(byte isNr, byte slot, CardType cardType)
        {
            try
            {
                // Unlike GetFeatureLevel, a null File is handled only by the catch: the error is
                // logged and 0 is returned.
                return this.File.GetCardsActiveClientCount(new ISNr(isNr), slot, cardType);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CCTProject.GetCardsActiveClientCount()", ex);
                return 0;
            }
        }


        /// <summary>
        /// Checks if a card category is licensed.
        /// </summary>
        /// <param name="cardCategory">Card category to check (can't be undefined).</param>
        /// <returns>True if the card category is licensed, else false.</returns>
        /// <remarks>If the card category is undefined false is returned.</remarks>
        public bool HasLicenseCategory(LicenseProductID productID, CardCategory cardCategory)
        {
            try
            {
                // Answered by the process-wide LicenseHandler instance for the given product, not
                // by the file loaded in Read.
                return LicenseHandler.Instance.HasLicenseCategory(productID, cardCategory);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CCTProject.HasLicenseCategory()", ex);
                return false;
            }
        }

        /// <summary>
        /// Checks if a license scope is licensed.
        /// </summary>
        /// <param name="licenseScope">License scope to check (can't be undefined).</param>
        /// <returns>True if the license scope is licensed, else false.</returns>
        /// <remarks>If the license scope is undefined false is returned.</remarks>
        public bool HasLicenseScope(LicenseProductID productID, LicenseScope licenseScope)
        {
            try
            {
                return LicenseHandler.Instance.HasLicenseScope(productID, licenseScope);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CCTProject.HasLicenseScope()", ex);
                return false;
            }
        }

        public bool UseFeature(byte isNr, byte slot, byte clientAddress, LicenseFeatureID featureID, int count, StationTypeID stationType, int extendedStationType)
        {
            try
            {
                // isNr is passed on as the raw byte, while slot and client address are first
                // combined into a ClientAddress.
                return this.ProjectLogic.UseFeature(
                    isNr,
                    new ClientAddress(slot, clientAddress),
                    featureID,
                    count,
                    stationType,
                    extendedStationType
                );
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CCTProject.UseFeature()", ex);

                return false;
            }
        }

        public FeatureLicensedResult IsFeatureLicensed(byte isNr, byte slot, byte clientAddress, LicenseFeatureID featureID, int count)
        {
            try
            {
                // An exception here is logged and reported as Unknown rather than as unlicensed.
                return this.ProjectLogic.IsFeatureLicensed(
                    isNr,
                    new ClientAddress(slot, clientAddress),
                    featureID);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CCTProject.IsFeatureLicensed()", ex);
                return FeatureLicensedResult.Unknown;
            }
        }

        #endregion
    }
}
