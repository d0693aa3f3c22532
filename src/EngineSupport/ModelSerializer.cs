/*
 * Converts a Model to and from MessagePack bytes or indented JSON. SerializeModel returns an
 * array, while WriteModel and ReadModel stream either format according to the binary flag.
 */
using MessagePack;
using Newtonsoft.Json;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using System;
using System.IO;

namespace EngineSupport;

/// <summary>Provides functionality to encode and decode instances of <see cref="global::MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.Model"/> using MessagePack and JSON serialization formats.</summary>
internal static class ModelSerializer
{
    public static byte[] SerializeModel(Model model)
    {
        if (model == null)
            throw new ArgumentNullException(nameof(model));
        // Null options make MessagePack use its default options, and the default token means the
        // call cannot be cancelled.
        return MessagePackSerializer.Serialize(model, null, default);
    }

    public static void WriteModel(Model model, Stream sink, bool binary)
    {
        if (model == null)
            throw new ArgumentNullException(nameof(model));
        if (sink == null)
            throw new ArgumentNullException(nameof(sink));
        if (binary)
        {
            // The binary path returns without closing sink, so the caller's stream stays open.
            MessagePackSerializer.Serialize(sink, model, null, default);
            return;
        }

        using JsonTextWriter jsonTextWriter = new(new StreamWriter(sink));
        // Disposing the JsonTextWriter at method end also closes the StreamWriter and thus sink,
        // so after a JSON write the caller's stream is closed.
        JsonSerializer.Create(new JsonSerializerSettings
        {
            Formatting = Newtonsoft.Json.Formatting.Indented
        }).Serialize(jsonTextWriter, model);
    }

    public static Model ReadModel(Stream source, bool binary)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));
        if (binary)
        {
            return (Model)MessagePackSerializer.Deserialize(typeof(Model), source, null, default);
        }

        using JsonTextReader jsonTextReader = new(new StreamReader(source));
        // The using reader closes source on return, and null settings give Json.NET its defaults.
        return (Model)JsonSerializer.Create(null).Deserialize(jsonTextReader, typeof(Model));
    }
}
