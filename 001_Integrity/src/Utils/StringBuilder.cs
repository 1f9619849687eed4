/*
 * Helpers that edit StringBuilder objects in place, along with a pooled factory that supplies the
 * builders Split produces and takes them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Content;
using Integrity.Screen;
using Integrity.Utils;

namespace Integrity.Utils
{
    public class StringBuilderHelper
    {
        /// <summary>
        /// Leading whitespace is removed first, then trailing whitespace; an all-whitespace builder
        /// is already empty after the first loop.
        /// </summary>
        public static void Trim(StringBuilder sb)
        {
            while (sb.Length > 0 && (char.IsWhiteSpace(sb[0])))
            {
                sb.Remove(0, 1);
            }
            while (sb.Length > 0 && (char.IsWhiteSpace(sb[sb.Length - 1])))
            {
                sb.Remove(sb.Length - 1, 1);
            }
        }

        /// <summary>
        /// Every separator character closes the current piece, even an empty one, but an empty
        /// final piece goes back to the factory instead of into results. For example, "a,,b," with
        /// separators "," yields "a", "" and "b". Pieces are appended to results, which is not
        /// cleared first. They come from the factory, so the caller can return them with
        /// Free(List).
        /// </summary>
        public static void Split(StringBuilder input, List<StringBuilder> results, StringBuilder separators,
            FactoryStringBuilder factory)
        {
            StringBuilder tmp = factory.New();
            for (int i = 0; i < input.Length; i++)
            {
                bool isSeparator = false;
                for (int j = 0; j < separators.Length; j++)
                {
                    if (input[i] == separators[j])            
                    {
                        isSeparator = true;
                    }
                }
                if (isSeparator)
                {
                    results.Add(tmp);
                    tmp = factory.New();
                }
                else
                {
                    tmp.Append(input[i]);
                }
            }
            if (tmp.Length > 0)
            {
                results.Add(tmp);
            }
            else
            {
                factory.Free(tmp);
            }
         }


    }
    public class FactoryStringBuilder : Factory<StringBuilder>
    {
        protected override StringBuilder Create()
        {
            return new StringBuilder();
        }
        public void Free(List<StringBuilder> sbl)
        {
            foreach (StringBuilder sb in sbl)
            {
                Free(sb);
            }
        }
    }
}
