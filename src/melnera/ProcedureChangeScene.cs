/*
 * Procedure that carries out a scene change requested through ProcedureBase. On entry it reads
 * TargetSceneId from the FSM data, clears the old scene's entities, views, coroutines, loading
 * sounds and loaded scenes, resets the game speed, opens the loading view and starts loading the
 * scene asset named by the target DRScene row. Load events that carry this instance as user data
 * update progress or finish the switch. DoAllAssetLoadedHandle sets a completion flag, and the
 * next OnUpdate closes the loading view and changes to the procedure type named in the row.
 */
using System;
using GameFramework;
using GameFramework.Event;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityGameFramework.Runtime;

namespace melnera
{
    public class ProcedureChangeScene : ProcedureBase
    {
        /// <summary>
        /// 场景切换是否完成
        /// </summary>
        private bool m_IsChangeSceneComplete = false;
        
        /// <summary>
        /// 背景音乐ID
        /// </summary>
        private int m_BackgroundMusicId;

        /// <summary>
        /// 场景切换控制器
        /// </summary>
        private SceneLoadingViewController m_SceneLoadingVC;
        
        /// <summary>
        /// 需要切换到的场景DR
        /// </summary>
        private DRScene m_TargetSceneDR;
        
        /// <summary>
        /// 所有加载的资源数量(实体 + 场景上的动态资源)
        /// </summary>
        private int m_TotalAssetCount;
        
        /// <summary>
        /// 已经加载完成的资源数量
        /// </summary>
        private int m_LoadedAssetCount;

        /// <summary>
        /// 记录当前播放的音乐id
        /// </summary>
        private int m_CurrentMusicId = 0;

        protected override void OnEnter(IFsm<IProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);
            
            // Counters and the completion flag are reset on every entry because the FSM keeps one
            // instance of each procedure and enters it again for every scene change.
            m_LoadedAssetCount = 0;
            m_IsChangeSceneComplete = false;

            // 订阅加载事件
            GameEntry.Event.Subscribe(LoadSceneSuccessEventArgs.EventId, OnLoadSceneSuccess);
            GameEntry.Event.Subscribe(LoadSceneFailureEventArgs.EventId, OnLoadSceneFailure);
            GameEntry.Event.Subscribe(LoadSceneUpdateEventArgs.EventId, OnLoadSceneUpdate);
            GameEntry.Event.Subscribe(LoadSceneDependencyAssetEventArgs.EventId, OnLoadSceneDependencyAsset);
            
            // 隐藏所有实体
            GameEntry.Entity.HideAllLoadingEntities();
            GameEntry.Entity.HideAllLoadedEntities();
            
            // 关闭所有正在运行的界面 防止 场景跳转后 场景切换页面才消失
            GameEntry.FairyGUI.CloseAllViews();
            GameEntry.FairyGUI.StopAllCoroutines();
            GameEntry.Procedure.StopAllCoroutines();
            GameEntry.Sound.StopAllLoadingSounds();
            
            // 卸载场景加载的数据
            string[] sceneAssets = GameEntry.Scene.GetLoadedSceneAssetNames();
            for (int i = 0; i < sceneAssets.Length; i++)
            {
                GameEntry.Scene.UnloadScene(sceneAssets[i]);
            }
             
            // 帧速恢复
            GameEntry.Base.ResetNormalGameSpeed();

            /*
             * 场景ID参数 从 任务切换场景时的流程传递过来
             */
            int targetSceneId = procedureOwner.GetData<VarInt>("TargetSceneId").Value;
            // GetDataRow gives null for an id with no row; the early return below then skips the
            // loading view and the scene load, and the completion flag stays false, so OnUpdate
            // keeps waiting.
            m_TargetSceneDR = GameEntry.DataTable.GetDataTable<DRScene>().GetDataRow(targetSceneId);
            if (m_TargetSceneDR == null)
            {
                return;
            }

            // logo界面不打开
            if (targetSceneId == (int)SceneEnum.LogoScene)
            {
                // 判断是打开游戏界面还是关闭游戏界面
                if (procedureOwner.GetData<VarObject>("UserData").GetValue() == null)
                {
                    // For the logo scene the view opens without a scene id, and m_SceneLoadingVC
                    // is not fetched on this path.
                    GameEntry.FairyGUI.OpenView(UIView.SceneLoading);
                }

                // 重置置空后续触发逻辑
                procedureOwner.SetData<VarObject>("UserData", null);
            }
            else
            {
                // 打开场景切换界面
                GameEntry.FairyGUI.OpenView(UIView.SceneLoading, targetSceneId);
                // The controller is kept so dependency-load events can forward progress; if the
                // view's controller is of another type the cast gives null and RefreshProgress
                // does nothing.
                m_SceneLoadingVC = GameEntry.FairyGUI.GetViewController(UIView.SceneLoading) as SceneLoadingViewController;
            }
            
            // 预加载场景资源
            m_TotalAssetCount = 0;

            // 垃圾回收
            GameEntry.Resource.UnloadUnusedAssets(false);
            
            // 加载背景音乐
            m_BackgroundMusicId = m_TargetSceneDR.BackgroundMusicId;

            // 开始加载场景资源包
            string sceneAssetName = AssetUtility.GetSceneAsset(m_TargetSceneDR.AssetName);
            // If the scene asset is still being unloaded, no load is started, so no success or
            // failure event for this switch comes from the scene component.
            if (!GameEntry.Scene.SceneIsUnloading(sceneAssetName))
            {
                // Passing this instance as user data lets each load handler drop events from other
                // loads by comparing ne.UserData with this.
                GameEntry.Scene.LoadScene(sceneAssetName, Constant.AssetPriority.SceneAsset, this);
            }

