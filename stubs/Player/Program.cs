// Stand-in for the Unity player: builds the launcher scene's GameFramework object, runs the player
// loop in real time and takes typed commands in place of the screen and the touch panel.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using FairyGUI;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Frames run at a fixed 30 a second in this stub, where Unity's player paces them by
        /// Application.targetFrameRate and vSync.
        /// </summary>
        private const float FrameSeconds = 1f / 30f;
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static double s_LastFrame;

        public static int Main(string[] args)
        {
            Dictionary<string, string> options = ParseOptions(args);
            EngineHost.ProjectPath = Path.GetFullPath(Get(options, "project", FindProjectPath()));
            EngineHost.DataPath = Path.GetFullPath(Get(options, "data", Path.Combine(EngineHost.ProjectPath, ".player-data")));
            EngineHost.MicrophoneWav = Get(options, "mic", null);
            EngineHost.GalleryImage = Get(options, "gallery", null);
            Directory.CreateDirectory(EngineHost.DataPath);
            Console.OutputEncoding = new UTF8Encoding(false);

            BuildScene();

            BlockingCollection<string> commands = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.Add("quit");
            });
            reader.IsBackground = true;
            reader.Start();

            while (!EngineHost.QuitRequested)
            {
                string command;
                if (commands.TryTake(out command, 5))
                {
                    try
                    {
                        if (!Run(command.Trim()))
                        {
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("exception in command: " + e.Message);
                        Console.Error.WriteLine(e);
                    }
                    Console.Out.Flush();
                }
                Frame();
            }
            EngineHost.ApplicationQuit();
            Console.Out.Flush();
            return 0;
        }

        // The launcher scene: one inactive object gets the framework components, is configured as
        // the scene file would configure it, then activated.
        private static void BuildScene()
        {
            GameObject go = new GameObject("GameFramework");
            go.SetActive(false);
            BaseComponent baseComponent = go.AddComponent<BaseComponent>();
            baseComponent.JsonHelperTypeName = "melnera.LitJsonHelper";
            baseComponent.EditorResourceMode = false;
            go.AddComponent<EventComponent>();
            go.AddComponent<SettingComponent>();
            go.AddComponent<LocalizationComponent>().LocalizationHelperTypeName = "melnera.XmlLocalizationHelper";
            go.AddComponent<ResourceComponent>();
            go.AddComponent<DataTableComponent>();
            go.AddComponent<SoundComponent>().SoundGroupNames = new[] { "Music", "Sound", "UISound" };
            go.AddComponent<SceneComponent>();
            go.AddComponent<EntityComponent>();
            go.AddComponent<ConfigComponent>();
            go.AddComponent<WebRequestComponent>();
            FairyGUIComponent fairyGUI = go.AddComponent<FairyGUIComponent>();
            fairyGUI.ViewControllerHelperTypeName = "melnera.DefaultViewControllerHelper";
            fairyGUI.GUIGroupHelperTypeName = "melnera.DefaultGUIGroupHelper";
            fairyGUI.GUIGroupNames = new[] { "View", "Window", "Loading", "System" };
            ProcedureComponent procedure = go.AddComponent<ProcedureComponent>();
            procedure.AvailableProcedureTypeNames = typeof(melnera.ProcedureLaunch).Assembly.GetTypes()
                .Where(t => t.Namespace == "melnera" && !t.IsAbstract && typeof(GameFramework.Procedure.ProcedureBase).IsAssignableFrom(t))
                .Select(t => t.FullName).ToArray();
            procedure.EntranceProcedureTypeName = typeof(melnera.ProcedureLaunch).FullName;
            go.AddComponent<melnera.DataServiceComponent>();
            go.AddComponent<melnera.BuiltinDataComponent>();
            go.AddComponent<UtilityModuleRuntime.ModuleComponent>();
            go.SetActive(true);
        }

        // One frame of the player loop, paced to real time.
        private static void Frame()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            double wait = s_LastFrame + FrameSeconds - now;
            if (wait > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
                now = s_Clock.Elapsed.TotalSeconds;
            }
            // The first frame gets a full 1/30 s, and a later one gets at most 0.25 s: a
            // one-second stall while a command runs still gives a delta of 0.25. Unity instead
            // caps Time.deltaTime by Time.maximumDeltaTime, which defaults to a third of a second.
            float delta = s_LastFrame == 0 ? FrameSeconds : (float)Math.Min(now - s_LastFrame, 0.25);
            s_LastFrame = now;
            try
            {
                EngineHost.Step(delta);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("exception in frame: " + e);
            }
        }

        private static void RunFrames(double seconds, Func<bool> until = null)
        {
            double end = s_Clock.Elapsed.TotalSeconds + seconds;
            while (s_Clock.Elapsed.TotalSeconds < end && !EngineHost.QuitRequested)
            {
                if (until != null && until())
                {
                    return;
                }
                Frame();
            }
        }

        private static bool Run(string line)
        {
            if (line.Length == 0)
            {
                return true;
            }
            string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts[0];
            string path = parts.Length > 1 ? parts[1] : string.Empty;
            string rest = parts.Length > 2 ? parts[2] : string.Empty;
            GObject target;
            switch (verb)
            {
                case "quit":
                    Console.WriteLine("bye");
                    return false;
                case "wait":
                    RunFrames(ParseFloat(path));
                    Console.WriteLine("waited " + path);
                    return true;
                case "until":
                    RunFrames(ParseFloat(rest), () => IsShown(Find(path)));
                    Console.WriteLine(IsShown(Find(path)) ? "shown " + path : "timeout " + path);
                    return true;
                case "tree":
                    target = path.Length == 0 ? GRoot.inst : Find(path);
                    if (target == null)
                    {
                        Console.WriteLine("not found " + path);
                    }
                    else
                    {
                        PrintTree(target, path.Length == 0 ? "GRoot" : path, 0);
                        Console.WriteLine("end tree");
                    }
                    return true;
            }
            if (verb == "page")
            {
                int slash = path.LastIndexOf('/');
                GComponent owner = (slash < 0 ? GRoot.inst : Find(path.Substring(0, slash))) as GComponent;
                Controller controller = owner == null ? null : owner.GetController(path.Substring(slash + 1));
                if (controller == null)
                {
                    Console.WriteLine("not found " + path);
                }
                else
                {
                    controller.selectedIndex = int.Parse(rest, CultureInfo.InvariantCulture);
                    Console.WriteLine("page " + path + " " + controller.selectedIndex);
                }
                return true;
            }
            target = Find(path);
            if (target == null || !IsShown(target))
            {
                Console.WriteLine("not found " + path);
                return true;
            }
            switch (verb)
            {
                case "click":
                    if (rest.Length > 0 && target is GRichTextField)
                    {
                        ((GRichTextField)target).FireClick(int.Parse(rest, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        target.FireClick();
                    }
                    Console.WriteLine("clicked " + path);
                    break;
                case "type":
                    GTextInput input = target as GTextInput ?? (target is GComponent ? FindInput((GComponent)target) : null);
                    if (input == null)
                    {
                        Console.WriteLine("not an input " + path);
                        break;
                    }
                    input.Type(rest);
                    Console.WriteLine("typed " + path);
                    break;
                case "slide":
                    GSlider slider = target as GSlider;
                    if (slider == null)
                    {
                        Console.WriteLine("not a slider " + path);
                        break;
                    }
                    slider.SlideTo(ParseFloat(rest));
                    Console.WriteLine("slid " + path + " " + slider.value.ToString(CultureInfo.InvariantCulture));
                    break;
                case "pull":
                    GList list = target as GList;
                    if (list == null)
                    {
                        Console.WriteLine("not a list " + path);
                        break;
                    }
                    list.scrollPane.PullUp();
                    Console.WriteLine("pulled " + path);
                    break;
                default:
                    Console.WriteLine("unknown command " + verb);
                    break;
            }
            return true;
        }

        private static GTextInput FindInput(GComponent component)
        {
            for (int i = 0; i < component.numChildren; i++)
            {
                GObject child = component.GetChildAt(i);
                GTextInput input = child as GTextInput ?? (child is GComponent ? FindInput((GComponent)child) : null);
                if (input != null)
                {
                    return input;
                }
            }
            return null;
        }

        // A path is names (or child indexes) from GRoot down, joined by '/'; the shown child of
        // that name wins over a hidden one.
        private static GObject Find(string path)
        {
            GObject current = GRoot.inst;
            foreach (string name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                GComponent component = current as GComponent;
                if (component == null)
                {
                    return null;
                }
                int index;
                GObject next = null;
                if (int.TryParse(name, NumberStyles.None, CultureInfo.InvariantCulture, out index) && index < component.numChildren && component.GetChild(name) == null)
                {
                    next = component.GetChildAt(index);
                }
                else
                {
                    for (int i = component.numChildren - 1; i >= 0; i--)
                    {
                        GObject child = component.GetChildAt(i);
                        if (child.name == name && (next == null || (!next.internalVisible && child.internalVisible)))
                        {
                            next = child;
                        }
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        private static bool IsShown(GObject obj)
        {
            for (GObject o = obj; o != null; o = o.parent)
            {
                if (!o.internalVisible)
                {
                    return false;
                }
                if (o == GRoot.inst)
                {
                    return true;
                }
            }
            return false;
        }

        private static void PrintTree(GObject obj, string label, int depth)
        {
            StringBuilder line = new StringBuilder();
            line.Append(' ', depth * 2).Append(label).Append(" [").Append(obj.GetType().Name).Append(']');
            string text = obj is GTextField ? ((GTextField)obj).parsedText : obj is GLabel ? ((GLabel)obj).title : null;
            if (!string.IsNullOrEmpty(text))
            {
                line.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            }
            if (obj is GLoader)
            {
                GLoader loader = (GLoader)obj;
                line.Append(" url=").Append(loader.url ?? "");
                if (loader.texture != null)
                {
                    line.Append(" texture");
                }
            }
            if (obj is GGraph)
            {
                line.Append(" width=").Append(obj.width.ToString(CultureInfo.InvariantCulture));
            }
            if (obj is GProgressBar)
            {
                line.Append(" value=").Append(((GProgressBar)obj).value.ToString(CultureInfo.InvariantCulture));
            }
            if (obj is GButton && ((GButton)obj).selected)
            {
                line.Append(" selected");
            }
            if (obj.grayed)
            {
                line.Append(" grayed");
            }
            GComponent component = obj as GComponent;
            if (component != null)
            {
                foreach (Controller controller in component.Controllers)
                {
                    line.Append(' ').Append(controller.name).Append('=').Append(controller.selectedIndex);
                }
            }
            Console.WriteLine(line.ToString());
            if (component == null)
            {
                return;
            }
            bool isList = component is GList;
            for (int i = 0; i < component.numChildren; i++)
            {
                GObject child = component.GetChildAt(i);
                if (child.internalVisible)
                {
                    PrintTree(child, isList ? i + ":" + child.name : child.name, depth + 1);
                }
            }
        }

        private static float ParseFloat(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        private static Dictionary<string, string> ParseOptions(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i].TrimStart('-')] = args[i + 1];
            }
            return options;
        }

        private static string Get(Dictionary<string, string> options, string key, string fallback)
        {
            string value;
            return options.TryGetValue(key, out value) ? value : fallback;
        }

        // The folder that holds Assets/, from the working directory up.
        private static string FindProjectPath()
        {
            for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
            {
                if (Directory.Exists(Path.Combine(dir, "Assets")))
                {
                    return dir;
                }
            }
            return Directory.GetCurrentDirectory();
        }
    }
}
