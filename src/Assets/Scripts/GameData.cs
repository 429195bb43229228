/*
 * Keeps the live room data, player status and two enhance tables as static objects mirrored from
 * the persisted SaveData singleton. Every accessor and reset first calls Sync, which rebuilds all
 * four objects whenever the singleton instance differs from the one they were built from, filling
 * them from it only if it holds a written save. Save copies the live objects back into that
 * instance and persists it, so edits made through the accessors stay in memory until Save is
 * called.
 */
using System;
using UnityEngine;

/// <summary>
/// ゲームの進行データ(部屋・プレイヤーステータス・強化値)
/// 最初に使われたときに保存データを読み込むので、再起動後も「続きから」遊べる
/// </summary>
public static class GameData
{
    /// <summary>
    /// プレイヤーの初期ステータスのデータ
    /// </summary>
    private const string PLAYER_DATA_PATH = "Scriptables/CharacterData/Player/PlayerData";

    // 現在のデータを作った元のセーブデータ(Load / Reset で差し替わると作り直す)
    private static SaveData _source;
    private static RoomData _roomData;
    private static PlayerStatus _playerStatus;
    private static EnhanceData _dungeonEnhance;
    private static EnhanceData _roomEnhance;

    /// <summary>
    /// 部屋のデータ
    /// </summary>
    public static RoomData _RoomData
    {
        // Because a rebuild swaps in new objects, code that caches the returned object can miss
        // it; fetching through the property each time avoids that.
        get { Sync(); return _roomData; }
    }

    /// <summary>
    /// プレイヤーのステータス
    /// </summary>
    public static PlayerStatus _PlayerStatus
    {
        get { Sync(); return _playerStatus; }
    }

    /// <summary>
    /// ダンジョンごとの強化値
    /// </summary>
    public static EnhanceData _DungeonEnhance
    {
        get { Sync(); return _dungeonEnhance; }
    }

    /// <summary>
    /// 部屋ごとの強化値
    /// </summary>
    public static EnhanceData _RoomEnhance
    {
        get { Sync(); return _roomEnhance; }
    }

    /// <summary>
    /// 現在のデータを保存する
    /// </summary>
    public static void Save()
    {
        // Sync first so the save target is the current instance and the four fields are not null
        // when Write reads them.
        Sync();
        _source.Write(_roomData, _playerStatus, _dungeonEnhance, _roomEnhance);
        // Write only fills the in-memory instance; this call is what persists it.
        SavableSingleton<SaveData>.Save();
    }

    /// <summary>
    /// セーブデータを削除し、すべてを初期状態に戻す
    /// </summary>
    public static void Reset()
    {
        SavableSingleton<SaveData>.Reset();
        // If the reset replaced the singleton instance, Sync sees a new object and rebuilds from
        // it; a newly created SaveData has _saved false, so the rebuilt data keeps its defaults.
        Sync();
    }

    /// <summary>
    /// 部屋のデータと強化値を初期化する
    /// </summary>
    public static void ResetDungeonData()
    {
        // Sync runs before the fields are replaced so a later getter does not find a changed
        // instance and overwrite these fresh objects; the new values reach storage only at the
        // next Save.
        Sync();
        _roomData = new RoomData();
        _dungeonEnhance = new EnhanceData();
        _roomEnhance = new EnhanceData();
    }

    /// <summary>
    /// プレイヤーのステータスを初期化する(所持金は残す)
    /// </summary>
    public static void ResetPlayerStatus()
    {
        Sync();
        // Coin survives the reset: a player holding 150 keeps 150 while the stats return to the
        // PlayerData base values.
        int coin = _playerStatus.Coin;
        _playerStatus = NewPlayerStatus();
        _playerStatus.Coin = coin;
    }

    /// <summary>
    /// 所持金を0にする
    /// </summary>
    public static void ResetCoinData()
    {
        Sync();
        _playerStatus.Coin = 0;
    }

    // セーブデータが読み込み直されていたら、そこから現在のデータを作り直す
    private static void Sync()
    {
        SaveData data = SavableSingleton<SaveData>.Instance;
        // Identity check against the instance the current objects came from; repeated calls with
        // an unchanged singleton do nothing.
        if (data == _source)
        {
            return;
        }
        // _source is updated before Read, and all four objects are replaced together so they come
        // from the same save.
        _source = data;
        _roomData = new RoomData();
        _playerStatus = NewPlayerStatus();
        _dungeonEnhance = new EnhanceData();
        _roomEnhance = new EnhanceData();
        data.Read(_roomData, _playerStatus, _dungeonEnhance, _roomEnhance);
    }

    // 基本値(攻撃力・防御力・HP)をプレイヤーデータから入れた新しいステータス
    private static PlayerStatus NewPlayerStatus()
    {
        PlayerStatus status = new PlayerStatus();
        CharacterData data = Resources.Load<CharacterData>(PLAYER_DATA_PATH);
        // If the PlayerData asset is missing, the stats keep PlayerStatus defaults; otherwise HP
        // starts full at the base HP.
        if (data != null)
        {
            status.SAtk = data.UnitAtk;
            status.SDef = data.UnitDef;
            status.SHp = data.UnitHp;
            status.Hp = data.UnitHp;
        }
        return status;
    }

