/*
 * Contract for platform services: start-up and per-frame hooks, shutdown, rich presence, stats,
 * achievements, and the signed-in user's tag, picture and ids.
 */
using UnityEngine.UI;

internal interface IPlatformSpecifics
{
	bool Initialize();

	void OnFrameLateInitialize();

	void Enable();

	void ShutDown();

	void Update();

	void UpdateRichPresence(string stringID);

	void UpdatePlatformStat(GameStatType stat, float optionalData);

	void AddAchievement(string achivementName);

	void ClearAllAchievements();

	void ClearAchievement(string achievementName);

	string GetGamerTag();

	/// <summary>
	/// Returns nothing; the picture is given to the passed Image.
	/// </summary>
	void GetGamerPicture(Image image);

	bool HasActiveUser();

	int GetCurrentUserId();

	string GetCurrentUserIdString();

	void OpenHelp();

	void ForceSignOutUser();

	string GetBuildId();

	void TryConnectUser();

	void ShowUserProfile();
}
