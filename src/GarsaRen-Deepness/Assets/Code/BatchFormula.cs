using UnityEngine;


using System.Collections.Generic;

using pt.TestMain;

using pt.Actor;

namespace pt.Formula
{
    using Enemy = pt.Actor.Enemy;
    using Player = pt.Actor.Player;
    /// <summary>
    /// 数式の計算を行うクラス
    /// </summary>
    public class BatchFormula : FormulaCalc
    {
        /// <summary>
        /// Set to true to log each formula before and after its variables are replaced with
        /// numbers.
        /// </summary>
        public static readonly bool CALC_LOG = false;
        
        /// <summary>
        /// 各ステータスを取るために参照が必要です
        /// </summary>
        public static TestMain.TestMain TestMain { get; set; }

        /// <summary>
        /// 数式を計算するメソッド
        /// </summary>
        public static double Eval(string formula)
        {
            // まず ' ' 空白文字を除去できるか確認する
            List<char> listCharFormula = new List<char>(formula);
            
            // 空白文字を除去する
            listCharFormula.RemoveAll(x => (x == ' '));

            // 数値化できない文字列を数値に変換する
            // [DEATK]など => true
            // 他   など   => false
            char[] charFormula = listCharFormula.ToArray();
            // No enemy or actors are passed, so formulas evaluated here may use only variables
            // read from TestMain, constants or number ranges; eATK, eDEF, eHP and the target and
            // my variables need objects this overload never supplies.
            string planeFormula = ConvertToPlaneFormula(charFormula);

            // Only the space character was removed above; tabs and other whitespace are still in
            // the formula given to Parse.
            Node node = Parse(planeFormula.ToCharArray());
            double result = Eval(node);

            return result;
        }

        /// <summary>
        /// エネミー用の数式計算メソッド
        /// </summary>
        public static double EnemyEval(string formula, Enemy enemy)
        {
            // まず ' ' 空白文字を除去できるか確認する
            List<char> listCharFormula = new List<char>(formula);

            // 空白文字を除去する
            listCharFormula.RemoveAll(x => (x == ' '));

            // 数値化できない文字列を数値に変換する
            // [DEATK]など => true
            // 他   など   => false
            char[] charFormula = listCharFormula.ToArray();
            // The enemy is used only by eATK, eDEF and eHP; the target and my variables still need
            // a DamageEval call.
            string planeFormula = ConvertToPlaneFormula(charFormula, enemy);

            Node node = Parse(planeFormula.ToCharArray());
            double result = Eval(node);

            return result;
        }

        /// <summary>
        /// ダメージ計算用のメソッド
        /// </summary>
        public static double DamageEval(string formula, Actor.Actor attacker, Actor.Actor target)
        {
            // まず ' ' 空白文字を除去できるか確認する
            List<char> listCharFormula = new List<char>(formula);

            // 空白文字を除去する
            listCharFormula.RemoveAll(x => (x == ' '));

            // 数値化できない文字列を数値に変換する
            // [DEATK]など => true
            // 他   など   => false
            char[] charFormula = listCharFormula.ToArray();
            // No enemy is passed, so damage formulas must read stats through the target and my
            // variables rather than eATK, eDEF or eHP.
            string planeFormula = ConvertToPlaneFormula(charFormula, null ,  attacker, target);

            Node node = Parse(planeFormula.ToCharArray());
            double result = Eval(node);

            return result;
        }



        /// <summary>
        /// 渡された文字列に変数が含まれているか確認し、変数を数値へと変換し戻す
        /// </summary>
        /// <param name="c">確認対象</param>
        /// <returns>変換後文字列</returns>
        public static string ConvertToPlaneFormula(char[] c, Enemy enemy = null, Actor.Actor attacker = null, Actor.Actor target = null)
        {
            string result = string.Empty;

            if (CALC_LOG)
            {
                Debug.Log("Before convert : " + new string(c));
            }

            // A bracketed name is replaced by its value and every other character is copied
            // unchanged, so "[pHP]*2" becomes the player's HP followed by "*2".
            for (int i = 0; i < c.Length; i++)
            {
                switch (c[i])
                {
                    case '[':

                        // 変数が含まれていた場合はここに来る
                        // 該当する変数を取得する
                        string variable = FormulaCalc.VariableCheck(c, i);

                        result += VariableConverter(variable, enemy, attacker, target);

                        // For "[pHP]+1" with the name "pHP" found at i = 0, this gives 0 + 3 + 1 =
                        // 4 and the loop's own increment moves to 5, the '+', so the name and its
                        // closing bracket are not copied.
                        i += (variable.Length + 1);

                        break;

                    // A ']' reached here on its own is dropped from the output.
                    case ']':
                        break;

                    default:
                        result += (c[i]);
                        break;
                }
            }

            if (CALC_LOG)
            {
                Debug.Log("After convert : " + result);
            }

            return result;
        }

