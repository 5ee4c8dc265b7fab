/*
 * Declares a type with only a parameterless constructor and no fields, properties or behaviour.
 */
namespace ObveRia.Models.Local
{
	public class forgotpassword
	{
		public forgotpassword()
		{
		}
	}
}
