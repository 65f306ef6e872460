/*
 * Maps a JSON topic permission through Newtonsoft.Json's JsonProperty attributes. The camelCase
 * wire names bind to the PascalCase properties.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Ecommerce;

public class AllowedTopics
{
    [JsonProperty(PropertyName = "user")]
    public string User { get; set; }

    [JsonProperty(PropertyName = "topicId")]
    public string TopicId { get; set; }

    [JsonProperty(PropertyName = "producerApplicationId")]
    public string ProducerApplicationId { get; set; }
}
