using System.Reflection;

namespace CoreLib
{
    public static class AssemblyEx
    {
        /// <summary>
        /// The version of the running program's assembly.
        /// </summary>
        public static string GetVersion()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            return assembly.GetName().Version.ToString();
        }
    }
}
