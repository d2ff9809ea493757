using System.Diagnostics;

namespace Kernel.Helpers;

public static class Helpers
{
    /// <summary>
    /// Cronómetro cuyo texto es el tiempo transcurrido.
    /// </summary>
    public class NEStopwatch : Stopwatch
    {
        public static new NEStopwatch StartNew()
        {
            var watch = new NEStopwatch();
            watch.Start();
            return watch;
        }

        public override string ToString() => Elapsed.ToString();
    }
}
