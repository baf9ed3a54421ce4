/*
 * Enums for the voice namespace: audio quality, log level, sample rate, broadcast events, kick
 * reasons and user roles, each with explicit values.
 */
namespace YouMe
{
    public enum YOUME_AUDIO_QUALITY
    {
        LOW_QUALITY = 0,				/** < 采样率：8000 编码大小：10 chars */
        HIGH_QUALITY = 1,				/** < 采样率：24000 编码大小：40chars */
    };

    /// <summary>
    /// Values rise with verbosity, from 0 for disabled to 60, with gaps between levels.
    /// </summary>
    public enum YOUME_LOG_LEVEL
    {
        LOG_DISABLED = 0,
        LOG_FATAL = 1,
        LOG_ERROR = 10,
        LOG_WARNING = 20,
        LOG_INFO = 40,
        LOG_DEBUG = 50,
        LOG_VERBOSE = 60,
    };

    /// <summary>
    /// Each value is the rate in hertz, so casting SAMPLE_RATE_44 to int gives 44100.
    /// </summary>
    public enum YOUME_SAMPLE_RATE
    {
        SAMPLE_RATE_8 = 8000,
        SAMPLE_RATE_16 = 16000,
        SAMPLE_RATE_24 = 24000,
        SAMPLE_RATE_32 = 32000,
        SAMPLE_RATE_44 = 44100,
        SAMPLE_RATE_48 = 48000,
    };

    /// <summary>
    /// Names pair a mic mode, grab or invite, with the event it broadcasts; 0 means none.
    /// </summary>
    public enum YouMeBroadcast
    {
        YOUME_BROADCAST_NONE = 0,
        YOUME_BROADCAST_GRABMIC_BROADCAST_GETMIC = 1,
        YOUME_BROADCAST_GRABMIC_BROADCAST_FREEMIC = 2,
        YOUME_BROADCAST_INVITEMIC_BROADCAST_CONNECT = 3,
        YOUME_BROADCAST_INVITEMIC_BROADCAST_DISCONNECT = 4,
    };

    /// <summary>
    /// Starts at 1, so default(YouMeKickReason), which is 0, matches no named member.
    /// </summary>
    public enum YouMeKickReason
    {
        YOUME_KICK_ADMIN = 1,
        YOUME_KICK_RELOGIN = 2,
    };

    /// <summary>
    /// Roles run from 0 for none to 6, and member names stay as written.
    /// </summary>
    public enum YouMeUserRole
    {
        YOUME_USER_NONE = 0,
        YOUME_USER_TALKER_FREE = 1,
        YOUME_USER_TALKER_ON_DEMAND = 2,
        YOUME_USER_LISTENER = 3,
        YOUME_USER_COMMANDER = 4,
        YOUME_USER_HOST = 5,
        YOUME_USER_GUSET = 6,
    };
}
