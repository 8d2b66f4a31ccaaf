// Stand-in for Visual Studio's automation (COM) layer: hands out the stand-in's plain classes under
// their EnvDTE, VSLangProj and VCProjectEngine interfaces, forwarding each call to the member of the same name.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudio
{
    public class Automation : RealProxy, IRemotingTypeInfo
    {
        private readonly object target;

        private Automation(object target) : base(typeof(MarshalByRefObject))
        {
            this.target = target;
        }

        public string TypeName { get; set; }

        /// <summary>The plain classes of the stand-in (no interface of their own) are handed out wrapped.</summary>
        public static object Wrap(object value)
        {
            if (value == null || value.GetType().Assembly != typeof(Automation).Assembly || value.GetType().GetInterfaces().Length != 0)
                return value;
            return new Automation(value).GetTransparentProxy();
        }

        public static object Unwrap(object value)
        {
            Automation proxy = RemotingServices.IsTransparentProxy(value) ? RemotingServices.GetRealProxy(value) as Automation : null;
            return proxy == null ? value : proxy.target;
        }

        /// <summary>Enumerates a copy, each element wrapped.</summary>
        public static IEnumerator Enumerate(IEnumerable items)
        {
            return items.Cast<object>().Select(Wrap).ToList().GetEnumerator();
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInterface;
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args.Select(Unwrap).ToArray();
            MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == args.Length);
            if (method == null)
                return new ReturnMessage(new NotImplementedException(target.GetType().Name + "." + call.MethodName), call);
            try
            {
                object result = method.Invoke(target, args);
                return new ReturnMessage(Wrap(result), args.Select(Wrap).ToArray(), args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                return new ReturnMessage(ex.InnerException, call);
            }
        }
    }
}
