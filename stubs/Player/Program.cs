// Stand-in for the Unity player (Unity engine): what a person does with the phone, typed one command a line.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using StarForce.Server;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce.Player
{
    public static class Program
    {
        private static readonly HashSet<int> s_ShownTips = new HashSet<int>();

        public static int Main(string[] args)
        {
            int serverArg = Array.IndexOf(args, "--server");
            StandInServer server = null;
            if (serverArg >= 0 && serverArg + 1 < args.Length)
            {
                Environment.SetEnvironmentVariable("http_proxy", args[serverArg + 1]);
            }
            else
            {
                server = Launcher.StartServer();
                Console.WriteLine("Server stand-in at " + server.Url + ", MQTT broker at 127.0.0.1:" + server.MqttPort);
            }
            Launcher.BuildScene();
            BlockingCollection<string> input = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    input.Add(line);
                }
                input.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!input.IsCompleted)
            {
                Launcher.Run(Launcher.FrameSeconds, true, PrintNewTips);
                if (input.TryTake(out string line))
                {
                    if (!Execute(line.Trim()))
                    {
                        input.CompleteAdding();
                        break;
                    }
                }
            }
            PlayerLoop.Reset();
            server?.Stop();
            return 0;
        }

        /// <summary>
        /// Runs one command; false when it was quit.
        /// </summary>
        public static bool Execute(string line)
        {
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            Console.WriteLine("> " + line);
            try
            {
                string rest = words.Length > 1 ? words[1] : string.Empty;
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "wait":
                        Launcher.Run(float.Parse(rest, CultureInfo.InvariantCulture), true, PrintNewTips);
                        break;
                    case "photo":
                        Phone.NextPhotoFile = rest;
                        break;
                    case "date":
                        // Turning the date picker's wheels to that day.
                        DatePickerGroup._selectTime = DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        break;
                    case "save":
                        // A photo of the screen: the picture that the top form's RawImage of that name shows.
                        string[] picture = rest.Split(' ', 2);
                        RawImage image = OpenPages().First().GetComponentsInChildren<RawImage>().First(raw => raw.gameObject.name == picture[0]);
                        System.IO.File.WriteAllBytes(picture[1], ((Texture2D)image.texture).EncodeToPNG());
                        Console.WriteLine("saved " + picture[0] + " (" + image.texture.width + "x" + image.texture.height + ") to " + picture[1]);
                        break;
                    case "scroll":
                        // Dragging the top form's list past its end.
                        OpenPages().First().GetComponentInChildren<ScrollRect>().onValueChanged.Invoke(new Vector2(0, -0.01f));
                        break;
                    case "city":
                        // Confirming a province and a city on the province picker.
                        string[] place = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        RoomStyleAndType.Instance.Choose(place[0], place[1]);
                        break;
                    case "show":
                        Show();
                        break;
                    case "set":
                        Set(rest);
                        break;
                    case "tap":
                        Tap(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                        break;
                    default:
                        Console.WriteLine("commands: show | set Property text | tap Method | tap Collection index [Method] | photo file | date yyyy-MM-dd | city Province City | scroll | save Picture file | wait seconds | quit");
                        break;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("! " + exception.Message);
            }
            return true;
        }

        private static IEnumerable<UGuiFormPage> OpenPages()
        {
            return GameEntry.UI.GetAllLoadedUIForms().Select(form => form.Logic).OfType<UGuiFormPage>();
        }

        /// <summary>
        /// The top form whose model has that member: what the finger reaches on the screen.
        /// </summary>
        private static UGuiFormPage PageWith(string member)
        {
            foreach (UGuiFormPage page in OpenPages())
            {
                if (page.Context != null && page.Context.GetType().GetMember(member, BindingFlags.Public | BindingFlags.Instance).Length > 0)
                {
                    return page;
                }
            }
            throw new InvalidOperationException("no open form has " + member);
        }

        private static void Set(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            string text = parts.Length > 1 ? parts[1] : string.Empty;
            UGuiFormPage page = PageWith(parts[0] + "Property");
            page.Context.GetProperty(parts[0]).Value = text;
            Console.WriteLine(page.Name + "." + parts[0] + " = " + text);
        }

        private static void Tap(string[] words)
        {
            object target;
            string method = words[0];
            if (words.Length > 1)
            {
                UGuiFormPage page = PageWith(words[0]);
                object collection = page.Context.GetType().GetProperty(words[0]).GetValue(page.Context);
                target = collection.GetType().GetMethod("GetItem").Invoke(collection, new object[] { int.Parse(words[1]) });
                method = words.Length > 2 ? words[2] : "Click";
            }
            else
            {
                // A button of the top form's model, else of a widget on the top form (the calendar's switch).
                target = OpenPages().Any(page => page.Context != null && page.Context.GetType().GetMethod(method) != null)
                    ? PageWith(method).Context
                    : OpenPages().First().GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(widget => widget.GetType().GetMethod(method, Type.EmptyTypes) != null)
                    ?? throw new InvalidOperationException("no open form has " + method);
            }
            target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(target, null);
        }

        public static void Show()
        {
            UGuiFormPage[] pages = OpenPages().ToArray();
            Console.WriteLine("forms (top first): " + string.Join(", ", pages.Select(page => page.Name)));
            if (pages.Length > 0)
            {
                PrintContext(pages[0].Context, "  ");
                foreach (SpringGUI.Calendar calendar in pages[0].GetComponentsInChildren<SpringGUI.Calendar>())
                {
                    Console.WriteLine("  calendar: " + string.Join(" | ", calendar.Cells.Where(cell => !cell.EndsWith(" "))));
                }
            }
            foreach (DialogPage dialog in pages.OfType<DialogPage>())
            {
                Console.WriteLine("dialog: " + dialog.Model.Title + " | " + dialog.Model.Content + " | [" + dialog.Model.LeftBtn + "] [" + dialog.Model.RightBtn + "]");
            }
            foreach (Tips tips in VisibleTips())
            {
                Console.WriteLine("tip: " + TipText(tips) + TipColour(tips));
            }
        }

        /// <summary>
        /// The tips on screen.
        /// </summary>
        public static Tips[] VisibleTips()
        {
            return GameEntry.Entity.GetAllLoadedEntities().Select(entity => entity.Logic).OfType<Tips>().Where(tips => tips.Visible).ToArray();
        }

        public static string TipText(Tips tips)
        {
            return tips.GetComponentInChildren<Text>().text;
        }

        /// <summary>
        /// The colour a person sees behind the tip: green for success, red for failure, amber for a warning.
        /// </summary>
        public static string TipColour(Tips tips)
        {
            Color colour = tips.GetComponentInChildren<Image>().color;
            return colour.g > 0.7f ? " (green)" : colour.g > 0.6f ? " (amber)" : colour.r > 0.9f ? " (red)" : "";
        }

        private static void PrintContext(Context context, string indent)
        {
            foreach (PropertyInfo info in context.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = info.GetIndexParameters().Length == 0 ? info.GetValue(context) : null;
                if (value is IProperty property && info.Name.EndsWith("Property"))
                {
                    Console.WriteLine(indent + info.Name.Substring(0, info.Name.Length - "Property".Length) + " = " + property.Value);
                }
                else if (value != null && info.PropertyType.IsGenericType && info.PropertyType.GetGenericTypeDefinition() == typeof(Collection<>))
                {
                    int index = 0;
                    foreach (Context row in (IEnumerable)info.PropertyType.GetProperty("Items").GetValue(value))
                    {
                        Console.WriteLine(indent + info.Name + "[" + index++ + "]:");
                        PrintContext(row, indent + "    ");
                    }
                }
            }
        }

        /// <summary>
        /// Prints each tip once, when it shows.
        /// </summary>
        public static void PrintNewTips()
        {
            Tips[] visible = VisibleTips();
            foreach (Tips tips in visible)
            {
                if (s_ShownTips.Add(tips.GetInstanceID()))
                {
                    Console.WriteLine("tip: " + TipText(tips) + TipColour(tips));
                }
            }
            s_ShownTips.RemoveWhere(id => !visible.Any(tips => tips.GetInstanceID() == id));
        }
    }
}
