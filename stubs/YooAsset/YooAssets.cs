// Stand-in for YooAsset: YooAssets, ResourcePackage, the initialize parameters and the operation handles.
// Loads read views, scenes and raw files from the assets folder (see AssetStore/ViewBuilder); async loads and
// operations finish on the next Player.onFrame; handles can be yielded and their Completed fires at once when
// added to a finished handle.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace YooAsset
{
    public enum EOperationStatus { None, Processing, Succeed, Failed }

    public interface ILogger
    {
    }

    public abstract class InitializeParameters { }
    public class OfflinePlayModeParameters : InitializeParameters { }

    /// <summary>Runs queued work on the next frame (Player.onFrame), in order.</summary>
    internal static class NextFrame
    {
        static readonly List<Action> queue = new List<Action>();
        static bool hooked;

        public static void Add(Action a)
        {
            if (!hooked)
            {
                hooked = true;
                Player.onFrame += Run;
            }
            queue.Add(a);
        }

        static void Run()
        {
            if (queue.Count == 0) return;
            var now = queue.ToArray();
            queue.RemoveRange(0, now.Length);
            foreach (var a in now)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>Common part of operations and handles: status, error, yieldable (MoveNext is true while running).</summary>
    public abstract class AsyncStatus : IEnumerator
    {
        internal EOperationStatus status = EOperationStatus.Processing;
        internal string error = string.Empty;
        public bool IsDone => status == EOperationStatus.Succeed || status == EOperationStatus.Failed;

        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
        object IEnumerator.Current => null;

        internal void Finish(bool ok, string err)
        {
            status = ok ? EOperationStatus.Succeed : EOperationStatus.Failed;
            error = err ?? string.Empty;
            InvokeCompleted();
        }

        /// <summary>Runs the handlers of a handle's Completed event (only asset handles have one).</summary>
        internal virtual void InvokeCompleted() { }
    }

    public sealed class InitializationOperation : AsyncStatus { }

    public abstract class OperationHandleBase : AsyncStatus, IDisposable
    {
        bool released;

        public bool IsValid => !released;

        /// <summary>
        /// Release here only clears IsValid, which makes AssetObject return null; in YooAsset,
        /// releasing a handle also lowers the reference count that keeps the loaded asset alive.
        /// </summary>
        public void Release() { released = true; }
        public void Dispose() => Release();
    }

    public sealed class AssetOperationHandle : OperationHandleBase
    {
        Action<AssetOperationHandle> completed;
        internal UnityEngine.Object asset;
        internal string location;
        internal Type assetType;

        public UnityEngine.Object AssetObject => IsValid ? asset : null;

        public event Action<AssetOperationHandle> Completed
        {
            add { if (IsDone) value?.Invoke(this); else completed += value; }
            remove { completed -= value; }
        }

        internal override void InvokeCompleted()
        {
            var c = completed;
            completed = null;
            c?.Invoke(this);
        }
        public GameObject InstantiateSync(Transform parent) => Instantiate(parent, false);

        GameObject Instantiate(Transform parent, bool worldPositionStays)
        {
            if (!IsDone || status != EOperationStatus.Succeed)
            {
                Debug.LogWarning($"[YooAsset] The handle of {location} is not succeeded: cannot instantiate.");
                return null;
            }
            var go = AssetObject as GameObject;
            if (go == null)
            {
                Debug.LogError($"[YooAsset] The asset {location} is not a GameObject.");
                return null;
            }
            return parent == null ? UnityEngine.Object.Instantiate(go) : UnityEngine.Object.Instantiate(go, parent, worldPositionStays);
        }

        public override string ToString() => $"AssetOperationHandle({location}, {status})";
    }

    public sealed class RawFileOperationHandle : OperationHandleBase
    {
        internal string path;
        internal string location;

        public string GetRawFileText() => path == null ? null : System.IO.File.ReadAllText(path);
        public override string ToString() => $"RawFileOperationHandle({location}, {status})";
    }

    public sealed class SceneOperationHandle : OperationHandleBase
    {
        internal string location;

        public override string ToString() => $"SceneOperationHandle({location}, {status})";
    }

    public class ResourcePackage
    {
        internal ResourcePackage(string name) { PackageName = name; }

        public string PackageName { get; }
        public EOperationStatus InitializeStatus { get; private set; } = EOperationStatus.None;

        /// <summary>
        /// Initialization finishes before this returns, so the operation is already done when it is
        /// yielded; in YooAsset it completes later, through its operation system.
        /// </summary>
        public InitializationOperation InitializeAsync(InitializeParameters parameters)
        {
            var op = new InitializationOperation();
            InitializeStatus = EOperationStatus.Succeed;
            op.Finish(true, null);
            return op;
        }

        /// <summary>
        /// This stub returns a fixed version string; YooAsset returns the version of the package's
        /// loaded manifest.
        /// </summary>
        public string GetPackageVersion() => "1.0.0";

        /// <summary>
        /// Both unload calls do nothing in this stub, unlike YooAsset, which frees the unused or
        /// all loaded bundles and assets.
        /// </summary>
        public void UnloadUnusedAssets() { }
        public void ForceUnloadAllAssets() { }

        public AssetOperationHandle LoadAssetSync<TObject>(string location) where TObject : UnityEngine.Object => LoadAssetSync(location, typeof(TObject));

        public AssetOperationHandle LoadAssetSync(string location, Type type)
        {
            var h = new AssetOperationHandle { location = location, assetType = type };
            LoadInto(h);
            return h;
        }

        public AssetOperationHandle LoadAssetAsync<TObject>(string location, uint priority = 0) where TObject : UnityEngine.Object => LoadAssetAsync(location, typeof(TObject));

        /// <summary>
        /// The priority is ignored here: queued loads run on the next frame in the order they were
        /// called.
        /// </summary>
        public AssetOperationHandle LoadAssetAsync(string location, Type type, uint priority = 0)
        {
            var h = new AssetOperationHandle { location = location, assetType = type };
            NextFrame.Add(() => LoadInto(h));
            return h;
        }

        static void LoadInto(AssetOperationHandle h)
        {
            var asset = AssetStore.Load(h.assetType, h.location, out string err);
            h.asset = asset;
            if (asset == null) Debug.LogError($"[YooAsset] Failed to load asset {h.location} ({h.assetType?.Name}): {err}");
            h.Finish(asset != null, err);
        }

        public RawFileOperationHandle LoadRawFileSync(string location)
        {
            var h = new RawFileOperationHandle { location = location };
            LoadRawInto(h);
            return h;
        }

        static void LoadRawInto(RawFileOperationHandle h)
        {
            h.path = AssetStore.RawPath(h.location);
            string err = h.path == null ? $"Not found raw file : {h.location}" : null;
            if (err != null) Debug.LogError("[YooAsset] " + err);
            h.Finish(err == null, err);
        }

        /// <summary>
        /// suspendLoad and priority are ignored in this stub; in YooAsset, suspendLoad holds the
        /// scene's activation until it is resumed.
        /// </summary>
        public SceneOperationHandle LoadSceneAsync(string location, LoadSceneMode sceneMode = LoadSceneMode.Single, bool suspendLoad = false, int priority = 100)
        {
            var h = new SceneOperationHandle { location = location };
            NextFrame.Add(() =>
            {
                bool ok = ViewBuilder.LoadScene(location, sceneMode == LoadSceneMode.Single, out string err);
                if (!ok) Debug.LogError($"[YooAsset] Failed to load scene {location}: {err}");
                h.Finish(ok, err);
            });
            return h;
        }
    }

    public static class YooAssets
    {
        static readonly List<ResourcePackage> packages = new List<ResourcePackage>();
        static ResourcePackage defaultPackage;

        public static bool Initialized { get; private set; }

        /// <summary>
        /// The logger is ignored in this stub; YooAsset sends its own log output through it.
        /// </summary>
        public static void Initialize(ILogger logger = null)
        {
            if (Initialized)
            {
                Debug.LogWarning($"{nameof(YooAssets)} is initialized !");
                return;
            }
            Initialized = true;
        }

        public static ResourcePackage CreatePackage(string packageName)
        {
            if (!Initialized) throw new Exception($"{nameof(YooAssets)} not initialize !");
            if (string.IsNullOrEmpty(packageName)) throw new Exception("Package name is null or empty !");
            if (ContainsPackage(packageName)) throw new Exception($"Package {packageName} already existed !");
            var p = new ResourcePackage(packageName);
            packages.Add(p);
            return p;
        }

        public static ResourcePackage GetPackage(string packageName)
        {
            var p = TryGetPackage(packageName);
            if (p == null) Debug.LogError($"Not found assets package : {packageName}");
            return p;
        }

        public static ResourcePackage TryGetPackage(string packageName)
        {
            foreach (var p in packages) if (p.PackageName == packageName) return p;
            return null;
        }

        public static bool ContainsPackage(string packageName) => TryGetPackage(packageName) != null;

        public static void SetDefaultPackage(ResourcePackage package) { defaultPackage = package; }

        static ResourcePackage Default
        {
            get
            {
                if (defaultPackage == null) throw new Exception("Default package is null. Please use SetDefaultPackage !");
                return defaultPackage;
            }
        }

        public static AssetOperationHandle LoadAssetSync<TObject>(string location) where TObject : UnityEngine.Object => Default.LoadAssetSync<TObject>(location);
        public static AssetOperationHandle LoadAssetAsync<TObject>(string location, uint priority = 0) where TObject : UnityEngine.Object => Default.LoadAssetAsync<TObject>(location, priority);
        public static SceneOperationHandle LoadSceneAsync(string location, LoadSceneMode sceneMode = LoadSceneMode.Single, bool suspendLoad = false, int priority = 100)
            => Default.LoadSceneAsync(location, sceneMode, suspendLoad, priority);
    }
}
