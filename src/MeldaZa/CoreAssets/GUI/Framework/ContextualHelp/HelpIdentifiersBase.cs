/*
 * Hands out help identifiers built from a component and a key, creating each once per derived type
 * and reusing it after that. A derived class T passes its component to the base constructor, and
 * its static members call GetOrCreate. GetOrCreate builds the key on T's single, lazily made
 * instance and looks it up in that instance's cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.Framework.ContextualHelp
{
    public abstract class HelpIdentifiersBase<T> where T : HelpIdentifiersBase<T>
    {
        private readonly string component;
        private readonly Component currentComponent;
        private static T currentInstance;
        private const string CnstSeparator = "_";

        private readonly Dictionary<string, HelpID> cache = new Dictionary<string, HelpID>();

        private static T Instance { get {
                if (currentInstance == null)
                {
                    // The true argument lets T have a non-public parameterless constructor.
                    currentInstance = (T)Activator.CreateInstance(typeof(T), true);
                }

                return currentInstance;
            } }

        protected HelpIdentifiersBase(Component component)
        {
            // Left-padded with zeros to four characters, so an invariant string of "12" becomes
            // "0012".
            this.component = EnumHelper.ToInvariantString(component).PadLeft(4, '0');
            this.currentComponent = component;
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a property named Print gives
        /// "0012_Print".
        /// </summary>
        protected static HelpID GetOrCreate([CallerMemberName] string identifier = null)
        {
            if (string.IsNullOrWhiteSpace(identifier)) throw new ArgumentNullException(nameof(identifier));
            return Instance.MyGetOrCreate(Instance.component + CnstSeparator + identifier);
        }

        protected static HelpID GetOrCreate(long identifier)
        {
            // Numbers are padded to eight digits, so 345 becomes "0012_00000345".
            return Instance.MyGetOrCreate(Instance.component + CnstSeparator + identifier.ToString(CultureInfo.InvariantCulture).PadLeft(8,'0'));
        }

        private HelpID MyGetOrCreate(string fullIdentifier)
        {
            var result = cache.GetValue(fullIdentifier);
            if (result == null)
            {
                result = new HelpID(fullIdentifier, this.currentComponent.ToString());
                cache.Add(fullIdentifier, result);
            }
            return result;
        }
    }
}
