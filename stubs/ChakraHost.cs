// Stand-in for the ChakraHost JavaScript host (a wrapper around the Chakra engine) that MyBarGraph
// uses to evaluate calculation formulas. It hands the script on to Jint.
using Jint;
using Jint.Runtime;

namespace ChakraHost
{
    public class ChakraHost
    {
        private readonly object gate = new object();
        // One engine for the host's lifetime, as one runtime is kept by a host object.
        private readonly Engine engine = new Engine();

        /// <summary>
        /// Runs the script and returns its completion value as text (JavaScript's ToString of it).
        /// A script that fails to parse or throws raises the engine's error, whose message is the
        /// error's text: MyBarGraph's callers take an exception as an invalid formula. Calls from
        /// several threads are run one at a time.
        /// </summary>
        public string runScript(string script)
        {
            lock (gate)
            {
                return TypeConverter.ToString(engine.Evaluate(script));
            }
        }
    }
}
