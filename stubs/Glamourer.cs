// Stand-in for the Glamourer.Api package and the Glamourer plugin, which can't be had here: a
// state per object (Customize values, Materials where the scene gives them), read and applied
// through IPC gates, and a lock under which GetState answers InvalidKey.
using Dalamud.Plugin;
using Dalamud.Plugin.Ipc;
using Glamourer.Api.Enums;
using Newtonsoft.Json.Linq;

namespace Glamourer.Api.Enums
{
    public enum GlamourerApiEc
    {
        Success = 0,
        NothingDone = 1,
        ActorNotFound = 2,
        InvalidKey = 3,
        InvalidState = 4,
    }

    [Flags]
    public enum ApplyFlag : ulong
    {
        Once = 1 << 0,
        Equipment = 1 << 1,
        Customization = 1 << 2,
    }
}

namespace Glamourer.Api.IpcSubscribers
{
    public sealed class ApiVersion(IDalamudPluginInterface pi)
    {
        public (int Major, int Minor) Invoke() => ((int, int))DalamudPluginInterface.Gate(pi, "Glamourer.ApiVersion").Invoke()!;
    }

    public sealed class GetState(IDalamudPluginInterface pi)
    {
        public (GlamourerApiEc, JObject?) Invoke(int objectIndex, uint key = 0)
            => ((GlamourerApiEc, JObject?))DalamudPluginInterface.Gate(pi, "Glamourer.GetState").Invoke(objectIndex, key)!;
    }

    public sealed class ApplyState(IDalamudPluginInterface pi)
    {
        public GlamourerApiEc Invoke(object applyState, int objectIndex, uint key = 0, ApplyFlag flags = ApplyFlag.Once | ApplyFlag.Equipment | ApplyFlag.Customization)
            => (GlamourerApiEc)DalamudPluginInterface.Gate(pi, "Glamourer.ApplyState").Invoke(applyState, objectIndex, key, flags)!;
    }
}

namespace Glamourer
{
    public sealed class GlamourerServer
    {
        private readonly Dictionary<int, JObject> states = new();
        private readonly HashSet<int> locked = new();
        private readonly TextWriter log;

        public GlamourerServer(CallGates gates, TextWriter log)
        {
            this.log = log;
            // The API version is fixed at 1.0 here, where Glamourer reports its own.
            gates["Glamourer.ApiVersion"].Provider = new Func<(int, int)>(() => (1, 0));
            gates["Glamourer.GetState"].Provider = new Func<int, uint, (GlamourerApiEc, JObject?)>(GetState);
            gates["Glamourer.ApplyState"].Provider = new Func<object, int, uint, ApplyFlag, GlamourerApiEc>(ApplyState);
        }

        public void SetState(int objectIndex, JObject state) => states[objectIndex] = state;

        public void Lock(int objectIndex) => locked.Add(objectIndex);

        public (GlamourerApiEc, JObject?) GetState(int objectIndex, uint key)
        {
            if (!states.TryGetValue(objectIndex, out var state))
                return (GlamourerApiEc.ActorNotFound, null);
            // A locked state refuses every key here, the given one included; Glamourer itself lets
            // the call through when the key matches the lock.
            if (locked.Contains(objectIndex))
                return (GlamourerApiEc.InvalidKey, null);
            return (GlamourerApiEc.Success, (JObject)state.DeepClone());
        }

        /// <summary>With Customization in the flags, the given Customize values replace the stored ones.</summary>
        public GlamourerApiEc ApplyState(object applyState, int objectIndex, uint key, ApplyFlag flags)
        {
            if (!states.TryGetValue(objectIndex, out var state))
                return GlamourerApiEc.ActorNotFound;
            if (locked.Contains(objectIndex))
                return GlamourerApiEc.InvalidKey;
            // Only a JObject holding a Customize object is accepted here, unlike Glamourer, which
            // also takes the state as a base64 string.
            if (applyState is not JObject given || given["Customize"] is not JObject customize)
                return GlamourerApiEc.InvalidState;
            if (!flags.HasFlag(ApplyFlag.Customization))
                return GlamourerApiEc.NothingDone;
            state["Customize"] = customize.DeepClone();
            log.WriteLine($"[Glamourer] Applied customization to object {objectIndex}: Height {customize["Height"]?["Value"]}");
            return GlamourerApiEc.Success;
        }
    }
}
