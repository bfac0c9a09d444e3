/*
 * Lays out a rhythm track from its child tiles and prepares it for play. CalculateParameter walks
 * the tiles in sibling order. It folds each turn angle into range and chains positions, spin
 * speeds and begin, footprint and end times from the previous tile. ArrangeChild runs it, then
 * places every tile and adds, updates or removes its marker objects to match the tile's settings.
 * Init resets the tiles, fades in those around Seek, strips generated markers and rebuilds them
 * through ArrangeChild before raising OnInitialized.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class TrackController : MonoBehaviour
{
	[System.NonSerialized]
	public float SpeedScaleRatio = 1.0f;
	public bool NegativeRotate = false;
	public float AudioBPM;
	private float beatDureation;
	/// <summary>
	/// Seconds per beat: 120 BPM gives 0.5. An AudioBPM of 0 yields float infinity rather than an
	/// exception.
	/// </summary>
	public float BeatDuration { get { return 60.0f / AudioBPM; } }
	public float InitTileScale = 0.5f; // temporary
	public float InitTileAlpha = 0.5f; // temporary
    public int InitTile = 2;           // temporary
    public int BeginTile = 7;          // temporary
	[System.NonSerialized]
	public float TrackBeginTime = 0.0f;
	[System.NonSerialized]
	public float TrackStartTime = 0.0f;
	public int ImmortalStart = 0;       // temporary
	public float AudioStepOffset = 0.0f;

	/// <summary>
	/// NaN marks "not yet computed". Once read, the value stays fixed even if AudioBPM or
	/// NegativeRotate change later.
	/// </summary>
	private float _TorqueSpeed = float.NaN;
	public float TorqueSpeed {
		get {
			if (float.IsNaN(_TorqueSpeed))
				_TorqueSpeed = (NegativeRotate ? 1 : -1) * ((AudioBPM / 60) * 180);
			return _TorqueSpeed;
		}
	}
	private float _CycleDuration = float.NaN;
	public float CycleDuration {
		get {
			if (float.IsNaN(_CycleDuration))
				_CycleDuration = 1 / (Mathf.Abs(TorqueSpeed) / 360);
			return _CycleDuration;
		}
	}
	public float TileSize = 2.146667f;
	public TileController.ContactAngle contactAngle = new TileController.ContactAngle()
	{
		_ContactAngle = 30,
		_PerfectAngle = 10,
		_GreatAngle = 20,
	};
    public float CameraLugForce = 1.0f;
	[System.NonSerialized]
	public string LayerName = "Track";
    public TrackController(){}

    public BeatNote BackgroundAudio;
	public BeatNote StartAudio;
	public AudioClip FirstTileAudio;

	public Sprite BackgroundImage;

	[System.NonSerialized]
	public bool ShowTileNumber = false;

	[System.NonSerialized]
	public bool isBegan = false;
	[System.NonSerialized]
	public bool isStarted = false;

    public int Seek;

	[System.NonSerialized]
	public TileController[] _Tiles = null;
	public TileController[] Tiles
	{
		get
		{
			// Cached on first read and ordered by sibling index, so hierarchy order is track
			// order. The default GetComponentsInChildren skips inactive tiles. Tiles added later
			// are only seen after _Tiles is set back to null.
			if (_Tiles == null)
				_Tiles = GetComponentsInChildren<TileController>().OrderBy((tile) => tile.transform.GetSiblingIndex()).ToArray();
			return _Tiles;
		}
	}

	private int _ScoreParameterCount = -1;
	public int ScoreParameterCount
	{
		get
		{
			// -1 is the not-computed sentinel. The count is one per tile after the first, plus
			// each pre-subbeat beyond the first on those tiles. For example, 5 tiles where tile 2
			// has PreSubbeat 3 give 4 + 2 = 6.
			if (_ScoreParameterCount < 0)
			{
				_ScoreParameterCount = Tiles.Length - 1;
				for (int i = 1; i < Tiles.Length; i++)
					_ScoreParameterCount += Mathf.Max(Tiles[i].PreSubbeat - 1, 0);
			}
			return _ScoreParameterCount;
		}
	}

	// Spot Parameter
	[System.NonSerialized]
	public TileController.TileInfo[] TilesInformation;

	[System.NonSerialized]
	public bool Initialized = false;
	public System.Action OnInitialized = () => { };
    void Awake()
	{
        // Requires the grandparent to carry a TrackPlayController; if it is missing, GetComponent
        // returns null and the field access throws.
        var cameraFollower = transform.parent.parent.GetComponent<TrackPlayController>().cameraFollower;
        if (cameraFollower != null)
            cameraFollower.isUsedNewTarget = false;
    }


	// Track Initialize
	public void Init(int _seek)
	{
		// Seek accumulates across calls rather than being replaced. When starting past tile 0 with
		// ImmortalStart set, the audio step offset grows by 5 + ImmortalStart.
		Seek += _seek;
		if (Seek > 0 && ImmortalStart > 0)
		{
			AudioStepOffset += (5 + ImmortalStart);
		}

		if (FirstTileAudio != null)
			FirstTileAudio.LoadAudioData();

		foreach (TileController tile in Tiles)
			tile.Init();

		// With the defaults Seek 0, BeginTile 7 and InitTile 2, tiles 0–8 are first set up faded
		// at half scale and alpha. The next loop then promotes tiles 0–6 to full size, leaving 7
		// and 8 as a faded preview. Indices past the last tile are skipped.
		for (int i = Seek; i < Seek + BeginTile + InitTile; i++)
		{
			if (i < Tiles.Length)
			{
				Tiles[i].TileInitBegin(false);
				Tiles[i].SetAlpha(InitTileAlpha);
				Tiles[i].transform.localScale = new Vector3(InitTileScale, InitTileScale, InitTileScale);
			}
		}

		for (int i = Seek; i < Seek + BeginTile; i++)
		{
			if (i < Tiles.Length)
			{
				Tiles[i].TileBegin(false);
				Tiles[i].SetAlpha(1.0f);
				Tiles[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}

		// Markers are removed including inactive ones (the true argument), so ArrangeChild
		// rebuilds every tile's markers from its current settings.
		foreach (SubbeatController subbeat in GetComponentsInChildren<SubbeatController>(true))
			DestroyImmediate(subbeat.gameObject);
		foreach (HeartBeatController heartBeat in GetComponentsInChildren<HeartBeatController>(true))
			DestroyImmediate(heartBeat.gameObject);
		foreach (PreSubbeatController preSubbeat in GetComponentsInChildren<PreSubbeatController>(true))
			DestroyImmediate(preSubbeat.gameObject);
		foreach (TileSpeedUpAnimationController speedUp in GetComponentsInChildren<TileSpeedUpAnimationController>(true))
			DestroyImmediate(speedUp.gameObject);
		ArrangeChild();

		// 길의 가장 처음을 가리키는 화살표를 예견해야보일 수 있도록 수정
		if (Tiles[Seek].PreSubbeat > 0)
            Tiles[Seek].PreSubbeatTransform.SilentActiveAll();
		// Like the pre-subbeat check above, this indexes Tiles[Seek] directly, so Seek must be
		// below Tiles.Length here.
		if (Tiles[Seek].CheckPoint && Tiles[Seek].CheckpointTransform != null)
            Tiles[Seek].CheckpointTransform.beChecked(true);

        foreach (var tile in Tiles)
            tile.InitJumpview();

		// Initialized is set before the callback runs, so listeners see the track as ready.
		Initialized = true;
		OnInitialized();
    }
    /// <summary>
    /// Resets every tile's state to Init without moving or rebuilding anything.
    /// </summary>
    public void UpdateView()
	{
		foreach (var tile in Tiles)
			tile.TileState = TileController.State.Init;
	}
	/// <summary>
	/// Fills in each tile's layout and timing data, and does nothing for fewer than two tiles. Each
	/// step reads the previous tile's end position, TorqueSpeed and EndTime, so the loop must run
	/// in index order.
	/// </summary>
	public void CalculateParameter()
	{
		if (Tiles.Length < 2)
			return;

		int lastIndex = Tiles.Length - 1;
		// Speed scale relative to 125 BPM: 150 BPM gives 1.2.
		SpeedScaleRatio = AudioBPM / 125.0f;

		// Directions are folded into [-180, 180] and 180 is then mapped to -180, so a
		// straight-back turn has a single representation.
		Tiles[0].TileDirection = RoundTo180(Tiles[0].TileDirection);
		if (Tiles[0].TileDirection == 180)
			Tiles[0].TileDirection = -180;
		float sumTileAngle = Tiles[0].TileDirection;

		Tiles[0].Index = 0;
		Tiles[0].LayerOrder = 0;

		Tiles[0].TileTrackDirection = Tiles[0].TileDirection % 360;

		Tiles[0].LocalTrackStartPosition = Tiles[0].transform.localPosition;
		// The first tile starts where it sits in the hierarchy. Its end lies HeartBeatDistance
		// tile lengths along its own direction.
		Tiles[0].LocalTrackEndPosition = Tiles[0].LocalTrackStartPosition + (Quaternion.Euler(0, 0, Tiles[0].TileDirection) * new Vector3(Tiles[0].HeartBeatDistance * TileSize, 0, 0));
		Tiles[0].TorqueSpeed = TorqueSpeed * Tiles[0].SpeedScale;

		// Start fraction of a circle: a direction of 0 gives 0.5, -90 gives 0.75 and 90 gives
		// 0.25. A NaN result, such as from a NaN direction, becomes 0.
		Tiles[0].NormalizedStartCircle = RepairFloat((180 - Tiles[0].TileDirection) / 360.0f);
		// The rotate fraction comes from the next tile's direction, which sets how far the spinner
		// turns on this tile.
		Tiles[0].NormalizedRotateCircle = RepairFloat((180 - (lastIndex < 1 ? 0 : RoundTo180(Tiles[1].TileDirection))) / 360.0f);
		// Duration = full-turn time × rotate fraction + one full turn per FreeRotate. For example,
		// CycleDuration 1 s, next direction 0 and FreeRotate 1 give 0.5 + 1 = 1.5 s. The first
		// tile has no pre-subbeat term.
		Tiles[0].TileDuration = Tiles[0].CycleDuration * Tiles[0].NormalizedRotateCircle + Tiles[0].HalfCycleDuration * Tiles[0].FreeRotate * 2;
		Tiles[0].BeginTime = 0;
		Tiles[0].FootprintTime = 0;
		Tiles[0].EndTime = Tiles[0].TileDuration;

		for (int i = 1; i < Tiles.Length; i++)
		{
			Tiles[i].Index = i;
			Tiles[i].LayerOrder = i * 100;

            Tiles[i].TileDirection = RoundTo180(Tiles[i].TileDirection);

			if (Tiles[i].TileDirection == 180)
				Tiles[i].TileDirection = -180;
			sumTileAngle += Tiles[i].TileDirection;
			// C# % keeps the sign, so the running angle stays in (-360, 360) rather than [0, 360).
			Tiles[i].TileTrackDirection = sumTileAngle % 360;

			float tileJump = Tiles[i].Jump * TileSize;
			float heartBeatDistance = Tiles[i].HeartBeatDistance * TileSize;

			// The heading is the running sum of all directions so far, so each tile's direction is
			// a turn relative to the previous one.
			var direction = Quaternion.Euler(0, 0, sumTileAngle) * new Vector3(1, 0, 0);

			// Positions hang off the previous tile's end. The start is one TileSize further along
			// the heading, and the end adds the jump and heart-beat gaps. With Jump 1 and
			// HeartBeatDistance 0, the end lands 2 × 2.146667 ≈ 4.29 units past the previous end.
			Tiles[i].LocalTrackStartPosition = Tiles[i - 1].LocalTrackEndPosition + (direction * TileSize);
			Tiles[i].LocalTrackEndPosition = Tiles[i - 1].LocalTrackEndPosition + (direction * (TileSize + tileJump + heartBeatDistance));
			// Speed scales compound: SpeedScale 2 followed by 0.5 returns to the base speed.
			Tiles[i].TorqueSpeed = Tiles[i - 1].TorqueSpeed * Tiles[i].SpeedScale;

			Tiles[i].NormalizedStartCircle = RepairFloat((180 - Tiles[i].TileDirection) / 360.0f);
            // The last tile has no successor and uses 0, giving a half turn.
            Tiles[i].NormalizedRotateCircle = RepairFloat((180 - (i >= lastIndex ? 0 : RoundTo180(Tiles[i + 1].TileDirection))) / 360.0f);
			float preSubbeatDuration = 0;
			if (Tiles[i].PreSubbeat > 0)
				preSubbeatDuration = Tiles[i].HalfCycleDuration * Mathf.Max(1, Tiles[i].PreSubbeatDuration);
			Tiles[i].TileDuration = Tiles[i].CycleDuration * Tiles[i].NormalizedRotateCircle + preSubbeatDuration + (Tiles[i].HalfCycleDuration * Tiles[i].FreeRotate * 2);
			// Times chain without gaps: each tile begins exactly when the previous one ends.
			Tiles[i].BeginTime = Tiles[i - 1].EndTime;
			Tiles[i].FootprintTime = Tiles[i].BeginTime + preSubbeatDuration;
			Tiles[i].EndTime = Tiles[i].BeginTime + Tiles[i].TileDuration;
		}
	}
	/// <summary>
	/// Maps NaN to 0 so a bad angle cannot spread NaN into durations and times.
	/// </summary>
	private float RepairFloat(float param)
	{
		if (float.IsNaN(param))
			return 0;
		return param;
	}
	/// <summary>
	/// Recomputes the parameters first, so every marker below sees fresh positions and times. It
	/// also pushes BackgroundImage to a GameplayController if one exists in the scene.
	/// </summary>
	public void ArrangeChild()
	{
		CalculateParameter();

		if (Tiles.Length < 2)
			return;

		if (BackgroundImage != null)
		{
			var gameplayController = GameObject.FindObjectOfType<GameplayController>();
			if (gameplayController!=null)
			{
				gameplayController.BackgroundImage.sprite = BackgroundImage;
			}
		}

		// cycleDegree is the running heading. SetPosition receives the heading up to the previous
		// tile, before this tile's turn is added.
		float cycleDegree = Tiles[0].TileDirection;
		float angularVelocity = (NegativeRotate ? 1 : -1) * (1 / (1 / (AudioBPM / 60)) * 180);
		float cycleDuration = 1 / (Mathf.Abs(angularVelocity) / 360);

		Tiles[0].TileTrackDirection = Tiles[0].TileDirection % 360;

		Tiles[0].transform.localRotation = Quaternion.Euler(0, 0, cycleDegree);
		// Only the first tile is rotated directly; later tiles are placed through SetPosition.
		Tiles[0].transform.Find("View").localRotation = Quaternion.Euler(0, 0, Tiles[0].ImageRotation);

		TileLayerRegister.RegisterOrder(Tiles[0].transform.Find("View/Image"), 1);
		CalculatePreSubbeat(Tiles[0]);
		CalculateSubbeat(Tiles[0]);
		CalculateHeartBeat(Tiles[0]);
		CreateTileNumber(Tiles[0]);
		CalculateJumpView(Tiles[0]);
		CalculateFreeRotate(Tiles[0]);
		CalculateCheckPoint(Tiles[0]);
		TileSpeedUpAnimationController.UpdateSpeedUpAnimation(Tiles[0]);

		for (int i = 1; i < Tiles.Length; i++)
		{
			Tiles[i].UpdateTailTargetDefault();

			Tiles[i].SetPosition(cycleDegree);

			cycleDegree += Tiles[i].TileDirection;

			Tiles[i].TileTrackDirection = cycleDegree % 360;

			Tiles[i].transform.Find("View").localRotation = Quaternion.Euler(0, 0, Tiles[i].ImageRotation);

			TileLayerRegister.RegisterOrder(Tiles[i].transform.Find("View/Image"), 1);
			CalculatePreSubbeat(Tiles[i]);
			CalculateSubbeat(Tiles[i]);
			CalculateHeartBeat(Tiles[i]);
			CreateTileNumber(Tiles[i]);
			CalculateJumpView(Tiles[i]);
			CalculateFreeRotate(Tiles[i]);
			CalculateCheckPoint(Tiles[i]);
			TileSpeedUpAnimationController.UpdateSpeedUpAnimation(Tiles[i]);
		}
	}
	private void CalculateSubbeat(TileController Tile)
	{
		// Reconciles the subbeat count by creating missing subbeats and destroying extras from the
		// end. Starting with one and Subbeat 3 adds instances at (0.071, 0.071) and (0.142, 0.142)
		// in View. Inactive subbeats are not found and so are not counted.
		var subbeats = Tile.GetComponentsInChildren<SubbeatController>().OrderBy((subbeat) => subbeat.transform.GetSiblingIndex()).ToList();

		if (Tile.Subbeat <= 0)
		{
			foreach (var subbeat in subbeats)
				DestroyImmediate(subbeat.gameObject);
		}
		else
		{
			var subbeatPrefab = Resources.Load<SubbeatController>("Subbeat");

			// Without the prefab, the existing subbeats are left as they are.
			if (subbeatPrefab == null)
				return;

			for (int i = subbeats.Count; i < Tile.Subbeat; i++)
			{
				var instance = Instantiate(subbeatPrefab, Tile.transform.Find("View"), false);
				instance.transform.localPosition = new Vector3(i * 0.071f, i * 0.071f, 0);
				instance.gameObject.SetActive(true);
				subbeats.Add(instance);
			}
			for (int i = subbeats.Count - 1; i >= Tile.Subbeat; i--)
			{
				DestroyImmediate(subbeats[i].gameObject);
				subbeats.RemoveAt(i);
			}
		}
	}
	private void CalculatePreSubbeat(TileController Tile)
	{
		PreSubbeatController preSubbeat = Tile.GetComponentInChildren<PreSubbeatController>();
		if(Tile.PreSubbeat<=0){
			if (preSubbeat != null)
			{
                DestroyImmediate(preSubbeat.gameObject);
			}
		}
		else
		{
			// A pre-subbeat lacking a TileLayerRegister is replaced. After DestroyImmediate, the
			// Unity reference compares equal to null, so the checks below fall through to creating
			// a new one.
			if (preSubbeat != null) {
				// Check is not exists, Error 해결을 위한 임시 코드
				if (preSubbeat.GetComponentInChildren<TileLayerRegister>(true) == null)
				{
					DestroyImmediate(preSubbeat.gameObject);
				}
			}

			if (preSubbeat != null)
			{
				// Prebeat tiles need the plain "Pre Subbeat" prefab and all other types the "Pre
				// Subbeat Jump" one. A marker of the wrong variant is destroyed and recreated.
				if (Tile.SpriteType == TileController.TileType.Prebeat && preSubbeat.transform.name.Contains("Pre Subbeat Jump"))
				{
					DestroyImmediate(preSubbeat.gameObject);
				} // jump
				else if (Tile.SpriteType != TileController.TileType.Prebeat && !preSubbeat.transform.name.Contains("Pre Subbeat Jump"))
				{

					DestroyImmediate(preSubbeat.gameObject);
				}
			}

			if (preSubbeat == null)
			{
				var prefab = Resources.Load<PreSubbeatController>(Tile.SpriteType == TileController.TileType.Prebeat ? "Pre Subbeat" : "Pre Subbeat Jump");
				// Created under the tile, then moved into View and reset to its local origin.
				var instance = Instantiate(prefab, Tile.transform, false);
				instance.transform.SetParent(Tile.transform.Find("View"));
				instance.transform.localPosition = new Vector3(0, 0, 0);
				instance.transform.localRotation = Quaternion.Euler(0, 0, 0); // temporary code
				preSubbeat = instance;
			}
			// The count and view are refreshed whether the marker is new or reused.
			preSubbeat.Subbeat = Tile.PreSubbeat;
			preSubbeat.InitView();
			preSubbeat.ApplyView();
		}
	}
	private void CalculateFreeRotate(TileController Tile)
	{
		if (!(Tile.FreeRotate > 0))
		{
			if (Tile.FreeRotateTransform != null)
				DestroyImmediate(Tile.FreeRotateTransform.gameObject);
		}
		else
		{
			// A marker whose RefreshCode differs from the class's CurrentCode is rebuilt, so
			// changing CurrentCode forces every existing marker of this kind to be recreated.
			if (Tile.FreeRotateTransform!=null && Tile.FreeRotateTransform.RefreshCode != TileFreeRotateController.CurrentCode)
				DestroyImmediate(Tile.FreeRotateTransform.gameObject);

			if(Tile.FreeRotateTransform==null)
			{
				var prefab = Resources.Load<TileFreeRotateController>("Free Rotate");
				// Zeroes the position on the loaded prefab itself, so the instance, created with
				// worldPositionStays false, sits at the tile's origin.
				prefab.transform.localPosition = Vector3.zero;
				var instance = Instantiate(prefab, Tile.transform, false);
				instance.RefreshCode = TileFreeRotateController.CurrentCode;

			}
		}
		if (Tile.FreeRotateTransform != null)
			Tile.FreeRotateTransform.UpdateView();
	}
	private void CalculateJumpView(TileController Tile)
	{
		if (!(Tile.Jump > 0))
		{
			if (Tile.JumpViewTransform != null)
				DestroyImmediate(Tile.JumpViewTransform.gameObject);
		}
		else
		{
			// Same rebuild-on-code-mismatch rule as the free-rotate view.
			if (Tile.JumpViewTransform != null && Tile.JumpViewTransform.RefreshCode != TileJumpViewController.CurrentCode)
				DestroyImmediate(Tile.JumpViewTransform.gameObject);

			if (Tile.JumpViewTransform == null)
			{
				var prefab = Resources.Load<TileJumpViewController>("Jump View");
				prefab.transform.localPosition = Vector3.zero;
				var instance = Instantiate(prefab, Tile.transform, false);
				instance.RefreshCode = TileJumpViewController.CurrentCode;

			}
			if (Tile.JumpViewTransform != null)
				Tile.JumpViewTransform.UpdateView();
		}
	}
    private void CalculateHeartBeat(TileController Tile)
	{
		if (!(Tile.HeartBeatCount > 0))
		{
			if(Tile.HeartBeatTransform!=null)
				DestroyImmediate(Tile.HeartBeatTransform.gameObject);
		}
		else
		{
			if (Tile.HeartBeatTransform == null) //does not contain the <heart beat> component.
			{
				// The heart-beat marker is created once and reused; later passes only update its
				// value.
				Instantiate(Resources.Load<HeartBeatController>("Heart Beat"), //load the prefab to create the <heart beat> component
							Tile.transform, false); //create component of <Heart> on itself   
			}
			if (Tile.HeartBeatTransform != null)
				Tile.HeartBeatTransform.SetValue(Tile.HeartBeatCount);
		}
	}
	private void CalculateCheckPoint(TileController Tile)
	{
		if (!Tile.CheckPoint)
		{
			if (Tile.CheckpointTransform != null)
				DestroyImmediate(Tile.CheckpointTransform.gameObject);
		}
		else
		{
			if (Tile.CheckpointTransform != null && Tile.CheckpointTransform.RefreshCode != TileCheckPointController.CurrentCode)
				DestroyImmediate(Tile.CheckpointTransform.gameObject);

			if (Tile.CheckpointTransform == null) //does not contain the check point component.
			{
				var instance = Instantiate(Resources.Load<TileCheckPointController>("Checkpoint"), //load the prefab to create the <Check Point> component
							Tile.transform, false); //create component of <Check Point> on itself 
				instance.transform.localPosition = Vector3.zero;
				instance.RefreshCode = TileCheckPointController.CurrentCode;
			}
		}

		if (Tile.CheckpointTransform != null)
			Tile.CheckpointTransform.UpdateView();
	}
	private void CreateTileNumber(TileController Tile)
	{
		// When numbers are hidden, every number marker on the tile is removed. Otherwise one is
		// reused or created, reset to the tile origin and given the tile's index.
		if (!ShowTileNumber)
		{
			foreach (var tileNumber in Tile.GetComponentsInChildren<TileNumberController>())
				DestroyImmediate(tileNumber.gameObject);
			return;
		}

		var numberMarker = Tile.GetComponentInChildren<TileNumberController>();
		var prefab = Resources.Load<TileNumberController>("Tile Number");
		if (numberMarker == null)
		{
			numberMarker = Instantiate(prefab, Tile.transform, false);
		}
		numberMarker.transform.localPosition = new Vector3(0, 0, 0);
		numberMarker.transform.localScale = new Vector3(1, 1, 1);
		numberMarker.transform.localRotation = Quaternion.Euler(0, 0, 0);
		numberMarker.SetNumber(Tile.Index);
		numberMarker.gameObject.SetActive(true);
	}
	/// <summary>
	/// Folds angles into [-180, 180]: 270 becomes -90, -270 becomes 90 and 360 becomes 0; values
	/// inside the range pass through.
	/// </summary>
	public float RoundTo180( float _Angle)
    {
        // 540 folds to 180 and -540 to -180, and both are kept, since only values strictly beyond
        // ±180 shift.
        float newAngle = _Angle % 360;
		if (newAngle > 180)
		{
			newAngle = (newAngle % 360) - 360;
		}
		else if (newAngle < -180)
		{
			newAngle = (newAngle % 360) + 360;
		}
        return newAngle;
	}
	/// <summary>
	/// Creates a tile from the "Tile" prefab under this track with an identity local transform. The
	/// cached Tiles list does not include it until _Tiles is cleared.
	/// </summary>
	public TileController GenerateTile(TileController.TileInfo tileInfo)
	{
		TileController tile = Instantiate(Resources.Load<TileController>("Tile"), transform, false);


		tile.transform.localPosition = new Vector3(0, 0, 0);
        tile.transform.localScale = new Vector3(1, 1, 1);
        tile.transform.localRotation = Quaternion.Euler(0, 0, 0);

		return tile;

	}
}
