/// <summary>
/// Workshop asset kinds: preview image, menu image, and the right and left sock.
/// </summary>
public enum WorkshopAssetType
{
	WORKSHOP_PREVIEW_IMAGE,
	MENU_IMAGE,
	SOCK_RIGHT,
	SOCK_LEFT,
}
