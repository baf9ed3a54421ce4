// Stand-in for GameFramework's finite state machine (IFsm, FsmState, data variables) and UnityGameFramework's VarInt/VarObject.
using System;
using System.Collections.Generic;

namespace GameFramework
{
    public abstract class Variable
    {
        public abstract object GetValue();
    }

    public abstract class Variable<T> : Variable
    {
        public T Value { get; set; }

        public override object GetValue()
        {
            return Value;
        }
    }
}

namespace UnityGameFramework.Runtime
{
    public sealed class VarInt : GameFramework.Variable<int>
    {
        public VarInt()
        {
        }

        public VarInt(int value)
        {
            Value = value;
        }

        public static implicit operator VarInt(int value)
        {
            return new VarInt(value);
        }

        public static implicit operator int(VarInt value)
        {
            return value.Value;
        }
    }

    public sealed class VarObject : GameFramework.Variable<object>
    {
        public VarObject()
        {
        }

        public VarObject(object value)
        {
            Value = value;
        }
    }
}

namespace GameFramework.Fsm
{
    public interface IFsm<T> where T : class
    {
        bool HasData(string name);
        TData GetData<TData>(string name) where TData : Variable;
        void SetData<TData>(string name, TData data) where TData : Variable;
        bool RemoveData(string name);
    }

    public abstract class FsmState<T> where T : class
    {
        protected internal virtual void OnInit(IFsm<T> fsm)
        {
        }

        protected internal virtual void OnEnter(IFsm<T> fsm)
        {
        }

        protected internal virtual void OnUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds)
        {
        }

        protected internal virtual void OnLeave(IFsm<T> fsm, bool isShutdown)
        {
        }

        protected internal virtual void OnDestroy(IFsm<T> fsm)
        {
        }

        protected void ChangeState<TState>(IFsm<T> fsm) where TState : FsmState<T>
        {
            ((Fsm<T>)fsm).ChangeState(typeof(TState));
        }

        protected void ChangeState(IFsm<T> fsm, Type stateType)
        {
            ((Fsm<T>)fsm).ChangeState(stateType);
        }
    }

    internal sealed class Fsm<T> : IFsm<T> where T : class
    {
        private readonly Dictionary<Type, FsmState<T>> m_States = new Dictionary<Type, FsmState<T>>();
        private readonly Dictionary<string, Variable> m_Datas = new Dictionary<string, Variable>();

        /// <summary>
        /// A duplicate state type throws ArgumentException from Dictionary.Add, where Game
        /// Framework throws a GameFrameworkException instead.
        /// </summary>
        public Fsm(IEnumerable<FsmState<T>> states)
        {
            foreach (FsmState<T> state in states)
            {
                m_States.Add(state.GetType(), state);
                state.OnInit(this);
            }
        }

        public FsmState<T> CurrentState { get; private set; }

        /// <summary>
        /// Start enters the state even when the machine is already running, whereas Game Framework
        /// throws when an FSM is started a second time.
        /// </summary>
        public void Start(Type stateType)
        {
            CurrentState = GetState(stateType);
            CurrentState.OnEnter(this);
        }

        public void Update(float elapseSeconds, float realElapseSeconds)
        {
            if (CurrentState != null)
            {
                CurrentState.OnUpdate(this, elapseSeconds, realElapseSeconds);
            }
        }

        /// <summary>
        /// There is no check for a current state here, whereas Game Framework throws a
        /// GameFrameworkException when the current state is invalid.
        /// </summary>
        public void ChangeState(Type stateType)
        {
            FsmState<T> state = GetState(stateType);
            CurrentState.OnLeave(this, false);
            CurrentState = state;
            CurrentState.OnEnter(this);
        }

        public void Shutdown()
        {
            if (CurrentState != null)
            {
                CurrentState.OnLeave(this, true);
                CurrentState = null;
            }

            foreach (FsmState<T> state in m_States.Values)
            {
                state.OnDestroy(this);
            }

            m_States.Clear();
            m_Datas.Clear();
        }

        public bool HasData(string name)
        {
            return m_Datas.ContainsKey(name);
        }

        /// <summary>
        /// An empty data name is accepted here, whereas Game Framework throws for a null or empty
        /// data name.
        /// </summary>
        public TData GetData<TData>(string name) where TData : Variable
        {
            Variable data;
            return m_Datas.TryGetValue(name, out data) ? (TData)data : null;
        }

        public void SetData<TData>(string name, TData data) where TData : Variable
        {
            m_Datas[name] = data;
        }

        public bool RemoveData(string name)
        {
            return m_Datas.Remove(name);
        }

        private FsmState<T> GetState(Type stateType)
        {
            FsmState<T> state;
            if (stateType == null || !m_States.TryGetValue(stateType, out state))
            {
                throw new GameFrameworkException(Utility.Text.Format("FSM can not find state '{0}'.", stateType == null ? "<null>" : stateType.FullName));
            }

            return state;
        }
    }
}
