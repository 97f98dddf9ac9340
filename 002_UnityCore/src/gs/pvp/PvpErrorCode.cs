
/*
 * Numbers the PvP failure reasons with explicit integers, and UNKNOWN is zero, so a
 * default-initialized value reads as UNKNOWN.
 */
namespace gs.pvp {
    public enum PvpErrorCode
    {
        UNKNOWN = 0,

        EVENT_NOT_OVER = 1,
        EVENT_OVER = 2,
        EXCEEDED_MAX_GROUP_SIZE = 3,
        GROUP_ASSIGNMENT_OVER = 4,
        INVALID_EVENT = 5,
        MAX_RETRIES_REACHED = 6,
        REWARD_ALREADY_CALCULATED = 7,
        REWARD_TIME_NOT_REACHED = 8,

        USER_ALREADY_IN_GROUP = 9,
        USER_NOT_IN_GROUP = 10,

        FINAL_REWARD_NOT_CALCULATED = 11,
        FINAL_REWARD_ALREADY_ACKED = 12,
    }
}
