/*
 * Defines the contract each storefront backend implements. PlatformManager chooses one backend in
 * Awake and forwards to it the lifecycle calls (Initialize, Enable, OnFrameLateInitialize, Update,
 * ShutDown) and the user, achievement, stat and presence requests.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IPlatformSpecifics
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

    string GetCurrentUserIdString();

    void GetGamerPicture(Image image);

    bool HasActiveUser();

    int GetCurrentUserId();

    void OpenHelp();

    string GetBuildId();

    void TryConnectUser();

    void ShowUserProfile();

    void ForceSignOutUser();
}
