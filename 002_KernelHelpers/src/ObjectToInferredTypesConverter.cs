/*
 * A System.Text.Json converter for object-typed values. On read it turns JSON tokens into natural
 * CLR values rather than leaving every value as a JsonElement. On write it serializes each value
 * by its runtime type.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;

namespace Kernel.Helpers;

public class ObjectToInferredTypesConverter : JsonConverter<object>
{
    /// <summary>
    /// Numbers try long first, so 3 becomes a long and 3.5 a double. Strings that parse as a
    /// DateTime become DateTime, and other strings stay strings. Objects and arrays become a cloned
    /// JsonElement, so they remain usable after the reader's buffer is gone.
    /// </summary>
    public override object Read(
        ref  Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options) =>
        reader.TokenType switch
        {
            JsonTokenType.True => true,
            JsonTokenType.False => false,
            JsonTokenType.Number when reader.TryGetInt64(out long l) => l,
            JsonTokenType.Number => reader.GetDouble(),
            JsonTokenType.String when reader.TryGetDateTime(out DateTime datetime) => datetime,
            JsonTokenType.String => reader.GetString()!,
            _ => JsonDocument.ParseValue(ref reader).RootElement.Clone()
        };

    public override void Write(
        Utf8JsonWriter writer,
        object objectToWrite,
        JsonSerializerOptions options)
    {
        // Passing the runtime type, not object, makes the serializer write the actual type's
        // members.
        System.Text.Json.JsonSerializer.Serialize(writer, objectToWrite, objectToWrite.GetType(), options);
    }
}
