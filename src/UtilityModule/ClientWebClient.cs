using UnityEngine;

namespace UtilityModule
{
    /// <summary>
    /// 返回码
    /// </summary>
    public class MessageCode
    {
        /// <summary>
        /// 访问成功的返回码
        /// </summary>
        public const int API_Success_Code = 20000;

        /// <summary>
        /// 登陆令牌超时
        /// </summary>
        public const int CHECK_TOKEN_TIME_OUT = 90011;

        /// <summary>
        /// 数据错误令牌失效
        /// </summary>
        public const int CHECK_TOKEN_DATA_ERROR = 90012;

        /// <summary>
        /// 令牌过期
        /// </summary>
        public const int CHECK_TOKEN_OUT_ERROR = 40003;

        /// <summary>
        /// 令牌错误
        /// </summary>
        public const int CHECK_TOKEN_ERROR = 40004;

        /// <summary>
        /// 取消登陆令牌
        /// </summary>
        public const int CHECK_TOKEN_CANCEL_ERROR = 90014;

        /// <summary>
        /// 找不到令牌
        /// </summary>
        public const int CHECK_TOKEN_NOT_EXISTS = 42200;

        /// <summary>
        /// 支付密码问题
        /// </summary>
        public const int CHECK_PASSWORD_ERROR = 91000;

        /// <summary>
        /// 队伍正在被攻击
        /// </summary>
        public const int TEAM_UNDER_ATTACK_ERROR = 42099;

        /// <summary>
        /// 帐户密码问题
        /// </summary>
        public const int ACCOUNT_PASSWORD_ERROR = 42201;
        
        /// <summary>
        /// 没有连接网络
        /// </summary>
        public const int NOT_CONNECT = 404;
    }

    /// <summary>
    /// Web返回
    /// </summary>
    public class ResponseInfo
    {
        /// <summary>
        /// 返回码
        /// </summary>
        public int code { set; get; }

        /// <summary>
        /// 返回消息
        /// </summary>
        public string message { set; get; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public object data { set; get; }
    }
}
