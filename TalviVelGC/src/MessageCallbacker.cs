/*
 * Wraps a MessageCall handler in an instance delegate, kept in a sequential-layout class whose
 * field marshals as a native function pointer. Each command passed to MessageCall reaches the
 * handler until Dispose clears it; after that, calls do nothing.
 */
using System;
using System.Runtime.InteropServices;
using TalviVel.GC.StreamingType;
 
namespace TalviVel.GC
{
    public class MessageCallbacker
    {
        [StructLayout(LayoutKind.Sequential)]
        public class Delegate_Wrapper
        {
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public MCDelegate pMCDelegate;
        }

        public delegate void MCDelegate(int cmd);

        public Delegate_Wrapper mpWrapper;
        protected MessageCall mpMessageCallback;

        protected MessageCallbacker()
        {
        }

        public MessageCallbacker(MessageCall pMessageCallback)
        {
            mpMessageCallback = pMessageCallback;
            mpWrapper = new Delegate_Wrapper();
            // Storing the delegate in mpWrapper keeps it reachable while this object is
            // referenced.
            mpWrapper.pMCDelegate = new MCDelegate(this.MessageCall);
        }

        public void Dispose()
        {
            mpMessageCallback = null;
        }

        public void MessageCall(int cmd)
        {
            // Commands that arrive after Dispose are dropped here.
            if (null != mpMessageCallback)
            {
                mpMessageCallback(cmd);
            }
        }

        public void Release()
        {
            System.GC.SuppressFinalize(this);
        }
    }
}
