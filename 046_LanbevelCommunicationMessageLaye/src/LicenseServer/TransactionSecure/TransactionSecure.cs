#pragma warning disable 1591

namespace Lanbevel.Communication.MessageLayer.LicenseServer.TransactionSecure {
    using Lanbevel.Communication.MessageLayer.LicenseServer.Transaction;
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TransactionSecureSoap", Namespace="http://www.lanbevel.com/Lizenzserver")]
    public class TransactionSecure : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetPermissionGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProductListOperationCompleted;
        
        private System.Threading.SendOrPostCallback CancelActivationMultipleOperationCompleted;
        
        private System.Threading.SendOrPostCallback CancelActivationOperationCompleted;
        
        private System.Threading.SendOrPostCallback ChangeLicenseLockFlagOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProtocolOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateLicenseKeysOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateRequiredLicenseKeysOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateRequiredLicenseKeys_TestOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsTrustedUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLicenseInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback ActivateOperationCompleted;
        
        private System.Threading.SendOrPostCallback ActivateMultipleOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeactivateOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeactivateMultipleOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public TransactionSecure() {
            this.Url = global::Lanbevel.Communication.MessageLayer.Properties.Settings.Default.Lanbevel_Communication_LicenseAdminAddIn_LicenseServer_TransactionSecure_TransactionSecure;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event GetPermissionGroupCompletedEventHandler GetPermissionGroupCompleted;
        
        /// <remarks/>
        public event GetProductListCompletedEventHandler GetProductListCompleted;
        
        /// <remarks/>
        public event CancelActivationMultipleCompletedEventHandler CancelActivationMultipleCompleted;
        
        /// <remarks/>
        public event CancelActivationCompletedEventHandler CancelActivationCompleted;
        
        /// <remarks/>
        public event ChangeLicenseLockFlagCompletedEventHandler ChangeLicenseLockFlagCompleted;
        
        /// <remarks/>
        public event DeleteProtocolCompletedEventHandler DeleteProtocolCompleted;
        
        /// <remarks/>
        public event CreateLicenseKeysCompletedEventHandler CreateLicenseKeysCompleted;
        
        /// <remarks/>
        public event CreateRequiredLicenseKeysCompletedEventHandler CreateRequiredLicenseKeysCompleted;
        
        /// <remarks/>
        public event CreateRequiredLicenseKeys_TestCompletedEventHandler CreateRequiredLicenseKeys_TestCompleted;
        
        /// <remarks/>
        public event IsTrustedUserCompletedEventHandler IsTrustedUserCompleted;
        
        /// <remarks/>
        public event GetLicenseInfoCompletedEventHandler GetLicenseInfoCompleted;
        
        /// <remarks/>
        public event ActivateCompletedEventHandler ActivateCompleted;
        
        /// <remarks/>
        public event ActivateMultipleCompletedEventHandler ActivateMultipleCompleted;
        
        /// <remarks/>
        public event DeactivateCompletedEventHandler DeactivateCompleted;
        
        /// <remarks/>
        public event DeactivateMultipleCompletedEventHandler DeactivateMultipleCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/GetPermissionGroup", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SecurityDataSet.sprSecPermissionGroupDataTable GetPermissionGroup() {
            object[] results = this.Invoke("GetPermissionGroup", new object[0]);
            return ((SecurityDataSet.sprSecPermissionGroupDataTable)(results[0]));
        }
        
        /// <remarks/>
        public void GetPermissionGroupAsync() {
            this.GetPermissionGroupAsync(null);
        }
        
