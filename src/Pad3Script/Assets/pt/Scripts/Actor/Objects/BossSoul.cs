using UnityEngine;

namespace pt.Actor {
    /// <summary>
    /// An actor in the BOSS_SOUL category with no state beyond Actor.
    /// </summary>
    public class BossSoul : Actor {
        public BossSoul(int actorID, int inCategoryID) : base(actorID, inCategoryID) {}

        public override ActorCategory Category {
            get { return ActorCategory.BOSS_SOUL; }
        }
    }
}
