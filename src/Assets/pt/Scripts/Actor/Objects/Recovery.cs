using UnityEngine;

namespace pt.Actor {
    public class Recovery : Actor {
        public Recovery(int actorID, int inCategoryID) : base(actorID, inCategoryID) {}

        private RecoveryObject _recoveryObject;

        public override ActorCategory Category {
            get { return ActorCategory.RECOVERY; }
        }

        /// <summary>
        /// リソースの名前
        /// </summary>
        public string ResourceName {
            get;
            private set;
        }
        /// <summary>
        /// 回復率
        /// </summary>
        public float RecoveryRate {
            get {
                // Reads the rate from the prefab's component, not from a spawned instance.
                return _recoveryObject.RecoveryPersent;
            }
        }

        protected override void Initialize () {
            // Random.Range(int, int) excludes the max, so the name is Recovery01 to Recovery03.
            ResourceName = "Recovery0" + Random.Range(1, 4);
            GameObject recoveryPrefab = Resources.Load("MapObject/" + ResourceName) as GameObject;
            _recoveryObject = recoveryPrefab.GetComponent<RecoveryObject>();
        }
    }
}
