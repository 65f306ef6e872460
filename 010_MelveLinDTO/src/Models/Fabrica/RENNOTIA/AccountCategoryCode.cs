/*
 * Defines account code enums that Json.NET writes as strings. StringEnumConverter emits each
 * member's EnumMember value, such as Cliente_Preferencial, instead of its number or C# name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

// Campo Account - Biometria - Editável
[JsonConverter(typeof(StringEnumConverter))]
public enum AccountCategoryCode
{
    [EnumMember(Value = "Cliente_Preferencial")]
    ClientePreferencial = 1,

    [EnumMember(Value = "Padrão")]
    Padro = 2
}

/// <summary>
/// The classification and rating enums each have one member, ValorPadro, serialized as
/// Valor_Padrão.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum AccountClassificationCode
{
    [EnumMember(Value = "Valor_Padrão")]
    ValorPadro = 1
}

[JsonConverter(typeof(StringEnumConverter))]
public enum AccountRatingCode
{
    [EnumMember(Value = "Valor_Padrão")]
    ValorPadro = 1
}

[JsonConverter(typeof(StringEnumConverter))]
public enum AccountRoleCode
{
    /// <summary>
    /// Serialized text keeps accents and underscores, so JSON matching must use these exact
    /// strings, not the C# member names.
    /// </summary>
    [EnumMember(Value = "Tomador_de_Decisão")]
    TomadordeDeciso = 1,

    [EnumMember(Value = "Funcionário")]
    Funcionrio = 2,

    [EnumMember(Value = "Influenciador")]
    Influenciador = 3
}
