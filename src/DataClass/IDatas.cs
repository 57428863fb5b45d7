/*
 * Common contract for table assets: each one exposes its rows as a settable List.
 */
using System.Collections.Generic;

namespace SLGSanGuo.DataClass
{
    public interface IDatas<TData>
    {
        List<TData> List { get; set; }
    }
}
