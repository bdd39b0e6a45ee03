// Replacement for the old Jint 0.9 JintEngine API the site plug-ins call, over the served Jint 2.10.4.
// Run keeps state between calls; a script may end in a top-level "return expr", whose value it returns.
using System.Text.RegularExpressions;

namespace Jint
{
    public class JintEngine
    {
        private readonly Engine engine = new Engine();

        public object Run(string script)
        {
            // "return x" / "...;return x" at top level: run the rest and take x as the completion value.
            script = Regex.Replace(script, @"(^|;)\s*return\s+(?=[^;{}]*;?\s*$)", "$1");
            return engine.Execute(script).GetCompletionValue().ToObject();
        }

        public void SetParameter(string name, object value)
        {
            engine.SetValue(name, value);
        }
    }
}
