/*
 * Reads label-to-formula pairs from a CSV text resource on the first lookup and keeps them in a
 * static dictionary for all later calls. An unknown label yields the formula "0", so callers still
 * get something they can evaluate.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CSV/Formula(Label,Formula)から式を取り出す(一度だけ読み込んで保持する)
/// </summary>
public static class CSVFormula
{
    private const string CSV_PATH = "CSV/Formula";

    private static Dictionary<string, string> _formulas;

    /// <summary>
    /// label の式を返す
    /// logMissing が true のとき、見つからなければエラーを出す(見つからない式は "0")
    /// </summary>
    public static string GetFormula(string label, bool logMissing = true)
    {
        // If the resource is missing, Load returns an empty dictionary, so the load is not retried
        // on later calls.
        if (_formulas == null)
        {
            _formulas = Load();
        }

        string formula;
        if (_formulas.TryGetValue(label, out formula))
        {
            return formula;
        }

        if (logMissing)
        {
            Debug.LogError("Formula '" + label + "' is not found in " + CSV_PATH);
        }
        return "0";
    }

    private static Dictionary<string, string> Load()
    {
        Dictionary<string, string> formulas = new Dictionary<string, string>();
        TextAsset csv = Resources.Load<TextAsset>(CSV_PATH);
        if (csv == null)
        {
            Debug.LogError(CSV_PATH + " is not found");
            return formulas;
        }

        string[] lines = csv.text.Split('\n');
        // 1行目は見出し(Label,Formula)
        for (int i = 1; i < lines.Length; i++)
        {
            int comma = lines[i].IndexOf(',');
            // Lines with no comma, or starting with one, are skipped. A repeated label keeps its
            // last value. Everything after the first comma, further commas included, becomes the
            // formula.
            if (comma > 0)
            {
                formulas[lines[i].Substring(0, comma).Trim()] = lines[i].Substring(comma + 1).Trim();
            }
        }
        return formulas;
    }
}
