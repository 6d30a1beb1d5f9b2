/*
 * Static helpers: quitting the application and turning "**" markers into rich-text bold tags.
 */
using System.Text;
using UnityEngine;

namespace Shared
{
    public static class Utility
    {
        public static void ApplicationKill()
        {
            Application.Quit();
        }

        /// <summary>
        /// Localized texts mark bold parts with "**" and new lines with "\n".
        /// </summary>
        public static string RichTextFormating(string text)
        {
            return text == null ? null : RichTextBoldReplace(text).Replace("\\n", "\n");
        }

        public static string RichTextBoldReplace(string text)
        {
            if (text == null)
            {
                return null;
            }
            var parts = text.Split("**");
            var sb = new StringBuilder(parts[0]);
            for (var i = 1; i < parts.Length; i++)
            {
                // Odd-indexed parts lie inside bold; "a**b**c" splits into a, b, c and becomes
                // "a<b>b</b>c".
                var open = i % 2 == 1;
                // An unmatched final "**" stays literal, so "a**b" is returned unchanged rather
                // than with an unclosed tag.
                sb.Append(open && i == parts.Length - 1 ? "**" : open ? "<b>" : "</b>");
                sb.Append(parts[i]);
            }
            return sb.ToString();
        }
    }
}
