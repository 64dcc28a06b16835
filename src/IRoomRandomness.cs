/// <summary>
/// Applies room randomness, toggles all variant content, and destroys unused content.
/// </summary>
public interface IRoomRandomness
{
	void ApplyRoomRandomness();

	void ActivateAll();

	void DeactivateAll();

	void DestroyUnusedContent();
}
