/*
 * Defines an empty, parameterless attribute class, usable only as a marker inside this assembly.
 */
namespace Synergex.SynergyDE
{
	internal sealed class SynArray0Attribute : System.Attribute
	{
		public SynArray0Attribute()
		{
		}
	}
}
