using UnityEngine;

public class LastBoss : Enemy
{
    public Vector3 AddCriticalPosition;

    private void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// ダメージを受ける
    /// </summary>
    /// <param name="damage"></param>
    public override void ReceiveDamage(int damage, DamageType damageType)
    {
        base.ReceiveDamage(damage, damageType);

        // エフェクトを大きくする処理
        if (_effectObject != null)
        {
            _effectObject.transform.localScale *= 2;
            _effectObject.transform.position += new Vector3(0, 0, 0);
            // _effectObject must have a child named Critical, or this throws.
            GameObject cri = _effectObject.transform.FindChild("Critical").gameObject;
            cri.transform.position += AddCriticalPosition;
        }

        // 死亡時にほかの敵を倒す
        if (HP <= 0)
        {
            foreach (BaseCharacter enemy in SingletonMonoBehaviour<DungeonManager>.Instance.AllEnemies)
            {
                // Every LastBoss is skipped, not only this one.
                if (enemy is LastBoss)
                {
                    continue;
                }

                // Goes through each enemy's ReceiveDamage, so an invisible Enemy takes 0 and
                // survives.
                enemy.ReceiveDamage(9999 ,DamageType.CRITICAL);
            }
        }
    }

	public override void MoveStart(MapChip target)
	{
		// イベント終了にして、移動しないようにする
		SingletonMonoBehaviour<DungeonEventManager>.Instance.EventFinished = true;
	}
}
