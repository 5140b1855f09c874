public static class PlayerIO
{
    public enum Action
    {
        Left = 0,
        Right = 0,
        Confirm = 2,
        Back = 3
    }
}
