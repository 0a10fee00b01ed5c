// Part of the Panda BT stand-in (no Panda type of this name): reads the BT script language and runs
// it. A script is a list of trees; each line holds a node, an indented line is a child of the line
// above it, and nodes after the first on a line are its first children ("while IsReady"). Nodes:
// tree("Name") (at the left margin it defines a tree, inside one it runs that tree), sequence,
// fallback, while (a condition, then the child it guards), and task calls, bare or with literal
// arguments (numbers, "strings", true/false). "//" starts a comment. Only these nodes are read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Panda
{
    internal enum BTStatus
    {
        Ready,
        Running,
        Succeeded,
        Failed
    }

    /// <summary>A node as written in the script: its name, literal arguments and children.</summary>
    internal sealed class BTSyntax
    {
        public string Name;
        public object[] Args = new object[0];
        public int Line;
        public readonly List<BTSyntax> Children = new List<BTSyntax>();
    }

    /// <summary>A script read into its trees by name, in the order written.</summary>
    internal sealed class BTScript
    {
        /// <summary>
        /// Panda BT reads repeat, not, parallel, race, random and mute, but this stub rejects any
        /// script that uses one of them with a FormatException from Check instead of running it.
        /// </summary>
        private static readonly string[] _unsupported = { "repeat", "not", "parallel", "race", "random", "mute" };

        public readonly List<BTSyntax> Trees = new List<BTSyntax>();

        public static BTScript Parse(string source)
        {
            BTScript script = new BTScript();
            List<KeyValuePair<int, BTSyntax>> open = new List<KeyValuePair<int, BTSyntax>>();
            string[] lines = (source ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = StripComment(lines[i]);
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                int indent = 0;
                int pos = 0;
                while (pos < line.Length && (line[pos] == ' ' || line[pos] == '\t'))
                {
                    indent += line[pos] == '\t' ? 4 : 1;
                    pos++;
                }
                List<BTSyntax> nodes = ReadNodes(line, pos, i + 1);
                BTSyntax head = nodes[0];
                for (int n = 1; n < nodes.Count; n++)
                {
                    head.Children.Add(nodes[n]);
                }
                while (open.Count > 0 && open[open.Count - 1].Key >= indent)
                {
                    open.RemoveAt(open.Count - 1);
                }
                if (open.Count == 0)
                {
                    if (head.Name != "tree" || head.Args.Length != 1 || !(head.Args[0] is string))
                    {
                        throw Error(i + 1, "a script holds trees: expected tree(\"Name\") at the left margin");
                    }
                    script.Trees.Add(head);
                }
                else
                {
                    open[open.Count - 1].Value.Children.Add(head);
                }
                open.Add(new KeyValuePair<int, BTSyntax>(indent, head));
            }
            foreach (BTSyntax tree in script.Trees)
            {
                Check(tree, true);
            }
            return script;
        }

        /// <summary>The tree the script runs: "Root", or else the first one written.</summary>
        public BTSyntax Root
        {
            get
            {
                BTSyntax root = Find("Root");
                return root ?? (Trees.Count > 0 ? Trees[0] : null);
            }
        }

        public BTSyntax Find(string name)
        {
            foreach (BTSyntax tree in Trees)
            {
                if ((string)tree.Args[0] == name)
                {
                    return tree;
                }
            }
            return null;
        }

        private static void Check(BTSyntax node, bool definition)
        {
            int count = node.Children.Count;
            switch (node.Name)
            {
                case "tree":
                    if (node.Args.Length != 1 || !(node.Args[0] is string))
                    {
                        throw Error(node.Line, "tree takes one name: tree(\"Name\")");
                    }
                    if (definition ? count != 1 : count != 0)
                    {
                        throw Error(node.Line, definition ? "a tree holds exactly one node" : "a tree call has no children");
                    }
                    break;
                case "sequence":
                case "fallback":
                    if (count == 0)
                    {
                        throw Error(node.Line, node.Name + " needs at least one child");
                    }
                    break;
                case "while":
                    if (count != 2)
                    {
                        throw Error(node.Line, "while needs a condition and a child");
                    }
                    break;
                default:
                    if (Array.IndexOf(_unsupported, node.Name) >= 0)
                    {
                        throw Error(node.Line, "the node '" + node.Name + "' is not read by this stand-in");
                    }
                    if (count != 0)
                    {
                        throw Error(node.Line, "the task " + node.Name + " can have no children");
                    }
                    break;
            }
            foreach (BTSyntax child in node.Children)
            {
                Check(child, false);
            }
        }

        private static string StripComment(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && line[i] == '/' && i + 1 < line.Length && line[i + 1] == '/')
                {
                    return line.Substring(0, i);
                }
            }
            return line;
        }

        private static List<BTSyntax> ReadNodes(string line, int pos, int lineNumber)
        {
            List<BTSyntax> nodes = new List<BTSyntax>();
            while (true)
            {
                while (pos < line.Length && char.IsWhiteSpace(line[pos]))
                {
                    pos++;
                }
                if (pos >= line.Length)
                {
                    return nodes;
                }
                int start = pos;
                while (pos < line.Length && (char.IsLetterOrDigit(line[pos]) || line[pos] == '_'))
                {
                    pos++;
                }
                if (pos == start)
                {
                    throw Error(lineNumber, "unexpected '" + line[pos] + "'");
                }
                BTSyntax node = new BTSyntax { Name = line.Substring(start, pos - start), Line = lineNumber };
                if (pos < line.Length && line[pos] == '(')
                {
                    node.Args = ReadArgs(line, ref pos, lineNumber);
                }
                nodes.Add(node);
            }
        }

        private static object[] ReadArgs(string line, ref int pos, int lineNumber)
        {
            List<object> args = new List<object>();
            pos++;
            while (true)
            {
                while (pos < line.Length && char.IsWhiteSpace(line[pos]))
                {
                    pos++;
                }
                if (pos >= line.Length)
                {
                    throw Error(lineNumber, "missing ')'");
                }
                if (line[pos] == ')' && args.Count == 0)
                {
                    pos++;
                    return args.ToArray();
                }
                if (line[pos] == '"')
                {
                    int end = line.IndexOf('"', pos + 1);
                    if (end < 0)
                    {
                        throw Error(lineNumber, "missing '\"'");
                    }
                    args.Add(line.Substring(pos + 1, end - pos - 1));
                    pos = end + 1;
                }
                else
                {
                    int start = pos;
                    while (pos < line.Length && line[pos] != ',' && line[pos] != ')' && !char.IsWhiteSpace(line[pos]))
                    {
                        pos++;
                    }
                    args.Add(Literal(line.Substring(start, pos - start), lineNumber));
                }
                while (pos < line.Length && char.IsWhiteSpace(line[pos]))
                {
                    pos++;
                }
                if (pos < line.Length && line[pos] == ',')
                {
                    pos++;
                }
                else if (pos < line.Length && line[pos] == ')')
                {
                    pos++;
                    return args.ToArray();
                }
                else
                {
                    throw Error(lineNumber, "expected ',' or ')'");
                }
            }
        }

        private static object Literal(string text, int lineNumber)
        {
            if (text == "true" || text == "false")
            {
                return text == "true";
            }
            int i;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            {
                return i;
            }
            float f;
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            {
                return f;
            }
            throw Error(lineNumber, "'" + text + "' is not a literal");
        }

        internal static FormatException Error(int line, string message)
        {
            return new FormatException("BT script line " + line + ": " + message);
        }
    }

    /// <summary>A node of a running tree: ticked, it starts afresh unless it was left running.</summary>
    internal abstract class BTNode
    {
        public BTStatus State;

        public BTStatus Tick()
        {
            if (State != BTStatus.Running)
            {
                Start();
            }
            State = Run();
            return State;
        }

        /// <summary>Back to ready, with every node below it.</summary>
        public virtual void Reset()
        {
            State = BTStatus.Ready;
        }

        protected virtual void Start()
        {
        }

        protected abstract BTStatus Run();

        /// <summary>Builds the running form of node, its tasks bound from tasks.</summary>
        public static BTNode Build(BTSyntax node, BTScript script, Dictionary<string, BTTask.Binding> tasks, HashSet<string> calling)
        {
            switch (node.Name)
            {
                case "tree":
                    string name = (string)node.Args[0];
                    BTSyntax definition = node.Children.Count == 1 ? node : script.Find(name);
                    if (definition == null)
                    {
                        throw BTScript.Error(node.Line, "no tree named \"" + name + "\"");
                    }
                    if (!calling.Add(name))
                    {
                        throw BTScript.Error(node.Line, "the tree \"" + name + "\" calls itself");
                    }
                    BTNode body = Build(definition.Children[0], script, tasks, calling);
                    calling.Remove(name);
                    return new BTComposite(BTComposite.Kind.Tree, new[] { body });
                case "sequence":
                case "fallback":
                case "while":
                    BTNode[] children = new BTNode[node.Children.Count];
                    for (int i = 0; i < children.Length; i++)
                    {
                        children[i] = Build(node.Children[i], script, tasks, calling);
                    }
                    BTComposite.Kind kind = node.Name == "sequence" ? BTComposite.Kind.Sequence
                        : node.Name == "fallback" ? BTComposite.Kind.Fallback : BTComposite.Kind.While;
                    return new BTComposite(kind, children);
                default:
                    BTTask.Binding binding;
                    if (!tasks.TryGetValue(node.Name, out binding))
                    {
                        throw BTScript.Error(node.Line, "no [Task] named " + node.Name + " on the GameObject");
                    }
                    return new BTTask(node, binding);
            }
        }
    }

    /// <summary>tree, sequence, fallback and while.</summary>
    internal sealed class BTComposite : BTNode
    {
        public enum Kind
        {
            Tree,
            Sequence,
            Fallback,
            While
        }

        private readonly Kind _kind;
        private readonly BTNode[] _children;
        private int _index;

        public BTComposite(Kind kind, BTNode[] children)
        {
            _kind = kind;
            _children = children;
        }

        public override void Reset()
        {
            base.Reset();
            foreach (BTNode child in _children)
            {
                child.Reset();
            }
        }

        protected override void Start()
        {
            _index = 0;
            foreach (BTNode child in _children)
            {
                child.Reset();
            }
        }

        protected override BTStatus Run()
        {
            switch (_kind)
            {
                case Kind.Tree:
                    return _children[0].Tick();
                case Kind.While:
                    // The condition is checked on every tick; once it fails, the guarded child is
                    // dropped and the while fails.
                    BTStatus condition = _children[0].Tick();
                    if (condition == BTStatus.Failed)
                    {
                        _children[1].Reset();
                    }
                    return condition == BTStatus.Succeeded ? _children[1].Tick() : condition;
                default:
                    // A sequence goes on while its children succeed, a fallback while they fail;
                    // a running child holds it where it is until the next tick.
                    BTStatus goOn = _kind == Kind.Sequence ? BTStatus.Succeeded : BTStatus.Failed;
                    while (_index < _children.Length)
                    {
                        BTStatus status = _children[_index].Tick();
                        if (status != goOn)
                        {
                            return status;
                        }
                        _index++;
                    }
                    return goOn;
            }
        }
    }

    /// <summary>A call of a [Task] method. A bool task ends at once with its return value (a Succeed
    /// or Fail it called first does not count); a void task runs until it calls
    /// Task.current.Succeed or Fail. A task that throws fails, and the exception is logged.</summary>
    internal sealed class BTTask : BTNode
    {
        internal sealed class Binding
        {
            public object Target;
            public MethodInfo Method;
        }

        private readonly Binding _binding;
        private readonly object[] _args;
        private readonly Task _task = new Task();

        public BTTask(BTSyntax node, Binding binding)
        {
            _binding = binding;
            ParameterInfo[] parameters = binding.Method.GetParameters();
            if (parameters.Length != node.Args.Length)
            {
                throw BTScript.Error(node.Line, node.Name + " takes " + parameters.Length + " argument(s)");
            }
            _args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                try
                {
                    _args[i] = Convert.ChangeType(node.Args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    throw BTScript.Error(node.Line, node.Name + ": " + e.Message);
                }
            }
        }

        protected override void Start()
        {
            _task.Restart();
        }

        protected override BTStatus Run()
        {
            Task previous = Task.current;
            Task.current = _task;
            try
            {
                object returned = _binding.Method.Invoke(_binding.Target, _args);
                if (_binding.Method.ReturnType == typeof(bool))
                {
                    return (bool)returned ? BTStatus.Succeeded : BTStatus.Failed;
                }
                if (_task.result.HasValue)
                {
                    return _task.result.Value ? BTStatus.Succeeded : BTStatus.Failed;
                }
                return BTStatus.Running;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError("Task " + _binding.Method.Name + " failed: " + (e.InnerException ?? e));
                return BTStatus.Failed;
            }
            finally
            {
                _task.isStarting = false;
                Task.current = previous;
            }
        }

        /// <summary>The [Task] methods (private ones too) of every component on owner's GameObject, by name.</summary>
        public static Dictionary<string, Binding> Bind(Component owner)
        {
            Dictionary<string, Binding> tasks = new Dictionary<string, Binding>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Component component in owner.GetComponents<Component>())
            {
                for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo method in t.GetMethods(flags))
                    {
                        if (!method.IsDefined(typeof(TaskAttribute), false))
                        {
                            continue;
                        }
                        if (method.ReturnType != typeof(bool) && method.ReturnType != typeof(void))
                        {
                            throw new InvalidOperationException("[Task] " + t.Name + "." + method.Name + " must return bool or void");
                        }
                        if (tasks.ContainsKey(method.Name))
                        {
                            throw new InvalidOperationException("two [Task] methods named " + method.Name + " on " + owner.name);
                        }
                        tasks[method.Name] = new Binding { Target = component, Method = method };
                    }
                }
            }
            return tasks;
        }
    }
}
