/*
 * Holds the deserialized description of a read rule: which class and method to call, how to fill
 * its parameters, where to store the result, and which result columns map to which output
 * identifiers. RuleRunnerMetodoLectura consumes it.
 */
using System.Collections.Generic;

namespace CompilerCore
{
    public class RuleMetodoLectura
    {
        public string Class { get; set; }
        public string Method { get; set; }
        public List<RuleMetodoLecturaOutputParam> ParamList { get; set; }
        public string Scope { get; set; }
        public string Collection { get; set; }
        public string Operation { get; set; }
        public List<RuleMetodoLecturaOutput> Output { get; set; }
    }

    public class RuleMetodoLecturaOutputParam
    {
        public string Name { get; set; }
        public string Scope { get; set; }
        public string Parameter { get; set; }
        public string Collection { get; set; }
    }

    public class RuleMetodoLecturaOutput
    {
        public string field { get; set; }
        public string property { get; set; }
    }
}
