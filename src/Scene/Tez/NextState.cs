namespace Tez
{
    /// <summary>
    /// ステート T への遷移
    /// </summary>
    public class NextState<T> where T : StateBehaviour
    {
        private readonly TezFSM _stateMachine;

        /// <summary>
        /// 遷移に使うステートマシンを指定する
        /// </summary>
        public NextState(TezFSM stateMachine)
        {
            _stateMachine = stateMachine;
        }

        /// <summary>
        /// ステート T へ遷移する(sceneName が空でなければそのシーンを読み込む)
        /// </summary>
        public void Transition(string sceneName = "")
        {
            _stateMachine.Transition(_stateMachine.FindState<T>(), sceneName);
        }
    }
}
