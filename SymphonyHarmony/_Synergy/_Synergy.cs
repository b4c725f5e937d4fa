/*
 * Holds a single integer constant, synversion, for the assembly.
 */
using Synergex.SynergyDE;

namespace _Synergy
{
    [global::System.Runtime.CompilerServices.SpecialName]
    internal sealed class _Synergy
    {
        public const int synversion = 268632832;
    }
}
