using UnityEngine;

namespace pt.Actor {
    using Define;

    public class TreasureBox : Actor {
        private MapData _mapData;
        public TreasureBox(int actorID, int inCategoryID, MapData mapData) : base(actorID, inCategoryID) {
            // This is set after the base constructor has run Initialize, so an Initialize override
            // would see null.
            _mapData = mapData;
        }

        public override ActorCategory Category {
            get { return ActorCategory.TREASURE_BOX; }
        }
    }
}
