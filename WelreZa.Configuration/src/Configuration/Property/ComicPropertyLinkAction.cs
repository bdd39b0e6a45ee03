/*
 * Delegate taking both property dictionaries by ref, so a handler may replace either one.
 */
using System.Collections.Generic;

namespace WelreZa.Configuration.Property {
    public delegate void ComicPropertyLinkAction(ref Dictionary<int, ComicProperty> properties, ref Dictionary<int, WelreZaloadProperty> downloadProperties);
}
