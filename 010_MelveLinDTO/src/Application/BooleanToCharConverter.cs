/*
 * Converts between JSON booleans and a nullable char for System.Text.Json: reading maps true to
 * 'S', false to 'N' and null to null; writing reverses this, and any other char, or null, is
 * written as JSON null.
 */
using System;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace MelveLin.DTO.Application
{
    public class BooleanToCharConverter : JsonConverter<char?>
    {
        public override char? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.True)
            {
                return 'S';
            }
            else if (reader.TokenType == JsonTokenType.False)
            {
                return 'N';
            }
            else if (reader.TokenType == JsonTokenType.Null)
            {
                return null;
            }
            // A quoted string such as "S", a number or any other token type fails deserialization
            // here.
            throw new JsonException("Unexpected token type.");
        }

        public override void Write(Utf8JsonWriter writer, char? value, JsonSerializerOptions options)
        {
            if (value == 'S')
            {
                writer.WriteBooleanValue(true);
            }
            else if (value == 'N')
            {
                writer.WriteBooleanValue(false);
            }
            else
            {
                writer.WriteNullValue();
            }
        }
    }
}
