/*
 * Each saved data type gets a lazily loaded static instance backed by a JSON file, plus dirty
 * tracking so changes can be written back later. DataClassHandler<T>.data loads on first access.
 * Load attaches a DataDirtyRecorder before calling OnDataLoadFinish, so the type can hand that
 * recorder to its nested DataDirtyHandler objects. SetDataDirty sets the shared flag.
 * EnableAutoSave registers SaveIfDirty with DataAutoSaver, whose LateUpdate and quit hook run
 * every registered check; each check clears the flag and writes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// A root data object and its nested parts hold the same recorder instance, so one flag covers
    /// the whole file.
    /// </summary>
    public class DataDirtyRecorder
    {
        public bool isDirty { get; set; }
    }

    /// <summary>
    /// Marks its recorder dirty on change. Nothing here is public data, so LitJson saves only the
    /// derived class's fields.
    /// </summary>
    public class DataDirtyHandler
    {
        protected DataDirtyRecorder m_Recorder;

        internal DataDirtyRecorder recorder
        {
            get { return m_Recorder; }
        }

        public void SetDirtyRecorder(DataDirtyRecorder recorder)
        {
            m_Recorder = recorder;
        }

        /// <summary>
        /// This does nothing until a recorder is attached, for example on a nested object before
        /// its parent's OnDataLoadFinish links it.
        /// </summary>
        public void SetDataDirty()
        {
            if (m_Recorder != null)
            {
                m_Recorder.isDirty = true;
            }
        }
    }

    public abstract class IDataClass : DataDirtyHandler
    {
        /// <summary>
        /// Called only when no file could be read, before OnDataLoadFinish.
        /// </summary>
        public virtual void InitWithEmptyData()
        {
        }

        public virtual void OnDataLoadFinish()
        {
        }
    }

    /// <summary>
    /// The saved data of type T: persistentDataPath/T.json, read with LitJson. After EnableAutoSave
    /// it is written again in the frame after its recorder turns dirty.
    /// </summary>
    public class DataClassHandler<T> where T : IDataClass, new()
    {
        /// <summary>
        /// Each closed type DataClassHandler&lt;T&gt; has its own static fields, so each T has one
        /// instance and one auto-save flag.
        /// </summary>
        private static T s_Data;
        private static bool s_AutoSave;

        public static T data
        {
            get
            {
                // Load runs only on the first access. A direct call to Load later replaces the
                // instance, but callers still holding the old object keep it.
                if (s_Data == null)
                {
                    Load();
                }
                return s_Data;
            }
        }

        private static string FilePath
        {
            // The file is named after the type's short name, for example CreditLocalData.json.
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        /// <summary>
        /// Reads the file again (a new T with empty data when it is missing or unreadable).
        /// </summary>
        public static void Load()
        {
            T loaded = null;
            string path = FilePath;
            if (File.Exists(path))
            {
                try
                {
                    // A file whose text is JSON null gives null here and falls through to empty
                    // data.
                    loaded = JsonMapper.ToObject<T>(File.ReadAllText(path));
                }
                catch (Exception e)
                {
                    // A parse failure is only logged. The unreadable file stays on disk until the
                    // next Save overwrites it.
                    Log.w("Load " + path + " failed: " + e.Message);
                }
            }
            if (loaded == null)
            {
                loaded = new T();
                loaded.InitWithEmptyData();
            }
            if (loaded.recorder == null)
            {
                loaded.SetDirtyRecorder(new DataDirtyRecorder());
            }
            // s_Data is set before OnDataLoadFinish runs. If that code reads data, the getter
            // would otherwise see null and call Load again, recursing without end.
            s_Data = loaded;
            loaded.OnDataLoadFinish();
        }

        public static void Save()
        {
            // Saving before anything was loaded writes nothing.
            if (s_Data == null)
            {
                return;
            }
            string path = FilePath;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonMapper.ToJson(s_Data));
            }
            catch (Exception e)
            {
                Log.e("Save " + path + " failed: " + e.Message);
            }
        }

        public static void EnableAutoSave()
        {
            // The flag keeps SaveIfDirty from being registered twice. The saver is enabled again
            // on every call, and reading S creates it if needed.
            if (!s_AutoSave)
            {
                s_AutoSave = true;
                DataAutoSaver.checks.Add(SaveIfDirty);
            }
            DataAutoSaver.S.enabled = true;
        }

        private static void SaveIfDirty()
        {
            if (s_Data != null && s_Data.recorder != null && s_Data.recorder.isDirty)
            {
                // The flag is cleared before writing. A failed write is logged and not retried
                // until the data changes again.
                s_Data.recorder.isDirty = false;
                Save();
            }
        }
    }

    /// <summary>
    /// Runs the auto-save checks of every DataClassHandler each frame and at quit.
    /// </summary>
    internal class DataAutoSaver : TMonoSingleton<DataAutoSaver>
    {
        /// <summary>
        /// One static list serves every T and survives the saver object being recreated.
        /// </summary>
        internal static readonly List<Action> checks = new List<Action>();

        private void LateUpdate()
        {
            RunChecks();
        }

        protected override void OnApplicationQuit()
        {
            // Base first, so isApplicationQuit is already true while the final checks run.
            base.OnApplicationQuit();
            RunChecks();
        }

        private static void RunChecks()
        {
            for (int i = 0; i < checks.Count; i++)
            {
                checks[i]();
            }
        }
    }
}
