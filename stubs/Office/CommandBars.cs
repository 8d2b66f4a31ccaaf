// Stand-in for office.dll (the Office PIA, not served here): only what the ActiveMIL add-in calls.
using System.Collections;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Unlike office.dll, this interface offers only enumeration: no Count, Item or Add.
    /// </summary>
    public interface _CommandBars : IEnumerable
    {
    }

    public interface CommandBar
    {
        string Name { get; }
    }
}
