using UnityEngine;

namespace pt.Actor {
    /// <summary>
    /// 敵アクター
    /// </summary>
    public class Enemy : Actor {
        public Enemy(int actorID, int inCategoryID, CharacterData charaData) : base(actorID, inCategoryID) {
            // The status is built after the base constructor has run Initialize. HP starts at the
            // calculated HP.
            _paramData = new EnemyStatus(charaData, this);
            _paramData.CurrentHp = (int)_paramData.CalcedHp;
        }

        private ActorStatus _paramData;

        public override ActorCategory Category {
            get { return ActorCategory.ENEMY; }
        }
        public ActorStatus Status {
            get { return _paramData; }
        }
    }
}
