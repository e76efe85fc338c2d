extern alias game;

using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Tests.Game
{
    /// <summary>What a scene, prefab or package file holds, as the tests build it: serialized (also private)
    /// fields, components set before they wake, children, the package's files; and the process-wide statics of
    /// the game that a new process starts without.</summary>
    static class SceneData
    {
        /// <summary>The field name of type or of a base type, instance or static.</summary>
        public static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>A field of target, as the file would have set it (an int given for an enum field is taken as that enum).</summary>
        public static T Set<T>(T target, string field, object value)
        {
            var f = Field(target.GetType(), field);
            f.SetValue(target, f.FieldType.IsEnum && value is int n ? Enum.ToObject(f.FieldType, n) : value);
            return target;
        }

        public static T Set<T>(T target, params (string field, object value)[] fields)
        {
            foreach (var (f, v) in fields) Set(target, f, v);
            return target;
        }

        public static object Get(object target, string field) { return Field(target.GetType(), field).GetValue(target); }

        public static void SetStatic(Type type, string field, object value) { Field(type, field).SetValue(null, value); }

        /// <summary>A component on go whose fields are set before it wakes.</summary>
        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            var c = Set(go.AddComponent<T>(), fields);
            go.SetActive(active);
            return c;
        }

        /// <summary>The same, the fields given as name, value, name, value...</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            return Add<T>(go, Enumerable.Range(0, fields.Length / 2).Select(i => ((string)fields[2 * i], fields[2 * i + 1])).ToArray());
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent == null ? null : parent.transform);
            return go;
        }

        /// <summary>The application package (a zip archive at apk) holding the given text files.</summary>
        public static void Package(string apk, params (string path, string text)[] files)
        {
            File.Delete(apk);
            using (var zip = ZipFile.Open(apk, ZipArchiveMode.Create))
                foreach (var (path, text) in files)
                    using (var w = new StreamWriter(zip.CreateEntry(path).Open())) w.Write(text);
        }

        /// <summary>The files that 010 ships under StreamingAssets/folder (copied beside the tests), as entries of the package.</summary>
        public static (string path, string text)[] Shipped(string folder)
        {
            string root = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            return Directory.GetFiles(Path.Combine(root, folder), "*", SearchOption.AllDirectories)
                .Select(f => ("assets/" + Path.GetRelativePath(root, f).Replace('\\', '/'), File.ReadAllText(f))).ToArray();
        }

        /// <summary>The localization file that 010 ships, as a scene assigns it to LocalizationManager.</summary>
        public static TextAsset ShippedLocalization()
        {
            return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Localization", "Localization.xml")));
        }

        /// <summary>What earlier tests leave in the game's process-wide statics, which a new process starts without.</summary>
        public static void ResetGameStatics()
        {
            // Singletons bound to the scenes of their first use.
            SetStatic(typeof(game::GlobalControllers), "_self", null);
            SetStatic(typeof(game::BattleControllers), "_self", null);
            SetStatic(typeof(game::TransactionManager), "self", null);
            // One SDK wrapper per process: the old one's handle would refuse the next wrapper and report itself ready.
            SetStatic(typeof(game::HCSDKWrapper), "instance", null);
            // A quit seen by a network watchdog stops every later detection loop.
            SetStatic(typeof(game::NetDialogController), "onQuitDetect", false);
            SetStatic(typeof(game::Utils.PushNotification.PushNotificationController), "instancesCount", 0);
            // A text destroyed by Host.Reset asks for the strings again and so leaves a new manager outside the scene.
            SetStatic(typeof(game::Singleton<game::TextUtils.LocalizationManager, game::SingletoPolicyCreate>), "instance", null);
            // A quit seen by the text manager keeps any later one from being made.
            SetStatic(typeof(game::Singleton<game::TextUtils.LocalizationManager, game::SingletoPolicyCreate>), "<IsQuiting>k__BackingField", false);
            // The tracking plugin starts once per process (and measures the session then).
            SetStatic(typeof(game::Utils.CrossPromotion.MAT.MATAnalyticsWrapper), "<IsInit>k__BackingField", false);
            // The analytics event objects live for the whole process: what they hold pending is dropped.
            foreach (var pending in ((IDictionary)Field(typeof(game::AnalyticsManager), "events").GetValue(null)).Values)
                Set(pending, "isDirty", false);
        }
    }
}
