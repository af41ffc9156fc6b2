// Stand-in for the ImGui bindings and ImRaii of Dalamud: a text renderer. Each widget prints one
// line (SameLine joins it to the last); clicks and values reach a widget only when the host
// queued them for that exact label, and are dropped at the end of the frame.
using System.Globalization;
using System.Numerics;
using System.Text;
using Dalamud.Bindings.ImGui;

namespace Dalamud.Bindings.ImGui
{
    [Flags]
    public enum ImGuiWindowFlags
    {
        None = 0,
        NoScrollbar = 1 << 3,
        NoScrollWithMouse = 1 << 4,
    }

    public static class ImGui
    {
        private static readonly StringBuilder Line = new();
        private static bool sameLine;
        private static bool deactivatedAfterEdit;

        public static TextWriter Output { get; set; } = Console.Out;
        public static HashSet<string> QueuedClicks { get; } = new();
        public static Dictionary<string, float> QueuedValues { get; } = new();
        public static HashSet<string> OpenPopups { get; } = new();
        public static string SelectedTab { get; set; } = "Self";

        public static void Reset()
        {
            Line.Clear();
            QueuedClicks.Clear();
            QueuedValues.Clear();
            OpenPopups.Clear();
            SelectedTab = "Self";
        }

        /// <summary>
        /// Begin returns nothing in this stub. ImGui's Begin returns a bool that tells whether the
        /// window's contents should be drawn.
        /// </summary>
        public static void Begin(string name) => Emit($"=== {name.Split("##")[0]} ===");

        /// <summary>Ends a window: prints the last line.</summary>
        public static void End()
        {
            Emit(null);
            QueuedClicks.Clear();
            QueuedValues.Clear();
        }

        internal static void Emit(string? text)
        {
            deactivatedAfterEdit = false;
            if (text == null || (!sameLine && Line.Length > 0))
            {
                if (Line.Length > 0)
                    Output.WriteLine(Line.ToString());
                Line.Clear();
            }
            if (text == null)
                return;
            if (Line.Length > 0)
                Line.Append("  ");
            Line.Append(text);
            sameLine = false;
        }

        public static void SameLine() => sameLine = true;
        public static void Text(string text) => Emit(text);
        public static void TextColored(Vector4 color, string text) => Emit(text);
        public static void TextDisabled(string text) => Emit(text);
        public static void Separator() => Emit("----");
        public static void Spacing() => Emit(" ");

        public static bool Button(string label)
        {
            Emit($"[{label}]");
            return QueuedClicks.Remove(label);
        }

        public static bool SmallButton(string label) => Button(label);

        public static bool Checkbox(string label, ref bool value)
        {
            var clicked = QueuedClicks.Remove(label);
            if (clicked)
                value = !value;
            Emit($"[{(value ? "x" : " ")}] {label}");
            return clicked;
        }

        public static bool SliderFloat(string label, ref float value, float min, float max, string format)
            => TakeValue($"{label} [slider]", label, ref value, format);

        public static bool InputFloat(string label, ref float value, float step, float stepFast, string format)
            => TakeValue($"{label} [input]", label, ref value, format);

        /// <summary>A queued value is a whole edit: the widget changes and is left in the same frame.</summary>
        private static bool TakeValue(string shown, string label, ref float value, string format)
        {
            var taken = QueuedValues.Remove(label, out var queued);
            if (taken)
                value = queued;
            Emit($"{shown}: {value.ToString("F" + format.TrimStart('%', '.').TrimEnd('f'), CultureInfo.InvariantCulture)}");
            deactivatedAfterEdit = taken;
            return taken;
        }

        public static bool IsItemDeactivatedAfterEdit() => deactivatedAfterEdit;

        /// <summary>
        /// This is always true here, size and border are ignored, and EndChild does nothing.
        /// ImGui's BeginChild returns false when the child region is not visible.
        /// </summary>
        public static bool BeginChild(string id, Vector2 size, bool border) => true;
        public static void EndChild() { }

        public static void OpenPopup(string id) => OpenPopups.Add(id);

        public static bool BeginPopup(string id)
        {
            if (!OpenPopups.Contains(id))
                return false;
            Emit($"--- popup {id} ---");
            return true;
        }

        public static void EndPopup() => Emit("--- end popup ---");
    }
}

namespace Dalamud.Interface.Utility.Raii
{
    public static class ImRaii
    {
        public sealed class EndObject(bool success) : IDisposable
        {
            public bool Success { get; } = success;
            public static implicit operator bool(EndObject obj) => obj.Success;
            /// <summary>
            /// Dispose does nothing in this stub. ImRaii's end objects call the matching ImGui end
            /// function, such as EndTabBar or EndTabItem, when disposed.
            /// </summary>
            public void Dispose() { }
        }

        public static EndObject TabBar(string id) => new(true);

        /// <summary>Prints the tab's name, marked when it is the one the host selected.</summary>
        public static EndObject TabItem(string label)
        {
            var open = label == ImGui.SelectedTab;
            ImGui.Emit(open ? $"tab <{label}>" : $"tab {label}");
            return new EndObject(open);
        }
    }
}
