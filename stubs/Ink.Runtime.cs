// Stand-in for the ink runtime (Ink.Runtime.Story): reads ink's compiled JSON, where a container is
// an array whose last item is null or an object of named containers; "^text" is text, "\n" ends a
// line and "done" or "end" stop the story.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Ink.Runtime {
    public class Story {
        readonly JsonElement root;
        readonly Stack<(JsonElement container, int index)> stack = new Stack<(JsonElement, int)>();
        string nextLine;

        public Story(string json) {
            root = JsonDocument.Parse(json).RootElement.GetProperty("root");
            ResetState();
        }

        public bool canContinue => nextLine != null;

        public string Continue() {
            string line = nextLine;
            nextLine = ReadLine();
            return line;
        }

        public void ResetState() => StartAt(root);

        public void ChoosePathString(string path) {
            JsonElement container = root;
            foreach (string name in path.Split('.')) {
                container = container[container.GetArrayLength() - 1].GetProperty(name);
            }
            StartAt(container);
        }

        void StartAt(JsonElement container) {
            stack.Clear();
            stack.Push((container, 0));
            nextLine = ReadLine();
        }

        string ReadLine() {
            var text = new StringBuilder();
            while (stack.Count > 0) {
                var (container, index) = stack.Pop();
                if (index >= container.GetArrayLength()) continue;
                stack.Push((container, index + 1));
                JsonElement item = container[index];
                if (item.ValueKind == JsonValueKind.Array) {
                    stack.Push((item, 0));
                } else if (item.ValueKind == JsonValueKind.String) {
                    string s = item.GetString();
                    if (s.StartsWith("^")) {
                        text.Append(s.Substring(1));
                    } else if (s == "\n" && text.Length > 0) {
                        return text.Append('\n').ToString();
                    } else if (s == "done" || s == "end") {
                        stack.Clear();
                    }
                }
            }
            return text.Length > 0 ? text.Append('\n').ToString() : null;
        }
    }
}
