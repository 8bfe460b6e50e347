namespace Lanbevel.Utils.Log
{
    // The members of the activity types are not known from the code; only their names are written
    // into the message parameters.
    public enum CallActivityType
    {
    }

    public enum DataActivityType
    {
    }

    /// <summary>
    /// Activity entry of a user, listed among the known log message types.
    /// </summary>
    public class UserActivityMessage : ActivityMessage
    {
        protected internal UserActivityMessage()
        {
        }

        protected override string MessageText
        {
            get { return "UserActivityMessage: {0}"; }
        }
    }
}
