/*
 * Adapts the inherited Container to the resolver interface: instances are registered under their
 * static type TType, and lookups go by type with the result cast to T.
 */
using System.Runtime.CompilerServices;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.CoreAssets.GUI.Framework;

namespace App.WallReports {
    internal sealed class DependencyResolver : DependencyResolverBase, IDependencyResolver {
        public void RegisterInstance2<TType>(TType instance) where TType : class {
            Container.RegisterInstance(typeof(TType), instance);
        }

        public T Resolve<T>() {
            return (T)Container.GetInstance(typeof(T));
        }

        public T Resolve<T>(string name) {
            return this.Resolve<T>();
        }
    }
}