        /// <summary>
        /// 主に変数を数値に変換する処理ですが、数値を検査して指定の範囲内でランダムな数を返すこともあります。
        /// </summary>
        /// <param name="variable">検査する文字列</param>
        /// <returns>検査後文字列</returns>
        private static string VariableConverter(string variable, Enemy enemy = null,  Actor.Actor attacker = null, Actor.Actor target = null)
        {
            // A cast stays null unless the actor is exactly that type, so an actor that is neither
            // an Enemy nor a Player leaves both null.
            Enemy enemyCasted = (target is Enemy) ? (Enemy)target : null;
            Player playerCasted = (target is Player) ? (Player)target : null;

            Enemy attackEnemyCasted = (attacker is Enemy) ? (Enemy)attacker : null;
            Player attackPlayerCasted = (attacker is Player) ? (Player)attacker : null;

            switch (variable)
            {
                // プレイヤーのHP
                case "pHP":

                    return TestMain.PlayerCharacter.Status.UnitHp.ToString();

                // プレイヤーの攻撃力
                case "pATK":

                    return TestMain.PlayerCharacter.Status.UnitAtk.ToString();

                // プレイヤーのディフェンス
                case "pDEF":

                    return TestMain.PlayerCharacter.Status.UnitDef.ToString();

                // 敵の攻撃力
                case "eATK":

                    return enemy.Status.UnitAtk.ToString();

                // 敵のディフェンス
                case "eDEF":

                    return enemy.Status.UnitDef.ToString();

                // 敵のHP
                case "eHP":

                    return enemy.Status.UnitHp.ToString();

                // Directionにによる＋値攻撃　※非推奨
                case "DEATK":

                    // The DE variables are kept so that older formulas still parse; they always
                    // add 0.
                    return "0";

                // Directionにによる＋値ディフェンス　※非推奨
                case "DEDEF":

                    return "0";

                // Directionによる＋値HP　※非推奨
                case "DEHP":

                    return "0";

                // 攻撃力UPの強化値
                case "REATK":

                    return TestMain.RoomEnhance.GetLevel(ENHANCE.ATTACK_POWER_UP).ToString();

                // ディフェンスUPの強化値
                case "REDEF":

                    return TestMain.RoomEnhance.GetLevel(ENHANCE.DEFENSE_POWER_UP).ToString();

                // HP上昇の強化値
                case "REHP":

                    return TestMain.RoomEnhance.GetLevel(ENHANCE.HITPOINT_POWER_UP).ToString();

                // プレイヤーが装備している武器の攻撃力加算値
                case "equipATK":

                    // 装備していたら
                    if (TestMain.PlayerCharacter.Weapon != null)
                    {
                        // With no weapon equipped the variable reads as 0, so a formula can add it
                        // without a check.
                        return TestMain.PlayerCharacter.Weapon.ATK.ToString();

                    }
                    else
                    {
                        return "0";
                    }

                // プレイヤーが装備している盾のディフェンス加算値
                case "equipDEF":

                    // 装備していたら
                    if (TestMain.PlayerCharacter.Shield != null)
                    {
                        return TestMain.PlayerCharacter.Shield.DEF.ToString();

                    }
                    else
                    {
                        return "0";

                    }

                // 現在の階層
                case "currentFloor":

                    return TestMain.CurrentFloor.ToString();

                // ボスソウルの最大数
                case "BSMax":

                    return TDDefine.MAX_BOSS_SOUL.ToString();

                // ボスを倒した数
                case "bossKillCount":

                    return TestMain.CurrentStageNumber.ToString();

                // 取得済みボスソウル数
                case "BSCount":

                    return TestMain.CurrentBossSoul.ToString();

                // ターゲットの攻撃力
                case "targetATK":

                    // Requires target to be an Enemy or a Player, because any other target falls
                    // through to the Player branch.
                    return (enemyCasted != null) ? enemyCasted.Status.CalcedAtk.ToString()
                                                            :
                                                            playerCasted.Status.CalcedAtk.ToString();

                // ターゲットのディフェンス
                case "targetDEF":

                    return (enemyCasted != null) ? enemyCasted.Status.CalcedDef.ToString()
                                                            :
                                                            playerCasted.Status.CalcedDef.ToString();

                // ターゲットのHP
                case "targetHP":

                    return (enemyCasted != null) ? enemyCasted.Status.CurrentHp.ToString()
                                                            :
                                                            playerCasted.Status.CurrentHp.ToString();

                // 攻撃者の攻撃力
                case "myATK":

                    // Requires attacker to be an Enemy or a Player, for the same reason as the
                    // target variables.
                    return (attackEnemyCasted != null) ? attackEnemyCasted.Status.CalcedAtk.ToString()
                                                            :
                                                            attackPlayerCasted.Status.CalcedAtk.ToString();

                // 攻撃者のディフェンス
                case "myDEF":

                    return (attackEnemyCasted != null) ? attackEnemyCasted.Status.CalcedDef.ToString()
                                                            :
                                                            attackPlayerCasted.Status.CalcedDef.ToString();

                // 攻撃者のHP
                case "myHP":

                    return (attackEnemyCasted != null) ? attackEnemyCasted.Status.CurrentHp.ToString()
                                                            :
                                                            attackPlayerCasted.Status.CurrentHp.ToString();

                // 上昇したHP値
                case "pHP_UP":

                    return TestMain.PlayerCharacter.Status.AddHp.ToString();

                // 上昇した防御値
                case "pDEF_UP":

                    return TestMain.PlayerCharacter.Status.AddDef.ToString();


                // 上昇した攻撃力値
                case "pATK_UP":

                    return TestMain.PlayerCharacter.Status.AddAtk.ToString();
                

                // コスチュームの攻撃ステータス
                case "cosATK":

                    return TestMain.PlayerCharacter.Costume.Attack.ToString();

                // コスチュームの防御ステータス
                case "cosDEF":

                    return TestMain.PlayerCharacter.Costume.Defence.ToString();

                // コスチュームのHPステータス
                case "cosHP":

                    return TestMain.PlayerCharacter.Costume.HP.ToString();
            }
           
            // どの変数にも引っかからなかった場合ここに移ります
            // set中で弾かれなかった通常の文字列かどうかを調べます
            // 最初の文字列をスライスにして適合検査をします

            // 例
            // set文：1.2～3.5　と記録されていた場合
            // 処理：1.2＜非数値＜3.5を検査し、非数値を抽出している

            char[] charVariable = variable.ToCharArray();

            // A name that matches no variable but starts with a digit is read as a range such as
            // "1.2～3.5" and replaced by a random number between its two ends.
            if (FormulaCalc.IsNumber(variable[0]))
            {
                string num1 = string.Empty;
                string num2 = string.Empty;

                int count;

                // 非数値が現れるまで1番目の文字列を繋げていく
                for(count = 0; ; count++)
                {
                    // This reads digits and dots from the start up to the first other character,
                    // so "1.2～3.5" gives "1.2" here.
                    if (FormulaCalc.IsNumber(charVariable[count]) || charVariable[count] == '.')
                    {
                        num1 += charVariable[count];

                        continue;
                    }

                    break;
                }
                
                // 2番目の文字列を終端まで繋げていく
                for (; count < charVariable.Length; count++)
                {
                    // Any separator characters are skipped, and everything from the next digit or
                    // dot to the end becomes the upper bound, giving "3.5".
                    if (FormulaCalc.IsNumber(charVariable[count]) || charVariable[count] == '.')
                    {
                        for (int i = count; i < charVariable.Length; i++)
                        {
                            num2 += charVariable[i];
                        }

                        break;
                    }
                }

                // The float overload of Unity's Random.Range can return either end of the range,
                // so "1.2～3.5" yields a value from 1.2 to 3.5 inclusive.
                return Random.Range(float.Parse(num1), float.Parse(num2)).ToString();
            }

            // ここに来てはいけない
            return string.Empty;
        }
    }
}
