using UnityEngine;

namespace pt.Actor {
    /// <summary>
    /// かぎ
    /// </summary>
    public class Key : Actor {
        /// <summary>
        /// An actor in the KEY category with no state beyond Actor.
        /// </summary>
        public Key(int actorID, int inCategoryID) : base(actorID, inCategoryID) {}

        public override ActorCategory Category {
            get { return ActorCategory.KEY ; }
        }
    }
}
