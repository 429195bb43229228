using UnityEngine;


public class RoomData
{
	private int _seed;

	private int _floor;

    private int _startPositionX;

    private int _startPositionY;

	private int _soulMax;

	private int _soulCount;

	private int _currentMapStep;

	public RoomData()
	{
		// Seed and the start position begin at -1; floor and the counters begin at 0.
		this._seed = -1;
        this._floor = 0;
        this._startPositionX = -1;
        this._startPositionY = -1;
		this._soulMax = 0;
		this._soulCount = 0;
		this._currentMapStep = 0;

	}

	public int Seed
	{
		get
		{
			return this._seed;
		}
		set
		{
			this._seed = value;
		}
	}

	public int Floor
	{
		get
		{
			return this._floor;
		}
		set
		{
			this._floor = value;
		}
	}

    public int StartPositionX
    {
        get
        {
            return this._startPositionX;
        }
        set
        {
            this._startPositionX = value;
        }
    }

    public int StartPositionY
    {
        get
        {
            return this._startPositionY;
        }
        set
        {
            this._startPositionY = value;
        }
    }

	public int SoulMax
	{
		get
		{
			return _soulMax;
		}
		set
		{
			// SoulMax is clamped to 0..10. SoulCount is not clamped and can exceed it.
			this._soulMax = Mathf.Clamp(value, 0, 10);
		}
	}

	public int SoulCount
	{
		get
		{
			return _soulCount;
		}
		set
		{
			this._soulCount = value;
		}
	}

	public int CurrentMapStep
	{
		get
		{
			return _currentMapStep;
		}
		set
		{
			this._currentMapStep = value;
		}
	}
}
