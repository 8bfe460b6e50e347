/*
 * Gives each State and Direction value a fixed name for log messages, spelled out case by case;
 * any value without a case here yields "Unknown".
 */
namespace Lanbevel.Communication.Connection
{
    public static class LogStringExtensions
    {
        public static string AsLogString(this State state)
        {
            switch (state) {
	            case State.Connected:
	            {
		            return "Connected";
	            }
	            case State.Connecting:
	            {
		            return "Connecting";
	            }
	            case State.Disconnected:
	            {
		            return "Disconnected";
	            }
	            case State.Disconnecting:
	            {
		            return "Disconnecting";
	            }
	            case State.Faulted:
	            {
		            return "Faulted";
	            }
	            case State.Reconnecting:
	            {
		            return "Reconnecting";
	            }
	            case State.WaitingForConnection:
	            {
		            return "WaitingForConnection";
	            }
      
                // Disposing, which ConnectionBase passes through IsLegalStateChange, has no case
                // above and ends up here.
                default:
	            {
		            return "Unknown";
	            }
            }
        }

        public static string AsLogString(this Direction direction)
        {
            switch (direction) {
	            case Direction.Receive:
	            {
		            return "Receive";
	            }
	            case Direction.Send:
	            {
		            return "Send";
	            }
                // Any Direction value other than Receive and Send, such as an integer cast to the
                // enum, ends up here.
                default:
	            {
		            return "Unknown";
	            }
            }
        }

    }
}
