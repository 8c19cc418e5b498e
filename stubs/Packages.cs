// Stand-in for Unity's Input System, TextMeshPro and Cinemachine packages, not the packages: only
// the members the game and the host call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private bool _enabled;

        public event Action<CallbackContext> performed;

        public void Enable() => _enabled = true;

        public void Disable() => _enabled = false;

        /// <summary>
        /// The host's press: raises performed only while the action is enabled.
        /// </summary>
        public void Trigger()
        {
            if (_enabled)
            {
                performed?.Invoke(new CallbackContext(null, true));
            }
        }

        public readonly struct CallbackContext
        {
            private readonly object _value;

            public CallbackContext(object value, bool performed)
            {
                _value = value;
                this.performed = performed;
            }

            public bool performed { get; }

            public T ReadValue<T>() where T : struct => _value is T value ? value : default;
        }
    }

    public class InputActionReference
    {
        public InputAction action { get; } = new InputAction();
    }

    /// <summary>
    /// Each action's handlers are wired by the host as the inspector's events are.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        private readonly Dictionary<string, Action<InputAction.CallbackContext>> _handlers = new Dictionary<string, Action<InputAction.CallbackContext>>();
        internal bool _inputActive = true;

        public bool inputIsActive => _inputActive;

        public void ActivateInput() => _inputActive = true;

        public void DeactivateInput() => _inputActive = false;

        public void AddHandler(string action, Action<InputAction.CallbackContext> handler)
        {
            _handlers[action] = _handlers.TryGetValue(action, out var wired) ? wired + handler : handler;
        }

        internal void Receive(string action, InputAction.CallbackContext context)
        {
            if (_handlers.TryGetValue(action, out var handler))
            {
                handler(context);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace Unity.Cinemachine
{
    public class CinemachineCamera : MonoBehaviour
    {
    }
}
