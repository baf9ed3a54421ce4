/*
 * Bridges Unity's component lifecycle to the static UtilityManager by forwarding each Unity
 * callback to a matching manager call. On Start, the manager's Start runs first, then SetHelper
 * builds helpers from the configured type names (some paired with serialized scene components) and
 * hands them to the manager's subsystems, and only then does LaterStart run. Update and OnDestroy
 * forward directly, and FixedUpdate reaches netCam only when it is set.
 */
using UnityEngine;

namespace UtilityModuleRuntime
{
	/// <summary>
	/// Fixes the startup order inside Start: SetHelper always runs before LaterStart, so helpers
	/// are in place before later initialization.
	/// </summary>
	public abstract class ModuleBaseComponent : MonoBehaviour
	{
		protected abstract void LaterStart();
		// Unity中的Start和Update不需要按照继承关系从顶层开始调用
		protected virtual void Start()
		{
			SetHelper();
			LaterStart();
		}
		abstract protected void Update();
		abstract protected void FixedUpdate();
		abstract protected void OnDestroy();

		abstract protected void SetHelper();
	}

	public class ModuleComponent : ModuleBaseComponent
	{
        /// <summary>
        /// These names are passed to Helper.CreateHelper, so editing them in the Inspector picks a
        /// different helper type.
        /// </summary>
        [SerializeField] private string m_ModuleHelperTypeName = "UtilityModuleRuntime.DefaultModuleHelper";
        [SerializeField] private string m_NewtonJsonHelperName = "UtilityModuleRuntime.NewtonJsonHelper";
        [SerializeField] private string m_WebRequestHelper = "UtilityModuleRuntime.WebRequestHelper";
        [SerializeField] private string m_OrientationHelper = "UtilityModuleRuntime.OrientationHelper";
		[SerializeField] private string m_DeviceProHelper = "UtilityModuleRuntime.DeviceProHelper";
        [SerializeField] private string m_YouMeHelper = "UtilityModuleRuntime.YouMeHelper";
        [SerializeField] private string m_UniWebViewHelper = "UtilityModuleRuntime.UniWebViewHelper";

		/// <summary>
		/// Relative path passed to webUrl at the start of SetHelper.
		/// </summary>
		[Header("ServieTimeUrl")]
        [SerializeField] private string m_ServieTimeUrl = "/student/user/gettime";

		/// <summary>
		/// Scene instances passed together with their type names for the module, device and YouMe
		/// helpers; the other helpers are built from the name alone.
		/// </summary>
		[SerializeField] private DefaultModuleHelper ModuleHelper;
		[SerializeField] private DeviceProHelper DeviceHelper;
		[SerializeField] private YouMeHelper YouMeHelper;
		/// <summary>
		/// The manager is started before base.Start, so it is running before SetHelper and
		/// LaterStart.
		/// </summary>
		protected override void Start()
		{
			UtilityModule.UtilityManager.Start();
			base.Start();
		}
		protected override void LaterStart()
		{
			UtilityModule.UtilityManager.LaterStart();
		
		}

		/// <summary>
		/// 轮询
		/// </summary>
		protected override void Update()
		{
			UtilityModule.UtilityManager.Update();
		}
		/// <summary>
		/// 物理刷新
		/// </summary>
		protected override void FixedUpdate()
		{
			// Only netCam gets physics-step updates, and only when it exists.
			if (UtilityModule.UtilityManager.netCam != null)
			{
				UtilityModule.UtilityManager.netCam.FixedUpdate();
			}
		}
		/// <summary>
		/// 销毁
		/// </summary>
		protected override void OnDestroy()
		{
			UtilityModule.UtilityManager.Destroy();
		}
		/// <summary>
		/// 设置各个助手
		/// </summary>
		protected override void SetHelper()
		{
			// Set before webUrl is handed to InitWebRequest below.
			UtilityModule.UtilityManager.webUrl.SetServiceTimeUrl(m_ServieTimeUrl);
			//模块运行时Helper
			UtilityModule.IModuleHelper moduleHelper = UtilityModule.Helper.CreateHelper(m_ModuleHelperTypeName, ModuleHelper);
			UtilityModule.UtilityManager.photo.SetHelper(moduleHelper);
			UtilityModule.UtilityManager.webCam.SetHelper(moduleHelper);
            UtilityModule.UtilityManager.netCam.SetHelper(moduleHelper);
			// webrequesthelper 回调 协程 ui
			UtilityModule.IWebRequestHelper webRequestHelper = UtilityModule.Helper.CreateHelper<UtilityModule.IWebRequestHelper>(m_WebRequestHelper);
			UtilityModule.UtilityManager.webRequest.InitWebRequest(UtilityModule.UtilityManager.webUrl, webRequestHelper);
			//陀螺仪角度矫正
			UtilityModule.IOrientationHelper orientationHelper = UtilityModule.Helper.CreateHelper<UtilityModule.IOrientationHelper>(m_OrientationHelper);
			UtilityModule.UtilityManager.orientation.SetOrientationHelper(orientationHelper);

			//设备控制
			UtilityModule.IDeviceProHelper deviceProHelper = UtilityModule.Helper.CreateHelper(m_DeviceProHelper, DeviceHelper);
			UtilityModule.UtilityManager.devicePro.SetDeviceProHelper(deviceProHelper);
			//将Json解析器添加到框架中
			UtilityModule.Json.SetJsonHelper(UtilityModule.Helper.CreateHelper<UtilityModule.IJsonHelper>(m_NewtonJsonHelperName));

			//游密助手

			UtilityModule.IYouMeHelper youMeHelper = UtilityModule.Helper.CreateHelper(m_YouMeHelper, this.YouMeHelper);
			UtilityModule.UtilityManager.youMe.SetYouMeHelper(youMeHelper);
        }
	}
}
