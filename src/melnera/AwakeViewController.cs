/*
 * Drives the full-screen FairyGUI startup view AwakeMain from AwakePackage through its stages: a
 * splash transition, then status pages picked on the Ctrl_Status controller for checking the
 * resource version, updating resources and loading configs, plus a progress bar whose max and
 * value callers set directly. A single instance is built on the first Instance() call. Its
 * constructor adds the view to GRoot and caches the controller, the tips text field and the
 * progress bar. Destroy disposes all of these.
 */
using FairyGUI;
using GameFramework.Event;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace melnera
{
	/// <summary>
	/// Awake界面。
	/// </summary>
	public class AwakeViewController
	{
		/// <summary>
		/// Created lazily by Instance(). Destroy clears it and removes AwakePackage, so a later
		/// Instance() needs that package added again.
		/// </summary>
		private static AwakeViewController m_Instance;
		// Awake界面
		private GComponent m_View;

		private Controller m_StatusCtrl;

		private GTextField m_TipsTF;

		private GProgressBar m_ProgressBar;

		private AwakeViewController()
		{
			// AwakePackage must already be added to UIPackage before the first Instance() call,
			// because the view is created from it here.
			m_View = UIPackage.CreateObject("AwakePackage", "AwakeMain").asCom;
			m_View.fairyBatching = true;
			m_View.MakeFullScreen();
			GRoot.inst.AddChild(m_View);
			
			// Transition 0 is the splash animation. It is stopped here so that it only runs once
			// PlaySplash is called.
			m_View.GetTransitionAt(0).Stop();

			m_StatusCtrl = m_View.GetController("Ctrl_Status");
			m_TipsTF = m_View.GetChild("TF_Tips").asTextField;
			m_ProgressBar = m_View.GetChild("PB_Progress").asProgress;
		}

			public void PlaySplash(PlayCompleteCallback callback)
		{
			// Plays the same transition that the constructor stopped. The callback fires when the
			// transition completes.
			m_View.GetTransitionAt(0).Play(callback);
		}

		public void SwitchToCheckResourceVersion()
		{
			// Status page index 1 is the version check. Indexes 2 and 3 below also set a localized
			// tip.
			m_StatusCtrl.SetSelectedIndex(1);
		}

		public void SwitchToUpdateResource()
		{
			m_StatusCtrl.SetSelectedIndex(2);
			m_TipsTF.text = GameEntry.Localization.GetString("System.UpdateResources");
		}

		public void SwitchToLoadConfig()
		{
			m_StatusCtrl.SetSelectedIndex(3);
			m_TipsTF.text = GameEntry.Localization.GetString("System.UnzipConfigs");
		}

		public void SetProgressMax(double max)
		{
			m_ProgressBar.max = max;
		}

		public void SetProgressValue(double value)
		{
			m_ProgressBar.value = value;
		}
		public void Destroy()
        {
			// The view is disposed and every reference cleared before the package's assets are
			// unloaded and the package is removed.
			m_View.Dispose();
			m_View = null;
			m_StatusCtrl = null;
			m_TipsTF = null;
			m_ProgressBar = null;
			m_Instance = null;
			UIPackage.GetByName("AwakePackage").UnloadAssets();
			UIPackage.RemovePackage("AwakePackage");
		}

		public static AwakeViewController Instance()
		{
			if (m_Instance == null)
			{
				m_Instance = new AwakeViewController();
			}
			return m_Instance;
		}
	}
}
