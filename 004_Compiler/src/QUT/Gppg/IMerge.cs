/*
 * Declares a generic contract that combines a span value with another span, last.
 */
using System.Runtime.CompilerServices;

namespace QUT.Gppg
{
    internal interface IMerge<TSpan>
    {
        TSpan Merge(TSpan last);
    }
}
