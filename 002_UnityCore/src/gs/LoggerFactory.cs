using System;
using gs.log;

namespace gs
{
    /// <summary>
    /// Gives loggers named after a type or a name.
    /// </summary>
    public static class LoggerFactory
    {
        public static Logger GetLogger(Type type)
        {
            return GetLogger(type.Name);
        }

        public static Logger GetLogger<T>()
        {
            return GetLogger(typeof(T));
        }

        public static Logger GetLogger(string name)
        {
            return new Logger(name);
        }
    }
}
