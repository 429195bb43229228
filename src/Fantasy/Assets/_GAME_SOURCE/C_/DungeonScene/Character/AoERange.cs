/*
 * Builds the burst-attack target offsets around the player's map chip for each level, generating
 * the square patterns once at class initialization.
 */
using System.Collections.Generic;

/// <summary>
/// バースト攻撃の範囲（プレイヤーのマップチップからの相対位置）
/// レベルが上がるほど範囲が広がる
/// </summary>
public static class AoERange
{
    /// <summary>
    /// マップチップの相対位置（x = Row, y = Column）
    /// </summary>
    public struct Position
    {
        public int x;
        public int y;

        public Position(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Lv1：上下左右の4マス
    /// </summary>
    public static readonly Position[] burstAttackLv1 =
    {
        new Position(0, -1),
        new Position(0, 1),
        new Position(-1, 0),
        new Position(1, 0),
    };

    /// <summary>
    /// Lv2：周囲8マス
    /// </summary>
    public static readonly Position[] burstAttackLv2 = Square(1);

    /// <summary>
    /// Lv3：5x5マス（中心を除く）
    /// </summary>
    public static readonly Position[] burstAttackLv3 = Square(2);

    /// <summary>
    /// 中心を除く (2*radius+1) 四方の相対位置
    /// </summary>
    private static Position[] Square(int radius)
    {
        List<Position> positions = new List<Position>();
        // Radius 1 gives 3x3 minus the centre, 8 offsets; radius 2 gives 5x5 minus the centre, 24.
        // Offsets come out row by row from (-r,-r), so the first for radius 1 are (-1,-1), (-1,0),
        // (-1,1), (0,-1).
        for (int x = -radius; x <= radius; x++)
        {
            for (int y = -radius; y <= radius; y++)
            {
                if (x != 0 || y != 0)
                {
                    positions.Add(new Position(x, y));
                }
            }
        }
        return positions.ToArray();
    }
}
