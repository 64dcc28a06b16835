/// <summary>
/// Player behaviour events with explicit values spaced ten apart; no member is 0, which is the
/// enum's default value.
/// </summary>
public enum BehaviourEventType
{
    // player events
    PLAYER_SLAM_RELEASE = 10,
    PLAYER_REFRESH_AIR_ATTACK = 20,
    PLAYER_REFRESH_DOUBLE_JUMP = 30,
    PLAYER_HOOK_SHOT_HIT = 40,
    PLAYER_CAN_QUEUE_DODGE_ATTACK = 50,
    PLAYER_CAN_DODGE_ATTACK = 60,
    PLAYER_CAN_DO_FINISHER_ATTACK = 70,
    PLAYER_CANNOT_DO_FINISHER_ATTACK = 80,

}
