/*
 * Evaluates arithmetic formula strings built from game values. Calculate strips spaces and
 * replaces each bracketed variable with a number string from a converter. The public Eval,
 * EnemyEval and DamageEval differ only in which enemy or attacker/target that converter can read.
 * The remaining plain text is parsed by recursive descent (ParseSum, ParseProduct, ParseFactor)
 * into a Node tree, which the protected Eval overload walks to a double. Malformed text raises
 * FormatException.
 */
using System;
using System.Globalization;
using System.Text;

/// <summary>
/// 数式の計算を行うクラス
/// 式の [変数] を数値に置き換え、+ - * / と括弧、単項マイナス、小数の式として計算する
/// [1.2~3.5] はその範囲の乱数になる
/// </summary>
public class FormulaCalc
{
    /// <summary>
    /// 式の木の節(数値、または演算子と左右の節)
    /// </summary>
    protected class Node
    {
        /// <summary>演算子('\0' なら数値)</summary>
        public char Operator;
        /// <summary>数値</summary>
        public double Value;
        /// <summary>左の節</summary>
        public Node Left;
        /// <summary>右の節</summary>
        public Node Right;
    }

    /// <summary>
    /// ゲーム中の値で式を計算する
    /// </summary>
    public static double Eval(string formula)
    {
        // Enemy, attacker and target are all null here, so enemy variables such as [eATK] read as
        // 0.
        return Calculate(formula, variable => GameVariable(variable, null, null, null));
    }

    /// <summary>
    /// 敵の値([eATK] など)も使って式を計算する
    /// </summary>
    public static double EnemyEval(string formula, Enemy enemy)
    {
        return Calculate(formula, variable => GameVariable(variable, enemy, null, null));
    }

    /// <summary>
    /// 攻撃者([myATK] など)と対象([targetDEF] など)の値も使って式を計算する
    /// </summary>
    public static double DamageEval(string formula, BaseCharacter attacker, BaseCharacter target)
    {
        // The enemy is null, so [e...] variables read 0, while [my...] and [target...] come from
        // attacker and target.
        return Calculate(formula, variable => GameVariable(variable, null, attacker, target));
    }

    /// <summary>
    /// c[index] の '[' から次の ']' までの間の文字列を返す
    /// </summary>
    public static string VariableCheck(char[] c, int index)
    {
        // The search starts after the '[', so the result excludes both brackets. Nested brackets
        // get no special handling: for "[a[b]" the name is "a[b".
        int end = Array.IndexOf(c, ']', index + 1);
        if (end < 0)
        {
            throw new FormatException("']' is missing in formula: " + new string(c));
        }
        return new string(c, index + 1, end - index - 1);
    }

    /// <summary>
    /// '0'～'9' かどうか
    /// </summary>
    public static bool IsNumber(char c)
    {
        return c >= '0' && c <= '9';
    }

    /// <summary>
    /// 空白を除き、[変数] を converter で数値の文字列に置き換えてから計算する
    /// </summary>
    protected static double Calculate(string formula, Func<string, string> converter)
    {
        // Spaces are removed before variable lookup, so "[p ATK]" names the same variable as
        // "[pATK]".
        char[] c = formula.Replace(" ", string.Empty).ToCharArray();
        StringBuilder plane = new StringBuilder();
        for (int i = 0; i < c.Length; i++)
        {
            if (c[i] == '[')
            {
                string variable = VariableCheck(c, i);
                plane.Append(converter(variable));
                // Moves i onto the closing ']', and the loop's i++ then steps past it. For
                // "[pATK]*2" at i=0, i becomes 5 (the ']') and then 6 (the '*').
                i += variable.Length + 1;
            }
            else
            {
                plane.Append(c[i]);
            }
        }
        // Each converter result must itself read back as a number. A negative one still parses
        // through unary minus: "5-[b]" with b = -3 becomes "5--3", which evaluates to 8.
        return Eval(Parse(plane.ToString().ToCharArray()));
    }

