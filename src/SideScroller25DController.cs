using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// 2.5D character mover: runs on X and Z, jumps with coyote time and input buffering, slides down
/// slopes steeper than the CharacterController slope limit, and can pin Z to one line.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class SideScroller25DController : MonoBehaviour
{
    // ====== Plane 2.5D ======
    [Header("2.5D Plane")]
    [SerializeField] private bool _lockZ = true;

    [SerializeField] private float _lockedZ;

    // ====== Movement ======
    [Header("Movement")]
    [SerializeField] private float _runSpeed = 6.5f;
    [SerializeField] private float _acceleration = 30f;
    [SerializeField] private float _deceleration = 40f;

    // ====== Jump & Gravity ======
    [Header("Jump & Gravity")]
    [SerializeField] private float _jumpHeight = 1.2f;
    [SerializeField] private float _gravity = -20f;
    [SerializeField] private float _groundStickForce = -2f; // piccolo force down a terra
    
    // -------------------- Jump Assist Settings (Coyote + Buffer) --------------------
    [Header("Jump Assist")]
    [SerializeField] private float _coyoteTime = 0.12f;     // tempo per saltare anche poco dopo aver lasciato il bordo
    [SerializeField] private float _jumpBuffer = 0.12f;     // tempo per bufferizzare un salto premuto poco prima di atterrare

    private float _coyoteCounter;       // timer interno
    private float _jumpBufferCounter;   // timer interno

    // ====== Ground Check ======
    [Header("Ground Check")]
    [SerializeField] private Transform _groundCheck;
    [SerializeField] private float _groundCheckRadius = 0.25f;

    // ====== Steep Slope (slide) ======
    [Header("Steep Slope (slide)")]
    [Tooltip("Raycast")]
    [SerializeField] private float _groundRayDistance = 0.25f;
    [SerializeField] private LayerMask _groundMask;

    [Tooltip("Quanto scivoli in più sulle pendenze oltre slopeLimit.")]
    [SerializeField] private float _slopeSlideSpeed = 6f;
    [Tooltip("Spinta extra lungo la pendenza (tipo gravità).")]
    [SerializeField] private float _slopeSlideGravity = 25f;

    // ====== Debug ======
    [Header("Debug")]
    [SerializeField] private bool _debug = true;

    [Header("Steep Slope (multi-sample)")]
    [SerializeField] private float _slopeSampleOffset = 0.2f; // unità: metri, sufficiente per capsula normale
    [SerializeField] private float _slopeSphereRadiusFactor = 0.85f; // riduciamo leggermente per evitare rim-touch
    /// <summary>
    /// Out of three samples; 2 means a majority must see a steep slope before sliding starts.
    /// </summary>
    [SerializeField] private int _steepVotesRequired = 2; // quanti sample su 3 devono vedere pendenza

    [Header("Steep Slope Filtering")]
    [SerializeField, Range(0f, 1f)] private float _minGroundNormalY = 0.35f;

    /// <summary>
    /// Rotates the facing so the model's forward axis lines up with the movement direction.
    /// </summary>
    [SerializeField] private float _modelYawOffset = 90f;

    // component/state
    private CharacterController _controller;
    private Animator _animator;

    // new input state
    private Vector2 _moveInput;   // x=A/D, y=W/S
    private Vector3 _groundNormal = Vector3.up;
    private bool _jumpPressed;

    // motion state
    private bool _isGrounded;
    private float _verticalVelocity;
    private float _currentSpeedX;
    private float _currentSpeedZ;
    
    [SerializeField] private float _rotationSpeed = 12f;

    // slope diagnostics
    private RaycastHit _slopeHit;

    // steep slope movement state
    private bool _wasOnSteepSlope;
    private Vector3 _steepMove;
    public AudioSource _airAudioSource;

    private void Awake()
    {
        _controller = GetComponent<CharacterController>();
        _animator = GetComponentInChildren<Animator>();

        // Pins the character to the Z it starts at unless SetLockZ later picks another line.
        if (_lockZ)
        {
            _lockedZ = transform.position.z;
        }
    }

    private void Update()
    {
        // Ground state must be fresh before the timers and the steep check read it.
        GroundCheckFeet();

        // aggiorna timer coyote/buffer (in base allo stato reale di questo frame)
        if (_isGrounded)
        {
            // reset coyote se sei a terra
            _coyoteCounter = _coyoteTime;
        }
        else
        {
            // decrementa quando sei in aria
            _coyoteCounter -= Time.deltaTime;
        }

        // A press refreshes the buffer; without a press it counts down below zero, and only values
        // above zero count as a jump request.
        if (_jumpPressed)
        {
            // registra un salto in buffer per il prossimo touchdown
            _jumpBufferCounter = _jumpBuffer;
        }
        else
        {
            _jumpBufferCounter -= Time.deltaTime;
        }

        // On a steep slope input and jumping are skipped entirely; the character only slides and
        // falls.
        if (OnSteepSlope())
        {
            SteepSlopeMovement();
            ApplyGravityOnly();
            ApplyMoveSteep();
        }
        else
        {
            HandleHorizontal();
            HandleJumpAndGravityWithAssist();
            ApplyMoveNormal();
        }

        // consuma il salto dopo averlo passato al gameplay code (evita salti multipli da un singolo press)
        _jumpPressed = false;
        
        // Runs after Move so any Z drift from collisions this frame is undone before rendering.
        if (_lockZ)
        {
            // Forza la Z a restare sulla linea del 2.5D (a prova di glitch fisici)
            transform.position = new Vector3(transform.position.x, transform.position.y, _lockedZ);
        }
        
        UpdateAnimator();

        if (_debug)
        {
            Debug.DrawRay(_controller.bounds.center, Vector3.right * Mathf.Sign(_currentSpeedX) * 0.5f, Color.orange);
        }
    }
    
    /// <summary>
    /// Speed is normalized to 0..1 against run speed for the blend parameter; slide speed is not
    /// counted since input speeds are zeroed while sliding.
    /// </summary>
    private void UpdateAnimator()
    {
        float speed = new Vector2(_currentSpeedX, _currentSpeedZ).magnitude;
        // Division by zero if _runSpeed is 0.
        float normalized = Mathf.Clamp01(speed / _runSpeed);
        if (_isGrounded)
        {
            _airAudioSource.Stop();
        } 
        else
        {
            if(!_airAudioSource.isPlaying) _airAudioSource.Play();
        }
        _animator.SetFloat("speed", normalized);
        _animator.SetBool("isGrounded", _isGrounded);
    }

    // ------------------------ Ground Check A (Feet + Roll) ------------------------
    private void GroundCheckFeet()
    {
        // Without a check transform, the sphere sits so that it reaches 0.02 below the bottom of
        // the capsule.
        Vector3 feetPos = _groundCheck
            ? _groundCheck.position
            : _controller.bounds.center + Vector3.down * (_controller.height * 0.5f - _groundCheckRadius + 0.02f);

        _isGrounded = Physics.CheckSphere(feetPos, _groundCheckRadius, _groundMask, QueryTriggerInteraction.Ignore);

        // Replaces only downward velocity with a small push down so the controller stays on
        // ground; an upward jump velocity is kept.
        if (_isGrounded && _verticalVelocity < 0f)
        {
            _verticalVelocity = _groundStickForce;
        }

        if (_debug)
        {
            Debug.DrawRay(feetPos, Vector3.up * 0.1f, _isGrounded ? Color.green : Color.white);
        }
    }

    // ------------------------ ISteep slope detect (MULTI-SAMPLE + VOTING) ------------------------
    private bool OnSteepSlope()
    {
        // Also leaves _groundNormal unchanged while airborne.
        if (!_isGrounded) return false;

        // Leggermente più piccolo per evitare il bordo inferiore in spigoli geometrici
        float radius = _controller.radius * _slopeSphereRadiusFactor;

        Vector3 bottomCenter = _controller.bounds.center;
        // Casts start 0.25 above the bottom sphere centre so they begin inside the capsule rather
        // than under the ground.
        bottomCenter.y = _controller.bounds.min.y + _controller.radius + 0.25f; 

        float dist = (_controller.height * 0.5f) + _groundRayDistance;

        // 3 sample: centro, destra, sinistra
        Vector3[] samples = new Vector3[]
        {
            bottomCenter,
            bottomCenter + Vector3.right * _slopeSampleOffset,
            bottomCenter + Vector3.left  * _slopeSampleOffset
        };

        int steepVotes = 0;
        bool anyHit = false;
        RaycastHit bestHit = new RaycastHit();
        float bestScore = float.NegativeInfinity;

        for (int i = 0; i < samples.Length; i++)
        {
            Vector3 origin = samples[i];

            bool hitThis = Physics.SphereCast(origin, radius, Vector3.down, out RaycastHit hit, dist, _groundMask, QueryTriggerInteraction.Ignore);

            // Filtra bordi verticali o normali corrotte
            if (hitThis && hit.normal.y < _minGroundNormalY)
            {
                if (_debug) Debug.DrawLine(origin, origin + Vector3.down * dist, Color.red);
                continue;
            }

            if (hitThis)
            {
                anyHit = true;

                // SteepAngle interna
                float angle = Vector3.Angle(hit.normal, Vector3.up);
                bool steepLocal = angle > _controller.slopeLimit;
                if (steepLocal) steepVotes++;

                // Debug (rosso=steep, ciano=flat)
                Color c = steepLocal ? Color.red : Color.cyan;

                // Weighted closest by hit distance: 1 - normalized
                // 'hit.distance' è la distanza fino al contatto (più piccolo = più vicino)
                // noi lo normalizziamo con dist:
                float centerWeight = (i == 0) ? 1.0f : 0.25f; // centro più importante
                // Example: dist 1.25 and a hit at 0.5 gives 0.6; the Max guards against a zero
                // distance.
                float normDist = 1f - (hit.distance / Mathf.Max(0.001f, dist)); // [0..1]
                // The centre sample always beats a side sample, since its lowest score of 1 is
                // above 0.25 plus any side distance above 0.75.
                float score = centerWeight + normDist; // [1..2] per il centrale, [0.25..1.25] per i laterali

                if (score > bestScore)
                {
                    bestScore = score;
                    bestHit = hit;
                }

                if (_debug)
                {
                    Debug.DrawLine(origin, origin + Vector3.down * dist, c);
                    Debug.DrawRay(hit.point, hit.normal * 0.25f, Color.blue);
                }
            }
            else
            {
                if (_debug) Debug.DrawLine(origin, origin + Vector3.down * dist, Color.white);
            }
        }

        // With no usable hit the slope normal falls back to flat so normal movement is not
        // projected onto a stale surface.
        if (!anyHit)
        {
            _groundNormal = Vector3.up;
            return false;
        }

        _slopeHit = bestHit;
        _groundNormal = bestHit.normal;

        return steepVotes >= _steepVotesRequired;
    }
    
    // ------------------------ Steep slope sliding (non-physic pushoff) ------------------------
    private void SteepSlopeMovement()
    {
        // Proiezione del downhill direction contro lungo la faccia della pendenza
        Vector3 slopeProjected = Vector3.up - _slopeHit.normal * Vector3.Dot(Vector3.up, _slopeHit.normal);
        // Removing the normal part of world up leaves the uphill direction in the slope plane;
        // negating it points downhill.
        Vector3 downhill = -slopeProjected.normalized;

        // Spinta lungo la discesa
        float forwardSpeed = _runSpeed + _slopeSlideSpeed;
        // Rebuilt every frame, so the extra gravity term is one frame's worth and does not build
        // up over time.
        _steepMove = downhill * forwardSpeed;

        // “gravità” extra lungo la discesa per dare il senso di scivolamento
        _steepMove += downhill * (_slopeSlideGravity * Time.deltaTime);

        // azzera la velocità orizzontale da input durante lo scivolamento
        _currentSpeedX = 0f;
        _currentSpeedZ = 0f;
    }
    
    // ------------------- Reset Motion on Sync
    public void ResetMotion()
    {
        _moveInput = Vector2.zero;
        _currentSpeedX = 0f;
        _currentSpeedZ = 0f;
        _verticalVelocity = 0f;
        _jumpPressed = false;
    }

    // ------------------------ Horizontal (2.5D: X + Z) ------------------------
    private void HandleHorizontal()
    {
        // clamp input per-axis
        float inX = Mathf.Clamp(_moveInput.x, -1f, 1f);
        float inZ = Mathf.Clamp(_moveInput.y, -1f, 1f);

        float targetX = _runSpeed * inX;
        float targetZ = _runSpeed * inZ;

        // Acceleration/deceleration per-axis
        float accelX = Mathf.Abs(targetX) > 0.01f ? _acceleration : _deceleration;
        float accelZ = Mathf.Abs(targetZ) > 0.01f ? _acceleration : _deceleration;

        _currentSpeedX = Mathf.MoveTowards(_currentSpeedX, targetX, accelX * Time.deltaTime);
        _currentSpeedZ = Mathf.MoveTowards(_currentSpeedZ, targetZ, accelZ * Time.deltaTime);

        // MODELLO: camera su -Z, quindi facciamo facing verso -velocity
        Vector3 camMove = new Vector3(_currentSpeedX, 0f, _currentSpeedZ);
        if (camMove.sqrMagnitude > 0.001f)
        {
            // The model faces against its velocity because the camera looks along -Z; the yaw
            // offset fixes the model's axis.
            Quaternion targetRotation = Quaternion.LookRotation((-camMove).normalized, Vector3.up)
                                        * Quaternion.Euler(0f, _modelYawOffset, 0f);
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                targetRotation,
                _rotationSpeed * Time.deltaTime
            );
        }
        
    }

    // ------------------- COYOTE + JUMP BUFFER -----------------------
    private void HandleJumpAndGravityWithAssist()
    {
        // Se hai premuto jump di recente, e poterlo attivare
        bool wantsJump = _jumpBufferCounter > 0f;

        // Se hai coyoteTime residuo, puoi kicchare
        bool canUseGroundOrCoyote = _coyoteCounter > 0f;

        if (wantsJump && canUseGroundOrCoyote)
        {
            // v = sqrt(2gh): with height 1.2 and gravity -20 this gives about 6.93 upward.
            _verticalVelocity = Mathf.Sqrt(_jumpHeight * -2f * _gravity);
            // consuma il buffer e coyote per evitare salti multipli da uno stesso tap
            _jumpBufferCounter = 0f;
            // Clearing both stops a second jump from the same press or the same coyote window.
            _coyoteCounter = 0f;
        }

        _verticalVelocity += _gravity * Time.deltaTime;
    }

    // ------------------- Gravità soltanto (usata sulle pendenze ripide) -------------------
    private void ApplyGravityOnly()
    {
        _verticalVelocity += _gravity * Time.deltaTime;
    }

    // ------------------- Movimento normale (non ripido) -------------------
    private void ApplyMoveNormal()
    {
        // With Z locked, input on the Z axis never moves the character, though it still turns it.
        float z = _lockZ ? 0f : _currentSpeedZ;

        Vector3 move = new Vector3(_currentSpeedX, 0f, z);

        if (_isGrounded)
        {
            float slopeAngle = Vector3.Angle(_groundNormal, Vector3.up);
            // Projecting onto the ground plane keeps running along slopes instead of leaving them
            // or pushing into them.
            if (slopeAngle <= _controller.slopeLimit)
            {
                move = Vector3.ProjectOnPlane(move, _groundNormal);

                if (_lockZ) // ripristina zero sull'asse Z se c'è glitch numerico
                {
                    move.z = 0f;
                }
            }
        }

        move += Vector3.up * _verticalVelocity;
        _controller.Move(move * Time.deltaTime);
    }

    // ------------------- GESTIONE DOPO (quando ripido) -------------------
    private void ApplyMoveSteep()
    {
        // separación: se ripido, el control es con _steepMove
        Vector3 move = _steepMove + Vector3.up * _verticalVelocity;
        _controller.Move(move * Time.deltaTime);
    }

    /// <summary>
    /// Called by Unity Input System; holds the latest stick value until the next change.
    /// </summary>
    public void OnMove(InputAction.CallbackContext context)
    {
        _moveInput = context.ReadValue<Vector2>();
    }

    // Uso preferibile: started/performed -> consumabile nella Update
    public void OnJump(InputAction.CallbackContext context)
    {
        // Only the performed phase sets the flag, so one press gives one jump request that Update
        // clears.
        if (context.performed)
        {
            _jumpPressed = true;
        }
    }

    public void OnSync(InputAction.CallbackContext ctx)
    {
        if (!ctx.performed) return;
        SwitchController.Instance.RequestSync();
    }

    // ------------------------ Ground Normal (raycast semplice sotto i piedi) ------------------------
    private bool TryGetGroundNormal(out Vector3 normal)
    {
        normal = Vector3.up;

        Vector3 origin = _groundCheck
            ? _groundCheck.position + Vector3.up * 0.15f
            : _controller.bounds.center + Vector3.down * (_controller.height * 0.5f - _controller.radius) + Vector3.up * 0.15f;

        float rayLen = (_controller.height / 2) + _groundRayDistance;

        if (Physics.Raycast(origin, Vector3.down, out RaycastHit hit, rayLen, _groundMask, QueryTriggerInteraction.Ignore))
        {
            normal = hit.normal;
            if (_debug)
            {
                Debug.DrawLine(origin, origin + Vector3.down * rayLen, Color.magenta);
                Debug.DrawRay(hit.point, normal * 0.25f, Color.blue);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Locking zeroes Z speed and, with no value given, pins the current Z.
    /// </summary>
    public void SetLockZ(bool lockZ, float? lockedZ = null)
    {
        _lockZ = lockZ;
        if (lockZ)
        {
            _lockedZ = lockedZ ?? transform.position.z;
            _currentSpeedZ = 0f;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        if (_groundCheck != null) Gizmos.DrawWireSphere(_groundCheck.position, _groundCheckRadius);
    }
}
