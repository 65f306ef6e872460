/*
 * Deserializes a queue listing that returns both the registered queues and the topics allowed for
 * publishing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Ecommerce;

public class BeltaroIOQueueResult
{
    [JsonProperty("queues")]
    public IList<QueueRegister> Queues { get; set; }

    [JsonProperty("allowedTopics")]
    public IList<AllowedTopics> AllowedTopics { get; set; }
}
