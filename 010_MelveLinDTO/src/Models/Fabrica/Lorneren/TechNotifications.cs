/*
 * Describes one technical notification contact, a name and an email, serialized with explicit JSON
 * names inside DealerWebhook.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class TechNotifications
    {
        [JsonProperty(PropertyName = "techNotificationName")]
        public string TechNotificationName { get; set; }

        [JsonProperty(PropertyName = "techNotificationEmail")]
        public string TechNotificationEmail { get; set; }
    }
}
