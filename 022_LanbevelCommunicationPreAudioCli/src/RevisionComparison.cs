/*
 * Checks whether a current revision number satisfies a defined revision under a given comparison
 * mode, returning true on a match.
 */
namespace Lanbevel.Communication.PreAudioClient
{
	internal static class RevisionComparison
	{
		//-------------------------------------------------------------
		#region Construction

		#endregion Construction

		//-------------------------------------------------------------
		#region Properties

		#endregion Properties

		//-------------------------------------------------------------
		#region Methods

		public static bool Compare( short currentRevision, short definedRevision, RevCompare definedRevisionCompare )
		{
			switch (definedRevisionCompare)
			{
				// NoCompare accepts any revision, whatever the two numbers are.
				case RevCompare.NoCompare:
					return true;
				// The conditional and plain modes are handled the same way here, for example
				// current 3 against defined 3 passes.
				case RevCompare.ConditionalExact:
				case RevCompare.Exact:
					if (currentRevision == definedRevision)
					{
						return true;
					}
					break;
				// For example, current 5 against defined 3 passes, but current 2 fails.
				case RevCompare.ConditionalSameOrHigher:
				case RevCompare.SameOrHigher:
					if (currentRevision >= definedRevision)
					{
						return true;
					}
					break;
			}

			// Both a failed check and any mode without a case end here.
			return false;
		}

		#endregion Methods

		//-------------------------------------------------------------
		#region Fields

		#endregion Fields
	}
}
