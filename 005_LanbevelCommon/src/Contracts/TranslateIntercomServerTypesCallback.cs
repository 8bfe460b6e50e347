/*
 * Delegate mapping an IntercomServerTypes value to a string; aliases of a value arrive as that one
 * number.
 */
using Lanbevel.Common.Defines;

namespace Lanbevel.Common.Contracts
{
    public delegate string TranslateIntercomServerTypeCallback(IntercomServerTypes type);
}
