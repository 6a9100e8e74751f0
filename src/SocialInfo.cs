/*
 * Holds a player's id, name, profile image URL and texture request.
 */
using UnityEngine;

public class SocialInfo
{
	public string Id;

	public string Name;

	public string ProfileUrl;

	public ProfileTextureRequest ProfileRequest;
}
