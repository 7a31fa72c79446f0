/*
 * Declares the handler type that receives integer command codes.
 */
using System;

namespace TalviVel.GC
{
    namespace StreamingType
    {
        public delegate void MessageCall(int cmd);
	}
}
