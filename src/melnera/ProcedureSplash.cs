/*
 * The splash procedure. On entry it starts the splash view and marks the splash completed, so the
 * first update changes state: to ProcedurePreload in editor resource mode, otherwise to
 * ProcedureCheckVersion. SetSplashCompleted lets other code hold back or release that change.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Fsm;
using GameFramework.Resource;
using GameFramework.Procedure;
using UnityGameFramework.Runtime;


namespace melnera
{
	/// <summary>
	/// 闪屏流程
	/// </summary>
	public class ProcedureSplash : ProcedureBase
	{
		private bool m_SplashCompleted = false;

		protected override void OnEnter(IFsm<IProcedureManager> procedureOwner)
		{
			base.OnEnter(procedureOwner);

			SplashViewController.Instance().Start();

			m_SplashCompleted = true;
		}

		public void SetSplashCompleted(bool complete)
		{
			m_SplashCompleted = complete;
		}

		protected override void OnUpdate(IFsm<IProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
		{
			base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);

			if (m_SplashCompleted == false)
			{
				return;
			}
            ChangeState(procedureOwner, GameEntry.Base.EditorResourceMode ? typeof(ProcedurePreload) : typeof(ProcedureCheckVersion));
		}
	}
}
