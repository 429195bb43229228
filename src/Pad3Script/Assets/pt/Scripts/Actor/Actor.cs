using UnityEngine;

namespace pt.Actor {
    using Formula;

    /// <summary>
    /// アクター：ゲーム上で存在するキャラクター
    /// </summary>
    public class Actor {
        private int _actorID;
        private int _inCategoryID;

        public Actor(int actorID, int inCategoryID) {
            _actorID = actorID;
            _inCategoryID = inCategoryID;
            // Initialize is virtual and runs here, before any subclass constructor body. Fields a
            // subclass sets in its own constructor are still unset there.
            Initialize();
        }

        /// <summary>
        /// アクターカテゴリ
        /// </summary>
        virtual public ActorCategory Category {
            get { return ActorCategory.NONE; }
        }
        /// <summary>
        /// ステージ上のアクターID
        /// </summary>
        public int ActorID {
            get { return _actorID; }
        }
        /// <summary>
        /// カテゴリ内のアクターID
        /// </summary>
        public int InCategoryID {
            get { return _inCategoryID; }
        }

        virtual protected void Initialize() {

        }

        virtual public void Update() {

        }
    }
}
