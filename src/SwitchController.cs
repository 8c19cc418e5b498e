/*
 * Coordinates the two player characters, Reality and Dream, found among this object's children.
 * When switching is enabled, input moves between them. Sync snaps each character onto its sync
 * platform and freezes it until both are ready. SyncPlatform triggers report presence, RequestSync
 * marks players ready and TryActivateSync frees both. Other scripts reach it through the static
 * Instance.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class SwitchController : MonoBehaviour
{
    public CharacterController DreamCc => _dreamCC;

    public CharacterController RealityCc => _realityCC;

    private PlayerInput _playerReality;

    private PlayerInput _playerDream;

    private SideScroller25DController _realityController;

    private SideScroller25DController _dreamController;

    private CharacterController _dreamCC;

    private CharacterController _realityCC;

    /// <summary>
    /// True after a switch to Reality, false after a switch to Dream; each switch method acts only
    /// from the opposite state, so calling it twice does nothing.
    /// </summary>
    private bool _switch;

    [SerializeField]
    private bool _activateSwitch;

    [SerializeField]
    private bool _activateSync;

    private bool _realityOnPlatform;

    private bool _dreamOnPlatform;

    private bool _realityReady;

    private bool _dreamReady;

    private GameObject _realityPlatform;

    private GameObject _dreamPlatform;

    public static SwitchController Instance { get; private set; }

    private void Awake()
    {
        // A second controller destroys its own object, and the first one stays as Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        var players = GetComponentsInChildren<PlayerInput>();
        var controllers = GetComponentsInChildren<SideScroller25DController>();
        var ccs = GetComponentsInChildren<CharacterController>();

        foreach (var pi in players)
        {
            var go = pi.gameObject;

            if (go.CompareTag("Reality"))
            {
                _playerReality = pi;
                // Controllers are matched by index, first to Reality and second to Dream, so their
                // child order must match the tags.
                _realityController = controllers[0];
                _realityCC = ccs[0];
            }
            else if (go.CompareTag("Dream"))
            {
                _playerDream = pi;
                _dreamController = controllers[1];
                _dreamCC = ccs[1];
            }
        }
    }

    public void EnableSwitching(bool status)
    {
        _activateSwitch = status;
    }

    public void EnableSync(bool status)
    {
        _activateSync = status;
    }

    public void SwitchToReality()
    {
        if (!_activateSwitch)
        {
            return;
        }

        if (_switch)
        {
            return;
        }

        // A player already frozen on its sync platform cannot be given control.
        if (_realityReady)
        {
            return;
        }

        _switch = !_switch;
        _playerReality.ActivateInput();
        _playerDream.DeactivateInput();
    }

    public void SwitchToDream()
    {
        if (!_activateSwitch)
        {
            return;
        }

        if (!_switch)
        {
            return;
        }

        if (_dreamReady)
        {
            return;
        }

        _switch = !_switch;
        _playerReality.DeactivateInput();
        _playerDream.ActivateInput();
    }

    public void PlayerEnteredPlatform(SyncPlatform.PlatformType type, GameObject platform)
    {
        if (type == SyncPlatform.PlatformType.Reality)
        {
            _realityOnPlatform = true;
        }
        else
        {
            _dreamOnPlatform = true;
        }

        // The platform is stored so RequestSync can snap the player onto its x position.
        if (type == SyncPlatform.PlatformType.Reality)
        {
            _realityPlatform = platform;
        }
        else
        {
            _dreamPlatform = platform;
        }
    }

    public void PlayerExitedPlatform(SyncPlatform.PlatformType type)
    {
        if (type == SyncPlatform.PlatformType.Reality)
        {
            _realityOnPlatform = false;
        }
        else
        {
            _dreamOnPlatform = false;
        }
    }

    public void RequestSync()
    {
        if (!_activateSync)
        {
            return;
        }

        // Example: Reality is on its platform and Dream is not, so Reality is snapped, frozen and
        // marked ready, and input passes to Dream. A later request with Dream on its platform
        // makes both ready, and TryActivateSync gives input back to both.
        if (_realityOnPlatform && !_realityReady)
        {
            SnapPlayerToPlatform(_realityCC, _realityPlatform);
            _realityController.ResetMotion();
            _realityReady = true;
            _playerReality.DeactivateInput();

            if (!_dreamOnPlatform)
            {
                _playerDream.ActivateInput();
            }
        }

        if (_dreamOnPlatform && !_dreamReady)
        {
            SnapPlayerToPlatform(_dreamCC, _dreamPlatform);
            _dreamController.ResetMotion();
            _dreamReady = true;
            _playerDream.DeactivateInput();

            if (!_realityOnPlatform)
            {
                _playerReality.ActivateInput();
            }
        }

        TryActivateSync();
    }

    private void SnapPlayerToPlatform(CharacterController cc, GameObject platform)
    {
        if (cc != null)
        {
            // The CharacterController is turned off around the move, because while enabled it
            // overrides a direct change to the transform.
            cc.enabled = false;
        }

        // Only x comes from the platform; y and z stay as they are.
        cc.transform.position = new Vector3(
            platform.transform.position.x,
            cc.transform.position.y,
            cc.transform.position.z
        );

        if (cc != null)
        {
            cc.enabled = true;
        }
    }

    private void TryActivateSync()
    {
        if (_realityReady && _dreamReady)
        {
            _playerReality.ActivateInput();
            _playerDream.ActivateInput();

            // Clearing every flag means the next sync needs both players to step onto their
            // platforms again.
            ResetPlatformStatus();
        }
    }

    public void ResetPlatformStatus()
    {
        _realityOnPlatform = false;
        _dreamOnPlatform = false;
        _realityReady = false;
        _dreamReady = false;
    }
}
