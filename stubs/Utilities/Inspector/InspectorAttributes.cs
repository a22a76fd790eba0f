// Stand-in for Utilities.Inspector (the maker's general Unity utility library): the inspector attributes
// the scripts put on their fields. There is no inspector here.
using System;

namespace Utilities.Inspector
{
    // A titled line drawn above a field in the inspector.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class SeparatorAttribute : Attribute
    {
        public SeparatorAttribute(string pTitle)
        {
        }
    }

    // A field shown in the inspector but not editable there.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}
