/*
 * Declares an internal class with no members, fields or behaviour.
 */
namespace Placeholders2
{
	internal class EmptyHolder
	{
	}
}
