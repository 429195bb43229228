using UnityEngine;

namespace Tez
{
    /// <summary>
    /// TezFSM の一つのステート(FSM と同じ GameObject に付ける)
    /// </summary>
    public class StateBehaviour : MonoBehaviour
    {
        /// <summary>
        /// このステートを持つステートマシン(FSM の Start で設定される)
        /// </summary>
        public TezFSM StateMachine { get; set; }

        /// <summary>
        /// FSM の Start で一度だけ呼ばれる初期化(既定では何もしない)
        /// </summary>
        public virtual void Initialize()
        {
            // 派生ステートが必要なときだけ上書きする
        }

        /// <summary>
        /// ステートに入ったときに呼ばれる(既定では何もしない)
        /// </summary>
        public virtual void StateBegin()
        {
            // 派生ステートが必要なときだけ上書きする
        }

        /// <summary>
        /// 現在のステートである間、毎フレーム呼ばれる(既定では何もしない)
        /// </summary>
        public virtual void StateUpdate()
        {
            // 派生ステートが必要なときだけ上書きする
        }

        /// <summary>
        /// ステートを出るときに呼ばれる(既定では何もしない)
        /// </summary>
        public virtual void StateEnd()
        {
            // 派生ステートが必要なときだけ上書きする
        }
    }
}
