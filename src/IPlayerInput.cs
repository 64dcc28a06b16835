/*
 * Reads named buttons, axes and a thresholded direction, with flags to read past disabled states,
 * and accepts injected fake buttons and a fake direction.
 */
using UnityEngine;

public interface IPlayerInput
{
	bool GetButton(string inputType, bool bypassDisable = false, bool byPassInGameControlsDisable = false);

	bool GetButtonDown(string inputType, bool bypassDisable = false, bool byPassInGameControlsDisable = false);

	bool GetButtonUp(string inputType, bool bypassDisable = false, bool byPassInGameControlsDisable = false);

	/// <summary>
	/// With the defaults it reads the Horizontal and Vertical axes and uses 0.2 as treshold.
	/// </summary>
	Vector2 GetInputDirection(bool bypassDisable = false, float treshold = 0.2f, string horizontalAxis = "Horizontal", string verticalAxis = "Vertical", bool byPassInGameControlsDisable = false);

	float GetAxis(string axisName, bool bypassDisable = false, bool byPassInGameControlsDisable = false);

	/// <summary>
	/// Fake held, down and up buttons are kept apart, each added and removed by name.
	/// </summary>
	void AddFakeButton(string fakeButton);

	void RemoveFakeButton(string fakeButton);

	void AddFakeButtonDown(string fakeButtonDown);

	void RemoveFakeButtonDown(string fakeButtonDown);

	void AddFakeButtonUp(string fakeButtonUp);

	void RemoveFakeButtonUp(string fakeButtonUp);

	bool GetEnabled();

	void SetEnabled(bool value);

	Vector2 GetFakeDirection();

	void SetFakeDirection(Vector2 value);

	bool GetCursorActive();

	void SetCursorActive(bool value);

	bool GetOutOfFocusDisable();

	void SetOutOfFocusDisable(bool value);
}
