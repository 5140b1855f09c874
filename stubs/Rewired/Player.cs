// Stand-in for Rewired's Player (the Rewired asset is not available here).
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class Player
    {
        private readonly Dictionary<int, float> values = new Dictionary<int, float>();
        private readonly Dictionary<int, float> previousValues = new Dictionary<int, float>();

        public int id { get; }
        public string name { get; }
        public bool isPlaying { get; set; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        internal Player(int id)
        {
            this.id = id;
            name = "Player" + id;
        }

        public float GetAxis(int actionId)
        {
            // Values come only from SetAction and hold until changed, where Rewired reads mapped
            // controller input; an action never set reads 0.
            return Value(values, actionId);
        }

        public bool GetButton(int actionId)
        {
            return Value(values, actionId) > 0f;
        }

        public bool GetButtonDown(int actionId)
        {
            return Value(values, actionId) > 0f && Value(previousValues, actionId) <= 0f;
        }

        public bool GetButtonUp(int actionId)
        {
            return Value(values, actionId) <= 0f && Value(previousValues, actionId) > 0f;
        }

        public bool GetNegativeButtonDown(int actionId)
        {
            return Value(values, actionId) < 0f && Value(previousValues, actionId) >= 0f;
        }

        public bool GetAnyButtonDown()
        {
            return values.Keys.Any(a => GetButtonDown(a) || GetNegativeButtonDown(a));
        }

        public void SetAction(int actionId, float value)
        {
            values[actionId] = value;
        }

        public void Connect(ControllerType type)
        {
            int controllerId = type == ControllerType.Joystick ? ReInput.nextJoystickId++ : 0;
            if (type == ControllerType.Joystick)
            {
                controllers.joysticks.Add(new Joystick(controllerId));
            }
            else
            {
                controllers.others.Add(type);
            }

            ReInput.RaiseConnected(type, controllerId);
        }

        public void Disconnect(ControllerType type)
        {
            int controllerId = 0;
            if (type == ControllerType.Joystick)
            {
                if (controllers.joysticks.Count == 0)
                {
                    return;
                }

                // Drops the most recently connected joystick, not a particular device, unlike
                // Rewired, which reports the specific device that went away.
                controllerId = controllers.joysticks[controllers.joysticks.Count - 1].id;
                controllers.joysticks.RemoveAt(controllers.joysticks.Count - 1);
            }
            else if (!controllers.others.Remove(type))
            {
                return;
            }

            ReInput.RaiseDisconnected(type, controllerId);
        }

        internal void EndFrame()
        {
            previousValues.Clear();
            foreach (var pair in values)
            {
                previousValues[pair.Key] = pair.Value;
            }
        }

        internal void Clear()
        {
            values.Clear();
            previousValues.Clear();
            controllers.joysticks.Clear();
            controllers.others.Clear();
            isPlaying = false;
        }

        private static float Value(Dictionary<int, float> table, int actionId)
        {
            return table.TryGetValue(actionId, out float value) ? value : 0f;
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal readonly HashSet<ControllerType> others = new HashSet<ControllerType>();

            internal ControllerHelper()
            {
            }

            public IList<Joystick> Joysticks
            {
                get { return joysticks.AsReadOnly(); }
            }

            public bool hasKeyboard
            {
                get { return others.Contains(ControllerType.Keyboard); }
            }

            public bool ContainsController(ControllerType controllerType, int controllerId)
            {
                if (controllerType == ControllerType.Joystick)
                {
                    return joysticks.Any(j => j.id == controllerId);
                }

                return others.Contains(controllerType) && controllerId == 0;
            }
        }
    }
}
