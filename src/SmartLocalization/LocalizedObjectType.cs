/*
 * Kinds of localized resource: strings, game objects, audio, textures, text assets, or INVALID.
 */
namespace SmartLocalization
{
	public enum LocalizedObjectType
	{
		STRING,
		GAME_OBJECT,
		AUDIO,
		TEXTURE,
		TEXT_ASSET,
		INVALID
	}
}