        /// <remarks/>
        public void GetPermissionGroupAsync(object userState) {
            if ((this.GetPermissionGroupOperationCompleted == null)) {
                this.GetPermissionGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPermissionGroupOperationCompleted);
            }
            this.InvokeAsync("GetPermissionGroup", new object[0], this.GetPermissionGroupOperationCompleted, userState);
        }
        
        private void OnGetPermissionGroupOperationCompleted(object arg) {
            if ((this.GetPermissionGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPermissionGroupCompleted(this, new GetPermissionGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/GetProductList", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode GetProductList(out SecurityDataSet result) {
            object[] results = this.Invoke("GetProductList", new object[0]);
            result = ((SecurityDataSet)(results[1]));
            return ((ResultCode)(results[0]));
        }
        
        /// <remarks/>
        public void GetProductListAsync() {
            this.GetProductListAsync(null);
        }
        
        /// <remarks/>
        public void GetProductListAsync(object userState) {
            if ((this.GetProductListOperationCompleted == null)) {
                this.GetProductListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProductListOperationCompleted);
            }
            this.InvokeAsync("GetProductList", new object[0], this.GetProductListOperationCompleted, userState);
        }
        
        private void OnGetProductListOperationCompleted(object arg) {
            if ((this.GetProductListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProductListCompleted(this, new GetProductListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/CancelActivationMultiple", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode[] CancelActivationMultiple(CancellationInput[] cancellationInputList, string domainUser) {
            object[] results = this.Invoke("CancelActivationMultiple", new object[] {
                        cancellationInputList,
                        domainUser});
            return ((ResultCode[])(results[0]));
        }
        
        /// <remarks/>
        public void CancelActivationMultipleAsync(CancellationInput[] cancellationInputList, string domainUser) {
            this.CancelActivationMultipleAsync(cancellationInputList, domainUser, null);
        }
        
        /// <remarks/>
        public void CancelActivationMultipleAsync(CancellationInput[] cancellationInputList, string domainUser, object userState) {
            if ((this.CancelActivationMultipleOperationCompleted == null)) {
                this.CancelActivationMultipleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelActivationMultipleOperationCompleted);
            }
            this.InvokeAsync("CancelActivationMultiple", new object[] {
                        cancellationInputList,
                        domainUser}, this.CancelActivationMultipleOperationCompleted, userState);
        }
        
        private void OnCancelActivationMultipleOperationCompleted(object arg) {
            if ((this.CancelActivationMultipleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelActivationMultipleCompleted(this, new CancelActivationMultipleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/CancelActivation", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode CancelActivation(short productID, string activationKey, int userId, string comment) {
            object[] results = this.Invoke("CancelActivation", new object[] {
                        productID,
                        activationKey,
                        userId,
                        comment});
            return ((ResultCode)(results[0]));
        }
        
        /// <remarks/>
        public void CancelActivationAsync(short productID, string activationKey, int userId, string comment) {
            this.CancelActivationAsync(productID, activationKey, userId, comment, null);
        }
        
        /// <remarks/>
        public void CancelActivationAsync(short productID, string activationKey, int userId, string comment, object userState) {
            if ((this.CancelActivationOperationCompleted == null)) {
                this.CancelActivationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelActivationOperationCompleted);
            }
            this.InvokeAsync("CancelActivation", new object[] {
                        productID,
                        activationKey,
                        userId,
                        comment}, this.CancelActivationOperationCompleted, userState);
        }
        
        private void OnCancelActivationOperationCompleted(object arg) {
            if ((this.CancelActivationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelActivationCompleted(this, new CancelActivationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/ChangeLicenseLockFlag", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode ChangeLicenseLockFlag(int licenseID, bool oldLocked, string oldLockComment, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> oldLockDate, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> oldLockUserID, bool newFlag, string comment, string domainUser) {
            object[] results = this.Invoke("ChangeLicenseLockFlag", new object[] {
                        licenseID,
                        oldLocked,
                        oldLockComment,
                        oldLockDate,
                        oldLockUserID,
                        newFlag,
                        comment,
                        domainUser});
            return ((ResultCode)(results[0]));
        }
        
        /// <remarks/>
        public void ChangeLicenseLockFlagAsync(int licenseID, bool oldLocked, string oldLockComment, System.Nullable<System.DateTime> oldLockDate, System.Nullable<int> oldLockUserID, bool newFlag, string comment, string domainUser) {
            this.ChangeLicenseLockFlagAsync(licenseID, oldLocked, oldLockComment, oldLockDate, oldLockUserID, newFlag, comment, domainUser, null);
        }
        
        /// <remarks/>
        public void ChangeLicenseLockFlagAsync(int licenseID, bool oldLocked, string oldLockComment, System.Nullable<System.DateTime> oldLockDate, System.Nullable<int> oldLockUserID, bool newFlag, string comment, string domainUser, object userState) {
            if ((this.ChangeLicenseLockFlagOperationCompleted == null)) {
                this.ChangeLicenseLockFlagOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeLicenseLockFlagOperationCompleted);
            }
            this.InvokeAsync("ChangeLicenseLockFlag", new object[] {
                        licenseID,
                        oldLocked,
                        oldLockComment,
                        oldLockDate,
                        oldLockUserID,
                        newFlag,
                        comment,
                        domainUser}, this.ChangeLicenseLockFlagOperationCompleted, userState);
        }
        
        private void OnChangeLicenseLockFlagOperationCompleted(object arg) {
            if ((this.ChangeLicenseLockFlagCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangeLicenseLockFlagCompleted(this, new ChangeLicenseLockFlagCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/DeleteProtocol", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode DeleteProtocol() {
            object[] results = this.Invoke("DeleteProtocol", new object[0]);
            return ((ResultCode)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteProtocolAsync() {
            this.DeleteProtocolAsync(null);
        }
        
        /// <remarks/>
        public void DeleteProtocolAsync(object userState) {
            if ((this.DeleteProtocolOperationCompleted == null)) {
                this.DeleteProtocolOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProtocolOperationCompleted);
            }
            this.InvokeAsync("DeleteProtocol", new object[0], this.DeleteProtocolOperationCompleted, userState);
        }
        
        private void OnDeleteProtocolOperationCompleted(object arg) {
            if ((this.DeleteProtocolCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteProtocolCompleted(this, new DeleteProtocolCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/CreateLicenseKeys", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode CreateLicenseKeys(short productID, short licenseKindID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<char> mnrDistributor, int count, out LicenseKey[] licenseKeys) {
            object[] results = this.Invoke("CreateLicenseKeys", new object[] {
                        productID,
                        licenseKindID,
                        mnrDistributor,
                        count});
            licenseKeys = ((LicenseKey[])(results[1]));
            return ((ResultCode)(results[0]));
        }
        
        /// <remarks/>
        public void CreateLicenseKeysAsync(short productID, short licenseKindID, System.Nullable<char> mnrDistributor, int count) {
            this.CreateLicenseKeysAsync(productID, licenseKindID, mnrDistributor, count, null);
        }
        
        /// <remarks/>
        public void CreateLicenseKeysAsync(short productID, short licenseKindID, System.Nullable<char> mnrDistributor, int count, object userState) {
            if ((this.CreateLicenseKeysOperationCompleted == null)) {
                this.CreateLicenseKeysOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateLicenseKeysOperationCompleted);
            }
            this.InvokeAsync("CreateLicenseKeys", new object[] {
                        productID,
                        licenseKindID,
                        mnrDistributor,
                        count}, this.CreateLicenseKeysOperationCompleted, userState);
        }
        
        private void OnCreateLicenseKeysOperationCompleted(object arg) {
            if ((this.CreateLicenseKeysCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateLicenseKeysCompleted(this, new CreateLicenseKeysCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/CreateRequiredLicenseKeys", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode CreateRequiredLicenseKeys([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.Guid> sapSynchroId) {
            object[] results = this.Invoke("CreateRequiredLicenseKeys", new object[] {
                        sapSynchroId});
            return ((ResultCode)(results[0]));
        }
        
        /// <remarks/>
        public void CreateRequiredLicenseKeysAsync(System.Nullable<System.Guid> sapSynchroId) {
            this.CreateRequiredLicenseKeysAsync(sapSynchroId, null);
        }
        
        /// <remarks/>
        public void CreateRequiredLicenseKeysAsync(System.Nullable<System.Guid> sapSynchroId, object userState) {
            if ((this.CreateRequiredLicenseKeysOperationCompleted == null)) {
                this.CreateRequiredLicenseKeysOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateRequiredLicenseKeysOperationCompleted);
            }
            this.InvokeAsync("CreateRequiredLicenseKeys", new object[] {
                        sapSynchroId}, this.CreateRequiredLicenseKeysOperationCompleted, userState);
        }
        
        private void OnCreateRequiredLicenseKeysOperationCompleted(object arg) {
            if ((this.CreateRequiredLicenseKeysCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateRequiredLicenseKeysCompleted(this, new CreateRequiredLicenseKeysCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/CreateRequiredLicenseKeys_Test", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CreateRequiredLicenseKeys_Test(string sapSynchroId) {
            object[] results = this.Invoke("CreateRequiredLicenseKeys_Test", new object[] {
                        sapSynchroId});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void CreateRequiredLicenseKeys_TestAsync(string sapSynchroId) {
            this.CreateRequiredLicenseKeys_TestAsync(sapSynchroId, null);
        }
        
        /// <remarks/>
        public void CreateRequiredLicenseKeys_TestAsync(string sapSynchroId, object userState) {
            if ((this.CreateRequiredLicenseKeys_TestOperationCompleted == null)) {
                this.CreateRequiredLicenseKeys_TestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateRequiredLicenseKeys_TestOperationCompleted);
            }
            this.InvokeAsync("CreateRequiredLicenseKeys_Test", new object[] {
                        sapSynchroId}, this.CreateRequiredLicenseKeys_TestOperationCompleted, userState);
        }
        
        private void OnCreateRequiredLicenseKeys_TestOperationCompleted(object arg) {
            if ((this.CreateRequiredLicenseKeys_TestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateRequiredLicenseKeys_TestCompleted(this, new CreateRequiredLicenseKeys_TestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/IsTrustedUser", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsTrustedUser(string domain, string username, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<int> userId) {
            object[] results = this.Invoke("IsTrustedUser", new object[] {
                        domain,
                        username});
            userId = ((System.Nullable<int>)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void IsTrustedUserAsync(string domain, string username) {
            this.IsTrustedUserAsync(domain, username, null);
        }
        
        /// <remarks/>
        public void IsTrustedUserAsync(string domain, string username, object userState) {
            if ((this.IsTrustedUserOperationCompleted == null)) {
                this.IsTrustedUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsTrustedUserOperationCompleted);
            }
            this.InvokeAsync("IsTrustedUser", new object[] {
                        domain,
                        username}, this.IsTrustedUserOperationCompleted, userState);
        }
        
        private void OnIsTrustedUserOperationCompleted(object arg) {
            if ((this.IsTrustedUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsTrustedUserCompleted(this, new IsTrustedUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/GetLicenseInfo", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode GetLicenseInfo(int licenseID, out LicenseDataSet licenseDataSet) {
            object[] results = this.Invoke("GetLicenseInfo", new object[] {
                        licenseID});
            licenseDataSet = ((LicenseDataSet)(results[1]));
            return ((ResultCode)(results[0]));
        }
        
        /// <remarks/>
        public void GetLicenseInfoAsync(int licenseID) {
            this.GetLicenseInfoAsync(licenseID, null);
        }
        
        /// <remarks/>
        public void GetLicenseInfoAsync(int licenseID, object userState) {
            if ((this.GetLicenseInfoOperationCompleted == null)) {
                this.GetLicenseInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLicenseInfoOperationCompleted);
            }
            this.InvokeAsync("GetLicenseInfo", new object[] {
                        licenseID}, this.GetLicenseInfoOperationCompleted, userState);
        }
        
        private void OnGetLicenseInfoOperationCompleted(object arg) {
            if ((this.GetLicenseInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLicenseInfoCompleted(this, new GetLicenseInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/Activate", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode Activate(string user, string ip, short productID, short licenseKindID, long licenseKey, short checksum, long serialNrHardware, short hardwareChecksum, out string activationKey, out string mnrName, out byte generation, out string licenseKindText, out short dayCount) {
            object[] results = this.Invoke("Activate", new object[] {
                        user,
                        ip,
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
        
        /// <remarks/>
        public void ActivateAsync(string user, string ip, short productID, short licenseKindID, long licenseKey, short checksum, long serialNrHardware, short hardwareChecksum) {
            this.ActivateAsync(user, ip, productID, licenseKindID, licenseKey, checksum, serialNrHardware, hardwareChecksum, null);
        }
        
        /// <remarks/>
        public void ActivateAsync(string user, string ip, short productID, short licenseKindID, long licenseKey, short checksum, long serialNrHardware, short hardwareChecksum, object userState) {
            if ((this.ActivateOperationCompleted == null)) {
                this.ActivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateOperationCompleted);
            }
            this.InvokeAsync("Activate", new object[] {
                        user,
                        ip,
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
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/ActivateMultiple", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode[] ActivateMultiple(string user, string ip, ActivationInput[] activationInputList, out ActivationOutput[] activationOutputList) {
            object[] results = this.Invoke("ActivateMultiple", new object[] {
                        user,
                        ip,
                        activationInputList});
            activationOutputList = ((ActivationOutput[])(results[1]));
            return ((ResultCode[])(results[0]));
        }
        
        /// <remarks/>
        public void ActivateMultipleAsync(string user, string ip, ActivationInput[] activationInputList) {
            this.ActivateMultipleAsync(user, ip, activationInputList, null);
        }
        
        /// <remarks/>
        public void ActivateMultipleAsync(string user, string ip, ActivationInput[] activationInputList, object userState) {
            if ((this.ActivateMultipleOperationCompleted == null)) {
                this.ActivateMultipleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateMultipleOperationCompleted);
            }
            this.InvokeAsync("ActivateMultiple", new object[] {
                        user,
                        ip,
                        activationInputList}, this.ActivateMultipleOperationCompleted, userState);
        }
        
        private void OnActivateMultipleOperationCompleted(object arg) {
            if ((this.ActivateMultipleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateMultipleCompleted(this, new ActivateMultipleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/Deactivate", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode Deactivate(string user, string ip, short productID, string deactivationKey, out string mnrName, out byte generation, out System.DateTime activationDate) {
            object[] results = this.Invoke("Deactivate", new object[] {
                        user,
                        ip,
                        productID,
                        deactivationKey});
            mnrName = ((string)(results[1]));
            generation = ((byte)(results[2]));
            activationDate = ((System.DateTime)(results[3]));
            return ((ResultCode)(results[0]));
        }
        
        /// <remarks/>
        public void DeactivateAsync(string user, string ip, short productID, string deactivationKey) {
            this.DeactivateAsync(user, ip, productID, deactivationKey, null);
        }
        
        /// <remarks/>
        public void DeactivateAsync(string user, string ip, short productID, string deactivationKey, object userState) {
            if ((this.DeactivateOperationCompleted == null)) {
                this.DeactivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeactivateOperationCompleted);
            }
            this.InvokeAsync("Deactivate", new object[] {
                        user,
                        ip,
                        productID,
                        deactivationKey}, this.DeactivateOperationCompleted, userState);
        }
        
        private void OnDeactivateOperationCompleted(object arg) {
            if ((this.DeactivateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeactivateCompleted(this, new DeactivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.lanbevel.com/Lizenzserver/DeactivateMultiple", RequestNamespace="http://www.lanbevel.com/Lizenzserver", ResponseNamespace="http://www.lanbevel.com/Lizenzserver", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResultCode[] DeactivateMultiple(string user, string ip, DeactivationInput[] deactivationInputList, out DeactivationOutput[] deactivationOutputList) {
            object[] results = this.Invoke("DeactivateMultiple", new object[] {
                        user,
                        ip,
                        deactivationInputList});
            deactivationOutputList = ((DeactivationOutput[])(results[1]));
            return ((ResultCode[])(results[0]));
        }
        
        /// <remarks/>
        public void DeactivateMultipleAsync(string user, string ip, DeactivationInput[] deactivationInputList) {
            this.DeactivateMultipleAsync(user, ip, deactivationInputList, null);
        }
        
        /// <remarks/>
        public void DeactivateMultipleAsync(string user, string ip, DeactivationInput[] deactivationInputList, object userState) {
            if ((this.DeactivateMultipleOperationCompleted == null)) {
                this.DeactivateMultipleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeactivateMultipleOperationCompleted);
            }
            this.InvokeAsync("DeactivateMultiple", new object[] {
                        user,
                        ip,
                        deactivationInputList}, this.DeactivateMultipleOperationCompleted, userState);
        }
        
        private void OnDeactivateMultipleOperationCompleted(object arg) {
            if ((this.DeactivateMultipleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeactivateMultipleCompleted(this, new DeactivateMultipleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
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
}

#pragma warning restore 1591
