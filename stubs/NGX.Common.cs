// Stand-in for the common logging package (NGX.Common.Log). A scoped trace writes its lines
// through System.Diagnostics.Trace where the switch's level lets them through.
using System;
using System.Diagnostics;

namespace NGX.Common
{
    public static class Log
    {
        public class ScopedTrace : IDisposable
        {
            private readonly TraceSwitch mSwitch;
            private readonly string mScope;

            public ScopedTrace(TraceSwitch traceSwitch, string scope)
            {
                mSwitch = traceSwitch;
                mScope = scope;
            }

            public void WriteLine(TraceLevel level, string message)
            {
                if (level != TraceLevel.Off && mSwitch.Level >= level)
                    Trace.WriteLine(message, mScope);
            }

            public void Dispose()
            {
            }
        }
    }
}
