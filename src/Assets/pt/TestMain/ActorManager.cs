using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace pt.ActorManager {
    /// <summary>
    /// アクターの管理
    /// </summary>
    public class ActorManager {
        private pt.TestMain.TestMain _parent;
        
        public ActorManager(pt.TestMain.TestMain parent) {
            _parent = parent;
        }

        /// <summary>
        /// Position in OnStageActors. It starts at 0 and only NextActor advances it.
        /// </summary>
        private int _currentIndex;

        public void ResetStage() {
            _currentIndex = 0;
        }

        /// <summary>
        /// 次のアクターが存在するか
        /// true:存在する
        /// false:存在しない
        /// </summary>
        public bool IsExistNextActor() {
            // False only when the current index is the last one. With 3 actors it is false at
            // index 2.
            return (_parent.OnStageActors.Count == _currentIndex + 1) ? false : true;
        }
        public pt.Actor.Actor CurrentActor() {
            // Throws when no actors are on stage.
            return _parent.OnStageActors[_currentIndex];
        }

        /// <summary>
        /// 次のアクターを返す
        /// </summary>
        public pt.Actor.Actor NextActor() {
            // At the last actor this returns null without moving the index.
            if(_currentIndex + 1 == _parent.OnStageActors.Count) {
                return null;
            }
            return _parent.OnStageActors[++_currentIndex];
        }

        /// <summary>
        /// 指定したカテゴリのアクターが存在する数
        /// </summary>
        public int CountOfActorInCategory(pt.Actor.ActorCategory category) {
            return _parent.OnStageActors.Where(x => x.Category == category).Count();
        }

        /// <summary>
        /// 指定したカテゴリ内の次のアクターを返す
        /// </summary>
        public pt.Actor.Actor NextSpetialCategoryActor(pt.Actor.ActorCategory category) {
            // Searches only actors after the current one and returns null if none match.
            return CurrentIndexAfterActors().Where(x => x.Category == category).FirstOrDefault();
        }

        /// <summary>
        /// 現在のインデックスより後のアクターの配列
        /// </summary>
        public List<pt.Actor.Actor> CurrentIndexAfterActors() {
            // Returns a new list, so changes to it do not touch OnStageActors.
            return _parent.OnStageActors.Skip(_currentIndex + 1).ToList();
        }
    }
}
