/*
 * Three minimize modes with implicit values 0, 1 and 2.
 */
using System;

namespace WelreZa.Configuration.Enum {
    public enum MinimizeType {
        Taskbar,
        Systemtray,
        Prompt
    }
}
