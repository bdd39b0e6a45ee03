/*
 * Callback receiving the current version and a newer one.
 */
using System;

namespace WelreZa.UI.Helpers {

    public delegate void NewVersionCallback(Version curVersion, Version newVersion);
}
