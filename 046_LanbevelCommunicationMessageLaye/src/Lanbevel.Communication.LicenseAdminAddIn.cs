  using System.Collections.Generic;
  using Lanbevel.Communication.Common.Cct;

  namespace Lanbevel.Communication.MessageLayer
  {
  /// <summary>
  /// To hold all information for the GetData Step
  /// </summary>
  internal class LicenseAdminGetDataStep
  {
  #region Member
  private IISPasswd intercomserver;
  private IList<IISPasswd> intercomservers;
  private CCTStorage storage;
  private bool ignorediffpasswords;
  private byte progress;
  private LicenseAdminError licenseAdminError;
  private ICPUObject cpuObject;
  private string name;
  private IDownloadDataCards cardData;
  private Lanbevel.Communication.Common.DataTypes.ILicenseInfos licenseInfos;
  #endregion
  #region Konstruktor
  public LicenseAdminGetDataStep(IISPasswd intercomServer, IList<IISPasswd> intercomServers, CCTStorage storage, bool ignoreDiffPasswords)
  {
  this.intercomserver = intercomServer;
  this.intercomservers = intercomServers;
  this.storage = storage;
  this.ignorediffpasswords = ignoreDiffPasswords;

  progress = 0;
  licenseAdminError = LicenseAdminError.NONE;
  }
  #endregion

  #region PublicProperties
  public IISPasswd IntercomServer
  {
  get { return intercomserver; }
  }
  public IList<IISPasswd> IntercomServers
  {
  get { return intercomservers; }
  }
  public CCTStorage Storage
  {
  get { return storage; }
  }
  public bool IgnoreDiffPasswords
  {
  get { return ignorediffpasswords; }
  }
  public byte Progress
  {
  get { return progress; }
  set { progress = value; }
  }
  public ICPUObject CPUObject
  {
  get { return cpuObject; }
  set { cpuObject = value; }
  }
  public string Name {
  get { return name; }
  set { name = value; }
  }
  public IDownloadDataCards CardData
  {
  get { return cardData; }
  set { this.cardData = value; }
  }

  public Lanbevel.Communication.Common.DataTypes.ILicenseInfos LicenseInfos
  {
  get { return licenseInfos; }
  set { licenseInfos = value; }
  }
  public LicenseAdminError LicenseAdminError
  {
  get { return licenseAdminError; }
  set { licenseAdminError = value; }
  }
  #endregion
  }
  }

  namespace Lanbevel.Communication.MessageLayer.LicenseServer.Transaction {
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Web.Services.WebServiceBindingAttribute(Name="TransactionSoap", Namespace="http://www.lanbevel.com/Lizenzserver")]
  public class Transaction : System.Web.Services.Protocols.SoapHttpClientProtocol {
      private System.Threading.SendOrPostCallback IsAccessibleOperationCompleted;
      private System.Threading.SendOrPostCallback ActivateOperationCompleted;
      private System.Threading.SendOrPostCallback ActivateMultipleOperationCompleted;
      private System.Threading.SendOrPostCallback DeactivateOperationCompleted;
      private System.Threading.SendOrPostCallback DeactivateMultipleOperationCompleted;
      private System.Threading.SendOrPostCallback GetDummyLicenseDeactivationKeyOperationCompleted;
      private System.Threading.SendOrPostCallback DeleteDummyLicenseHistoryOperationCompleted;
      private System.Threading.SendOrPostCallback GetExceptionInfoOperationCompleted;
      private System.Threading.SendOrPostCallback WriteSessionStartProtocolOperationCompleted;
      private bool useDefaultCredentialsSetExplicitly;
          
      public Transaction() {
          this.Url = global::Lanbevel.Communication.MessageLayer.Properties.Settings.Default.Lanbevel_Communication_LicenseAdminAddIn_LicenseServer_Transaction_Transaction;
          if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
              this.UseDefaultCredentials = true;
              this.useDefaultCredentialsSetExplicitly = false;
          }
          else {
              this.useDefaultCredentialsSetExplicitly = true;
          }
      }

      public new string Url {
          get {
              return base.Url;
          }
          set {
              if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                          && (this.useDefaultCredentialsSetExplicitly == false)) 
                          && (this.IsLocalFileSystemWebService(value) == false))) {
                  base.UseDefaultCredentials = false;
              }
              base.Url = value;
          }
      }

      public new bool UseDefaultCredentials {
          get {
              return base.UseDefaultCredentials;
          }
          set {
              base.UseDefaultCredentials = value;
              this.useDefaultCredentialsSetExplicitly = true;
          }
      }
      
      public event IsAccessibleCompletedEventHandler IsAccessibleCompleted;

      public event ActivateCompletedEventHandler ActivateCompleted;
      
      public event ActivateMultipleCompletedEventHandler ActivateMultipleCompleted;
      
      public event DeactivateCompletedEventHandler DeactivateCompleted;
      
      public event DeactivateMultipleCompletedEventHandler DeactivateMultipleCompleted;
      
      public event GetDummyLicenseDeactivationKeyCompletedEventHandler GetDummyLicenseDeactivationKeyCompleted;
      
      public event DeleteDummyLicenseHistoryCompletedEventHandler DeleteDummyLicenseHistoryCompleted;
      
      public event GetExceptionInfoCompletedEventHandler GetExceptionInfoCompleted;
      
      public event WriteSessionStartProtocolCompletedEventHandler WriteSessionStartProtocolCompleted;
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/IsAccessible", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public bool IsAccessible([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out ResultCode? lastResultCode) {
          object[] results = this.Invoke("IsAccessible", new object[0]);
          lastResultCode = ((ResultCode?)(results[1]));
          return ((bool)(results[0]));
      }

      public void IsAccessibleAsync() {
          this.IsAccessibleAsync(null);
      }

      public void IsAccessibleAsync(object userState) {
          if ((this.IsAccessibleOperationCompleted == null)) {
              this.IsAccessibleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsAccessibleOperationCompleted);
          }
          this.InvokeAsync("IsAccessible", new object[0], this.IsAccessibleOperationCompleted, userState);
      }
      
      private void OnIsAccessibleOperationCompleted(object arg) {
          if ((this.IsAccessibleCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.IsAccessibleCompleted(this, new IsAccessibleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/Activate", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public ResultCode Activate(short productID, short licenseKindID, long licenseKey, short checksum, long serialNrHardware, short hardwareChecksum, out string activationKey, out string mnrName, out byte generation, out string licenseKindText, out short dayCount) {
          object[] results = this.Invoke("Activate", new object[] {
                      productID,
                      licenseKindID,
                      licenseKey,
                      checksum,
                      serialNrHardware,
                      hardwareChecksum});
          activationKey = ((string)(results[1]));
          mnrName = ((string)(results[2]));
          generation = ((byte)(results[3]));
          licenseKindText = ((string)(results[4]));
          dayCount = ((short)(results[5]));
          return ((ResultCode)(results[0]));
      }
      
      public void ActivateAsync(short productID, short licenseKindID, long licenseKey, short checksum, long serialNrHardware, short hardwareChecksum) {
          this.ActivateAsync(productID, licenseKindID, licenseKey, checksum, serialNrHardware, hardwareChecksum, null);
      }
      
      public void ActivateAsync(short productID, short licenseKindID, long licenseKey, short checksum, long serialNrHardware, short hardwareChecksum, object userState) {
          if ((this.ActivateOperationCompleted == null)) {
              this.ActivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateOperationCompleted);
          }
          this.InvokeAsync("Activate", new object[] {
                      productID,
                      licenseKindID,
                      licenseKey,
                      checksum,
                      serialNrHardware,
                      hardwareChecksum}, this.ActivateOperationCompleted, userState);
      }
      
      private void OnActivateOperationCompleted(object arg) {
          if ((this.ActivateCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.ActivateCompleted(this, new ActivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/ActivateMultiple", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public ResultCode[] ActivateMultiple(ActivationInput[] activationInputList, out ActivationOutput[] activationOutputList) {
          object[] results = this.Invoke("ActivateMultiple", new object[] {
                      activationInputList});
          activationOutputList = ((ActivationOutput[])(results[1]));
          return ((ResultCode[])(results[0]));
      }
      
      public void ActivateMultipleAsync(ActivationInput[] activationInputList) {
          this.ActivateMultipleAsync(activationInputList, null);
      }
      
      public void ActivateMultipleAsync(ActivationInput[] activationInputList, object userState) {
          if ((this.ActivateMultipleOperationCompleted == null)) {
              this.ActivateMultipleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateMultipleOperationCompleted);
          }
          this.InvokeAsync("ActivateMultiple", new object[] {
                      activationInputList}, this.ActivateMultipleOperationCompleted, userState);
      }
      
      private void OnActivateMultipleOperationCompleted(object arg) {
          if ((this.ActivateMultipleCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.ActivateMultipleCompleted(this, new ActivateMultipleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/Deactivate", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public ResultCode Deactivate(short productID, string deactivationKey, out string mnrName, out byte generation, out System.DateTime activationDate) {
          object[] results = this.Invoke("Deactivate", new object[] {
                      productID,
                      deactivationKey});
          mnrName = ((string)(results[1]));
          generation = ((byte)(results[2]));
          activationDate = ((System.DateTime)(results[3]));
          return ((ResultCode)(results[0]));
      }
      
      public void DeactivateAsync(short productID, string deactivationKey) {
          this.DeactivateAsync(productID, deactivationKey, null);
      }
      
      public void DeactivateAsync(short productID, string deactivationKey, object userState) {
          if ((this.DeactivateOperationCompleted == null)) {
              this.DeactivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeactivateOperationCompleted);
          }
          this.InvokeAsync("Deactivate", new object[] {
                      productID,
                      deactivationKey}, this.DeactivateOperationCompleted, userState);
      }
      
      private void OnDeactivateOperationCompleted(object arg) {
          if ((this.DeactivateCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.DeactivateCompleted(this, new DeactivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/DeactivateMultiple", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public ResultCode[] DeactivateMultiple(DeactivationInput[] deactivationInputList, out DeactivationOutput[] deactivationOutputList) {
          object[] results = this.Invoke("DeactivateMultiple", new object[] {
                      deactivationInputList});
          deactivationOutputList = ((DeactivationOutput[])(results[1]));
          return ((ResultCode[])(results[0]));
      }
      
      public void DeactivateMultipleAsync(DeactivationInput[] deactivationInputList) {
          this.DeactivateMultipleAsync(deactivationInputList, null);
      }
      
      public void DeactivateMultipleAsync(DeactivationInput[] deactivationInputList, object userState) {
          if ((this.DeactivateMultipleOperationCompleted == null)) {
              this.DeactivateMultipleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeactivateMultipleOperationCompleted);
          }
          this.InvokeAsync("DeactivateMultiple", new object[] {
                      deactivationInputList}, this.DeactivateMultipleOperationCompleted, userState);
      }
      
      private void OnDeactivateMultipleOperationCompleted(object arg) {
          if ((this.DeactivateMultipleCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.DeactivateMultipleCompleted(this, new DeactivateMultipleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/GetDummyLicenseDeactivationKey", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public ResultCode GetDummyLicenseDeactivationKey(short productID, string activationKey, out string deactivationKey) {
          object[] results = this.Invoke("GetDummyLicenseDeactivationKey", new object[] {
                      productID,
                      activationKey});
          deactivationKey = ((string)(results[1]));
          return ((ResultCode)(results[0]));
      }
      
      public void GetDummyLicenseDeactivationKeyAsync(short productID, string activationKey) {
          this.GetDummyLicenseDeactivationKeyAsync(productID, activationKey, null);
      }

      public void GetDummyLicenseDeactivationKeyAsync(short productID, string activationKey, object userState) {
          if ((this.GetDummyLicenseDeactivationKeyOperationCompleted == null)) {
              this.GetDummyLicenseDeactivationKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDummyLicenseDeactivationKeyOperationCompleted);
              }
          this.InvokeAsync("GetDummyLicenseDeactivationKey", new object[] {
                      productID,
                      activationKey}, this.GetDummyLicenseDeactivationKeyOperationCompleted, userState);
      }
      
      private void OnGetDummyLicenseDeactivationKeyOperationCompleted(object arg) {
          if ((this.GetDummyLicenseDeactivationKeyCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.GetDummyLicenseDeactivationKeyCompleted(this, new GetDummyLicenseDeactivationKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/DeleteDummyLicenseHistory", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public ResultCode DeleteDummyLicenseHistory(short productID, short licenseKindID, long licenseKey) {
          object[] results = this.Invoke("DeleteDummyLicenseHistory", new object[] {
                      productID,
                      licenseKindID,
                      licenseKey});
          return ((ResultCode)(results[0]));
      }
      
      public void DeleteDummyLicenseHistoryAsync(short productID, short licenseKindID, long licenseKey) {
          this.DeleteDummyLicenseHistoryAsync(productID, licenseKindID, licenseKey, null);
      }
      
      public void DeleteDummyLicenseHistoryAsync(short productID, short licenseKindID, long licenseKey, object userState) {
          if ((this.DeleteDummyLicenseHistoryOperationCompleted == null)) {
              this.DeleteDummyLicenseHistoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteDummyLicenseHistoryOperationCompleted);
          }
          this.InvokeAsync("DeleteDummyLicenseHistory", new object[] {
                      productID,
                      licenseKindID,
                      licenseKey}, this.DeleteDummyLicenseHistoryOperationCompleted, userState);
      }
      
      private void OnDeleteDummyLicenseHistoryOperationCompleted(object arg) {
          if ((this.DeleteDummyLicenseHistoryCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.DeleteDummyLicenseHistoryCompleted(this, new DeleteDummyLicenseHistoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/GetExceptionInfo", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public ResultCode GetExceptionInfo(int exceptionId, out ProtocolDataSet.sprPrtExceptionDataTable exceptionTable) {
          object[] results = this.Invoke("GetExceptionInfo", new object[] {
                      exceptionId});
          exceptionTable = ((ProtocolDataSet.sprPrtExceptionDataTable)(results[1]));
          return ((ResultCode)(results[0]));
      }
      
      public void GetExceptionInfoAsync(int exceptionId) {
          this.GetExceptionInfoAsync(exceptionId, null);
      }
      
      public void GetExceptionInfoAsync(int exceptionId, object userState) {
          if ((this.GetExceptionInfoOperationCompleted == null)) {
              this.GetExceptionInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExceptionInfoOperationCompleted);
          }
          this.InvokeAsync("GetExceptionInfo", new object[] {
                      exceptionId}, this.GetExceptionInfoOperationCompleted, userState);
      }
      
      private void OnGetExceptionInfoOperationCompleted(object arg) {
          if ((this.GetExceptionInfoCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.GetExceptionInfoCompleted(this, new GetExceptionInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/WriteSessionStartProtocol", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public ResultCode WriteSessionStartProtocol(string ip, string browser, bool beta, bool cookies, bool crawler, bool frames, bool isColor, bool isMobileDevice, bool javaScript, string jScriptVersion, int screenBitDepth, int screenCharactersHeight, int screenCharactersWidth, int screenPixelsHeight, int screenPixelsWidth, bool supportsCallback, bool supportsCss, string type, string version, bool win16, bool win32) {
          object[] results = this.Invoke("WriteSessionStartProtocol", new object[] {
                      ip,
                      browser,
                      beta,
                      cookies,
                      crawler,
                      frames,
                      isColor,
                      isMobileDevice,
                      javaScript,
                      jScriptVersion,
                      screenBitDepth,
                      screenCharactersHeight,
                      screenCharactersWidth,
                      screenPixelsHeight,
                      screenPixelsWidth,
                      supportsCallback,
                      supportsCss,
                      type,
                      version,
                      win16,
                      win32});
          return ((ResultCode)(results[0]));
      }
      
      public void WriteSessionStartProtocolAsync(string ip, string browser, bool beta, bool cookies, bool crawler, bool frames, bool isColor, bool isMobileDevice, bool javaScript, string jScriptVersion, int screenBitDepth, int screenCharactersHeight, int screenCharactersWidth, int screenPixelsHeight, int screenPixelsWidth, bool supportsCallback, bool supportsCss, string type, string version, bool win16, bool win32) {
          this.WriteSessionStartProtocolAsync(ip, browser, beta, cookies, crawler, frames, isColor, isMobileDevice, javaScript, jScriptVersion, screenBitDepth, screenCharactersHeight, screenCharactersWidth, screenPixelsHeight, screenPixelsWidth, supportsCallback, supportsCss, type, version, win16, win32, null);
      }
      
      public void WriteSessionStartProtocolAsync(string ip, string browser, bool beta, bool cookies, bool crawler, bool frames, bool isColor, bool isMobileDevice, bool javaScript, string jScriptVersion, int screenBitDepth, int screenCharactersHeight, int screenCharactersWidth, int screenPixelsHeight, int screenPixelsWidth, bool supportsCallback, bool supportsCss, string type, string version, bool win16, bool win32, object userState) {
          if ((this.WriteSessionStartProtocolOperationCompleted == null)) {
              this.WriteSessionStartProtocolOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteSessionStartProtocolOperationCompleted);
          }
          this.InvokeAsync("WriteSessionStartProtocol", new object[] {
                      ip,
                      browser,
                      beta,
                      cookies,
                      crawler,
                      frames,
                      isColor,
                      isMobileDevice,
                      javaScript,
                      jScriptVersion,
                      screenBitDepth,
                      screenCharactersHeight,
                      screenCharactersWidth,
                      screenPixelsHeight,
                      screenPixelsWidth,
                      supportsCallback,
                      supportsCss,
                      type,
                      version,
                      win16,
                      win32}, this.WriteSessionStartProtocolOperationCompleted, userState);
      }
      
      private void OnWriteSessionStartProtocolOperationCompleted(object arg) {
          if ((this.WriteSessionStartProtocolCompleted != null)) {
              System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
              this.WriteSessionStartProtocolCompleted(this, new WriteSessionStartProtocolCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
          }
      }
      
      public new void CancelAsync(object userState) {
          base.CancelAsync(userState);
      }
      
      private bool IsLocalFileSystemWebService(string url) {
          if (((url == null) 
                      || (url == string.Empty))) {
              return false;
          }
          System.Uri wsUri = new System.Uri(url);
          if (((wsUri.Port >= 1024) 
                      && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
              return true;
          }
          return false;
      }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lanbevel.com/Lizenzserver")]
  public class ActivationInput {
      
      private LicenseKey licenseKeyField;
      
      private long serialNrHardwareField;
      
      private short hardwareChecksumField;
      
      public LicenseKey licenseKey {
          get {
              return this.licenseKeyField;
          }
          set {
              this.licenseKeyField = value;
          }
      }
      
      public long serialNrHardware {
          get {
              return this.serialNrHardwareField;
          }
          set {
              this.serialNrHardwareField = value;
          }
      }
      
      public short hardwareChecksum {
          get {
              return this.hardwareChecksumField;
          }
          set {
              this.hardwareChecksumField = value;
          }
      }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lanbevel.com/Lizenzserver")]
  public class LicenseKey {
      
      private short productIDField;
      
      private short licenseKindIDField;
      
      private long licenseKeyField;
      
      private short checksumField;
      
      public short productID {
          get {
              return this.productIDField;
          }
          set {
              this.productIDField = value;
          }
      }
      
      public short licenseKindID {
          get {
              return this.licenseKindIDField;
          }
          set {
              this.licenseKindIDField = value;
          }
      }
      
      public long licenseKey {
          get {
              return this.licenseKeyField;
          }
          set {
              this.licenseKeyField = value;
          }
      }
      
      public short checksum {
          get {
              return this.checksumField;
          }
          set {
              this.checksumField = value;
          }
      }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lanbevel.com/Lizenzserver")]
  public class DeactivationOutput {
      
      private string mnrNameField;
      
      private byte generationField;
      
      private System.DateTime activationDateField;
      
      public string mnrName {
          get {
              return this.mnrNameField;
          }
          set {
              this.mnrNameField = value;
          }
      }
      
      public byte generation {
          get {
              return this.generationField;
          }
          set {
              this.generationField = value;
          }
      }
      
      public System.DateTime activationDate {
          get {
              return this.activationDateField;
          }
          set {
              this.activationDateField = value;
          }
      }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lanbevel.com/Lizenzserver")]
  public class DeactivationInput {
      
      private short productIDField;
      
      private string deactivationKeyField;
      
      public short productID {
          get {
              return this.productIDField;
          }
          set {
              this.productIDField = value;
          }
      }
      
      public string deactivationKey {
          get {
              return this.deactivationKeyField;
          }
          set {
              this.deactivationKeyField = value;
          }
      }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lanbevel.com/Lizenzserver")]
  public class ActivationOutput {
      
      private string activationKeyField;
      
      private string mnrNameField;
      
      private byte generationField;
      
      private string licenseKindTextField;
      
      private short dayCountField;
      
      public string activationKey {
          get {
              return this.activationKeyField;
          }
          set {
              this.activationKeyField = value;
          }
      }
      
      public string mnrName {
          get {
              return this.mnrNameField;
          }
          set {
              this.mnrNameField = value;
          }
      }
      
      public byte generation {
          get {
              return this.generationField;
          }
          set {
              this.generationField = value;
          }
      }
      
      public string licenseKindText {
          get {
              return this.licenseKindTextField;
          }
          set {
              this.licenseKindTextField = value;
          }
      }
      
      public short dayCount {
          get {
              return this.dayCountField;
          }
          set {
              this.dayCountField = value;
          }
      }
  }
  }