    /// <summary>
    /// 保存する値(既存のクラスはシリアライズされないフィールドなので、ここに値を写す)
    /// </summary>
    [Serializable]
    public class SaveData : SavableSingleton<SaveData>
    {
        /// <summary>
        /// Stays false on a SaveData that was never written, which makes Read leave freshly built
        /// data untouched.
        /// </summary>
        [SerializeField] private bool _saved;
        [SerializeField] private int _seed, _floor, _startPositionX, _startPositionY, _soulMax, _soulCount, _currentMapStep;
        [SerializeField] private float _sAtk, _sDef;
        [SerializeField] private int _sHp, _hp, _coin;
        [SerializeField] private string _weaponPath, _weaponName, _shieldPath, _shieldName, _costumeName;
        [SerializeField] private int _weaponLv, _weaponAtk, _weaponDef, _shieldLv, _shieldAtk, _shieldDef;
        [SerializeField] private int _costumeAtk, _costumeDef, _costumeHp, _costumeNumber;
        [SerializeField] private int[] _dungeonEnhance, _roomEnhance;

        /// <summary>
        /// 現在のデータの値を写す
        /// </summary>
        public void Write(RoomData room, PlayerStatus status, EnhanceData dungeonEnhance, EnhanceData roomEnhance)
        {
            _saved = true;
            _seed = room.Seed; _floor = room.Floor; _startPositionX = room.StartPositionX; _startPositionY = room.StartPositionY;
            _soulMax = room.SoulMax; _soulCount = room.SoulCount; _currentMapStep = room.CurrentMapStep;
            _sAtk = status.SAtk; _sDef = status.SDef; _sHp = status.SHp; _hp = status.Hp; _coin = status.Coin;
            // WeaponInfo, ShieldInfo, CostumeData and both Enhance arrays are read directly, so
            // none of them may be null at save time.
            EquipInfo weapon = status.WeaponInfo, shield = status.ShieldInfo;
            _weaponPath = weapon.EquipObjPath; _weaponName = weapon.EquipName; _weaponLv = weapon.EquipLv; _weaponAtk = weapon.Atk; _weaponDef = weapon.Def;
            _shieldPath = shield.EquipObjPath; _shieldName = shield.EquipName; _shieldLv = shield.EquipLv; _shieldAtk = shield.Atk; _shieldDef = shield.Def;
            CostumeInfo costume = status.CostumeData;
            _costumeName = costume.EquipName; _costumeAtk = costume.Atk; _costumeDef = costume.Def; _costumeHp = costume.HP; _costumeNumber = costume.CostumeNumber;
            // The enhance arrays are cloned so later edits to the live tables do not change the
            // saved values before the next Write.
            _dungeonEnhance = (int[])dungeonEnhance.Enhance.Clone();
            _roomEnhance = (int[])roomEnhance.Enhance.Clone();
        }

        /// <summary>
        /// 保存されている値を現在のデータに戻す(保存されていなければ何も変えない)
        /// </summary>
        public void Read(RoomData room, PlayerStatus status, EnhanceData dungeonEnhance, EnhanceData roomEnhance)
        {
            if (!_saved)
            {
                return;
            }
            room.Seed = _seed; room.Floor = _floor; room.StartPositionX = _startPositionX; room.StartPositionY = _startPositionY;
            room.SoulMax = _soulMax; room.SoulCount = _soulCount; room.CurrentMapStep = _currentMapStep;
            status.SAtk = _sAtk; status.SDef = _sDef; status.SHp = _sHp; status.Hp = _hp; status.Coin = _coin;
            // Equipment comes back as new EquipInfo objects with the type fixed by the slot, while
            // the costume is updated in place on the status's existing CostumeData.
            status.WeaponInfo = NewEquipInfo(EquipmentType.Weapon, _weaponPath, _weaponName, _weaponLv, _weaponAtk, _weaponDef);
            status.ShieldInfo = NewEquipInfo(EquipmentType.Shield, _shieldPath, _shieldName, _shieldLv, _shieldAtk, _shieldDef);
            CostumeInfo costume = status.CostumeData;
            costume.EquipName = _costumeName; costume.Atk = _costumeAtk; costume.Def = _costumeDef; costume.HP = _costumeHp; costume.CostumeNumber = _costumeNumber;
            dungeonEnhance.Enhance = (int[])_dungeonEnhance.Clone();
            roomEnhance.Enhance = (int[])_roomEnhance.Clone();
        }

        private static EquipInfo NewEquipInfo(EquipmentType type, string path, string name, int lv, int atk, int def)
        {
            EquipInfo info = new EquipInfo();
            info.EquipType = type;
            info.EquipObjPath = path;
            info.EquipName = name;
            info.EquipLv = lv;
            info.Atk = atk;
            info.Def = def;
            return info;
        }
    }
}
