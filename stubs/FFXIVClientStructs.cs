// Stand-in for FFXIVClientStructs, the game's memory layouts, which can't be had here: only the
// character fields the plugin reads. The host lays each scene object out in unmanaged memory in
// this form, so IGameObject.Address points at it.
using System.Runtime.InteropServices;

namespace FFXIVClientStructs.FFXIV.Client.Game.Character;

[StructLayout(LayoutKind.Sequential)]
public struct Character
{
    public DrawDataContainer DrawData;
}

[StructLayout(LayoutKind.Sequential)]
public struct DrawDataContainer
{
    public CustomizeData CustomizeData;
}

[StructLayout(LayoutKind.Sequential)]
public struct CustomizeData
{
    /// <summary>0 is male, 1 female.</summary>
    public byte Sex;
    /// <summary>The clan, numbered as SubRace.</summary>
    public byte Tribe;
}
