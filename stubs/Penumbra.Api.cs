// Stand-in for the Penumbra.Api package: the result codes and one subscriber class a call, each
// calling Penumbra's IPC gate of the same name through the host.
using Dalamud.Plugin;
using Penumbra.Api.Enums;

namespace Penumbra.Api.Enums
{
    public enum PenumbraApiEc
    {
        Success = 0,
        NothingChanged = 1,
        CollectionMissing = 2,
        ModMissing = 3,
        InvalidArgument = 4,
        InvalidManipulation = 5,
        FileMissing = 6,
    }

    public enum RedrawType
    {
        Redraw = 0,
    }
}

namespace Penumbra.Api.IpcSubscribers
{
    internal static class Gate
    {
        public static object? Call(IDalamudPluginInterface pi, string name, params object?[] args)
            => DalamudPluginInterface.Gate(pi, "Penumbra." + name).Invoke(args);
    }

    public sealed class ApiVersion(IDalamudPluginInterface pi)
    {
        public (int Breaking, int Features) Invoke() => ((int, int))Gate.Call(pi, nameof(ApiVersion))!;
    }

    public sealed class RedrawObject(IDalamudPluginInterface pi)
    {
        /// <summary>
        /// The setting argument is not forwarded here, so only the object index reaches the gate.
        /// The package passes the redraw type through as well.
        /// </summary>
        public void Invoke(int objectIndex, RedrawType setting = RedrawType.Redraw) => Gate.Call(pi, nameof(RedrawObject), objectIndex);
    }

    public sealed class AddTemporaryMod(IDalamudPluginInterface pi)
    {
        public PenumbraApiEc Invoke(string tag, Guid collectionId, Dictionary<string, string> paths, string manipString, int priority)
            => (PenumbraApiEc)Gate.Call(pi, nameof(AddTemporaryMod), tag, collectionId, paths, manipString, priority)!;
    }

    public sealed class RemoveTemporaryMod(IDalamudPluginInterface pi)
    {
        public PenumbraApiEc Invoke(string tag, Guid collectionId, int priority)
            => (PenumbraApiEc)Gate.Call(pi, nameof(RemoveTemporaryMod), tag, collectionId, priority)!;
    }

    public sealed class CreateTemporaryCollection(IDalamudPluginInterface pi)
    {
        public PenumbraApiEc Invoke(string identity, string name, out Guid collectionId)
        {
            (var result, collectionId) = ((PenumbraApiEc, Guid))Gate.Call(pi, nameof(CreateTemporaryCollection), identity, name)!;
            return result;
        }
    }

    public sealed class DeleteTemporaryCollection(IDalamudPluginInterface pi)
    {
        public PenumbraApiEc Invoke(Guid collectionId) => (PenumbraApiEc)Gate.Call(pi, nameof(DeleteTemporaryCollection), collectionId)!;
    }

    public sealed class AssignTemporaryCollection(IDalamudPluginInterface pi)
    {
        public PenumbraApiEc Invoke(Guid collectionId, int actorIndex, bool forceAssignment = true)
            => (PenumbraApiEc)Gate.Call(pi, nameof(AssignTemporaryCollection), collectionId, actorIndex, forceAssignment)!;
    }

    public sealed class GetCollectionForObject(IDalamudPluginInterface pi)
    {
        public (bool ObjectValid, bool IndividualSet, (Guid Id, string Name) EffectiveCollection) Invoke(int gameObjectIdx)
            => ((bool, bool, (Guid, string)))Gate.Call(pi, nameof(GetCollectionForObject), gameObjectIdx)!;
    }

    public sealed class GetModList(IDalamudPluginInterface pi)
    {
        public Dictionary<string, string> Invoke() => (Dictionary<string, string>)Gate.Call(pi, nameof(GetModList))!;
    }

    public sealed class InstallMod(IDalamudPluginInterface pi)
    {
        public PenumbraApiEc Invoke(string modFilePackagePath) => (PenumbraApiEc)Gate.Call(pi, nameof(InstallMod), modFilePackagePath)!;
    }

    public sealed class TrySetMod(IDalamudPluginInterface pi)
    {
        /// <summary>
        /// modName is dropped before the gate call in this stub, and TrySetModPriority below does
        /// the same. The package passes it on to Penumbra with the other arguments.
        /// </summary>
        public PenumbraApiEc Invoke(Guid collectionId, string modDirectory, bool enabled, string modName = "")
            => (PenumbraApiEc)Gate.Call(pi, nameof(TrySetMod), collectionId, modDirectory, enabled)!;
    }

    public sealed class TrySetModPriority(IDalamudPluginInterface pi)
    {
        public PenumbraApiEc Invoke(Guid collectionId, string modDirectory, int priority, string modName = "")
            => (PenumbraApiEc)Gate.Call(pi, nameof(TrySetModPriority), collectionId, modDirectory, priority)!;
    }

    public static class ModAdded
    {
        public static IDisposable Subscriber(IDalamudPluginInterface pi, Action<string> action)
            => DalamudPluginInterface.Gate(pi, "Penumbra." + nameof(ModAdded)).Subscribe(action);
    }
}
