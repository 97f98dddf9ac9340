namespace gs.log
{
    /// <summary>
    /// Named logger writing through the engine's log, e.g. "[StoreManager] Store ready".
    /// </summary>
    public class Logger
    {
        private readonly string name;

        public Logger(string name)
        {
            this.name = name;
        }

        public void Debug(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }

        public void Info(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }

        public void Warn(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(Format(format, args));
        }

        public void Error(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Format(format, args));
        }

        /// <summary>
        /// Without arguments the text is taken as it is, so braces in it need no escaping.
        /// </summary>
        private string Format(string format, object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            return "[" + name + "] " + message;
        }
    }
}
