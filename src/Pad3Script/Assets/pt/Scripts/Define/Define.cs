using UnityEngine;

namespace pt.Define {
    public static class Define {

        /// <summary>
        /// Ends with a slash so resource names append directly, as in "Scriptables/" +
        /// "CharacterData/…".
        /// </summary>
        public static readonly string SCRIPTABLE_ROOT = "Scriptables/";

        public static readonly string LOG_TEXT_DIRECTRY = "Assets/CSVOutput/BatchLogData/";

        /// <summary>
        /// プレイヤーが何回死ねるか
        /// </summary>
        public static readonly int REBORN_MAX = 100;
    }
}
