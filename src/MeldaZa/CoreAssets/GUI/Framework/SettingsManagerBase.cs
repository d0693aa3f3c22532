/*
 * Provides a base for typed settings objects that keep their values as text in two
 * ISettingsProvider stores, a per-user one and an application one. Each value kind (string, bool,
 * int, double, enum, colour, XML-serialised object, list) has a reader and a writer. The reader
 * turns stored text into a value, falls back to a default, and reports whether the store supplied
 * it. The writer turns the value into text and sends it through WriteString. Overloads keyed by
 * [CallerMemberName] let a subclass property use its own name as the key, and the User wrappers
 * bind those overloads to the user store. The WithInheritance readers fall back to the application
 * store and copy the result into the user store; InitializeAllSettings runs every public getter so
 * those fallbacks happen up front.
 */
#define CODE_ANALYSIS

using CoreUtilities;
using Exceptions;
using Failures;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Storage.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.Framework
{
  /// <summary>
  /// Subclasses expose each setting as a property whose getter and setter call the protected
  /// helpers below. Most failures are logged through Logger and replaced by the default rather than
  /// thrown.
  /// </summary>
  public class SettingsManagerBase : NotifyPropertyChangedObjectBase
  {
    public SettingsManagerBase(ILogger     logger,
                               ISettingsProvider applicationSettingsProvider,
                               ISettingsProvider userSettingsProvider)
    {
      // Only the logger and the user provider are checked here. The application provider is stored
      // as passed, and it is used only by the WithInheritance readers.
      Guard.RequireNotNull(logger,
                           nameof(logger),
                           Component.GUIFramework,
                           "{F52FB719-A210-40BD-A5E0-362731858835}");
      Guard.RequireNotNull(userSettingsProvider,
                           nameof(userSettingsProvider),
                           Component.GUIFramework,
                           "{49164AB9-47F5-42E9-8A03-5DFECA83413B}");

      Logger                     = logger;
      this.ApplicationSettingProvider           = applicationSettingsProvider;
      this.UserSettingProvider = userSettingsProvider;
    }

    protected ILogger Logger
    {
      get;
      private set;
    }

    /// <summary>
    /// A converter is made for each colour read or write.
    /// </summary>
    protected ColorConverter ColorConverter => new ColorConverter();

    /// <summary>
    /// This is the store that every User helper reads and writes. It is also the target of the
    /// copy-back done by the WithInheritance readers.
    /// </summary>
    public ISettingsProvider UserSettingProvider
    {
      get;
      private set;
    }

    /// <summary>
    /// In the code shown this store is only read, never written. It is read under the separate
    /// default key passed to the WithInheritance readers.
    /// </summary>
    public ISettingsProvider ApplicationSettingProvider
    {
      get;
      private set;
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    public bool InitializeAllSettings()
    {
      // GetProperties with these flags also returns inherited public properties. The list
      // therefore includes the two provider properties, as well as every readable public property
      // a subclass declares.
      var getters = GetType()
        .GetProperties(BindingFlags.Instance | BindingFlags.Public)
        .Where(property => property.CanRead)
        .ToList();

      var result = true;
      // Every getter is attempted even after one fails. A single bad setting lowers the result to
      // false but does not stop the remaining settings from being initialised.
      foreach (var getter in getters)
      {
        try
        {
          // Running a getter is what triggers its read and, for the WithInheritance readers, the
          // copy into the user store. An indexed property gets no index arguments here, so it
          // throws and counts as a failure.
          getter.GetValue(this, null);
        }
        catch (Exception exception)
        {
          result = false;
          // Exceptions raised inside a getter reach this catch wrapped by reflection in a
          // TargetInvocationException. The wrapper is what gets logged, at Warning level rather
          // than Error.
          Logger.Log(LoggingLevel.Warning, exception);
        }
      }

      return result;
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    protected void ReadEnumWithInheritance<T>(string key,
                                              string defaultSettingKey,
                                              T defaultValue,
                                              out T value)
    {
      
      // ReadEnum returns false when the user store reports the key absent, when the stored text is
      // not a valid T, or when any exception occurs. Any of these falls through to the application
      // store.
      if (!ReadEnum(key, defaultValue, UserSettingProvider, out value))
      {
        // The application value is read under defaultSettingKey rather than key. If that read also
        // fails, value ends up as defaultValue.
        ReadEnum(defaultSettingKey, defaultValue, ApplicationSettingProvider, out value);
        // Writing the result back means the next read of key is answered by the user store itself.
        // From then on the application value no longer affects this user.
        WriteEnum(key, value, UserSettingProvider);
      }
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    protected void ReadBoolWithInheritance(string key,
                                           string defaultSettingKey,
                                           bool defaultValue,
                                           out bool value)
    {
      // ReadBoolean returns false both for a key the user store does not hold and for stored text
      // that does not parse. Either way the application value is looked up under its own key.
      if (!ReadBoolean(key, defaultValue, UserSettingProvider, out value))
      {
        // Whatever this produces, which is defaultValue if the application read also fails,
        // becomes the value returned to the caller.
        ReadBoolean(defaultSettingKey, defaultValue, ApplicationSettingProvider, out value);
        // This copy makes the fallback one-time. Once written, the user store holds the key and
        // the next ReadBoolean succeeds directly.
        WriteBool(key, value, UserSettingProvider);
      }
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    protected void ReadStringWithInheritance(string key,
                                             string defaultSettingKey,
                                             string defaultValue,
                                             out string value)
    {
      // The user read uses string.Empty rather than defaultValue as its fallback, so defaultValue
      // only influences the application read. A stored empty string counts as found if the
      // provider reports it as present.
      if (!ReadString(key, string.Empty, UserSettingProvider, out value))
      {
        ReadString(defaultSettingKey, defaultValue, ApplicationSettingProvider, out value);
        // The inherited string is stored under key in the user store, so later reads no longer
        // consult the application store.
        WriteString(key, value, UserSettingProvider);
      }
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    protected bool ReadString(string key,
                              string defaultValue,
                              ISettingsProvider provider,
                              out string value)
    {
      try
      {
        // Only DefaultWarningException is handled here. Any other exception from the provider
        // propagates to the caller, and the typed readers built on this method catch it with their
        // own handlers.
        return provider.TryReadSetting(key, defaultValue, out value);
      }
      catch (DefaultWarningException exception)
      {
        // The message joins two localised sentences: that the setting could not be read, and that
        // the default was used.
        var message = string.Format(CultureInfo.CurrentCulture,
                                    Strings.StringCannotReadTheSettingX,
                                    key).AppendSpaceAndPeriod(true) +
                      Strings.StringUsedTheDefaultValue.AppendSpaceAndPeriod();
        DefaultWarningException newException =
          new DefaultWarningException(message,
                                       "{3e90b20c-5109-4956-887c-8f71e71843fc}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
        // On failure the caller receives defaultValue and false, the same as when the key is
        // absent. Callers therefore cannot tell a read error from a missing setting.
        value = defaultValue;
        return false;
      }
    }

    /// <summary>
    /// With key supplied by [CallerMemberName], a property named Theme whose getter calls
    /// ReadString(provider, "x") reads the key "Theme". The found/not-found flag is discarded.
    /// </summary>
    protected string ReadString(
      ISettingsProvider settingsProvider,
      string            defaultValue,
      [CallerMemberName] string key = null)
    {
      string value;
      ReadString(key, defaultValue, settingsProvider, out value);
      return value;
    }

    /// <summary>
    /// Called from a property getter, this reads the XML-serialised object stored under the
    /// property's name. Failures are logged, and defaultValue is returned.
    /// </summary>
    protected T ReadObject<T>(
      ISettingsProvider settingsProvider,
      T                 defaultValue,
      [CallerMemberName] string key = null)
    {
      T value;
      ReadObject(key, defaultValue, settingsProvider, out value);
      return value;
    }

    /// <summary>
    /// Try to read an object and does not log errors
    /// </summary>
    protected bool TryReadObject<T>(string            key,
                                    T                 defaultValue,
                                    ISettingsProvider provider,
                                    out T             value)
    {
      // This is identical to ReadObject except that exceptions are swallowed without logging. Use
      // it for values whose absence or corruption is expected.
      return ReadObjectImpl(key, defaultValue, provider, false, out value);
    }

    protected bool ReadObject<T>(string            key,
                                 T                 defaultValue,
                                 ISettingsProvider provider,
                                 out T             value)
    {
      return ReadObjectImpl(key, defaultValue, provider, true, out value);
    }

    /// <summary>
    /// Objects are stored as their XML serialisation wrapped in a CDATA section. The wrapper is
    /// stripped again before deserialising.
    /// </summary>
    private bool ReadObjectImpl<T>(string            key,
                                   T                 defaultValue,
                                   ISettingsProvider provider,
                                   bool              logErrors,
                                   out T             value)
    {
      try
      {
        string resultString = null;
        var defaultString = "";
        // A null default is passed to the provider as an empty string. An empty result is then
        // treated as no value, as handled below.
        if (defaultValue != null)
        {
          defaultString = XmlSerialization.SerializeToString(defaultValue, new List<Type>() { typeof(T) });
          // XCData.ToString produces the text wrapped as "<![CDATA[" + xml + "]]>". The same
          // markers are removed again after reading.
          defaultString = new System.Xml.Linq.XCData(defaultString).ToString();
        }

        var result = provider.TryReadSetting(key, defaultString, out resultString);
        if (result)
        {
          // Replace with null removes every occurrence of the marker. This handles both wrapped
          // and unwrapped stored text.
          resultString = resultString.Replace("<![CDATA[", null);
          resultString = resultString.Replace("]]>", null);

          // If stripping leaves nothing, for example the empty default written for a null
          // defaultValue, the object is not deserialised. The caller gets defaultValue and false.
          if (resultString.Equals(""))
          {
            value = defaultValue;
            return false;
          }

          // The serialised default is only sent to the provider. When the provider reports the key
          // absent, the else branch returns defaultValue itself rather than a deserialised copy.
          value = XmlSerialization.DeserializeFromString<T>(resultString, new List<Type>() { typeof(T) });
        }
        else
          value = defaultValue;

        return result;
      }
      catch (Exception exception)
      {
        // A serialisation failure, a deserialisation failure and a provider exception all end
        // here. Each yields defaultValue and false, and only the logging depends on logErrors.
        if (logErrors) 
          Logger.Log(LoggingLevel.Error, exception);

        value = defaultValue;
        return false;
      }
    }

    protected void WriteString(ISettingsProvider settingsProvider,
                               string            value,
                               [CallerMemberName] string key = null)
    {
      WriteString(key, value, settingsProvider);
    }

    /// <summary>
    /// This is the setter counterpart of ReadObject(provider, default, key). It writes value under
    /// the calling property's name.
    /// </summary>
    protected void WriteObject<T>(ISettingsProvider settingsProvider,
                                  T value,
                                  [CallerMemberName] string key = null)
    {
      WriteObject(key, value, settingsProvider);
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1062:Validate arguments of public methods",
                     MessageId = "2")]
    protected void WriteString(string            key,
                               string            value,
                               ISettingsProvider provider)
    {
      try
      {
        // Only DefaultWarningException from the provider is caught and logged. The typed writers
        // wrap this call in their own catch-all, but a direct call lets other exceptions escape.
        provider.WriteSetting(key, value);
      }
      catch (DefaultWarningException exception)
      {
        DefaultWarningException newException =
          new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                     Strings.StringCannotSetTheValueForSettingY.AppendSpaceAndPeriod(),
                                                     key),
                                       "{1574b9ac-6a2a-4cfd-b637-f53cef32b50e}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
      }
    }

    protected void WriteObject<T>(string key,
                                  T            value,
                                  ISettingsProvider provider)
    {
      try
      {
        // Serialisation uses the same extra-type list as ReadObjectImpl, just typeof(T). This
        // keeps what is written readable by ReadObject<T>.
        string valueString = XmlSerialization.SerializeToString(value, new List<Type>() { typeof(T) });
        // The CDATA wrapping matches the format ReadObjectImpl strips on the way back.
        valueString = new System.Xml.Linq.XCData(valueString).ToString();
        WriteString(key, valueString, provider);
      }
      catch (Exception exception)
      {
        // Serialisation errors are logged as they are, without the localised
        // DefaultWarningException wrapper the other writers build. Nothing is written in that
        // case.
        Logger.Log(LoggingLevel.Error, exception);
      }
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected void WriteBool(string key,
                             bool value,
                             ISettingsProvider settingsProvider)
    {
      try
      {
        // The invariant form is "True" or "False". ReadBoolean parses it back with bool.TryParse,
        // which ignores case.
        var valueString = value.ToString(CultureInfo.InvariantCulture);
        WriteString(key, valueString, settingsProvider);
      }
      catch (Exception exception)
      {
        var newException = new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                                      Strings.StringCannotSetTheValueForSettingY.AppendSpaceAndPeriod(),
                                                                      key),
                                                        "{71DF3670-CDBF-449E-9C6F-AA881C921B54}",
                                                        Component.GUIFramework,
                                                        ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                                        exception);
        Logger.Log(LoggingLevel.Error, newException);
      }
    }

    protected void WriteBool(ISettingsProvider settingsProvider,
                             bool value,
                             [CallerMemberName] string key = null)
    {
      // This is the property-setter overload: the bool is stored under the name of the calling
      // member.
      WriteBool(key, value, settingsProvider);
    }

    protected bool ReadBoolean(ISettingsProvider settingsProvider,
                               bool defaultValue,
                               [CallerMemberName] string key = null)
    {
      bool resultValue;
      // The found flag is dropped, so a caller only sees the value, which is defaultValue when the
      // key is missing or unreadable.
      ReadBoolean(key, defaultValue, settingsProvider, out resultValue);
      return resultValue;
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected bool ReadBoolean(string key,
                               bool defaultValue,
                               ISettingsProvider settingsProvider,
                               out bool resultValue)
    {
      try
      {
        var defaultValueString = defaultValue.ToString(CultureInfo.InvariantCulture);
        string resultString;
        // ReadString swallows DefaultWarningException and returns the default text. Such a failure
        // still parses below, but found is false.
        var found = ReadString(key, defaultValueString, settingsProvider, out resultString);
        // The method returns true only when the store reported the key and its text parses. Stored
        // text "yes", for example, gives defaultValue and false.
        if (bool.TryParse(resultString, out resultValue))
          return found;
        else
        {
          resultValue = defaultValue;
          return false;
        }
      }
      catch (Exception exception)
      {
        var newException =
          new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                    Strings.StringCannotReadTheSettingX,
                                                    key).AppendSpaceAndPeriod(true) +
                                       Strings.StringUsedTheDefaultValue.AppendSpaceAndPeriod(),
                                       "{EC58A9FE-A308-4EF1-A4F4-1221302CC29B}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
        resultValue = defaultValue;
        return false;
      }
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    protected bool ReadColor(string key,
                             Color defaultValue,
                             ISettingsProvider settingsProvider,
                             out Color color)
    {
      try
      {
        // The default colour goes to the provider in the converter's text form, the same form
        // WriteColor stores.
        var defaultValueString = ColorConverter.ConvertToString(defaultValue);
        string colorString;
        // isUserScope is simply ReadString's found flag for whichever provider is passed. It is
        // not limited to the user store.
        var isUserScope = ReadString(key, defaultValueString, settingsProvider, out colorString);
        // Text that is not a recognised colour throws here and is handled by the catch below. A
        // null result takes the else branch instead.
        var temp = ColorConverter.ConvertFromString(colorString);
        if (temp != null)
          color = (Color)temp;
        else
        {
          color = defaultValue;
          isUserScope = false;
        }

        return isUserScope;
      }
      catch (Exception exception)
      {
        var newException = new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                                     Strings.StringCannotReadTheSettingX,
                                                                     key).AppendSpaceAndPeriod(true) +
                                                        Strings.StringUsedTheDefaultValue.AppendSpaceAndPeriod(),
                                                        "{ECC3D719-CF2A-4FD3-9D92-9F7546F47CB6}",
                                                        Component.GUIFramework,
                                                        ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                                        exception);
        Logger.Log(LoggingLevel.Error, newException);
        color = defaultValue;
        return false;
      }
    }

    /// <summary>
    /// Callers get the colour only. An unreadable stored colour silently becomes defaultValue,
    /// after being logged.
    /// </summary>
    protected Color ReadColor(ISettingsProvider settingsProvider,
                              Color defaultValue,
                              [CallerMemberName] string key = null)
    {
      Color value;
      ReadColor(key, defaultValue, settingsProvider, out value);
      return value;
    }

    protected void WriteColor(ISettingsProvider settingsProvider,
                              Color value,
                              [CallerMemberName] string key = null)
    {
      WriteColor(key, value, settingsProvider);
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected void WriteColor(string key,
                              Color value,
                              ISettingsProvider settingsProvider)
    {
      try
      {
        // The colour is stored as converter text, which ReadColor turns back into a Color with the
        // same converter type.
        var valueString = ColorConverter.ConvertToString(value);
        WriteString(key, valueString, settingsProvider);
      }
      catch (Exception exception)
      {
        var newException = new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                                      Strings.StringCannotSetTheValueForSettingY.AppendSpaceAndPeriod(),
                                                                      key),
                                                        "{6A0666F7-CA8E-41F5-81C8-8C6500183683}",
                                                        Component.GUIFramework,
                                                        ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                                        exception);
        Logger.Log(LoggingLevel.Error, newException);
      }
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1062:Validate arguments of public methods",
                     MessageId = "2")]
    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    protected bool ReadDouble(string key,
                              double defaultValue,
                              ISettingsProvider settingsProvider,
                              out double value)
    {
      try
      {
        string resultString;
        // This bypasses ReadString, so a DefaultWarningException from the provider is caught below
        // and logged as an invalid value, not as a read failure.
        var result = settingsProvider.TryReadSetting(key, defaultValue.ToString(CultureInfo.InvariantCulture), out resultString);
        // Parsing with the invariant culture means "1.5" is read the same on any machine locale.
        // Text such as "1,5" throws, and the catch falls back to defaultValue.
        value = double.Parse(resultString, CultureInfo.InvariantCulture);
        return result;
      }
      catch (Exception exception)
      {
        var newException =
          new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                     Strings.StringSetting0HasAnInvalidValue
                                                            .AppendSpaceAndPeriod(),
                                                     key),
                                       "{62DD6F04-4BD2-4A16-BB3A-0D3805AF75F8}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
        value = defaultValue;
        return false;
      }
    }

    /// <summary>
    /// The property-getter overload discards the found flag and returns the parsed value or
    /// defaultValue.
    /// </summary>
    protected double ReadDouble(ISettingsProvider settingsProvider,
                                double defaultValue,
                                [CallerMemberName] string key = null)
    {
      double value;
      ReadDouble(key, defaultValue, settingsProvider, out value);
      return value;
    }

    protected void WriteDouble(ISettingsProvider settingsProvider,
                               double value,
                               [CallerMemberName] string key = null)
    {
      WriteDouble(key, value, settingsProvider);
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected void WriteDouble(string   key,
                               double   value,
                               ISettingsProvider settingsProvider)
    {
      try
      {
        // Invariant formatting writes the decimal separator as a dot, which is the format
        // ReadDouble expects back.
        var valueString = value.ToString(CultureInfo.InvariantCulture);
        WriteString(key, valueString, settingsProvider);
      }
      catch (Exception exception)
      {
        var newException =
          new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                     Strings.StringCannotSetTheValueForSettingY
                                                            .AppendSpaceAndPeriod(),
                                                     key),
                                       "{5BC64F45-CEB9-4A0E-A3C2-D448A53520A5}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
      }
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1062:Validate arguments of public methods",
                     MessageId = "2")]
    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    protected bool ReadInt(string key,
                           int defaultValue,
                           ISettingsProvider settingsProvider,
                           out int value)
    {
      try
      {
        string resultString;
        // The default is passed as invariant text, so a missing key parses back to defaultValue
        // and returns the provider's found flag.
        var result = settingsProvider.TryReadSetting(key, defaultValue.ToString(CultureInfo.InvariantCulture), out resultString);
        // A stored value out of int range, such as "3000000000", throws OverflowException. It is
        // caught below, and the caller gets defaultValue and false.
        value = int.Parse(resultString, CultureInfo.InvariantCulture);
        return result;
      }
      catch (Exception exception)
      {
        var newException =
          new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                     Strings.StringSetting0HasAnInvalidValue
                                                            .AppendSpaceAndPeriod(),
                                                     key),
                                       "{5531ee72-76af-4af0-92c7-84a7bdde2d83}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
        value = defaultValue;
        return false;
      }
    }

    protected int ReadInt(ISettingsProvider settingsProvider,
                          int defaultValue,
                          [CallerMemberName] string key = null)
    {
      int value;
      ReadInt(key, defaultValue, settingsProvider, out value);
      return value;
    }

    protected void WriteInt(ISettingsProvider settingsProvider,
                            int value,
                            [CallerMemberName] string key = null)
    {
      WriteInt(key, value, settingsProvider);
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected void WriteInt(string key, int value, ISettingsProvider settingsProvider)
    {
      try
      {
        // Invariant formatting keeps the stored number free of culture-specific group separators,
        // so ReadInt can parse it back.
        var valueString = value.ToString(CultureInfo.InvariantCulture);
        WriteString(key, valueString, settingsProvider);
      }
      catch (Exception exception)
      {
        var newException =
          new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                     Strings.StringCannotSetTheValueForSettingY.AppendSpaceAndPeriod(),
                                                     key),
                                       "{9B233054-CDEF-480D-9AE2-BED0D7ABDBD2}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
      }
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1062:Validate arguments of public methods",
                     MessageId = "2")]
    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Design",
                     "CA1021:AvoidOutParameters",
                     MessageId = "3#")]
    protected bool ReadEnum<T>(string            key,
                               T                 defaultValue,
                               ISettingsProvider settingsProvider,
                               out T             value)
    {
      try
      {
        string resultString;
        // The default is sent as its enum name. T is unconstrained, so if T is not an enum type,
        // Enum.Parse below throws and the default is returned.
        var result = settingsProvider.TryReadSetting(key, defaultValue.ToString(), out resultString);
        // Enum.Parse is case-sensitive here and also accepts numeric text. A stored "7" yields
        // (T)7 even if no member has that value, and only unparsable text falls back to the
        // default.
        value = (T)Enum.Parse(typeof(T), resultString);
        return result;
      }
      catch (Exception exception)
      {
        var newException =
          new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                     Strings.StringSetting0HasAnInvalidValue.AppendSpaceAndPeriod(),
                                                     key),
                                       "{42C62EC5-0B69-4FE1-BAFE-621E1FCF224F}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
        value = defaultValue;
        return false;
      }
    }

    /// <summary>
    /// This is the property-getter form, keyed by the caller's name. It returns the parsed enum or
    /// defaultValue.
    /// </summary>
    protected T ReadEnum<T>(ISettingsProvider settingsProvider,
                            T defaultValue,
                            [CallerMemberName] string key = null)
    {
      T value;
      ReadEnum(key, defaultValue, settingsProvider, out value);
      return value;
    }

    protected void WriteEnum<T>(ISettingsProvider settingsProvider,
                                T value,
                                [CallerMemberName] string key = null)
    {
      WriteEnum(key, value, settingsProvider);
    }

    [SuppressMessage("Microsoft.Design",
                     "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected void WriteEnum<T>(string key,
                                T value,
                                ISettingsProvider settingsProvider)
    {
      try
      {
        // ToString writes the member name, a comma-separated list for combined flags, or the
        // number for an undefined value. Enum.Parse in ReadEnum accepts all three.
        var valueString = value.ToString();
        WriteString(key, valueString, settingsProvider);
      }
      catch (Exception exception)
      {
        var newException =
          new DefaultWarningException(string.Format(CultureInfo.CurrentCulture,
                                                     Strings.StringCannotSetTheValueForSettingY
                                                            .AppendSpaceAndPeriod(),
                                                     key),
                                       "{BE3D9A7D-E584-4B0E-B66A-5A09F05FE073}",
                                       Component.GUIFramework,
                                       ErrorCode.KID_VIR_GUI_SettingsManager_Invalid,
                                       exception);
        Logger.Log(LoggingLevel.Error, newException);
      }
    }

    /// <summary>
    /// The changing and changed notifications bracket the write, so listeners see the old value
    /// before the write and the new one after. Both notifications are raised even if the write
    /// fails and is only logged.
    /// </summary>
    protected void WriteUserEnum<T>(T value, [CallerMemberName] string key = null)
    {
      RaisePropertyChanging(key);
      WriteEnum(UserSettingProvider, value, key);
      RaisePropertyChanged(key);
    }

    /// <summary>
    /// This is the getter counterpart of WriteUserEnum, reading the enum stored under the calling
    /// property's name in the user store.
    /// </summary>
    protected TEnum ReadUserEnum<TEnum>(TEnum defaultValue, [CallerMemberName] string key = null)
    {
      return ReadEnum(UserSettingProvider, defaultValue, key);
    }

    /// <summary>
    /// The notifications are raised around the write under the same key used for storage, which is
    /// the property name.
    /// </summary>
    protected void WriteUserBool(bool value, [CallerMemberName] string key = null)
    {
      RaisePropertyChanging(key);
      WriteBool(UserSettingProvider, value, key);
      RaisePropertyChanged(key);
    }

    /// <summary>
    /// This reads the calling property's bool from the user store, falling back to defaultValue if
    /// the key is absent or its text does not parse.
    /// </summary>
    protected bool ReadUserBool(bool defaultValue, [CallerMemberName] string key = null)
    {
      return ReadBoolean(UserSettingProvider, defaultValue, key);
    }

    /// <summary>
    /// This reads an int under the caller's name from the user store. Unparsable or out-of-range
    /// text yields defaultValue.
    /// </summary>
    protected int ReadUserInt(int defaultValue, [CallerMemberName] string key = null)
    {
      return ReadInt(UserSettingProvider, defaultValue, key);
    }

    /// <summary>
    /// Unlike the enum, bool, string, object and list writers, this one raises no change
    /// notifications.
    /// </summary>
    protected void WriteUserInt(int value, [CallerMemberName] string key = null)
    {
      WriteInt(UserSettingProvider, value, key);
    }

    /// <summary>
    /// This reads a double under the caller's name from the user store, parsed with the invariant
    /// culture.
    /// </summary>
    protected double ReadUserDouble(double defaultValue,
                                    [CallerMemberName] string key = null)
    {
      return ReadDouble(UserSettingProvider, defaultValue, key);
    }

    /// <summary>
    /// Like WriteUserInt, this writes without raising PropertyChanging or PropertyChanged.
    /// </summary>
    protected void WriteUserDouble(double value, [CallerMemberName] string key = null)
    {
      WriteDouble(UserSettingProvider, value, key);
    }

    /// <summary>
    /// This writes a string to the user store between the changing and changed notifications.
    /// </summary>
    protected void WriteUserString(string value, [CallerMemberName] string key = null)
    {
      RaisePropertyChanging(key);
      WriteString(UserSettingProvider, value, key);
      RaisePropertyChanged(key);
    }

    /// <summary>
    /// The object is stored in the CDATA-wrapped XML form that ReadUserObject and TryReadUserObject
    /// expect.
    /// </summary>
    protected void WriteUserObject<T>(T value, [CallerMemberName] string key = null)
    {
      RaisePropertyChanging(key);
      WriteObject(UserSettingProvider, value, key);
      RaisePropertyChanged(key);
    }

    /// <summary>
    /// Errors while reading or deserialising are logged, and defaultValue is returned.
    /// </summary>
    protected T ReadUserObject<T>(T defaultValue, [CallerMemberName] string key = null)
    {
      return ReadObject(UserSettingProvider, defaultValue, key);
    }

    /// <summary>
    /// This is the silent variant of ReadUserObject: failures return defaultValue without any log
    /// entry.
    /// </summary>
    protected T TryReadUserObject<T>(T defaultValue, [CallerMemberName] string key=null)
    {
        T value;
        TryReadObject(key, defaultValue, UserSettingProvider, out value);
        return value;
    }

    protected string ReadUserString(string defaultValue,
                                    [CallerMemberName] string key = null)
    {
      return ReadString(UserSettingProvider, defaultValue, key);
    }

    /// <summary>
    /// This reads a colour under the caller's name from the user store, falling back to
    /// defaultValue on unreadable text.
    /// </summary>
    protected Color ReadUserColor(Color defaultValue,
                                  [CallerMemberName] string key = null)
    {
      return ReadColor(UserSettingProvider, defaultValue, key);
    }

    /// <summary>
    /// Like the int and double writers, this writes without raising change notifications.
    /// </summary>
    protected void WriteUserColor(Color value, [CallerMemberName] string key = null)
    {
      WriteColor(UserSettingProvider, value, key);
    }

    protected void WriteUserList<TItem>(List<TItem> value, [CallerMemberName] string key = null) {
      RaisePropertyChanging(key);
      try
      {
        // Lists are stored as plain XML with no CDATA wrapping and no extra known types. This
        // differs from the WriteObject format, so lists must be read back with ReadUserList.
        WriteString(key, XmlSerialization.SerializeToString(value, new List<Type>()), UserSettingProvider);
      }
      catch (Exception exception)
      {
        // A serialisation failure leaves the stored value unchanged. The changed notification
        // below is still raised.
        Logger.Log(LoggingLevel.Error, exception);
      }
      RaisePropertyChanged(key);
    }

    protected List<TItem> ReadUserList<TItem>(List<TItem> defaultValue, [CallerMemberName] string key = null) {
      try
      {
        string result;
        // The read uses string.Empty as its fallback. If ReadString hits a
        // DefaultWarningException, result becomes empty and the blank-text branch below applies.
        ReadString(key, string.Empty, UserSettingProvider, out result);
        
        // Blank or whitespace text yields a new empty list rather than defaultValue. defaultValue
        // is returned only when deserialisation gives null or something throws.
        return !string.IsNullOrWhiteSpace(result)
          ? XmlSerialization.DeserializeFromString<List<TItem>>(result, new List<Type>()) ?? defaultValue
          : new List<TItem>();
      }
      catch (Exception exception)
      {
        // Deserialisation errors and provider exceptions that ReadString does not handle end here.
        // In both cases the caller gets defaultValue itself, not a copy.
        Logger.Log(LoggingLevel.Error, exception);
        return defaultValue;
      }
    }
  }
}