            TimeTest("转场初始化");
        }

        protected override void OnUpdate(IFsm<IProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);

            // The flag is set by DoAllAssetLoadedHandle, so everything below runs on the first
            // update after the load finishes.
            if (!m_IsChangeSceneComplete)
            {
                return;
            }
            
            GameEntry.FairyGUI.CloseView(UIView.SceneLoading);
            m_SceneLoadingVC = null;
            OpenUI();
            // The stored name has no assembly part, so Type.GetType resolves it only against this
            // assembly or the core library; otherwise it returns null.
            ChangeState(procedureOwner, Type.GetType(m_TargetSceneDR.Procedure));
            m_TargetSceneDR = null;
        }

        private void OpenUI()
        {
                
        }

        protected override void OnLeave(IFsm<IProcedureManager> procedureOwner, bool isShutdown)
        {
            // These are the four load handlers subscribed in OnEnter; the base call then removes
            // the switch-scene handler.
            GameEntry.Event.Unsubscribe(LoadSceneSuccessEventArgs.EventId, OnLoadSceneSuccess);
            GameEntry.Event.Unsubscribe(LoadSceneFailureEventArgs.EventId, OnLoadSceneFailure);
            GameEntry.Event.Unsubscribe(LoadSceneUpdateEventArgs.EventId, OnLoadSceneUpdate);
            GameEntry.Event.Unsubscribe(LoadSceneDependencyAssetEventArgs.EventId, OnLoadSceneDependencyAsset);
            base.OnLeave(procedureOwner, isShutdown);
        }
        
        
        /// <summary>
        /// 场景切换资源加载完成事件通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadSceneSuccess(object sender, GameEventArgs e)
        {
            LoadSceneSuccessEventArgs ne = (LoadSceneSuccessEventArgs)e;
            if (ne.UserData != this)
            {
                return;
            }

            TimeTest("场景资源加载");
            
            // 设置当前场景id
            GameEntry.Scene.SetCurrentSceneId(m_TargetSceneDR.Id);
            
            // The current scene id set above is what ProcedureBase compares new requests against,
            // so after success a repeated request for this scene is dropped.
            DoAllAssetLoadedHandle();
        }

        /// <summary>
        /// 场景切换资源加载失败通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadSceneFailure(object sender, GameEventArgs e)
        {
            LoadSceneFailureEventArgs ne = (LoadSceneFailureEventArgs)e;
            if (ne.UserData != this)
            {
                return;
            }

            // The switch still ends, so the procedure does not wait on the loading view for ever.
            Log.Error(Utility.Text.Format("Load scene '{0}' failure, error message '{1}'.", ne.SceneAssetName, ne.ErrorMessage));
            // Unlike success, the current scene id is not updated here, so ProcedureBase still
            // compares later requests against the scene that was current before.
            DoAllAssetLoadedHandle();
        }

        /// <summary>
        /// 场景切换资源加载更新通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadSceneUpdate(object sender, GameEventArgs e)
        {
            LoadSceneUpdateEventArgs ne = (LoadSceneUpdateEventArgs)e;
            if (ne.UserData != this)
            {
                return;
            }
        }

        /// <summary>
        /// 场景切换 依赖资源加载中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadSceneDependencyAsset(object sender, GameEventArgs e)
        {
            LoadSceneDependencyAssetEventArgs ne = (LoadSceneDependencyAssetEventArgs)e;
            if (ne.UserData != this)
            {
                return;
            }
            
            // The event's counts replace the local ones, so progress follows the scene component's
            // own tally, for example 3 of 10 dependency assets.
            m_LoadedAssetCount = ne.LoadedCount;
            m_TotalAssetCount = ne.TotalCount;
            
            // 场景依赖资源加载中
            RefreshProgress();
        }
        
        /// <summary>
        /// 通知加载进度
        /// </summary>
        private void RefreshProgress()
        {
            // Null when the logo path did not fetch a controller, or after OnUpdate cleared it at
            // the end of a switch.
            if (m_SceneLoadingVC != null)
            {
                m_SceneLoadingVC.RefreshProgress(m_LoadedAssetCount, m_TotalAssetCount);
            }
        }

        /// <summary>
        /// 资源加载完成后的回调方法
        /// </summary>
        private void DoAllAssetLoadedHandle()
        {
            // 停止播放上一首音乐
            if (m_BackgroundMusicId > 0 && m_BackgroundMusicId != m_CurrentMusicId)
            {
                // Reached only for a positive id that differs from m_CurrentMusicId: two scenes
                // with id 5 keep the track playing across the switch, id 0 leaves the current
                // music untouched, and after a scene with id 0 the next positive id restarts music
                // even if that track is still playing.
                GameEntry.Sound.StopMusic();
                GameEntry.Sound.PlayMusic(m_BackgroundMusicId);
            }

            m_CurrentMusicId = m_BackgroundMusicId;
            
            // Setting the flag moves the state change into OnUpdate, so it does not happen inside
            // an event handler.
            m_IsChangeSceneComplete = true;

            TimeTest("场景动态实体加载");
        }

        // 加载实体成功回调
        public void LoadEntitySuccess()
        {
            // Each call counts one more loaded asset; with m_TotalAssetCount still 0 from OnEnter,
            // the first call already completes the switch.
            m_LoadedAssetCount++;
            RefreshProgress();
            if (m_LoadedAssetCount >= m_TotalAssetCount)
            {
                // 所有资源加载完成回调
                DoAllAssetLoadedHandle(); 
            }
        }

        private void TimeTest(string msg)
        {
        }
    }
}
