/*
 * Writes one line per changed value into a caller's StringBuilder as prefix, name, old value and
 * new value, so a full diff is built by calling Append once per field.
 */
using System;
using System.Text;

namespace li.zalronex.lib.model.Configuration
{
    static class ConfigDiffHelper
    {
        public static void Append(StringBuilder diff, string prepend, string name, object mine, object theirs)
        {
            if(mine == null && theirs == null) {
                return;
            }
            if(mine == null)
            {
                diff.AppendLine($"{prepend}{name}: NULL => '{theirs}'");
                return;
            }

            if (theirs == null)
            {
                diff.AppendLine($"{prepend}{name}: '{mine}' => NULL");
                return;
            }

            // Uses Equals, so boxed 5 and 5 add no line, but reference types without an Equals
            // override always count as changed.
            if (!mine.Equals(theirs))
            {
                diff.AppendLine($"{prepend}{name}: '{mine}' => '{theirs}'");
            }
        }
    }
}
