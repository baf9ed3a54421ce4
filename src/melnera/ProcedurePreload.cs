/*
 * The preload procedure. On entry it subscribes to config, data table and dictionary load events,
 * clears m_LoadedFlag, and starts loading the Default dictionary, each listed data table and each
 * UI package. It then sets up custom UI, common assets, the button sound and UI sound volume. Each
 * load adds a key such as "DataTable.UIView" as false, and a handler or the synchronous code sets
 * it to true. OnUpdate waits until all flags are true and the splash view reports closed, then
 * destroys that view and changes to ProcedureLogin.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.SceneManagement;
using FairyGUI;
using UnityGameFramework.Runtime;
using System.Collections.Generic;

namespace melnera
{
	/// <summary>
	/// 预加载资源阶段。
	/// </summary>
	public class ProcedurePreload : ProcedureBase
	{
		/// <summary>
		/// Each name becomes a "DataTable.{name}" flag and a load request.
		/// </summary>
		private readonly string[] m_DataTables = new string[] { "UIView", "RichText" };

		/// <summary>
		/// Maps a load key to whether it is done. Keys are added with Add, so the same key added
		/// twice in one entry throws ArgumentException.
		/// </summary>
		private Dictionary<string, bool> m_LoadedFlag = new Dictionary<string, bool>();

		/// <summary>
		/// Added synchronously, in this order. CommonPackage comes first and later steps read
		/// assets from it.
		/// </summary>
		private readonly string[] m_UIPackages = new string[] {
			"CommonPackage",
			"LoginPackage",
			"HomePagePackage",
			"DeviceProPackage",
			"SettingPackage",
			"CoursePlayBackPackage",
			"CourseDetialPackage",
			"BeInClassPackage",
			"BuylessonBackPackage",
			"BeInClassMainPackage",
			"LoadingPackage",
			"SelectCoursePackage"

		};
		/// <summary>
		/// Asset paths that LoadShader loads one after another.
		/// </summary>
		private readonly string[] m_ShaderAsset = new string[] {
			AssetUtility.GetShaderAsset("FogCG.cginc"),
		};

		/// <summary>
		/// A step counter passed to UpdateProgress and incremented after each finished step.
		/// </summary>
		private int m_ProgressValue = 0;

		protected override void OnEnter(GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager> procedureOwner)
		{
			base.OnEnter(procedureOwner);

			GameEntry.Event.Subscribe(LoadConfigSuccessEventArgs.EventId, OnLoadConfigSuccess);
			GameEntry.Event.Subscribe(LoadConfigFailureEventArgs.EventId, OnLoadConfigFailure);
			GameEntry.Event.Subscribe(LoadDataTableSuccessEventArgs.EventId, OnLoadDataTableSuccess);
			GameEntry.Event.Subscribe(LoadDataTableFailureEventArgs.EventId, OnLoadDataTableFailure);
			GameEntry.Event.Subscribe(LoadDictionarySuccessEventArgs.EventId, OnLoadDictionarySuccess);
			GameEntry.Event.Subscribe(LoadDictionaryFailureEventArgs.EventId, OnLoadDictionaryFailure);
			// Clearing before PreloadResources means keys from an earlier entry do not make Add
			// throw.
			m_LoadedFlag.Clear();
			PreloadResources();
		}

		protected override void OnLeave(GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager> procedureOwner, bool isShutdown)
		{
			GameEntry.Event.Unsubscribe(LoadConfigSuccessEventArgs.EventId, OnLoadConfigSuccess);
			GameEntry.Event.Unsubscribe(LoadConfigFailureEventArgs.EventId, OnLoadConfigFailure);
			GameEntry.Event.Unsubscribe(LoadDataTableSuccessEventArgs.EventId, OnLoadDataTableSuccess);
			GameEntry.Event.Unsubscribe(LoadDataTableFailureEventArgs.EventId, OnLoadDataTableFailure);
			GameEntry.Event.Unsubscribe(LoadDictionarySuccessEventArgs.EventId, OnLoadDictionarySuccess);
			GameEntry.Event.Unsubscribe(LoadDictionaryFailureEventArgs.EventId, OnLoadDictionaryFailure);
			base.OnLeave(procedureOwner, isShutdown);
		}

		protected override void OnUpdate(GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
		{
			base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);
			// All flags are added synchronously in OnEnter, so the set is never empty by the time
			// this runs.
			foreach (bool loaded in m_LoadedFlag.Values)
			{
				if (!loaded)
				{
					return;
				}
			}
			// Even with every load done, the change waits frame by frame until the splash view
			// reports IsClose.
			if (SplashViewController.Instance().IsClose)
			{
				SplashViewController.Instance().Destroy();
				ChangeState<ProcedureLogin>(procedureOwner);
			}
		}

		private void PreloadResources()
		{
			LoadDictionary("Default");
			foreach (string dataTableName in m_DataTables)
			{
				LoadDataTable(dataTableName);
			}
			foreach (string uiPackage in m_UIPackages)
			{
				// The flag is added as false, and AddPackage runs on the same call before the flag
				// is set true below. The flag is therefore true before any OnUpdate.
				m_LoadedFlag.Add(Utility.Text.Format("UIPackage.{0}", uiPackage), false);
				GameEntry.FairyGUI.AddPackage(uiPackage);
				UpdateProgress(m_ProgressValue++);
				m_LoadedFlag[Utility.Text.Format("UIPackage.{0}", uiPackage)] = true;
			}
			// 设置自定义组件工厂
			m_LoadedFlag.Add("CustomUI", false);
			// Custom UI setup follows all package adds. The next lines load CommonPackage assets
			// and its ButtonSound item, which need that package from the loop above.
			GameEntry.FairyGUI.ConfigCustomUI();
			// 预加载一些公共资源
			UIPackage.GetByName("CommonPackage").LoadAllAssets();
			// 设置点击声音
			UIConfig.buttonSound = (NAudioClip)UIPackage.GetItemAssetByURL("ui://CommonPackage/ButtonSound");
			// 设置UI音效
			GRoot.inst.soundVolume = GameEntry.Setting.GetFloat("Setting.UISoundVolume");

			UpdateProgress(m_ProgressValue++);
			// Set only after the sound volume is applied, so OnUpdate cannot move on before then.
			m_LoadedFlag["CustomUI"] = true;
		}

		/// <summary>
		/// Loads the shader at shaderIndex. Its success callback increments the index and loads the
		/// next, so the chain stops past the end. For example, with one asset, index 0 loads, the
		/// callback makes it 1, and 1 &lt; 1 fails.
		/// </summary>
		private void LoadShader(int shaderIndex = 0)
		{
			if (shaderIndex >= m_ShaderAsset.Length)
			{
				return;
			}
			string shaderAssetName = m_ShaderAsset[shaderIndex];
			GameEntry.Resource.LoadAsset(shaderAssetName, new LoadAssetCallbacks((string assetName, object asset, float duration, object userData) =>
			{
				if (++shaderIndex < m_ShaderAsset.Length)
					LoadShader(shaderIndex);
			}));
		}

		private void LoadConfig(string configName)
		{
			// Passing this as user data lets OnLoadConfigSuccess ignore loads requested by others.
			m_LoadedFlag.Add(Utility.Text.Format("Config.{0}", configName), false);
			GameEntry.Config.LoadConfig(configName, this);
		}

		private void LoadDataTable(string dataTableName)
		{
			m_LoadedFlag.Add(Utility.Text.Format("DataTable.{0}", dataTableName), false);
			GameEntry.DataTable.LoadDataTable(dataTableName, this);
		}

		private void LoadDictionary(string dictionaryName)
		{
			m_LoadedFlag.Add(Utility.Text.Format("Dictionary.{0}", dictionaryName), false);
			GameEntry.Localization.LoadDictionary(dictionaryName, this);
		}

		private void OnLoadConfigSuccess(object sender, GameEventArgs e)
		{
			LoadConfigSuccessEventArgs ne = (LoadConfigSuccessEventArgs)e;
			// Ignores events for loads that other requesters started.
			if (ne.UserData != this)
			{
				return;
			}

			m_LoadedFlag[Utility.Text.Format("Config.{0}", ne.ConfigName)] = true;
			UpdateProgress(m_ProgressValue++);
		}

		private void OnLoadConfigFailure(object sender, GameEventArgs e)
		{
			LoadConfigFailureEventArgs ne = (LoadConfigFailureEventArgs)e;
		}

		private void OnLoadDataTableSuccess(object sender, GameEventArgs e)
		{
			LoadDataTableSuccessEventArgs ne = (LoadDataTableSuccessEventArgs)e;
			// Sets the flag by indexer with no UserData check. A table name not loaded here
			// therefore adds a true entry instead of throwing.
			m_LoadedFlag[Utility.Text.Format("DataTable.{0}", ne.DataTableName)] = true;
			UpdateProgress(m_ProgressValue++);
		}

		private void OnLoadDataTableFailure(object sender, GameEventArgs e)
		{
			LoadDataTableFailureEventArgs ne = (LoadDataTableFailureEventArgs)e;
			// The failure is reported and the table counted as done, so the preload does not wait for ever.
			Log.Error(Utility.Text.Format("Can not load data table '{0}' with error message '{1}'.", ne.DataTableName, ne.ErrorMessage));
			m_LoadedFlag[Utility.Text.Format("DataTable.{0}", ne.DataTableName)] = true;
		}

		private void OnLoadDictionarySuccess(object sender, GameEventArgs e)
		{
			LoadDictionarySuccessEventArgs ne = (LoadDictionarySuccessEventArgs)e;
			// Ignores events for dictionaries that other requesters loaded.
			if (ne.UserData != this)
			{
				return;
			}

			m_LoadedFlag[Utility.Text.Format("Dictionary.{0}", ne.DictionaryName)] = true;
			UpdateProgress(m_ProgressValue++);
		}

		private void OnLoadDictionaryFailure(object sender, GameEventArgs e)
		{
			LoadDictionaryFailureEventArgs ne = (LoadDictionaryFailureEventArgs)e;
			if (ne.UserData != this)
			{
				return;
			}

			// The failure is reported and the dictionary counted as done, so the preload does not wait for ever.
			Log.Error(Utility.Text.Format("Can not load dictionary '{0}' with error message '{1}'.", ne.DictionaryName, ne.ErrorMessage));
			m_LoadedFlag[Utility.Text.Format("Dictionary.{0}", ne.DictionaryName)] = true;
		}

		private void UpdateProgress(int value)
		{
		}
	}
}
