/*
 * Switches between StateBehaviour components on the same GameObject. Start binds each one to this
 * machine and initializes it, then begins the serialized start state. Transition only records the
 * request, loading a scene at once if a name is given. Update applies the request on a later frame
 * by ending the current state and beginning the next, then calls StateUpdate on whichever state is
 * current.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tez
{
    /// <summary>
    /// 同じ GameObject に付いた StateBehaviour を切り替えるステートマシン
    /// 遷移は要求したフレームより後のフレームの Update で行うので、
    /// シーンを読み込んでから始まるステートはそのシーンのオブジェクトを使える
    /// </summary>
    public class TezFSM : MonoBehaviour
    {
        [SerializeField]
        private StateBehaviour _startState;

        private StateBehaviour _currentState;
        private StateBehaviour _nextState;
        /// <summary>
        /// Update compares this frame number against the current one, so a switch never happens in
        /// the frame it was requested.
        /// </summary>
        private int _requestFrame;

        /// <summary>
        /// 最初のステート
        /// </summary>
        public StateBehaviour StartState
        {
            get { return _startState; }
        }

        /// <summary>
        /// 現在のステート
        /// </summary>
        public StateBehaviour CurrentState
        {
            get { return _currentState; }
        }

        /// <summary>
        /// 指定した名前のアクティブな GameObject に付いた FSM を探す
        /// </summary>
        public static TezFSM FindFSM(string name)
        {
            GameObject obj = GameObject.Find(name);
            return obj != null ? obj.GetComponent<TezFSM>() : null;
        }

        /// <summary>
        /// この FSM のステートを型で探す
        /// </summary>
        public T FindState<T>() where T : StateBehaviour
        {
            return GetComponent<T>();
        }

        /// <summary>
        /// next への遷移を要求する(sceneName が空でなければすぐにそのシーンを読み込む)
        /// </summary>
        public void Transition(StateBehaviour next, string sceneName)
        {
            if (!string.IsNullOrEmpty(sceneName))
            {
                SceneManager.LoadScene(sceneName);
            }
            // A second request made before the switch replaces the first; only the latest state is
            // entered.
            _nextState = next;
            _requestFrame = Time.frameCount;
        }

        void Start()
        {
            // Initialize runs for every state before any StateBegin, so the start state begins
            // with its siblings already set up.
            foreach (StateBehaviour state in GetComponents<StateBehaviour>())
            {
                state.StateMachine = this;
                state.Initialize();
            }

            _currentState = _startState;
            if (_currentState != null)
            {
                _currentState.StateBegin();
            }
        }

        void Update()
        {
            if (_nextState != null && Time.frameCount > _requestFrame)
            {
                StateBehaviour next = _nextState;
                // The request is cleared before StateEnd and StateBegin run, so a Transition
                // requested from inside them survives for a later frame instead of being erased.
                _nextState = null;
                if (_currentState != null)
                {
                    _currentState.StateEnd();
                }
                _currentState = next;
                _currentState.StateBegin();
            }

            if (_currentState != null)
            {
                _currentState.StateUpdate();
            }
        }
    }
}
