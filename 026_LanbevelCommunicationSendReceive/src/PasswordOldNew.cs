/*
 * Immutable pair of an old and a new password, fixed at construction and exposed read-only through
 * IPasswdOldNew.
 */
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
    public class PasswordOldNew : IPasswdOldNew
    {
        private IPasswd passwordOld;
        private IPasswd passwordNew;

		public PasswordOldNew(IPasswd passwordOld, IPasswd passwordNew)
		{
			this.passwordOld			= passwordOld;
			this.passwordNew			= passwordNew;
		}

        public IPasswd PasswordNew
		{
			get
			{
				return passwordNew;
			}
		}


        public IPasswd PasswordOld
		{
			get
			{
				return passwordOld;
			}
		}
    }
}
