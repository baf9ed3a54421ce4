// Stand-in for GameFramework.Procedure and UnityGameFramework.Runtime.ProcedureComponent: the procedures are the states of one FSM.
using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityEngine;

namespace GameFramework.Procedure
{
    public interface IProcedureManager
    {
        ProcedureBase CurrentProcedure { get; }
    }

    public abstract class ProcedureBase : FsmState<IProcedureManager>
    {
    }
}

namespace UnityGameFramework.Runtime
{
    public sealed class ProcedureComponent : GameFrameworkComponent, IProcedureManager
    {
        // Set by the host before the object is activated.
        public string[] AvailableProcedureTypeNames = new string[0];
        public string EntranceProcedureTypeName;

        private Fsm<IProcedureManager> m_Fsm;

        public ProcedureBase CurrentProcedure
        {
            get { return m_Fsm == null ? null : (ProcedureBase)m_Fsm.CurrentState; }
        }

        /// <summary>
        /// Bad procedure type names or a missing entrance throw here, whereas Game Framework logs
        /// an error and stops starting procedures.
        /// </summary>
        private void Start()
        {
            List<ProcedureBase> procedures = new List<ProcedureBase>();
            Type entranceType = null;
            foreach (string typeName in AvailableProcedureTypeNames)
            {
                Type type = Utility.Assembly.GetType(typeName);
                if (type == null || !typeof(ProcedureBase).IsAssignableFrom(type))
                {
                    throw new GameFrameworkException(Utility.Text.Format("Can not find procedure type '{0}'.", typeName));
                }

                procedures.Add((ProcedureBase)Activator.CreateInstance(type));
                if (typeName == EntranceProcedureTypeName)
                {
                    entranceType = type;
                }
            }

            if (entranceType == null)
            {
                throw new GameFrameworkException(Utility.Text.Format("Entrance procedure '{0}' is not available.", EntranceProcedureTypeName));
            }

            m_Fsm = new Fsm<IProcedureManager>(procedures);
            StartCoroutine(StartEntrance(entranceType));
        }

        // The entrance starts at the end of the first frame, when every component has started.
        private IEnumerator StartEntrance(Type entranceType)
        {
            yield return new WaitForEndOfFrame();
            m_Fsm.Start(entranceType);
        }

        private void Update()
        {
            if (m_Fsm != null && m_Fsm.CurrentState != null)
            {
                m_Fsm.Update(Time.deltaTime, Time.unscaledDeltaTime);
            }
        }

        protected override void OnDestroy()
        {
            if (m_Fsm != null)
            {
                m_Fsm.Shutdown();
                m_Fsm = null;
            }

            base.OnDestroy();
        }
    }
}
