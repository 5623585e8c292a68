/*
 * Pairs a display string with an integer value for presentation.
 */
namespace SyvaVel.Model
{
	public class ViewContent
	{
		public string DisplayName { get; set; }

		public int Value { get; set; }
	}
}
