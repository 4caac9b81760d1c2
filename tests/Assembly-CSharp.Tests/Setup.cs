using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AssemblyCSharp.Tests
{
    /// <summary>Each test starts from an empty world, at time zero, with the repository's Assets folder.</summary>
    public abstract class WorldTest : IDisposable
    {
        protected WorldTest()
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(RepoRoot, "Assets"));
            Engine.Reset();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }

        public static string RepoRoot
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return dir;
            }
        }

        /// <summary>An active object with the component, its fields set first, as a scene would hold it.</summary>
        protected static T Make<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            T comp = go.AddComponent<T>();
            if (setup != null)
            {
                setup(comp);
            }
            go.SetActive(true);
            return comp;
        }
    }
}
