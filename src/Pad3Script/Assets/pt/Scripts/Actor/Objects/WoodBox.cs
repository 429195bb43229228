using UnityEngine;

namespace pt.Actor {
    public class WoodBox : Actor {
        /// <summary>
        /// An actor in the WOOD_BOX category with no state beyond Actor.
        /// </summary>
        public WoodBox(int actorID, int inCategoryID) : base(actorID, inCategoryID) {}

        public override ActorCategory Category {
            get { return ActorCategory.WOOD_BOX; }
        }
    }
}
