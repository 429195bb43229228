using UnityEngine;

namespace pt.Actor {
    /// <summary>
    /// プレイヤーアクター
    /// </summary>
    public class Player : Actor {
        /// <summary>
        /// The base constructor runs Initialize before this body, and Status stays null until
        /// InitializeStatus is called.
        /// </summary>
        public Player(int actorID, int inCategoryID) : base(actorID, inCategoryID) {}

        private ActorStatus _paramData;

        public override ActorCategory Category {
            get { return ActorCategory.PLAYER; }
        }
        public ActorStatus Status {
            get { return _paramData; }
        }

        /// <summary>
        /// 装備している武器
        /// </summary>
        public EquipData Weapon {
            get;
            set;
        }
        /// <summary>
        /// 装備している盾
        /// </summary>
        public EquipData Shield {
            get;
            set;
        }
        /// <summary>
        /// 着ている服
        /// </summary>
        public CostumeParams Costume {
            get;
            set;
        }

        protected override void Initialize () {
            Weapon = null;
            Shield = null;
            // The default costume is the first CostumeList entry, so an empty list throws here.
            Costume = Resources.Load<CostumeList>(Define.Define.SCRIPTABLE_ROOT + "CharacterData/Player/CostumeList").list[0];
        }

        /// <summary>
        /// ステータスの初期化
        /// </summary>
        public void InitializeStatus() {
            string characterDataName = Define.Define.SCRIPTABLE_ROOT + "CharacterData/Player/PlayerData";
            _paramData = new PlayerStatus(Resources.Load<CharacterData>(characterDataName));
            // HP starts full, at the calculated HP truncated to an int.
            _paramData.CurrentHp = (int)_paramData.CalcedHp;
        }

        public override string ToString() {
            // Needs InitializeStatus to have run, since Status is dereferenced.
            return string.Format("ActorCategory:{0}\n Status:{1}\n Weapon:{2}\n Shield:{3}\n Costume:{4}"
                , Category.ToString()
                , this.Status.ToString()
                , (Weapon == null ? "null" : Weapon.ToString())
                , (Shield == null ? "null" : Shield.ToString())
                , (Costume == null ? "null" : Costume.ToString()));
        }
    }
}
