/*
 * Base for the game's procedures that lets any derived procedure be driven into a scene change.
 * While a procedure is active it listens for SwitchSceneEventArgs, and the handler only records
 * the target scene, the previous scene and the user data. The next OnUpdate writes these into the
 * procedure FSM as TargetSceneId, PrevSceneId and UserData, then changes to ProcedureChangeScene,
 * which reads them on entry. OnLeave removes the handler that OnEnter subscribed.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityGameFramework.Runtime;

namespace melnera
{
    public abstract class ProcedureBase : GameFramework.Procedure.ProcedureBase
    {
        /// <summary>
        /// 切换场景目标场景id
        /// </summary>
        private int m_TargetSceneId;
        /// <summary>
        /// 切换场景前场景id
        /// </summary>
        private int m_PrevSceneId;
        /// <summary>
        /// 是否进行场景切换
        /// </summary>
        private bool m_IsSwitchScene = false;
        
        /// <summary>
        /// 场景切换数据
        /// </summary>
        private object m_UserData = null;
        
        protected override void OnEnter(IFsm<IProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);
            GameEntry.Event.Subscribe(SwitchSceneEventArgs.EventId, OnSwitchSceneHandler);
        }
        
        protected override void OnUpdate(IFsm<IProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);
            if (!m_IsSwitchScene)
            {
                return;
            }

            // The flag is cleared before the state change so each request is acted on once; a
            // second request that arrives before this update overwrites the stored ids.
            m_IsSwitchScene = false;
            procedureOwner.SetData<VarInt>("TargetSceneId", m_TargetSceneId);
            procedureOwner.SetData<VarInt>("PrevSceneId", m_PrevSceneId);
            procedureOwner.SetData<VarObject>("UserData", new VarObject(m_UserData));
            ChangeState<ProcedureChangeScene>(procedureOwner);
        }
        
        protected override void OnLeave(IFsm<IProcedureManager> procedureOwner, bool isShutdown)
        {
            GameEntry.Event.Unsubscribe(SwitchSceneEventArgs.EventId, OnSwitchSceneHandler);
            base.OnLeave(procedureOwner, isShutdown);
        }

        /// <summary>
        /// Protected, so a derived procedure can request a switch directly without raising the
        /// event; currentSceneId defaults to 0.
        /// </summary>
        protected void SwitchScene(int targetSceneId, int currentSceneId = 0,object userData = null)
        {
            m_IsSwitchScene = true;
            m_PrevSceneId = currentSceneId;
            m_TargetSceneId = targetSceneId;
            m_UserData = userData;
        }

        /// <summary>
        /// 切换场景触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSwitchSceneHandler(object sender, GameEventArgs e)
        {
            SwitchSceneEventArgs ne = e as SwitchSceneEventArgs;
            int currentSceneId = GameEntry.Scene.CurrentSceneId;
            // A request for the scene that is already current is dropped.
            if (ne.TargetSceneId == currentSceneId)
            {
                return;
            }

            // A switch to the logo scene shuts down the data services before the switch is
            // recorded.
            if (ne.TargetSceneId == (int)SceneEnum.LogoScene)
            {
                GameEntry.DataService.Shutdown();
            }
            
            if (ne != null)
            {
                SwitchScene(ne.TargetSceneId, ne.CurrentSceneId, ne.UserData);
            }
        }
    }
}
