using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Kernel.Plugins.Events;

/// <summary>
/// Accepts either an enum name or a number in JSON and always writes the name.
/// </summary>
public class EventTypeConverter : JsonConverter<EventType>
{
    public override EventType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => ConvertString(reader);

    public static EventType ConvertString(Utf8JsonReader reader)
    {
        string type;
        if (reader.TokenType == JsonTokenType.Number)
        {
            // Numbers are read as double, so 2 becomes "2" and 2.5 becomes "2.5", which then fails
            // both parses.
            type = reader.GetDouble().ToString();
        }
        else
        {
            type = reader.GetString();
        }

        // Enum.TryParse accepts names and numeric strings, including numbers that match no defined
        // member, so the value must also be a defined member.
        if (Enum.TryParse<EventType>(type, out var enumValue) && Enum.IsDefined(enumValue)) return enumValue;

        if (int.TryParse(type, out int value) && Enum.IsDefined(typeof(EventType), value)) return (EventType)value;
        // When nothing parses (an unknown name, null or a fraction), the JSON is rejected.
        throw new JsonException($"EventType inválido: {type}");
    }

    public override void Write(Utf8JsonWriter writer, EventType pluginRequestType, JsonSerializerOptions options) => writer.WriteStringValue(pluginRequestType.ToString());
}
