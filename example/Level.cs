namespace Example
{
    public static class Level
    {
        public static void Build() { }
    }
}
