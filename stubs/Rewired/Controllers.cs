// Stand-in for Rewired's controller types and connection event arguments (the Rewired asset is not available here).
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Joystick
    }

    public class Joystick
    {
        public int id { get; }

        internal Joystick(int id)
        {
            this.id = id;
        }
    }

    public class ControllerStatusChangedEventArgs
    {
        public ControllerType controllerType { get; }
        public int controllerId { get; }

        public ControllerStatusChangedEventArgs(ControllerType controllerType, int controllerId)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
        }
    }
}