    /// <summary>
    /// 数値だけの式を木にする(+ - より * / が優先、括弧、単項マイナス、小数)
    /// </summary>
    protected static Node Parse(char[] formula)
    {
        int index = 0;
        Node node = ParseSum(formula, ref index);
        // Leftover characters mean the text was not fully consumed. For "(1)2", parsing stops at
        // the '2' and throws.
        if (index < formula.Length)
        {
            throw new FormatException("Unexpected '" + formula[index] + "' in formula: " + new string(formula));
        }
        return node;
    }

    /// <summary>
    /// 木を計算する
    /// </summary>
    protected static double Eval(Node node)
    {
        switch (node.Operator)
        {
            case '+': return Eval(node.Left) + Eval(node.Right);
            case '-': return Eval(node.Left) - Eval(node.Right);
            case '*': return Eval(node.Left) * Eval(node.Right);
            // This is double arithmetic, so dividing by zero gives infinity or NaN rather than an
            // exception.
            case '/': return Eval(node.Left) / Eval(node.Right);
            // A value node keeps Operator at the char default '\0' and lands here.
            default: return node.Value;
        }
    }

    // 項 (+|- 項)*
    private static Node ParseSum(char[] c, ref int i)
    {
        Node node = ParseProduct(c, ref i);
        while (i < c.Length && (c[i] == '+' || c[i] == '-'))
        {
            char op = c[i++];
            // Folding each new operand into Left makes + and - left-associative: "8-3-2" builds
            // (8-3)-2 = 3.
            node = new Node { Operator = op, Left = node, Right = ParseProduct(c, ref i) };
        }
        return node;
    }

    // 因子 (*|/ 因子)*
    private static Node ParseProduct(char[] c, ref int i)
    {
        Node node = ParseFactor(c, ref i);
        while (i < c.Length && (c[i] == '*' || c[i] == '/'))
        {
            char op = c[i++];
            // The same folding applies here, so "8/4/2" is (8/4)/2 = 1.
            node = new Node { Operator = op, Left = node, Right = ParseFactor(c, ref i) };
        }
        return node;
    }

