using UnityEngine;

namespace pt.Actor {
    /// <summary>
    /// アクターステータス
    /// </summary>
    public class ActorStatus {
        /// <summary>
        /// Bonuses start at zero, so each Sum value equals its Unit value until something adds to
        /// them.
        /// </summary>
        public ActorStatus(CharacterData originalData) {
            AddAtk = 0.0f;
            AddDef = 0.0f;
            AddHp = 0;
            _original = originalData;
        }
        
        public CharacterData _original;

        /// <summary>
        /// 現在のHP
        /// </summary>
        public int CurrentHp {
            get;
            set;
        }

        /// <summary>
        /// 加算攻撃力
        /// </summary>
        public float AddAtk {
            get;
            set;
        }
        /// <summary>
        /// 加算防御力
        /// </summary>
        public float AddDef {
            get;
            set;
        }
        /// <summary>
        /// 加算HP
        /// </summary>
        public int AddHp {
            get;
            set;
        }

        /// <summary>
        /// 設定された攻撃力
        /// </summary>
        public float UnitAtk {
            get { return _original.UnitAtk; }
        }
        /// <summary>
        /// 設定された防御力
        /// </summary>
        public float UnitDef {
            get { return _original.UnitDef; }
        }
        /// <summary>
        /// 設定されたHP
        /// </summary>
        public float UnitHp {
            get { return _original.UnitHp; }
        }

        /// <summary>
        /// 合計攻撃力
        /// </summary>
        public float SumAtk {
            get { return _original.UnitAtk + AddAtk; }
        }
        /// <summary>
        /// 合計防御力
        /// </summary>
        public float SumDef {
            get { return _original.UnitDef + AddDef; }
        }
        /// <summary>
        /// 合計HP
        /// </summary>
        public int SumHp {
            // SumHp stays an int, while UnitHp gives the same base value widened to float.
            get { return _original.UnitHp + AddHp; }
        }
        
        /// <summary>
        /// キャラクター名
        /// </summary>
        public string Name {
            get { return _original.name; }
        }

        /// <summary>
        /// 生存しているか
        /// </summary>
        public bool IsDead {
            // Zero HP counts as dead, as does any negative value.
            get { return CurrentHp <= 0; }
        }

        public int ActionOfNum {
            get { return _original.ActionOfNum; }
        }

        /// <summary>
        /// The base class returns 0 for all calculated values. The subclasses supply the real
        /// formulas.
        /// </summary>
        virtual public float CalcedAtk {
            get { return 0; }
        }
        virtual public float CalcedDef {
            get { return 0; }
        }
        virtual public float CalcedHp {
            get { return 0; }
        }
    }

    /// <summary>
    /// プレイヤーステータス
    /// </summary>
    public class PlayerStatus : ActorStatus {
        public PlayerStatus(CharacterData originalData) : base(originalData) {}

        /// <summary>
        /// 計算された攻撃力
        /// </summary>
        override public float CalcedAtk {
            get {
                // The formula is looked up and evaluated on every read, with nothing cached.
                return (float)Formula.BatchFormula.Eval(CSVFormula.GetFormula(FormulaLabel.PlayerATK.ToString(), false));
            }
        }
        /// <summary>
        /// 計算された防御力
        /// </summary>
        override public float CalcedDef {
            get {
                return (float)Formula.BatchFormula.Eval(CSVFormula.GetFormula(FormulaLabel.PlayerDEF.ToString(), false));
            }
        }
        /// <summary>
        /// 計算されたHP
        /// </summary>
        override public float CalcedHp {
            get {
                return (float)Formula.BatchFormula.Eval(CSVFormula.GetFormula(FormulaLabel.PlayerHP.ToString(), false));
            }
        }
    }

    /// <summary>
    /// 敵のステータス
    /// </summary>
    public class EnemyStatus : ActorStatus {
        Enemy _enemy;
        /// <summary>
        /// Keeps the Enemy so the formulas can read from it when evaluated.
        /// </summary>
        public EnemyStatus(CharacterData originalData, Enemy enemy) : base(originalData) {
            _enemy = enemy;
        }
        /// <summary>
        /// 計算された攻撃力
        /// int型にキャストして小数点以下を切り捨てている
        /// </summary>
        override public float CalcedAtk {
            get {
                // The int cast truncates toward zero: 12.9 becomes 12 and -1.5 becomes -1.
                return (int)Formula.BatchFormula.EnemyEval(CSVFormula.GetFormula(FormulaLabel.EnemyATK.ToString(), false),_enemy);
            }
        }
        /// <summary>
        /// 計算された防御力(小数点以下は切り捨て)
        /// </summary>
        override public float CalcedDef {
            get {
                return (int)Formula.BatchFormula.EnemyEval(CSVFormula.GetFormula(FormulaLabel.EnemyDEF.ToString(), false),_enemy);
            }
        }
        /// <summary>
        /// 計算されたHP(小数点以下は切り捨て)
        /// </summary>
        override public float CalcedHp {
            get {
                return (int)Formula.BatchFormula.EnemyEval(CSVFormula.GetFormula(FormulaLabel.EnemyHP.ToString(), false),_enemy);
            }
        }
    }

}
