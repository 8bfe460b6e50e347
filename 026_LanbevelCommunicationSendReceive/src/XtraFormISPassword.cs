/*
 * Lets the user read the password stored on each selected intercom server and then write passwords
 * to those servers, by driving an ISPassword object and handling the events of its message
 * interface. Each button click attaches the handlers, marks the selected servers NotFinished and
 * starts the request. OnFinished detaches the handlers, so each run is bracketed by one register
 * and one unregister. Passwords read in a GetData run are kept by server number and reused by the
 * next SetPassword run. Every handler checks InvokeRequired and re-enters itself on the UI thread.
 */
using System.Collections.Generic;
using System.Reflection;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common.DataTypes;
using System.Windows.Forms;
using System;
using Lanbevel.Utils;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
  public partial class XtraFormISPassword : XtraFormISBase
  {
    private ISPassword                       isPassword;
    private IISPasswordMsgs                  isPasswordMsgs;
    /// <summary>
    /// Maps a raw password value to the label shown for it, so the value itself is not displayed; 0
    /// is preset to the NoPassword text.
    /// </summary>
    private Dictionary<ushort, string>       passwords;
    /// <summary>
    /// Holds the last password read for each server number; it is cleared at each GetData and read
    /// by SetPassword.
    /// </summary>
    private Dictionary<byte, ushort>         isPasswords;
    /// <summary>
    /// Records which run is in progress so that OnFinished can choose where focus goes; it is reset
    /// to None after each finish.
    /// </summary>
    private PasswordAction                   action;

    enum PasswordAction
    {
      None,
      GetData,
      SetPassword
    }

    public XtraFormISPassword(ISPassword isPassword)
      : base(isPassword)
    {
      InitializeComponent();

      LayoutFile                  = "GUICfgSendReceiveISPassword.xml";
      DefaultISState              = State.LoggedIn;
      
      Text                        = MultiLang.Text("XtraFormISBase.Password.Caption");
      Text                        = MultiLang.Text("XtraFormISBase.Password.Caption");
      this.isPassword             = isPassword;
      action                      = PasswordAction.None;
      isPasswordMsgs              = isPassword.ISPasswordMsgs;
      BaseMsgs                    = isPasswordMsgs;
      ShowPassword                = true;
      ISOverviewWorkColumnCaption = WorkColumnCaption.Work;

      passwords     = new Dictionary<ushort,string>();
      passwords.Add(0, MultiLang.Text("NoPassword"));
      isPasswords   = new Dictionary<byte, ushort>();

      Text                = MultiLang.Text("XtraFormISPassword.Text");
      bttnGetData.Text    = MultiLang.Text("XtraFormISPassword.bttnGetData.Text");
      bttnSetPassword.Text= MultiLang.Text("XtraFormISPassword.bttnSetPassword.Text");
    }
    
    private void bttnGetData_Click(object sender, EventArgs e)
    {
      ShowErrorInfo             = false;
      List<IISNr> intercomNrs   = GetSelectedIntercomServers();
      
      // With nothing selected, the method returns before any handler is attached or any state is
      // changed.
      if (intercomNrs.Count <= 0)
        return;

      // Handlers are attached before GetData is called so that no event raised during the call is
      // missed; OnFinished detaches them.
      RegisterOnEvents();
      // Dropping the values from an earlier run means a later SetPassword uses only passwords read
      // in this run.
      isPasswords.Clear();
      SetProgress(0);
      Working                   = true;
      action                    = PasswordAction.GetData;

      foreach(IISNr iNr in intercomNrs)
      {
        SetState(iNr, State.NotFinished);
      }
      
      isPassword.GetData(intercomNrs);
    }

    private void bttnSetPassword_Click(object sender, EventArgs e)
    {
      ShowErrorInfo             = false;
      List<IISNr> intercomNrs   = GetSelectedIntercomServers();
      
      if (intercomNrs.Count <= 0)
        return;

      // This local list shadows the isPasswords field, which is why the loop below uses the this.
      // prefix.
      List<IISPasswd> isPasswords = new List<IISPasswd>();

      foreach(IISNr iNr in intercomNrs)
      {
        IPasswd passwd          = null;
        ushort password         = 0;

        // Finds the password last read for this server. If none was read since the last GetData,
        // passwd stays null and the server is passed on with a null password.
        foreach(byte isKey in this.isPasswords.Keys)
        {
          if (isKey == iNr.Number)
          {
            if (this.isPasswords.TryGetValue(isKey, out password))
            {
              passwd            = new Passwd(password);
              break;
            }
          }
        }

        IISPasswd isPasswd      = new ISAndPassword(iNr, passwd);
        isPasswords.Add(isPasswd);
      }

      RegisterOnEvents();
      SetProgress(0);
      Working                   = true;
      action                    = PasswordAction.SetPassword;
      
      foreach(IISNr iNr in intercomNrs)
      {
        SetState(iNr, State.NotFinished);
      }

      isPassword.SetPassword(isPasswords);
    }

    private void isPasswordMsgs_OnFinished(bool successful)
    {
      if (this.InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), successful);
        return;
      }

      UnregisterOnEvents();
      Working                   = false;
      ShowErrorInfo             = true;

      // After a successful GetData, focus moves to Set Password. After a successful SetPassword,
      // it moves to Close. On failure, progress drops back to 0 and focus returns to Set Password.
      if (successful)
      {
        SetProgress(100);

        if (action == PasswordAction.GetData)
          FocusToSetPassword();
        else
          FocusToClose();
      }
      else
      {
        SetProgress(0);
        FocusToSetPassword();
      }

      action                    = PasswordAction.None;
    }

    private void isPasswordMsgs_OnPasswordInfo(IISNr isNr, IBlockNr blockNr, ushort password, string comment)
    {
      if (this.InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), isNr, blockNr, password, comment);
        return;
      }

      ushort tmpPasswd;

      // Adds the first value seen for a server and replaces it when a later event reports a
      // different value, so the entry always holds the latest value.
      if (!isPasswords.TryGetValue(isNr.Number, out tmpPasswd))
      {
        isPasswords.Add(isNr.Number, password);
      }
      else
      {
        if (tmpPasswd != password)
        {
          isPasswords.Remove(isNr.Number);
          isPasswords.Add(isNr.Number, password);
        }
      }

      string passwordText       = GetPasswordText(password);
      SetInfo(isNr, blockNr, passwordText, comment);
    }

    private IPasswdOldNew isPasswordMsgs_OnRequestNewPassword(IList<IISNr> samePasswdISs)
    {
      if (this.InvokeRequired)
      {
        // The generic Invoke is used because this handler returns a value: the dialog must run on
        // the UI thread, and its result goes back to the thread that raised the event. Any result
        // other than OK returns null.
        return SafeInvokeHelper.Invoke<IPasswdOldNew>(this, MethodInfo.GetCurrentMethod(), samePasswdISs);
      }
      
      IPasswdOldNew passwd          = null;
      XtraFormPasswordNew formPasswword 
                                    = new XtraFormPasswordNew(samePasswdISs);

      if (formPasswword.ShowDialog() == DialogResult.OK)
      {
        passwd                      = formPasswword.Password;
      }

      return passwd;
    }

    private void isPasswordMsgs_OnPasswordError(IISNr isNr, ISPasswordError passwordError)
    {
      if (this.InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), isNr, passwordError);
        return;
      }

      // A null isNr skips the state change but still adds the error text. Only the two disconnect
      // errors change a server's state.
      if (isNr != null)
      {
        switch(passwordError)
        {
        case ISPasswordError.IntercomServerDisconnectedTryLater:
          SetState(isNr, State.DeviceError);
          break;
        case ISPasswordError.IntercomServerDisconnectedTooOften:
          SetState(isNr, State.DeviceErrorTooOften);
          break;
        }
      }

      // The text key is built from the enum name, for example
      // ISPasswordError.IntercomServerDisconnectedTryLater.
      AddErrorInfo(isNr, MultiLang.Text("ISPasswordError." + passwordError.ToString()));
    }

    private void isPasswordMsgs_OnISFailPassword(IISNr isNr)
    {
      if (this.InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), isNr);
        return;
      }

      SetFail(isNr);
    }

    /// <summary>
    /// This pairs with UnregisterOnEvents. Delegates compare by target and method, so the new
    /// delegates created there remove the ones added here.
    /// </summary>
    protected override void RegisterOnEvents()
    {
      base.RegisterOnEvents();

      isPasswordMsgs.OnPasswordInfo    += new ISPasswordInfoEventHandler(isPasswordMsgs_OnPasswordInfo);
      isPasswordMsgs.OnRequestNewPassword 
                                      += new RequestNewPasswdEventHandler(isPasswordMsgs_OnRequestNewPassword);
      isPasswordMsgs.OnFinished       += new FinishedEventHandler(isPasswordMsgs_OnFinished);
      isPasswordMsgs.OnPasswordError  += new PasswordErrorEventHandler(isPasswordMsgs_OnPasswordError);
      isPasswordMsgs.OnISFailPassword += new ISEventHandler(isPasswordMsgs_OnISFailPassword);
    }

    protected override void UnregisterOnEvents()
    {
      base.UnregisterOnEvents();

      isPasswordMsgs.OnPasswordInfo   -= new ISPasswordInfoEventHandler(isPasswordMsgs_OnPasswordInfo);
      isPasswordMsgs.OnRequestNewPassword 
                                      -= new RequestNewPasswdEventHandler(isPasswordMsgs_OnRequestNewPassword);
      isPasswordMsgs.OnFinished       -= new FinishedEventHandler(isPasswordMsgs_OnFinished);
      isPasswordMsgs.OnPasswordError  -= new PasswordErrorEventHandler(isPasswordMsgs_OnPasswordError);
      isPasswordMsgs.OnISFailPassword -= new ISEventHandler(isPasswordMsgs_OnISFailPassword);
    }

    private delegate void EnableControlsDelegate(bool enable);
    /// <summary>
    /// Marshals onto the UI thread through a typed delegate, then lets the base class set its own
    /// controls before the two buttons here are enabled or disabled.
    /// </summary>
    protected override void EnableControls(bool enable)
    {
      if (this.InvokeRequired)
      {
        EnableControlsDelegate enableDelegate = new EnableControlsDelegate(EnableControls);

        this.Invoke(enableDelegate, enable);
        return;
      }

      base.EnableControls(enable);
      bttnGetData.Enabled         = enable;
      bttnSetPassword.Enabled     = enable;
    }

    /// <summary>
    /// Called from OnFinished; it marshals itself onto the UI thread the same way before moving
    /// focus.
    /// </summary>
    protected void FocusToSetPassword()
    {
      if (this.InvokeRequired)
      {
        SetFocusDelegate setFocus = FocusToSetPassword;

        this.Invoke(setFocus);
        return;
      }

      this.bttnSetPassword.Focus();
    }

    private string GetPasswordText(ushort password)
    {
      string passwordText;

      if (!passwords.TryGetValue(password, out passwordText))
      {
        // An unseen value is labelled with the current count. With only 0 preset, the first new
        // value gets Password 1 and the next distinct value gets Password 2. A repeated value
        // reuses its label.
        passwordText = MultiLang.Text("Password") + " " + passwords.Count.ToString();
        passwords.Add(password, passwordText);
      }

      return passwordText;
    }

    private void XtraFormISPassword_Load(object sender, EventArgs e)
    {
      // Sets the base class's caption text once the form has loaded.
      CaptionText                 = MultiLang.Text("CCT.PasswordLabelCaption");
    }
  }
}
