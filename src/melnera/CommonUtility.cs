/*
 * Static helpers shared by UI and game code. They cover FairyGUI tip placement, screen alignment
 * and tween-based open and close animations, quality-to-colour mapping, particle effect duration,
 * timestamp formatting, Base64 image decoding, MD5 hex digests and string building. The methods
 * are independent, with two links: StringBuilder reuses one static buffer, mstrbuilder, and clears
 * it on every call, and setTimeFormat hands the millisecond-to-DateTime conversion to
 * DateTimeUtility. The positioning and animation helpers read GRoot.inst, so the FairyGUI root
 * must exist, and its current size is what they measure against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using FairyGUI;
using UnityEngine;

namespace melnera
{
    public static class CommonUtility
    {
        const string Pattern = @"\{\w+\}";

        /// <summary>
        /// Single buffer reused by StringBuilder and cleared at the start of each call. Each
        /// returned string is its own copy, but the buffer itself only ever holds the last call's
        /// text.
        /// </summary>
        private static StringBuilder mstrbuilder = new StringBuilder();

        /// <summary>
        /// Selects the output pattern in setTimeFormat: DATATIME gives date and time, DATAYEAR the
        /// date only, DATAHOURS HH:mm:ss, and DATAMINUTE only mm:ss of the clock time.
        /// </summary>
        public enum TimeType
        {
            DATATIME = 0,
            DATAYEAR,
            DATAMINUTE,
            DATAHOURS
        }

        #region 延时操作
        /// <summary>
        /// Coroutine that has to be run through a MonoBehaviour's StartCoroutine. It waits
        /// delaySeconds of scaled game time and then invokes action once; a null action only throws
        /// after the wait.
        /// </summary>
        public static IEnumerator DelayToDo(Action action, float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            action();
        }
        #endregion

        /// <summary>
        /// Estimates how long a particle effect lasts by taking the longest time among child
        /// systems that have emission enabled. Systems with emission off are ignored, and if none
        /// count the result is 0. The first enabled looping system found makes the method return -1
        /// at once, meaning the effect has no finite end.
        /// </summary>
        public static float GetParticleDuration(Transform transform, object obj)
        {
            ParticleSystem[] children = transform.GetComponentsInChildren<ParticleSystem>();
            float maxDuration = 0f;
            foreach (ParticleSystem child in children)
            {
                if (child.emission.enabled)
                {
                    if (child.main.loop)
                    {
                        return -1f;
                    }

                    // 默认值 startLifetimeMultiplier
                    float time = 0f;
                    // When the rate-over-time multiplier is zero or less, only start delay plus
                    // lifetime counts. Otherwise the longer of duration and lifetime is added to
                    // the delay. Example: delay 0.5, duration 2, lifetime 1.5 and rate 10 give 0.5
                    // + 2 = 2.5.
                    if (child.emission.rateOverTime.curveMultiplier <= 0f)
                    {
                        time = child.main.startDelayMultiplier + child.main.startLifetimeMultiplier;
                    }
                    else
                    {
                        time = child.main.startDelayMultiplier + Mathf.Max(child.main.duration, child.main.startLifetimeMultiplier);
                    }

                    if (time > maxDuration)
                    {
                        maxDuration = time;
                    }
                }
            }

            return maxDuration;
        }

        #region 颜色 品阶处理
        /// <summary>
        /// Maps quality 1 to 5 to fixed hex colours. Any other value, including 0 and negatives,
        /// falls back to the default grey.
        /// </summary>
        public static string GetHexColorByQuality(int quality)
        {
            switch (quality)
            {
                case 1:
                    return "#4db26a"; //绿色
                case 2:
                    return "#5683ce"; //蓝色
                case 3:
                    return "#9b63b1"; //紫色
                case 4:
                    return "#d5811f"; //橙色
                case 5:
                    return "#cf686d"; //红色
                default:
                    return "#8387A9"; //灰色
            }
        }

        /// <summary>
        /// Wraps arg in FairyGUI UBB colour tags. For example, quality 3 with arg "Sword" gives
        /// "[color=#9b63b1]Sword[/color]", and an empty arg yields an empty coloured span.
        /// </summary>
        public static string GetColorStrByQuality(int quality, string arg = "")
        {
            return "[color=" + GetHexColorByQuality(quality) + "]" + arg + "[/color]";
        }
        #endregion

        #region 将需要显示在面板上的提示 自动调整在面板或者屏幕上显示

        /// <summary>
        /// 获取提示的位置点
        /// </summary>
        /// <param name="inputx"></param>
        /// <param name="inputy"></param>
        /// <param name="tipWidth"></param>
        /// <param name="tipHeight"></param>
        /// <returns></returns>
        public static Vector2 GetTipsTargetPosition(float inputx, float inputy, int tipWidth, int tipHeight)
        {
            Vector2 resultpos = Vector2.zero;
            // The input is treated as a global point and converted into GRoot's local space before
            // any clamping.
            Vector2 targetpos = GRoot.inst.GlobalToLocal(new Vector2(inputx, inputy));
            // Only the right and bottom edges are checked; a tip that would overflow is pulled
            // back to leave a 10-unit margin. Example: root width 1920, local x 1800 and tipWidth
            // 300 overflow (2100 > 1920), so x becomes 1610. Left and top overflow are not
            // adjusted.
            resultpos.x = targetpos.x + tipWidth > GRoot.inst.width ? GRoot.inst.width - tipWidth - 10 : targetpos.x;
            resultpos.y = targetpos.y + tipHeight > GRoot.inst.height ? GRoot.inst.height - tipHeight - 10 : targetpos.y;
            return resultpos;
        }
        #endregion

        #region 获取显示对象在 screen 区域中的坐标
        public static Vector2 GetUIObjectRealPosition(GObject obj)
        {
            // Expresses the object's local origin in GRoot coordinates by passing it through
            // global space.
            return GRoot.inst.GlobalToLocal(obj.LocalToGlobal(Vector2.zero));
        }
        #endregion

        #region 将字符串使用反义序列(转义符) 进行转换
        public static string GetLinefeedString(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Turns escape text such as a backslash followed by n into a real newline, and
                // throws ArgumentException on an invalid escape. Null or empty input returns a
                // fixed message instead of the text.
                return Regex.Unescape(text);
            }
            else
            {
                return "转换失败,检查需要转换的文本信息";
            }

        }
        #endregion

        #region 获取字符串长度
        public static int GetStringByByteLength(string str)
        {
            // Counts bytes, not characters, using Encoding.Default. Multi-byte characters
            // therefore count more than once and the result depends on that encoding; a null
            // string throws.
            return Encoding.Default.GetBytes(str).Length;
        }
        #endregion

        #region 对齐方式
        /// <summary>
        /// 设置UIView相对与屏幕的对齐方式
        /// </summary>
        /// <param name="view"></param>
        /// <param name="align"></param>
        /// <param name="offset"></param>
        public static void SetViewPositionByAlign(GComponent view, EViewAlignType align, Vector2 offset = new Vector2())
        {
            float screenWidth = GRoot.inst.width;
            float screenHeight = GRoot.inst.height;
            float fTargetX = 0, fTargetY = 0;
            // Targets are computed from the root's current size and the view's size. Any alignment
            // not listed keeps the 0,0 top-left target, and offset is added afterwards in every
            // case.
            switch (align)
            {
                case EViewAlignType.TopLeft:
                    fTargetX = 0;
                    fTargetY = 0;
                    break;
                case EViewAlignType.TopCenter:
                    // Example for the centre cases: root width 1920 and view width 400 give x =
                    // (1920 - 400) * 0.5 = 760. A view wider than the root gets a negative x.
                    fTargetX = (screenWidth - view.width) * 0.5f;
                    fTargetY = 0;
                    break;
                case EViewAlignType.TopRight:
                    fTargetX = screenWidth - view.width;
                    fTargetY = 0;
                    break;
                case EViewAlignType.MiddelLeft:
                    fTargetX = 0;
                    fTargetY = (screenHeight - view.height) * 0.5f;
                    break;
                case EViewAlignType.MiddleCenter:
                    fTargetX = (screenWidth - view.width) * 0.5f;
                    fTargetY = (screenHeight - view.height) * 0.5f;
                    break;
                case EViewAlignType.MiddleRight:
                    fTargetX = screenWidth - view.width;
                    fTargetY = (screenHeight - view.height) * 0.5f;
                    break;
                case EViewAlignType.BottomLeft:
                    fTargetX = 0;
                    fTargetY = screenHeight - view.height;
                    break;
                case EViewAlignType.BottomCenter:
                    fTargetX = (screenWidth - view.width) * 0.5f;
                    fTargetY = screenHeight - view.height;
                    break;
                case EViewAlignType.BottomRight:
                    fTargetX = screenWidth - view.width;
                    fTargetY = screenHeight - view.height;
                    break;
            }

            view.SetXY(fTargetX + offset.x, fTargetY + offset.y);

            // 底部自适配当高度不能铺满，顶部沉底显示
            if (align == EViewAlignType.BottomCenter)
            {
                // For BottomCenter offset.y moves the view's bottom edge from the bottom of the
                // screen. On a 1080 high screen with offset.y 0 and height 200, y becomes 880.
                view.SetXY(fTargetX + offset.x, screenHeight + offset.y - view.height);
            }
            return;
        }
        #endregion

        #region UI界面动画播放
        /// <summary>
        /// Each animated case first sets its starting state, then tweens toward the end state and
        /// calls callback when the tween completes. None and unknown types call callback
        /// immediately and synchronously. ScaleOut and PushOut start from whatever scale or
        /// position the view already has.
        /// </summary>
        public static void CreateAnimation(GComponent view, EViewAnimationType type, GTweenCallback callback)
        {
            switch (type)
            {
                case EViewAnimationType.None:
                    {
                        callback();
                        break;
                    }
                case EViewAnimationType.FadeIn:
                    {
                        view.alpha = 0f;
                        view.TweenFade(1, 0.5f).OnComplete(callback);
                        break;
                    }
                case EViewAnimationType.FadeOut:
                    {
                        view.alpha = 1;
                        view.TweenFade(0, 0.5f).OnComplete(callback);
                        break;
                    }
                case EViewAnimationType.ScaleIn:
                    {
                        view.scale = new Vector2(0.8f, 0.8f);
                        view.TweenScale(new Vector2(1, 1), 0.2f).SetEase(EaseType.BackOut).OnComplete(callback);
                        break;
                    }
                case EViewAnimationType.ScaleOut:
                    {
                        view.TweenScale(new Vector2(0.8f, 0.8f), 0.2f).SetEase(EaseType.BackIn).OnComplete(callback);
                        break;
                    }
                case EViewAnimationType.PushIn:
                    {
                        // PushIn places the view one root width to the right, then eases it to x 0
                        // over 0.5 s. PushOut moves it the same distance off to the left.
                        view.x = GRoot.inst.width;
                        view.TweenMoveX(0f, 0.5f).SetEase(EaseType.ExpoOut).OnComplete(callback);
                        break;
                    }
                case EViewAnimationType.PushOut:
                    {
                        view.TweenMoveX(-GRoot.inst.width, 0.5f).SetEase(EaseType.ExpoOut).OnComplete(callback);
                        break;
                    }
                default:
                    {
                        callback();
                        break;
                    }
            }
        }
        #endregion

        #region 转换汉字
        /// <summary>
        /// Only 1 to 10 have a mapping; any other number returns an empty string.
        /// </summary>
        public static string ConvertToChineseNumber(int num)
        {
            string chineseStr = string.Empty;
            switch (num)
            {
                case 1:
                    chineseStr = "一";
                    break;
                case 2:
                    chineseStr = "二";
                    break;
                case 3:
                    chineseStr = "三";
                    break;
                case 4:
                    chineseStr = "四";
                    break;
                case 5:
                    chineseStr = "五";
                    break;
                case 6:
                    chineseStr = "六";
                    break;
                case 7:
                    chineseStr = "七";
                    break;
                case 8:
                    chineseStr = "八";
                    break;
                case 9:
                    chineseStr = "九";
                    break;
                case 10:
                    chineseStr = "十";
                    break;
                default:
                    break;
            }
            return chineseStr;
        }
        #endregion

        #region base64 处理
        /// <summary>
        /// base64转换texture
        /// </summary>
        /// <param name="base64"></param>
        /// <returns></returns>
        public static Texture2D GetTextureFromBase64String(string base64)
        {
            // The 1x1 texture is the fallback. LoadImage resizes it to the decoded image, and if
            // decoding throws (bad Base64, or a null string reaching Replace), the caught
            // exception leaves this placeholder to be returned.
            Texture2D texture = new Texture2D(1, 1);
            try
            {
                // Only the JPEG data-URI prefix is removed; a string carrying any other prefix
                // reaches FromBase64String unchanged.
                byte[] mBytes = Convert.FromBase64String(base64.Replace("data:image/jpeg;base64,", ""));

                texture.LoadImage(mBytes);
            }
            catch
            {
                Debug.Log("转换失败");
            }
            return texture;
        }

        /// <summary>
        /// texture转换base64
        /// </summary>
        /// <param name="texture"></param>
        /// <returns></returns>
        public static byte[] ToBase64StringFromTexture(Texture2D texture)
        {
            byte[] rawData = null;
            try
            {
                // Returns the texture's raw pixel bytes as stored, with no Base64 encoding
                // applied. If reading them throws, the failure is logged and null is returned.
                rawData = texture.GetRawTextureData();
            }
            catch
            {
                Debug.Log("texture转换失败");
            }
            return rawData;
        }
        #endregion

        #region 根据时间戳转换成对应字符串结构
        public static string setTimeFormat(long time, TimeType timeType)
        {
            string timeFormat = "";
            // time is taken as milliseconds since the Unix epoch and converted to local time
            // before formatting. TimeType values not listed return an empty string.
            DateTime dateTime = DateTimeUtility.MillisecondsToDateTime(time);
            switch (timeType)
            {
                case TimeType.DATATIME:
                    timeFormat = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case TimeType.DATAYEAR:
                    timeFormat = dateTime.ToString("yyyy-MM-dd");
                    break;
                case TimeType.DATAHOURS:
                    timeFormat = dateTime.ToString("HH:mm:ss");
                    break;
                case TimeType.DATAMINUTE:
                    timeFormat = dateTime.ToString("mm:ss");
                    break;
                default:
                    break;
            }
            return timeFormat;
        }
        #endregion

        #region 全局拼字符串
        /// <summary>
        /// Concatenates the string forms of the arguments into the shared buffer and returns the
        /// result. Null elements add nothing and a null array gives an empty string; for example,
        /// StringBuilder("Lv", 5, null) returns "Lv5".
        /// </summary>
        public static string StringBuilder(params object[] args)
        {
            // Clearing first keeps text from earlier calls out of this result.
            mstrbuilder.Remove(0, mstrbuilder.Length);
            if (args != null)
            {
                int num = args.Length;
                for (int i = 0; i < num; i++)
                {
                    mstrbuilder.Append(args[i]);
                }
            }
            return mstrbuilder.ToString();
        }
        #endregion

        #region md5
        /// <summary>
        /// md5加密
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string Md5(string s)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            // The MD5 hash is taken over the UTF-8 bytes of s; a null s throws here.
            byte[] tarData = Encoding.UTF8.GetBytes(s);
            tarData = provider.ComputeHash(tarData);
            provider.Clear();
            string resultStr = "";
            for (int i = 0; i < tarData.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, padded so that 0x0a gives "0a". The
                // 16-byte digest therefore yields 32 characters.
                resultStr += System.Convert.ToString(tarData[i], 16).PadLeft(2, '0');
            }
            return resultStr.PadLeft(32, '0');
        }
        #endregion

    }
}
