/*
 * Declares CharacterSheet, a game asset that has a UniqueId and no fields of its own.
 */
namespace Rentetor.MetalSlug.Characters
{
	public class CharacterSheet : RentetorScriptableObject {}
}
