public static class Layers
{
    public static readonly string Ground = "Ground";
}
