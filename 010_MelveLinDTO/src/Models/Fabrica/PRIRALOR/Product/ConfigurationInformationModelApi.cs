/*
 * Defines two shapes of a PRIRALOR vehicle configuration. The API class is filled by
 * System.Text.Json and keeps start and end times as strings. The other class has no JSON
 * attributes and types those times as DateTime. Moving data from the API shape to the typed shape
 * therefore means parsing StartTime and EndTime.
 */
using System;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Product;

public class ConfigurationInformationModel
{
    public string Status { get; set; } 
    public string VersionCode { get; set; }
    public string ConfigureCode { get; set; }
    public string ConfigurationName { get; set; }
    public string AppearenceColor { get; set; }
    public string InteriorColor { get; set; }
    /// <summary>
    /// Both times are non-nullable DateTime, so an empty API string still has to become some
    /// concrete value.
    /// </summary>
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public string Available { get; set; } 
}

/// <summary>
/// Configuration exactly as PRIRALOR returns it. Dates and the available flag are strings.
/// </summary>
public class ConfigurationInformationModelApi
{
    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("versionCode")]
    public string VersionCode { get; set; }

    [JsonPropertyName("configureCode")]
    public string ConfigureCode { get; set; }

    [JsonPropertyName("configurationName")]
    public string ConfigurationName { get; set; }

    [JsonPropertyName("appearanceColor")]
    public string AppearanceColor { get; set; }

    [JsonPropertyName("interiorColor")]
    public string InteriorColor { get; set; }

    /// <summary>
    /// Because these times are strings, any text format deserializes. A JSON number here would
    /// fail, since System.Text.Json does not read numbers into strings by default.
    /// </summary>
    [JsonPropertyName("startTime")]
    public string StartTime { get; set; }

    [JsonPropertyName("endTime")]
    public string EndTime { get; set; }

    [JsonPropertyName("available")]
    public string Available { get; set; }
}
