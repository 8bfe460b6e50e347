using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Lanbevel.Utils;

namespace Lanbevel.Utils
{
    #region Class SafeInvokeHelper

    /// <summary>
    /// Calls methods on controls through Control.Invoke so they run on the thread owning the
    /// control's handle.
    /// </summary>
    public class SafeInvokeHelper
    {
        #region DelegateHelper

        private class DelegateHelper
        {
            private System.Delegate del;
            private string key;
            private object obj;

            public DelegateHelper(object obj, string key, System.Delegate del)
            {
                this.del = del;
                this.key = key;
                this.obj = obj;
            }

            public System.Delegate Delegate
            {
                get { return del; }
                set { del = value; }
            }

            public string Key
            {
                get { return key; }
                set { key = value; }
            }

            public object Object
            {
                get { return obj; }
                set { obj = value; }
            }
        }

        #endregion

        /// <summary>
        /// Every delegate type generated at run time goes into this single in-memory module.
        /// </summary>
        static readonly ModuleBuilder ModuleBuilder;
        static readonly AssemblyBuilder AsmBuilder;
        /// <summary>
        /// The cache holds a strong reference to each control used, so disposed controls are never
        /// released from it.
        /// </summary>
        static readonly List<DelegateHelper> DelegateHelpers;
        static object lockObject;

        static SafeInvokeHelper()
        {
            AssemblyName asmName = new AssemblyName();
            asmName.Name = "temp";
            // Run-only access: the generated types live in memory only and are never saved.
            AsmBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(asmName, AssemblyBuilderAccess.Run);
            ModuleBuilder = AsmBuilder.DefineDynamicModule("TempModule");
            DelegateHelpers = new List<DelegateHelper>();
            lockObject = new object();
        }

        public static void Invoke(Control obj, string methodName)
        {
            Invoke(obj, methodName, null);
        }

        /// <summary>
        /// GetMethod finds only public methods and throws AmbiguousMatchException for overloaded
        /// names.
        /// </summary>
        public static void Invoke(Control obj, string methodName, params object[] paramValues)
        {
            MethodInfo methodInfo = obj.GetType().GetMethod(methodName);
            Invoke(obj, methodInfo, paramValues);
        }

        /// <summary>
        /// The delegate is built with a void return type, so the method's result is discarded.
        /// </summary>
        public static void Invoke(Control obj, MethodBase method, params object[] paramValues)
        {
            System.Delegate del = GetDelegate(obj, method, typeof(void));
            obj.Invoke(del, paramValues);
        }


        /// <summary>
        /// T must match the method's return type for the delegate to bind, and the result is
        /// unboxed by the cast.
        /// </summary>
        public static T Invoke<T>(Control obj, MethodBase method, params object[] paramValues)
        {
            System.Delegate del = GetDelegate(obj, method, typeof(T));
            return (T)obj.Invoke(del, paramValues);
        }

        private static System.Delegate GetDelegate(Control obj, MethodBase method, Type type)
        {
            if (obj == null)
            {
                throw new NullReferenceException();
            }

            // Invoking on a disposed control would fail anyway; checking here fails before any
            // type is emitted.
            if (obj.IsDisposed)
                throw new ObjectDisposedException(obj.Name);

            Delegate del = null;

            // Create a unique key based on the object's type name, the method name and its parameter types
            string key = obj.GetType().Name + "." + method.Name + "(" + string.Join(",", method.GetParameters().Select(p => p.ParameterType.ToString()).ToArray()) + ")";

            // The cache and the shared module builder are used together under one lock, since the
            // list is not thread-safe.
            lock (lockObject)
            {
                // Search for method
                foreach (DelegateHelper item in DelegateHelpers)
                {
                    // The cache is matched on both the instance and type.method, so each control
                    // gets its own delegate; overloads with the same name are keyed apart by
                    // their parameter types.
                    if (item.Object.Equals(obj) && item.Key == key)
                    {
                        del = item.Delegate;
                        break;
                    }
                }

                // No delegate exist -> create new delegate
                if (del == null)
                {
                    // Create arrays containing method parameter types
                    Type[] delParams = new Type[method.GetParameters().Length];
                    // The delegate's parameter types copy the method's exactly, which
                    // CreateDelegate requires to bind.
                    int index = 0;
                    foreach (ParameterInfo paramInfo in method.GetParameters())
                        delParams[index++] = paramInfo.ParameterType;

                    // Create a new dynamic type named "Temp<xxxxx>" 
                    // that is a delegate type derived from MulticastDelegate, with public access.
                    TypeBuilder delType = ModuleBuilder.DefineType("Temp" + method.Name + Guid.NewGuid().ToString(), TypeAttributes.Public | TypeAttributes.Sealed, typeof(System.MulticastDelegate));

                    // Define a constructor for the dynamic type that has
                    // a signature expecting an object and an IntPtr parameter, representing
                    // the target and the method to invoke callback.
                    delType.DefineConstructor(MethodAttributes.RTSpecialName | MethodAttributes.SpecialName | MethodAttributes.HideBySig, CallingConventions.Standard, new Type[] { typeof(object), typeof(IntPtr) }).SetImplementationFlags(MethodImplAttributes.CodeTypeMask);

                    // Add the delegate method "Invoke" to the dynamic type.
                    delType.DefineMethod("Invoke", MethodAttributes.HideBySig | MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Virtual, type, delParams).SetImplementationFlags(MethodImplAttributes.CodeTypeMask);

                    // Create delegate
                    del = Delegate.CreateDelegate(delType.CreateType(), obj, method.Name);

                    // Remember delegate for later calls
                    DelegateHelper helper = new DelegateHelper(obj, key, del);
                    // Each new pair adds an emitted type that is never unloaded, so memory grows
                    // with each distinct control and method.
                    DelegateHelpers.Add(helper);
                }
            }
            return del;
        }
    }

    #endregion
}
