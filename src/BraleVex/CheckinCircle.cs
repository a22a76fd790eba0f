/*
 * Defines two integer constants, 0 and 1, used as named cycle values.
 */
namespace BraleVex
{
	public class CheckinCircle
	{
        public const int FIRST_WEEK = 0;
		public const int WEEKLY = 1;
    }
}
