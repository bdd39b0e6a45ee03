/*
 * Two-value enum that separates Single from Double HTML tags.
 */
using System;

namespace WelreZa.Utilities
{
    public enum HtmlTagType
    {
        Single,
        Double
    }
}
