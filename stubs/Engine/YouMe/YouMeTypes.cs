// Stand-in for the YouMe voice/video SDK's result codes, event types and server regions.
namespace YouMe
{
    public enum YouMeErrorCode
    {
        YOUME_SUCCESS = 0,
        YOUME_ERROR_INVALID_PARAM = -2,
        YOUME_ERROR_WRONG_STATE = -3
    }

    public enum YouMeEvent
    {
        YOUME_EVENT_INIT_OK = 0,
        YOUME_EVENT_JOIN_OK = 2,
        YOUME_EVENT_JOIN_FAILED = 3,
        YOUME_EVENT_LEAVED_ALL = 5,
        YOUME_EVENT_OTHERS_VIDEO_ON = 17
    }

    public enum YOUME_RTC_SERVER_REGION
    {
        RTC_CN_SERVER = 0
    }
}
