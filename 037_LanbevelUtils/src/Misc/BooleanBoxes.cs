namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// One boxed true and one boxed false, so dependency-property defaults and values need no new
    /// box each time.
    /// </summary>
    public static class BooleanBoxes
    {
        public static readonly object True = true;

        public static readonly object False = false;

        public static object Box(bool value)
        {
            return value ? True : False;
        }
    }
}
