/*
 * Keeps errors and warnings in memory as plain strings and hands them out as XML fragments of
 * CDATA-wrapped elements, emptying each list when it is read.
 */
using System;
using System.Collections.Generic;

namespace BrireTo.SharedLibrary
{
    internal class VirtualLogger : Logger
    {
        private readonly List<string> errors;
        private readonly List<string> warnings;

        public VirtualLogger()
        {
            errors = new List<string>();
            warnings = new List<string>();
        }

        public override void WriteError(string format, params object[] arg)
        {
            if (arg != null && arg.Length > 0)
            {
                // Formatting happens at write time, so later changes to the argument objects do
                // not alter the stored text.
                errors.Add(string.Format(format, arg));
            }
            else
                errors.Add(format);
        }

        public override void WriteError(Exception exception)
        {
            // Only the message is stored, without type or stack trace, unlike FileLogger, which
            // writes the whole exception.
            errors.Add(exception.Message);
        }

        public override void WriteWarning(string format, params object[] arg)
        {
            if (arg != null && arg.Length > 0)
            {
                warnings.Add(string.Format(format, arg));
            }
            else
                warnings.Add(format);
        }

        /// <summary>
        /// Each entry is wrapped in CDATA, e.g. "a", "b" gives
        /// &lt;Error&gt;&lt;![CDATA[a]]&gt;&lt;/Error&gt;&lt;Error&gt;&lt;![CDATA[b]]&gt;&lt;/Error&gt;;
        /// "]]&gt;" in the text is split across two sections so that it does not close them early.
        /// </summary>
        public virtual string ReadErrors()
        {
            string result = "";

            if (errors.Count > 0)
            {
                foreach (string err in errors)
                {
                    result += "<Error><![CDATA[" + err.Replace("]]>", "]]]]><![CDATA[>") + "]]></Error>";
                }

                // Clearing after the result is built means a second read returns an empty string
                // until new errors arrive.
                errors.Clear();
            }

            return result;
        }

        public virtual string ReadWarnings()
        {
            string result = "";

            if (warnings.Count > 0)
            {
                foreach (string warning in warnings)
                {
                    // Warnings use the same escaping and draining as errors, under Warning
                    // elements.
                    result += "<Warning><![CDATA[" + warning.Replace("]]>", "]]]]><![CDATA[>") + "]]></Warning>";
                }

                warnings.Clear();
            }

            return result;
        }
    }
}
