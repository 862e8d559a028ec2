/*
 * Rolls a cube along the track, 90 degrees forward around a child pivot each step, or 180 degrees
 * sideways on a queued left or right command, while a separate gyro object holds the travel
 * orientation and a camera holder follows it. Each unfrozen Update casts rays from the gyro, then
 * advances the running roll or, when idle, takes one command and starts the next. Overheat grows
 * with time and coolers cut it; overheating or losing the ground starts dying, which raises
 * AlmostDied and attaches a PlayerDissolver whose Done shows the game-over screen.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Degrees per second; at 300 a 90 degree forward roll takes 0.3 seconds.
    /// </summary>
    [UsedImplicitly]
    public float InitialRotationSpeed = 300f;
    [UsedImplicitly]
    public float MaxRotationSpeed = 600f;
    /// <summary>
    /// Added to RotationSpeed per second, so going from 300 to the 600 cap takes 300 seconds of
    /// play.
    /// </summary>
    [UsedImplicitly]
    public float Acceleration = 1f;
    [UsedImplicitly]
    public float CameraFollowSpeed = 2f;
    /// <summary>
    /// A decorative cube unfreezes itself every frame, never overheats and spins its camera holder
    /// slowly instead of following the gyro.
    /// </summary>
    [UsedImplicitly]
    public bool Decorative;

    private enum PivotRotationDirection
    {
        Forward,
        Left,
        Right
    }

    private const float CameraDecorativeRotationSpeed = 5f;
    /// <summary>
    /// Overheat rises by one per second, so without coolers the cube dies after 10 seconds.
    /// </summary>
    private const float MaxOverheat = 10.0f;
    private const float MaxCooldownTimer = 0.5f;

    public event Action AlmostDied = () => { };
    public event Action<GameObject, GameObject> TrackBlockChanged = delegate { };
    public event Action GatheredCooler = () => { };
    public event Action MadeMistake = () => { };

    private readonly Queue<PlayerControlCommand> _controlCommands = new Queue<PlayerControlCommand>();
    /// <summary>
    /// Carries the travel orientation apart from the tumbling cube; the rays, roll axes and camera
    /// all use its axes.
    /// </summary>
    private GameObject _gyro;
    private GameObject _cameraHolder;
    private HUD _hud;
    private Track _track;
    private Sound _sound;
    /// <summary>
    /// Set by StartPivotRotation and cleared only by RotateAroundPivot on the last step of a roll;
    /// while set, no command is taken.
    /// </summary>
    private bool _busy;
    private int _passedCoolersCount;
    private float _overheat;

    private bool _rotatingAroundPivot;
    private bool _rotatingGyroLeft;
    private bool _rotatingGyroRight;
    private float _pivotRotationAngle;
    private float _maxRotationAngle;
    private Vector3 _pivotRotationAxis;
    private Transform _pivot;
    /// <summary>
    /// Half the cube edge in world units; the rays use twice this value as one edge length.
    /// </summary>
    private float _halfSize;
    private GameObject _lastTrackBlock;
    private bool _dying;
    private float _cooldownTimer;

    private RaycastHit? _downRaycast;
    private RaycastHit? _lowerLeftForwardRaycast;
    private RaycastHit? _lowerRightForwardRaycast;
    private RaycastHit? _forwardRaycast;

    public static Player Instance
    {
        get { return FindObjectOfType<Player>(); }
    }

    public int GatheredCount { get; private set; }

    public int SkipCount
    {
        get { return _passedCoolersCount - GatheredCount; }
    }

    public float Overheat
    {
        get { return _overheat / MaxOverheat; }
    }

    public float RotationSpeed { get; private set; }
    public float PlayTime { get; private set; }
    public int MistakesCount { get; private set; }
    public int TurnsCount { get; private set; }
    public bool Frozen { get; set; }

    public void EnqueueControlCommand(PlayerControlCommand cmd)
    {
        _controlCommands.Enqueue(cmd);
    }

    [UsedImplicitly]
    private void Start()
    {
        _track = Track.Instance;
        _hud = HUD.Instance;
        _sound = Sound.Instance;
        _gyro = GameObject.Find("PlayerGyro");
        _cameraHolder = GameObject.Find("PlayerCameraHolder");
        _halfSize = GetComponent<MeshFilter>().sharedMesh.bounds.extents.z * transform.localScale.z;
        RotationSpeed = InitialRotationSpeed;
        UpdateGyro();
        UpdateCameraHolder(initial: true);
        Frozen = true;
    }

    [UsedImplicitly]
    private void Update()
    {
        if (Decorative) {
            Frozen = false;
        }
        if (!_track.Initialized || Frozen) {
            return;
        }
        PlayTime += Time.deltaTime;
        // Rays are cast before branching, so the mistake check, block tracking and camera all use
        // this frame's hits.
        CastRays();
        if (_busy) {
            // rotate
            if (_rotatingAroundPivot) {
                RotateAroundPivot();
            }
            if (!_rotatingGyroLeft && !_rotatingGyroRight) {
                UpdateGyro();
            }
            UpdateCameraHolder(initial: false);
        } else {
            var command = _controlCommands.Count > 0 ? (PlayerControlCommand?) _controlCommands.Dequeue() : null;
            if (!_dying) {
                // Setting _dying makes Die run only once; after that, dequeued commands are
                // ignored.
                if (BeganFalling()) {
                    Die();
                }
                if (command == PlayerControlCommand.RotateLeft) {
                    StartLeftRotation();
                } else if (command == PlayerControlCommand.RotateRight) {
                    StartRightRotation();
                }
            }
            // Only a frame that took no command starts a forward roll, so a refused sideways
            // command, or one taken while dying, costs one frame.
            if (command == null) {
                StartForwardPivotRotation();
            }
        }
        UpdateTrackBlock();
        UpdateSpeed();
        UpdateOverheat();
        UpdateMaterial();
    }

    private void Die()
    {
        _dying = true;
        collider.enabled = false;
        AlmostDied();
        // Subscribed right after AddComponent; the dissolver's Update, which raises Done, runs
        // only in a later frame.
        gameObject.AddComponent<PlayerDissolver>().Done += OnDied;
        Sound.Instance.StopIngameMusic();
    }

    [UsedImplicitly]
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Cooler")) {
            // A proportional cut: 6.0 becomes 4.8, so a cooler helps more the hotter the cube is.
            _overheat *= 0.8f;
            _cooldownTimer = MaxCooldownTimer;
            GatheredCount++;
            _sound.PlayGatherSound();
            GatheredCooler();
        }
    }

    private void OnDied()
    {
        var overheated = _overheat >= MaxOverheat;
        GameOverScreen.Create(overheated);
        UI.ShadeColor = _overheat > MaxOverheat ? ShadeColor.Red : ShadeColor.Black;
        Destroy(_hud);
    }

    private void UpdateSpeed()
    {
        RotationSpeed += Acceleration * Time.deltaTime;
        if (RotationSpeed >= MaxRotationSpeed) {
            RotationSpeed = MaxRotationSpeed;
        }
    }

    private void UpdateOverheat()
    {
        if (Decorative || _dying) {
            return;
        }
        if (_cooldownTimer > 0) {
            _cooldownTimer -= Time.deltaTime;
        }
        _overheat += Time.deltaTime;
        if (_overheat >= MaxOverheat) {
            Die();
        }
    }

    /// <summary>
    /// White when cool, shading toward red as Overheat nears 1; just after a cooler coef is 1,
    /// leaving only blue at 2 × (1 − Overheat), e.g. 1.0 at Overheat 0.5.
    /// </summary>
    private void UpdateMaterial()
    {
        var color = renderer.material.color;
        var coef = _cooldownTimer / MaxCooldownTimer;
        color.r = 1.0f - coef;
        color.g = (1.0f - Overheat) * (1.0f - coef);
        color.b = (1.0f - Overheat) * (1.0f + coef);
        renderer.material.color = color;
    }

    /// <summary>
    /// The down ray reaches one edge length; the lower left and right rays start one edge aside and
    /// one edge below the gyro and cast forward without limit.
    /// </summary>
    private void CastRays()
    {
        _downRaycast = PhysicsHelper.Raycast(_gyro.transform.position, -_gyro.transform.up, _halfSize * 2.0f);
        _lowerLeftForwardRaycast = PhysicsHelper.Raycast(_gyro.transform.TransformPoint(
            -_halfSize * 2.0f, -_halfSize * 2.0f, 0), _gyro.transform.forward);
        _lowerRightForwardRaycast = PhysicsHelper.Raycast(_gyro.transform.TransformPoint(
            _halfSize * 2.0f, -_halfSize * 2.0f, 0), _gyro.transform.forward);
        _forwardRaycast = PhysicsHelper.Raycast(_gyro.transform.position, _gyro.transform.forward);
    }

    private bool BeganFalling()
    {
        var raysResult = PhysicsHelper.Raycast(_gyro.transform.position, -_gyro.transform.up);
        // A resting cube hits the ground at half its size; with a half size of 0.5, no hit or a
        // hit at 0.55 or more counts as falling.
        return raysResult == null || raysResult.Value.distance >= _halfSize * 1.1f;
    }

    /// <summary>
    /// Returns the first child, in child order, at least 0.1 ahead of the gyro and 0.1 above it
    /// when upper, below it otherwise; null if none qualifies.
    /// </summary>
    [CanBeNull]
    private Transform DetectForwardPivot(bool upper)
    {
        for (var i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
            var relPos = _gyro.transform.InverseTransformPoint(child.transform.position);
            if (relPos.z >= 0.1f) {
                if (upper ? relPos.y >= 0.1f : relPos.y <= -0.1f) {
                    return child;
                }
            }
        }
        return null;
    }

    [CanBeNull]
    private Transform DetectLeftSidewayPivot()
    {
        for (var i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
            var relPos = _gyro.transform.InverseTransformPoint(child.transform.position);
            if (relPos.x <= -0.1f && relPos.y <= -0.1f) {
                return child;
            }
        }
        return null;
    }

    [CanBeNull]
    private Transform DetectRightSidewayPivot()
    {
        for (var i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
            var relPos = _gyro.transform.InverseTransformPoint(child.transform.position);
            if (relPos.x >= 0.1f && relPos.y <= -0.1f) {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Fires TrackBlockChanged(current, previous) when the block under the cube changes from a
    /// non-null one; current is null when no ground lies within one edge.
    /// </summary>
    private void UpdateTrackBlock()
    {
        GameObject currentBlock = null;
        if (_downRaycast != null) {
            currentBlock = _downRaycast.Value.collider.gameObject;
        }
        if (currentBlock != _lastTrackBlock && _lastTrackBlock != null) {
            if (currentBlock != null) {
                _passedCoolersCount = currentBlock.GetComponent<TrackBlock>().CoolersSpawnedBefore;
            }
            TrackBlockChanged(currentBlock, _lastTrackBlock);
        }
        _lastTrackBlock = currentBlock;
    }

    private void UpdateGyro()
    {
        _gyro.transform.position = transform.position;
    }

    /// <summary>
    /// The camera sits at the gyro during a sideways roll, else at the ground hit raised half a
    /// size along the gyro's up; rotation closes CameraFollowSpeed × deltaTime of the gap per
    /// frame, 3.2% at 2 and 0.016 s.
    /// </summary>
    private void UpdateCameraHolder(bool initial = false)
    {
        if (_rotatingGyroLeft || _rotatingGyroRight) {
            _cameraHolder.transform.position = _gyro.transform.position;
        } else if (_downRaycast != null) {
            _cameraHolder.transform.position = _downRaycast.Value.point + _gyro.transform.up * _halfSize;
        }
        if (!Decorative) {
            _cameraHolder.transform.rotation = initial ? _gyro.transform.rotation
                : Quaternion.Lerp(_cameraHolder.transform.rotation,
                    _gyro.transform.rotation, CameraFollowSpeed * Time.deltaTime);
        } else {
            _cameraHolder.transform.Rotate(Vector3.up, CameraDecorativeRotationSpeed * Time.deltaTime, Space.Self);
        }
    }

    /// <summary>
    /// True when the forward ray hits within 1.1 half sizes, that is, a wall right at the cube's
    /// front face.
    /// </summary>
    private bool IsNearObstacle()
    {
        var raysResult = PhysicsHelper.Raycast(_gyro.transform.position, _gyro.transform.forward);
        return raysResult != null && raysResult.Value.distance <= _halfSize * 1.1f;
    }

    /// <summary>
    /// Allowed only when the cell beside the cube has no ground within one edge below its centre,
    /// and a ray from one edge aside and one edge down, aimed back under the cube, hits something
    /// to land on.
    /// </summary>
    private bool CanRotateSideways(bool left)
    {
        var raysResult = PhysicsHelper.Raycast(
            _gyro.transform.position + (left ? -1 : 1) * _gyro.transform.right * _halfSize * 2.0f,
            -_gyro.transform.up);
        var raysResult2 = PhysicsHelper.Raycast(
            _gyro.transform.position + (left ? -1 : 1) * _gyro.transform.right * _halfSize * 2.0f - _gyro.transform.up * _halfSize * 2.0f,
            (left ? 1 : -1) * _gyro.transform.right);
        return ((raysResult == null || raysResult.Value.distance > _halfSize * 2.0f)
            && raysResult2 != null);
    }

    private void StartForwardPivotRotation()
    {
        var near = IsNearObstacle();
        var pivot = DetectForwardPivot(near);
        // The axis is read from the gyro before the pitch below, so the roll itself uses the old
        // right axis.
        StartPivotRotation(PivotRotationDirection.Forward, 90.0f, _gyro.transform.right, pivot);
        if (near) {
            // Facing a wall, the cube rolls up around an upper front pivot and the gyro is pitched
            // up 90 degrees at once, so its forward points up the wall.
            _gyro.transform.Rotate(Vector3.right, -90.0f, Space.Self);
        }
    }

    private void StartLeftRotation()
    {
        if (CanRotateSideways(true)) {
            StartPivotRotation(PivotRotationDirection.Left, 180.0f, _gyro.transform.forward,
                DetectLeftSidewayPivot());
            // A mistaken turn still happens; it only plays the mistake sound instead of the rotate
            // sound, and TurnsCount counts both.
            if (!DetectMistake(PivotRotationDirection.Left)) {
                _sound.PlayRotateSound();
            }
            TurnsCount++;
        }
    }

    private void StartRightRotation()
    {
        if (CanRotateSideways(false)) {
            StartPivotRotation(PivotRotationDirection.Right, 180.0f, -_gyro.transform.forward,
                DetectRightSidewayPivot());
            if (!DetectMistake(PivotRotationDirection.Right)) {
                _sound.PlayRotateSound();
            }
            TurnsCount++;
        }
    }

    /// <summary>
    /// Uses this frame's rays: for either turn, any forward hit is a mistake; otherwise the lower
    /// ray on the opposite side decides, lower right for left, lower left for right. Forward rolls
    /// never count.
    /// </summary>
    private bool DetectMistake(PivotRotationDirection direction)
    {
        if (direction == PivotRotationDirection.Forward) return false;
        if (_forwardRaycast != null) {
            MistakesCount++;
            _sound.PlayMistakeSound();
            MadeMistake();
            return true;
        }
        if (direction == PivotRotationDirection.Left && _lowerRightForwardRaycast != null) {
            MistakesCount++;
            _sound.PlayMistakeSound();
            MadeMistake();
            return true;
        }
        if (direction == PivotRotationDirection.Right && _lowerLeftForwardRaycast != null) {
            MistakesCount++;
            _sound.PlayMistakeSound();
            MadeMistake();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only sideways directions set the gyro flags; the angle restarts at zero and _busy stops
    /// command handling until the roll ends.
    /// </summary>
    private void StartPivotRotation(PivotRotationDirection direction, float maxAngle,
        Vector3 axis, Transform pivot)
    {
        _pivot = pivot;
        _rotatingAroundPivot = true;
        _rotatingGyroLeft = direction == PivotRotationDirection.Left;
        _rotatingGyroRight = direction == PivotRotationDirection.Right;
        _pivotRotationAngle = 0.0f;
        _pivotRotationAxis = axis;
        _maxRotationAngle = maxAngle;
        _busy = true;
    }

    /// <summary>
    /// At 300 degrees per second and 0.02 s frames each step is 6 degrees; the last step is clamped
    /// so the total is exactly the maximum, e.g. 15 steps for 90.
    /// </summary>
    private void RotateAroundPivot()
    {
        var angle = RotationSpeed * Time.deltaTime;
        if (_pivotRotationAngle + angle >= _maxRotationAngle) {
            angle = _maxRotationAngle - _pivotRotationAngle;
            _busy = false;
        }
        _pivotRotationAngle += angle;
        transform.RotateAround(_pivot.transform.position, _pivotRotationAxis, angle);
        if (_rotatingGyroLeft || _rotatingGyroRight) {
            _gyro.transform.RotateAround(_pivot.transform.position, _pivotRotationAxis, angle);
            // The gyro rolls about its own forward by half the step, so a 180 degree flip turns it
            // 90 degrees and its up follows the new face.
            var d = _rotatingGyroLeft ? -1 : 1;
            _gyro.transform.Rotate(Vector3.forward, d * angle / 2.0f, Space.Self);
        }
        if (!_busy) {
            _rotatingAroundPivot = false;
            _rotatingGyroLeft = false;
            _rotatingGyroRight = false;
        }
    }
}
