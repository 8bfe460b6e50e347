#region Using Directives

#region .NET

using System;
using System.ServiceModel;

#endregion

#region Solution

#endregion

#region Other

#endregion

#region Aliases

#endregion
#endregion

namespace Lanbevel.Utils.ServiceModel
{
	/// <summary>
	/// Base class for all WCF service client. 
	/// </summary>
	/// <typeparam name="TT">Service interface.</typeparam>
	/// <typeparam name="TU">Callback object type.</typeparam>
	public abstract class WcfCallbackClientBase<TT, TU> : WcfClientBase<TT>
	{
		/// <summary>
		/// Initialized a new instance of the WcfCallbackClientBase class.
		/// </summary>
		protected WcfCallbackClientBase()
		{
		}

		/// <summary>
		/// Initialized a new instance of the WcfCallbackClientBase class.
		/// </summary>
		/// <param name="callback">Object that implements the callback interface.</param>
		protected WcfCallbackClientBase(TU callback)
		{
			// Callback is set only here and cannot change afterwards. The parameterless
			// constructor leaves it at default(TU), which is null for reference types.
			Callback = callback;
		}

		/// <summary>
		/// Gets the callback object.
		/// </summary>
		public TU Callback
		{
			get;
			private set;
		}
	}
}
