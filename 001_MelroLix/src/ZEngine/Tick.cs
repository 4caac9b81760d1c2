namespace ZEngine
{
    /// <summary>
    /// The engine tick's hooks: the library update it runs (GlobeBriage sets NGUI's panel update)
    /// and whether it runs in the editor.
    /// </summary>
    public static class Tick
    {
        public static System.Action ZEngineLib;
        public static bool EditorRun;
    }
}
