/// <summary>
/// Integer ids of the Submit and AnyHorizontal input actions.
/// </summary>
public static class RewiredConsts
{
    public static class Action
    {
        public const int Submit = 8;
        public const int AnyHorizontal = 9;
    }
}
