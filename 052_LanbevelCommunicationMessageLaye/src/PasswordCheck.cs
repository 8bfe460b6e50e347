/*
 * Checks an intercom server's password against the password held by a CPU object or a WAN region,
 * and asks the user through events when it does not match. The server's stored password is tried
 * first. For a CPU object with an empty server, a matching password is borrowed from the other
 * servers in the list before the user is prompted up to three times. Success raises OnISPassword
 * and failure raises OnISFailPassword. CPU-object failures are cached by the CPU's password value
 * until ClearUnknownPasswords runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.Common;
using Lanbevel.Common.DataTypes;
using log4net;
using Lanbevel.Utils;

namespace Lanbevel.Communication.MessageLayer
{
    public class PasswordCheck : IPasswordCheck
    {
        /// <summary>
        /// Upper bound on prompts per check; the prompt loops stop sooner once an answer is
        /// anything but DIFFERS.
        /// </summary>
        private const int RETRIES = 3;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PasswordCheck));

        /// <summary>
        /// Failure cache keyed by ICPUObject.Password. Only the CPU-object CheckPassword fills it,
        /// only ClearUnknownPasswords empties it, and the WAN-region check never touches it.
        /// </summary>
        private Dictionary<ushort, PasswordError> unknownPasswds;

        public event ISPwdFailureEventHandler OnISFailPassword;
        public event RequestPasswdEventHandler OnRequestPassword;
        public event ISPasswordEventHandler OnISPassword;

        public PasswordCheck()
        {
            unknownPasswds = new Dictionary<ushort, PasswordError>();
        }

        public static ushort CalculatePassword(string password, bool newPwd)
        {
            return Password.CalculatePassword(password, newPwd);
        }

        #region Public methods

        public void FireOnFailPassword(IISNr isNr, PasswordError error)
        {
            if (OnISFailPassword != null)
            {
                OnISFailPassword(isNr, error);
            }
        }

        /// <summary>
        /// Yields null when nothing is subscribed; with several subscribers the multicast call
        /// returns the last one's answer. PasswordRequest reads null as REQUEST_FAILED.
        /// </summary>
        public IPasswd FireOnRequestPassword(IISNr isNr, bool isRetry)
        {
            if (OnRequestPassword != null)
            {
                return OnRequestPassword(isNr, isRetry);
            }
            return null;
        }

        public void FireOnISPassword(IISPasswd intercomServer)
        {
            if (OnISPassword != null)
            {
                OnISPassword(intercomServer);
            }
        }

        /// <summary>
        /// Both CheckPassword overloads skip the prompt loop when this is false.
        /// </summary>
        public bool CouldRequestPassword()
        {
            if (OnRequestPassword != null)
            {
                return true;
            }
            return false;
        }

        public void ClearUnknownPasswords()
        {
            unknownPasswds.Clear();
        }

        public bool CheckPassword(ICPUObject cpuObject, IISPasswd intercomServer, IList<IISPasswd> pwdISs)
        {
            return CheckPassword(cpuObject, intercomServer, pwdISs, false);
        }

        /// <summary>
        /// ignoreDiffPasswords matters only when nothing matched: if it is set and any server in
        /// pwdISs has a non-null password, no prompt is shown and the result is DIFFERS. Exceptions
        /// are logged and return false without firing any event.
        /// </summary>
        public bool CheckPassword(ICPUObject cpuObject, IISPasswd intercomServer, IList<IISPasswd> pwdISs, bool ignoreDiffPasswords)
        {
            try
            {
                PasswordError passwordError;
                // A cached value fails at once with its stored error and never prompts again. On a
                // miss, TryGetValue sets passwordError to the default of PasswordError, and that
                // default is what the final test sees when the stored password matches.
                if (unknownPasswds.TryGetValue(cpuObject.Password, out passwordError))
                {
                    FireOnFailPassword(intercomServer.Number, passwordError);
                    return false;
                }

                if (!Password.Check(cpuObject, intercomServer.Password))
                {
                    passwordError = PasswordError.DIFFERS;

                    // Only an empty server may borrow or prompt; a server whose own password is
                    // wrong fails straight away with DIFFERS.
                    if (intercomServer.IsEmpty())
                    {
                        // The first other server whose password fits lends it. For example, A is
                        // empty and B matches, so A takes B's password and no prompt follows.
                        foreach (IISPasswd pwdIS in pwdISs)
                        {
                            if (!pwdIS.Equals(intercomServer) && Password.Check(cpuObject, pwdIS.Password))
                            {
                                intercomServer.Password = pwdIS.Password;
                                passwordError = PasswordError.NO_ERROR;
                                break;
                            }
                        }

                        // The scan covers the whole list, including intercomServer itself if it is
                        // in the list.
                        bool diffPasswordExists = false;

                        foreach(IISPasswd pwdIS in pwdISs)
                        {
                            if (pwdIS.Password != null)
                            {
                                diffPasswordExists = true;
                                break;
                            }
                        }

                        if (passwordError != PasswordError.NO_ERROR)
                        {
                            if ((!diffPasswordExists) || (!ignoreDiffPasswords))
                            {
                                if (CouldRequestPassword() && intercomServer.IsEmpty())
                                {
                                    passwordError = PasswordError.DIFFERS;

                                    bool retry = false;

                                    // With RETRIES 3, the answers wrong, wrong, right end in
                                    // NO_ERROR after three prompts, and isRetry is false only on
                                    // the first. Three wrong answers leave DIFFERS, and a null
                                    // answer ends the loop with REQUEST_FAILED.
                                    for (int cnt = RETRIES; ((cnt > 0) && (passwordError == PasswordError.DIFFERS)); cnt--)
                                    {
                                        passwordError = PasswordRequest(cpuObject, intercomServer, retry);
                                        retry = true;
                                    }
                                }
                            }
                        }
                    }

                    if (passwordError != PasswordError.NO_ERROR)
                    {
                        // The lookup at the start found no entry for this key. Every error,
                        // REQUEST_FAILED included, is cached here.
                        unknownPasswds.Add(cpuObject.Password, passwordError);
                        FireOnFailPassword(intercomServer.Number, passwordError);
                    }
                }

                // Any borrowed or prompted password is already stored on intercomServer before
                // OnISPassword is raised.
                if (passwordError == PasswordError.NO_ERROR)
                {
                    FireOnISPassword(intercomServer);
                    return true;
                }

                return false;
            }
            catch (Exception E)
            {
                Logger.Fatal("Password check failed.", E);
                return false;
            }
        }

        /// <summary>
        /// The WAN-region check keeps no cache and does no borrowing. It tries only the stored
        /// password, then, for an empty server with a subscriber, up to RETRIES prompts.
        /// </summary>
        public bool CheckPassword(IWANRegion wanRegion, IISPasswd intercomServer)
        {
            try
            {
                PasswordError passwordError = PasswordError.DIFFERS;

                if (!Password.Check(wanRegion, intercomServer.Password))
                {
                    if (intercomServer.IsEmpty() && CouldRequestPassword())
                    {
                        passwordError = PasswordError.DIFFERS;

                        bool retry = false;

                        for (int cnt = RETRIES; ((cnt > 0) && (passwordError == PasswordError.DIFFERS)); cnt--)
                        {
                            passwordError = PasswordRequest(wanRegion, intercomServer, retry);
                            retry = true;
                        }
                    }

                    if (passwordError != PasswordError.NO_ERROR)
                    {
                        FireOnFailPassword(intercomServer.Number, passwordError);
                    }
                }
                else
                {
                    passwordError = PasswordError.NO_ERROR;
                }

                if (passwordError == PasswordError.NO_ERROR)
                {
                    FireOnISPassword(intercomServer);
                    return true;
                }

                return false;
            }
            catch (Exception E)
            {
                Logger.Fatal("Password check failed.", E);
                return false;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Prompts once: a match stores the password on intercomServer and gives NO_ERROR, a
        /// mismatch gives DIFFERS, and no answer gives REQUEST_FAILED.
        /// </summary>
        private PasswordError PasswordRequest(ICPUObject cpuObject, IISPasswd intercomServer, bool isRetry)
        {
            PasswordError passwordError = PasswordError.REQUEST_FAILED;

            // Request password from user
            IPasswd passwd = FireOnRequestPassword(intercomServer.Number, isRetry);

            if (passwd != null)
            {
                if (Password.Check(cpuObject, passwd))
                {
                    // Password OK. Set password to IsPassword object.
                    intercomServer.Password = passwd;
                    passwordError = PasswordError.NO_ERROR;
                }
                else
                {
                    passwordError = PasswordError.DIFFERS;
                }
            }
            return passwordError;
        }

        private PasswordError PasswordRequest(IWANRegion wanRegion, IISPasswd intercomServer, bool isRetry)
        {
            PasswordError passwordError = PasswordError.REQUEST_FAILED;

            // Request password from user
            IPasswd passwd = FireOnRequestPassword(intercomServer.Number, isRetry);

            if (passwd != null)
            {
                if (Password.Check(wanRegion, passwd))
                {
                    // Password OK. Set password to IsPassword object.
                    intercomServer.Password = passwd;
                    passwordError = PasswordError.NO_ERROR;
                }
                else
                {
                    passwordError = PasswordError.DIFFERS;
                }
            }
            return passwordError;
        }

        #endregion
    }
}
