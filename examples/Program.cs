using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>
    /// Runs one library job. The first argument names the job: a static method of this partial
    /// class, declared in the job's own file, that takes the remaining arguments and returns the
    /// exit code.
    /// </summary>
    public static partial class Program
    {
        public static int Main(string[] args)
        {
            MethodInfo job = args.Length == 0 ? null : typeof(Program).GetMethod(args[0],
                BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.IgnoreCase,
                null, new[] { typeof(string[]) }, null);

            if (job == null)
            {
                Console.WriteLine("Jobs: " + string.Join(", ", typeof(Program)
                    .GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(m => m.Name != "Main" && m.ReturnType == typeof(int)).Select(m => m.Name)));
                return 2;
            }

            try
            {
                return (int)job.Invoke(null, new object[] { args.Skip(1).ToArray() });
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine("Failed: " + ex.InnerException.Message);
                return 1;
            }
        }
    }
}
