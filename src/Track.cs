/*
 * Builds a track of blocks ahead of the player, keeping up to MaxBlocks + 1 blocks alive. Each
 * frame UpdateBlocks appends blocks along the current direction, turns once a segment's length is
 * reached, and places one cooler per segment, offset toward the next direction. When the player
 * moves to a new block, the blocks up to and including the old one get a TrackBlockDestroyer.
 * Decorative tracks run straight along Z with no coolers. Blocks spawned after Start has set
 * Initialized fade in.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

public class Track : MonoBehaviour
{
    private const float MaxSegmentLength = 10.0f;
    private const float MinSegmentLength = 3.0f;
    private const int MaxBlocks = 10;


    [UsedImplicitly]
    public GameObject BlockPrefab;
    [UsedImplicitly]
    public GameObject CoolerPrefab;

    [UsedImplicitly]
    public bool Decorative;


    private float _segmentLength = MaxSegmentLength;
    private float _minSegmentLength = MaxSegmentLength;
    /// <summary>
    /// True at the start so that the first straight segment of ten blocks gets no cooler.
    /// </summary>
    private bool _coolerPlacedOnThisSegment = true;
    private int _coolerBlockIdx;
    private readonly List<GameObject> _blocks = new List<GameObject>();

    private Direction _direction = Direction.Z;
    private Direction _nextDirection;

    private float _blockSize;
    private int _blocksSinceLastTurn;
    private int _totalBlocksCount;
    private int _totalCoolersCount;
    private Vector3? _lastBlockPosition;

    private Player _player;

    private readonly HashSet<int> _blocksWithCoolers = new HashSet<int>();


    public static Track Instance
    {
        get { return FindObjectOfType<Track>(); }
    }

    public bool Initialized { get; private set; }


    [UsedImplicitly]
    private void Start()
    {
        _player = Player.Instance;
        _player.TrackBlockChanged += OnPlayerChangedBlock;

        CalculateBlockSize();
        UpdateBlocks();

        Initialized = true;
    }

    [UsedImplicitly]
    private void Update()
    {
        UpdateBlocks();
    }


    #region Block generation

    private enum Direction
    {
        X, Y, Z,
        XNegative, YNegative, ZNegative
    }


    /// <summary>
    /// Each direction maps to its four perpendicular directions, so a turn never continues straight
    /// or reverses.
    /// </summary>
    private readonly Dictionary<Direction, Direction[]> _directionMap = new Dictionary<Direction, Direction[]>
    {
        {Direction.X, new[] {Direction.Y, Direction.YNegative, Direction.Z, Direction.ZNegative}},
        {Direction.Y, new[] {Direction.X, Direction.XNegative, Direction.Z, Direction.ZNegative}},
        {Direction.Z, new[] {Direction.X, Direction.XNegative, Direction.Y, Direction.YNegative}},
        {Direction.XNegative, new[] {Direction.Y, Direction.YNegative, Direction.Z, Direction.ZNegative}},
        {Direction.YNegative, new[] {Direction.X, Direction.XNegative, Direction.Z, Direction.ZNegative}},
        {Direction.ZNegative, new[] {Direction.X, Direction.XNegative, Direction.Y, Direction.YNegative}}
    };

    private readonly Dictionary<Direction, Vector3> _directionVectors = new Dictionary<Direction, Vector3>
    {
        {Direction.X, Vector3.right},
        {Direction.Y, Vector3.up},
        {Direction.Z, Vector3.forward},
        {Direction.XNegative, Vector3.left},
        {Direction.YNegative, Vector3.down},
        {Direction.ZNegative, Vector3.back}
    };


    private void CalculateBlockSize()
    {
        _blockSize = BlockPrefab.renderer.bounds.size.x;
    }

    private void UpdateBlocks()
    {
        // The <= condition keeps MaxBlocks + 1, that is 11, blocks.
        while (_blocks.Count <= MaxBlocks)
        {
            if (_blocksSinceLastTurn >= _segmentLength)
            {
                ChooseNewDirection();
                // Reduces to 10 - 7 * speed / max. A speed of 0 gives 10, a speed equal to max
                // gives 3, and half of max gives 6.5.
                _minSegmentLength = MaxSegmentLength - 7.0f*(1.0f - (_player.MaxRotationSpeed - _player.RotationSpeed)/_player.MaxRotationSpeed);
                // The length is a float while the block count is an int, so a length of 6.5
                // produces 7 blocks before the next turn.
                _segmentLength = Random.Range(_minSegmentLength, MaxSegmentLength);
                _blocksSinceLastTurn = 0;

                if (_totalBlocksCount > 0)
                {
                    _coolerPlacedOnThisSegment = false;
                    // The integer Range excludes its upper bound: a length of 6.5 gives 1 to 4,
                    // and the minimum length of 3 gives only 1. The first block of a segment never
                    // gets a cooler.
                    _coolerBlockIdx = Random.Range(1, (int) _segmentLength - 1);
                }
            }

            var directionVector = _directionVectors[_direction];
            // Seeded one step back so that the first block lands at the local origin.
            if (!_lastBlockPosition.HasValue) _lastBlockPosition = -directionVector*_blockSize;
            var blockPosition = _lastBlockPosition.Value + directionVector*_blockSize;
            _lastBlockPosition = blockPosition;
            var blockObj = SpawnBlock(blockPosition);
            _blocks.Add(blockObj);
            _blocksSinceLastTurn++;

            // Subtracting 1 gives the zero-based index, within the segment, of the block just
            // added.
            if (!_coolerPlacedOnThisSegment && _blocksSinceLastTurn - 1 == _coolerBlockIdx)
            {
                if (!Decorative) PlaceCooler();
                _coolerPlacedOnThisSegment = true;
            }
        }
    }

    private void PlaceCooler()
    {
        var lastBlock = _blocks[_blocks.Count - 1];
        var directionVector = _directionVectors[_nextDirection];
        var coolerObj = (GameObject) Instantiate(CoolerPrefab);
        coolerObj.name = "Cooler" + _totalCoolersCount++;
        // The cooler sits one block size beside the block, on the side toward which the track
        // turns next.
        coolerObj.transform.position = lastBlock.transform.position + directionVector*_blockSize;
        // Set after the increment, so the block holding a cooler counts that cooler.
        lastBlock.GetComponent<TrackBlock>().CoolersSpawnedBefore = _totalCoolersCount;
        _blocksWithCoolers.Add(lastBlock.GetInstanceID());
    }

    [NotNull]
    private GameObject SpawnBlock(Vector3 position)
    {
        var block = (GameObject) Instantiate(BlockPrefab);
        block.name = "Block" + _totalBlocksCount++;
        block.transform.parent = transform;
        block.transform.localPosition = position;
        block.AddComponent<TrackBlock>().CoolersSpawnedBefore = _totalCoolersCount;
        // Blocks spawned during Start appear at once; later blocks fade in.
        if (Initialized) block.AddComponent<TrackBlockIntroducer>();
        return block;
    }

    private void ChooseNewDirection()
    {
        if (Decorative)
        {
            _nextDirection = Direction.Z;
            _direction = _nextDirection;
            return;
        }

        // Every list holds four entries, so an index drawn from one list is valid in any other.
        var nextIdx = Random.Range(0, _directionMap[_direction].Count());
        // _direction lags one turn behind _nextDirection, which lets cooler placement look ahead.
        // The first turn adopts the enum default, X.
        _direction = _nextDirection;
        _nextDirection = _directionMap[_nextDirection][nextIdx];
    }

    private void OnPlayerChangedBlock([NotNull] GameObject newBlock, [CanBeNull] GameObject oldBlock)
    {
        if (oldBlock != null) DestroyLastBlocksFrom(oldBlock);
    }

    private void DestroyLastBlocksFrom([NotNull] GameObject fromBlock)
    {
        // Hands blocks over from the oldest up to fromBlock inclusive; if fromBlock is not in the
        // list, every block goes.
        while (_blocks.Any())
        {
            var block = _blocks.First();
            block.AddComponent<TrackBlockDestroyer>();
            _blocks.Remove(block);
            if (_blocksWithCoolers.Contains(block.GetInstanceID())) _blocksWithCoolers.Remove(block.GetInstanceID());
            if (block == fromBlock) break;
        }
    }

    #endregion
}
