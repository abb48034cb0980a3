// Stand-in for Unity's Addressables package (UnityEngine.AddressableAssets,
// UnityEngine.ResourceManagement.*): loads the assets under Assets/ by address, at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly Func<TObject> produce;
        private readonly Box box;

        private sealed class Box
        {
            public bool done;
            public TObject result;
            public Exception error;
        }

        public AsyncOperationHandle(Func<TObject> produce)
        {
            this.produce = produce;
            box = new Box();
        }

        /// <summary>
        /// Unlike Addressables, which loads in the background, this stub loads synchronously on the
        /// first read of any property. So IsDone is always true, and a failed load leaves a default
        /// Result.
        /// </summary>
        private Box Run()
        {
            if (!box.done)
            {
                box.done = true;
                try
                {
                    box.result = produce();
                }
                catch (Exception e)
                {
                    box.error = e;
                    Debug.LogError(e.GetType().Name + ": " + e.Message);
                }
            }
            return box;
        }

        public TObject Result => Run().result;
        public bool IsDone => Run().done;
        public float PercentComplete => IsDone ? 1f : 0f;
        public AsyncOperationStatus Status => Run().error == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
        public Task<TObject> Task => System.Threading.Tasks.Task.FromResult(Result);

        public TObject WaitForCompletion() => Result;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { value(this); }
            // Removing a Completed handler does nothing here, whereas Addressables removes it.
            remove { }
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
        {
            return new AsyncOperationHandle(() => handle.Result);
        }
    }

    public struct AsyncOperationHandle
    {
        private readonly AsyncOperationHandle<object> inner;

        public AsyncOperationHandle(Func<object> produce)
        {
            inner = new AsyncOperationHandle<object>(produce);
        }

        public object Result => inner.Result;
        public bool IsDone => inner.IsDone;
        public AsyncOperationStatus Status => inner.Status;
        public Task Task => inner.Task;

        public object WaitForCompletion() => inner.WaitForCompletion();

        public event Action<AsyncOperationHandle> Completed
        {
            add { inner.WaitForCompletion(); value(this); }
            remove { }
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
    }

    internal sealed class ResourceLocation : IResourceLocation
    {
        public string PrimaryKey { get; set; }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            return new AsyncOperationHandle<TObject>(() =>
            {
                object asset = Assets.Load(key.ToString(), typeof(TObject));
                if (asset == null)
                {
                    throw new InvalidKeyException(key);
                }
                return (TObject)asset;
            });
        }

        /// <summary>
        /// The type is ignored: an existing address always yields one location, where Addressables
        /// also filters by type.
        /// </summary>
        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
        {
            return new AsyncOperationHandle<IList<IResourceLocation>>(() =>
            {
                var found = new List<IResourceLocation>();
                if (Assets.Exists(key.ToString()))
                {
                    found.Add(new ResourceLocation { PrimaryKey = key.ToString() });
                }
                return found;
            });
        }

        /// <summary>
        /// Both Release overloads do nothing here, unlike Addressables, which frees the handle's
        /// assets.
        /// </summary>
        public static void Release<TObject>(TObject obj)
        {
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
        }
    }

    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key) : base("No asset at the address '" + key + "'")
        {
        }
    }
}