    // (+|-)因子、(式)、数値
    private static Node ParseFactor(char[] c, ref int i)
    {
        if (i >= c.Length)
        {
            throw new FormatException("Formula ends unexpectedly: " + new string(c));
        }
        if (c[i] == '+' || c[i] == '-')
        {
            char op = c[i++];
            // A sign becomes a binary node whose Left is a default Node (Value 0), so "-x"
            // evaluates as 0 - x. It binds tighter than * and /: "-2*3" is (0-2)*3.
            return new Node { Operator = op, Left = new Node(), Right = ParseFactor(c, ref i) };
        }
        if (c[i] == '(')
        {
            i++;
            Node node = ParseSum(c, ref i);
            if (i >= c.Length || c[i] != ')')
            {
                throw new FormatException("')' is missing in formula: " + new string(c));
            }
            i++;
            return node;
        }

        // 数値(float.ToString の指数表記 1E-05 なども読む)
        int start = i;
        // Digits and dots are taken greedily, so "1.2.3" is collected whole and then fails
        // TryParse.
        while (i < c.Length && (IsNumber(c[i]) || c[i] == '.'))
        {
            i++;
        }
        // An exponent is read only after at least one mantissa character, so a lone "e" never
        // starts a number. "1E-05" consumes all five characters.
        if (i > start && i < c.Length && (c[i] == 'E' || c[i] == 'e'))
        {
            i++;
            if (i < c.Length && (c[i] == '+' || c[i] == '-'))
            {
                i++;
            }
            while (i < c.Length && IsNumber(c[i]))
            {
                i++;
            }
        }
        double value;
        // Empty text, as when a factor starts with an operator like "*2", also fails here with the
        // "Number expected" error.
        if (!double.TryParse(new string(c, start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            throw new FormatException("Number expected at " + start + " in formula: " + new string(c));
        }
        return new Node { Value = value };
    }

    // ゲーム中の変数の値(BatchFormula.VariableConverter と同じ変数名)
    private static string GameVariable(string variable, Enemy enemy, BaseCharacter attacker, BaseCharacter target)
    {
        PlayerStatus player = GameData._PlayerStatus;
        CharacterData enemyData = enemy != null ? enemy.GetCharacterData : null;
        switch (variable)
        {
            case "pHP": return Format(player.SHp);
            case "pATK": return Format(player.SAtk);
            case "pDEF": return Format(player.SDef);
            // 敵の基本値(敵のデータがまだなければ0)
            case "eHP": return Format(enemyData != null ? enemyData.UnitHp : 0);
            case "eATK": return Format(enemyData != null ? enemyData.UnitAtk : 0);
            case "eDEF": return Format(enemyData != null ? enemyData.UnitDef : 0);
            // ※非推奨(バッチと同じく0)
            case "DEATK":
            case "DEDEF":
            case "DEHP": return "0";
            case "REATK": return Format(GameData._RoomEnhance.GetLevel(ENHANCE.ATTACK_POWER_UP));
            case "REDEF": return Format(GameData._RoomEnhance.GetLevel(ENHANCE.DEFENSE_POWER_UP));
            case "REHP": return Format(GameData._RoomEnhance.GetLevel(ENHANCE.HITPOINT_POWER_UP));
            case "equipATK": return Format(player.WeaponInfo.Atk);
            case "equipDEF": return Format(player.ShieldInfo.Def);
            // DungeonManager の CurrentFloor / BossSoulMax と同じ値
            case "currentFloor": return Format(GameData._RoomData.Floor);
            case "BSMax": return Format(GameData._RoomData.SoulMax);
            case "bossKillCount": return Format(GameData._RoomData.CurrentMapStep);
            case "BSCount": return Format(GameData._RoomData.SoulCount);
            case "targetATK": return Format(target.ATK);
            case "targetDEF": return Format(target.DEF);
            case "targetHP": return Format(target.HP);
            case "myATK": return Format(attacker.ATK);
            case "myDEF": return Format(attacker.DEF);
            case "myHP": return Format(attacker.HP);
            // ステータスアップは pATK などに含まれている
            case "pHP_UP":
            case "pDEF_UP":
            case "pATK_UP": return "0";
            case "cosATK": return Format(player.CostumeData.Atk);
            case "cosDEF": return Format(player.CostumeData.Def);
            case "cosHP": return Format(player.CostumeData.HP);
            // Any name not matched above is tried as a random range. A name that is not a range,
            // such as a misspelling, ends in FormatException.
            default: return RandomRange(variable);
        }
    }

    // [1.2~3.5] → 1.2 から 3.5 の乱数(数値の間の区切り文字は何でもよい)
    private static string RandomRange(string variable)
    {
        int separator = 0;
        while (separator < variable.Length && (IsNumber(variable[separator]) || variable[separator] == '.'))
        {
            separator++;
        }
        // separator marks the end of the first number, and second skips the separator characters
        // up to the next digit or dot. For "1.2~3.5", separator is 3, second is 4, min is 1.2 and
        // max is 3.5.
        int second = separator;
        while (second < variable.Length && !IsNumber(variable[second]) && variable[second] != '.')
        {
            second++;
        }

        float min, max;
        // A name with no leading number or no second number is rejected. Everything from second
        // onward is parsed whole, so "1~2x" fails.
        if (separator == 0 || second == variable.Length
            || !float.TryParse(variable.Substring(0, separator), NumberStyles.Float, CultureInfo.InvariantCulture, out min)
            || !float.TryParse(variable.Substring(second), NumberStyles.Float, CultureInfo.InvariantCulture, out max))
        {
            throw new FormatException("Unknown formula variable [" + variable + "]");
        }
        return Format(UnityEngine.Random.Range(min, max));
    }

    private static string Format(double value)
    {
        // Invariant culture keeps '.' as the decimal mark that ParseFactor reads back. Very large
        // or small values may print with an exponent such as 1E-05, which ParseFactor also
        // accepts.
        return value.ToString(CultureInfo.InvariantCulture);
    }
}
