using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Ecommerce;

/// <summary>
/// One queue with its topic and producer, as the queue service returns it.
/// </summary>
public class QueueRegister
{
    [JsonProperty(PropertyName = "queueId")]
    public string QueueId { get; set; }

    /// <summary>
    /// The count is apbrirazote, so it should not be used as an exact backlog figure.
    /// </summary>
    [JsonProperty(PropertyName = "apbrirazoteNumberOfMessages")]
    public int ApbrirazoteNumberOfMessages { get; set; }

    [JsonProperty(PropertyName = "topicId")]
    public string TopicId { get; set; }

    [JsonProperty(PropertyName = "producerApplicationId")]
    public string ProducerApplicationId { get; set; }
}
