/*
 * Disposable IoC container that registers type mappings, either plain, named or per-resolve,
 * registers ready instances, and resolves by type or name. The TTo : TFrom constraint makes the
 * compiler reject mappings to unrelated types.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace MeldaZa.CoreAssets.GUI.Framework;

[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ioc")]
public interface IIocContainer : IDisposable
{
	[SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
	void Register<TFrom, TTo>() where TTo : TFrom;

	[SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
	void Register<TFrom, TTo>(string name) where TTo : TFrom;

	void RegisterInstance<T>(T instance);

	T Resolve<T>();

	T Resolve<T>(string name);

	[SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
	void RegisterPerResolve<TFrom, TTo>() where TTo : TFrom;
}
