/*
 * Two task states with explicit values: Normal 0, Discarded 1.
 */
using System;

namespace WelreZa.Configuration.Enum {
    public enum TaskStatus {
        Normal = 0,
        Discarded = 1
    }
}
