/*
 * Holds namespace al, which ButtonTextures.cs imports; nothing in the game uses a type from it.
 */
namespace al
{
	internal class AlNamespace
	{
	}
}
