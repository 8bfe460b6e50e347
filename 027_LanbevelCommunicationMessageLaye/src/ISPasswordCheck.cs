/*
 * Runs a password check for one IS, found by its number, synchronously or on a thread-pool thread,
 * and passes the events of a fresh PasswordCheck on to its own subscribers. ExecCheckPassword
 * resets CancelEvent, creates the PasswordCheck and hooks its events, then RunCheckPwd reads the
 * IS info, checks the password and reports the result through FireOnFinished. CleanUp unhooks the
 * handlers in a finally block. The message-group members return null or false, so no received data
 * is handled here.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
  public class ISPasswordCheck : AddInBaseISEvents, IISPasswordCheck, IMessageGroup, IMessageGroupInternals, IDisposable
  {
    private PasswordCheck pwdCheck;

    #region Public events

    public event ISPwdFailureEventHandler OnISFailPassword;
    public event RequestPasswdEventHandler OnRequestPassword;
    public event ISPasswordEventHandler OnISPassword;

    #endregion

    #region Public methods

    public void ExecCheckPassword(IISPasswd passwordIS, bool asyncExecution)
    {
      CancelEvent.Reset();

      // A new PasswordCheck is built for each call, and CleanUp releases it when RunCheckPwd ends.
      pwdCheck = new PasswordCheck();
      pwdCheck.OnISFailPassword += pwdCheck_OnISFailPassword;
      pwdCheck.OnRequestPassword += pwdCheck_OnRequestPassword;
      pwdCheck.OnISPassword += pwdCheck_OnISPassword;

      var checkPwd = new Action<IISPasswd>(RunCheckPwd);
      if (asyncExecution)
      {
        // BeginInvoke runs RunCheckPwd with no callback, so callers learn the result only through
        // the fired events.
        checkPwd.BeginInvoke(passwordIS, null, null);
      }
      else
        checkPwd(passwordIS);
    }

    #endregion

    #region Private

    private void CleanUp()
    {
      pwdCheck.OnISFailPassword -= pwdCheck_OnISFailPassword;
      pwdCheck.OnRequestPassword -= pwdCheck_OnRequestPassword;
      pwdCheck.OnISPassword -= pwdCheck_OnISPassword;
      pwdCheck = null;
    }

    private void RunCheckPwd(IISPasswd passwordIS)
    {
      try
      {
        var isNr = passwordIS.Number;
        ICPUObject cpuObject = null;
        IComment settingsComment = null;

        ClearFurtherExecution();
        // If the IS info cannot be read, the run reports an IS failure and finishes with false
        // before any password is checked.
        if (!StartAndReadISInfo(isNr, out cpuObject, out settingsComment))
        {
          FireOnISFail(isNr);
          FireOnFinished(false);

          return;
        }

        // An empty list is passed as the third argument, and a failed check is reported the same
        // way as a failed read.
        if (!pwdCheck.CheckPassword(cpuObject, passwordIS, new List<IISPasswd>()))
        {
          FireOnISFail(isNr);
          FireOnFinished(false);
          return;
        }

        FireOnFinished(true);
      }
      catch (Exception)
      {
        // An exception finishes the run with false but does not fire the IS-failure event.
        FireOnFinished(false);
      }
      finally
      {
        // The handlers are unhooked on every path, including the early returns and exceptions.
        CleanUp();
      }
    }

    #endregion

    #region Pwd Check Events

    private IPasswd pwdCheck_OnRequestPassword(IISNr isNr, bool isRetry)
    {
      return FireRequestPasswordEvent(isNr, isRetry);
    }

    private void pwdCheck_OnISFailPassword(IISNr isNr, PasswordError error)
    {
      FireISFailPasswordEvent(isNr, error);
    }

    private void pwdCheck_OnISPassword(IISPasswd intercomServer)
    {
      FireOnISPassword(intercomServer);
    }

    #endregion

    #region EventCallers

    protected IPasswd FireRequestPasswordEvent(IISNr isNr, bool isRetry)
    {
      // With several subscribers, only the last handler's returned password is used; with none,
      // the result is null.
      if (OnRequestPassword != null)
        return OnRequestPassword(isNr, isRetry);

      return null;
    }

    protected void FireISFailPasswordEvent(IISNr isNr, PasswordError error)
    {
      if (OnISFailPassword != null)
        OnISFailPassword(isNr, error);
    }

    protected void FireOnISPassword(IISPasswd intercomServer)
    {
      if (OnISPassword != null)
        OnISPassword(intercomServer);
    }

    #endregion

    #region IMessageGroup

    IMessageLayerEx IMessageGroupInternals.MessageLayer { set { MessageLayer = value; } }

    public IThreadSafeReceiveConditions ReceiveConditions { get { return null; } }

    public bool DataReceiveEvent(IDataReceived dataReceived)
    {
      return false;
    }

    public IMessage GetInterfaceDefinitionMessage(string methodName)
    {
      return null;
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
    }

    #endregion
  }
}
