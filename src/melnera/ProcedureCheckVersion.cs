using GameFramework;
using GameFramework.Resource;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityGameFramework.Runtime;
using System.Text;
using GameFramework.Event;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;

namespace melnera
{
    public class ProcedureCheckVersion : ProcedureBase
    {
        /// <summary>
        /// 资源初始化是否完成
        /// </summary>
        private bool m_InitResourcesComplete = false;

        /// <summary>
        /// 检测程序地址
        /// </summary>
        private string m_CheckVersionUrl;
        
        protected override void OnEnter(IFsm<IProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);
            m_InitResourcesComplete = false;
          
            m_CheckVersionUrl = "version.txt";
#if UNITY_ANDROID
            m_CheckVersionUrl = "Android/" + m_CheckVersionUrl;
#elif UNITY_IPHONE
            m_CheckVersionUrl = "Ios/" + m_CheckVersionUrl;
#else
            m_CheckVersionUrl = "PC/" + m_CheckVersionUrl;
#endif
            m_CheckVersionUrl = GameEntry.BuiltinData.BuildInfo.CheckVersionUrl + m_CheckVersionUrl;
            GameEntry.webRequest.Get(m_CheckVersionUrl);
            GameEntry.webRequest.RegisterWebDownLoad(m_CheckVersionUrl, OnWebRequestSuccess);
        }

        protected override void OnLeave(IFsm<IProcedureManager> procedureOwner, bool isShutdown)
        {
            base.OnLeave(procedureOwner, isShutdown);
            GameEntry.webRequest.UnRegisterWebDownLoad(m_CheckVersionUrl);
        }

        protected override void OnUpdate(IFsm<IProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);

            if (!m_InitResourcesComplete)
            {
                return;
            }
            
            ChangeState<ProcedurePreload>(procedureOwner);
        }

        private void OnWebRequestSuccess(WebRequestSuccessEventArgs ne)
        {
            if (ne.GetWebResponseBytes() == null)
            {
                GameEntry.Resource.InitResources(OnInitResourcesComplete);
                return;
            }

            string jsonStr = Encoding.UTF8.GetString(ne.GetWebResponseBytes());
            if (string.IsNullOrEmpty(jsonStr))
            {
                GameEntry.Resource.InitResources(OnInitResourcesComplete);
                return;
            }
            
            //去除
            jsonStr = jsonStr.Substring(1);
            VersionInfo versionInfo = Utility.Json.ToObject<VersionInfo>(jsonStr);
            if (versionInfo == null)
            {
                GameEntry.Resource.InitResources(OnInitResourcesComplete);
                return;
            }

            GameEntry.DataService.GetDataService<RoleDataService>().canShowReport = versionInfo.VersionListLength == 1;
            
            float latestGameVersion = 0;
            float curGameVersion = 0;
            
            float.TryParse(versionInfo.LatestGameVersion, out latestGameVersion);
            float.TryParse(Version.GameVersion, out curGameVersion);

            // 判断下载 大版本
            if (curGameVersion < latestGameVersion)
            {
                CheckVersionWindowController.Instance().Start();
                CheckVersionWindowController.Instance().SetContent(versionInfo.LatestGameVersion, versionInfo.UpdateContent);
                CheckVersionWindowController.Instance().SetCallbacks(() =>
                {
                    GameEntry.app.OpenWebURL(versionInfo.GameUpdateUrl);
                    UnityGameFramework.Runtime.GameEntry.Shutdown(ShutdownType.Quit);
                }, () =>
                {
                    UnityGameFramework.Runtime.GameEntry.Shutdown(ShutdownType.Quit);
                });
            }
            else
            {
                GameEntry.Resource.InitResources(OnInitResourcesComplete);
            }
        }
        
        private void OnInitResourcesComplete()
        {
            m_InitResourcesComplete = true;
        }
    }
}
