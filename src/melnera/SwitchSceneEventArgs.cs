/*
 * Event raised to ask the active procedure for a scene change. ProcedureBase subscribes by
 * EventId, and its handler copies TargetSceneId, CurrentSceneId and UserData into its pending
 * switch. Fill sets all three and returns the same instance for chaining, and Clear resets them to
 * 0 and null.
 */
using GameFramework.Event;
using UnityEngine;

namespace melnera
{
    public sealed class SwitchSceneEventArgs : GameEventArgs
    {
        /// <summary>
        /// 切换场景事件编号。
        /// </summary>
        public static readonly int EventId = typeof(SwitchSceneEventArgs).GetHashCode();

        /// <summary>
        /// 获取游戏事件编号。
        /// </summary>
        public override int Id
        {
            // The id comes from the type's hash code, which is not guaranteed to be the same
            // between runs, so it identifies the event only within one process.
            get { return EventId; }
        }
        
        /// <summary>
        /// 获取要切换的目标场景编号。
        /// </summary>
        public int TargetSceneId
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 获取当前场景编号。
        /// </summary>
        public int CurrentSceneId
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 获取用户自定义数据。
        /// </summary>
        public object UserData
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 清理切换场景事件参数。
        /// </summary>
        public override void Clear()
        {
            TargetSceneId = 0;
            CurrentSceneId = 0;
            UserData = null;
        }
        
        
        /// <summary>
        /// 用适量需要包含的信息填充切换场景事件参数。
        /// </summary>
        /// <param name="targetSceneId"></param>
        /// <param name="currentSceneId"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        public SwitchSceneEventArgs Fill(int targetSceneId, int currentSceneId = 0, object userData = null)
        {
            // With the defaults, CurrentSceneId is 0 and UserData is null; a null UserData on a
            // switch to the logo scene makes ProcedureChangeScene open the loading view.
            TargetSceneId = targetSceneId;
            CurrentSceneId = currentSceneId;
            UserData = userData;

            return this;
        }
    }
}
