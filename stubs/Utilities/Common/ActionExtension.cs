// Stand-in for Utilities.Common.ActionExtension (the maker's general Unity utility library):
// null-safe invoke of a callback.
using System;

namespace Utilities.Common
{
    public static class ActionExtension
    {
        public static void Raise(this Action pAction)
        {
            if (pAction != null)
            {
                pAction();
            }
        }

        public static void Raise<T>(this Action<T> pAction, T pArg)
        {
            if (pAction != null)
            {
                pAction(pArg);
            }
        }
    }
}
