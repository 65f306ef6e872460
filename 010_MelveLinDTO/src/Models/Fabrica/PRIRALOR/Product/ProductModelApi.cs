/*
 * Maps the PRIRALOR product payload into two lists, one of versions and one of configurations.
 * Both element types carry versionCode, which links a configuration to its version.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Product;

public class ProductModelApi
{
    /// <summary>
    /// If the versionInformation or configurationInformation key is absent, System.Text.Json leaves
    /// that list null, not empty.
    /// </summary>
    [JsonPropertyName("versionInformation")]
    public List<VersionInformationModelApi> VersionInformation { get; set; }

    [JsonPropertyName("configurationInformation")]
    public List<ConfigurationInformationModelApi> ConfigurationInformation { get; set; }
}

public class VersionInformationModelApi
{
    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("seriesCode")]
    public string SeriesCode { get; set; }

    [JsonPropertyName("modelCode")]
    public string ModelCode { get; set; }

    [JsonPropertyName("versionCode")]
    public string VersionCode { get; set; }

    [JsonPropertyName("versionName")]
    public string VersionName { get; set; }

    /// <summary>
    /// The version start and end times stay as raw strings, exactly as in
    /// ConfigurationInformationModelApi.
    /// </summary>
    [JsonPropertyName("startTime")]
    public string StartTime { get; set; }

    [JsonPropertyName("endTime")]
    public string EndTime { get; set; }
}
