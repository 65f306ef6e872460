/*
 * Configures a dealer webhook with explicit JSON names. It holds the provider and dealer codes, an
 * action, the postback URL, an attempt count and a protocol, plus custom headers and technical
 * notification contacts.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class DealerWebhook
    {
        [JsonProperty(PropertyName = "dmsProviderCode")]
        public string DmsProviderCode { get; set; }

        [JsonProperty(PropertyName = "dealerCode")]
        public string DealerCode { get; set; }

        [JsonProperty(PropertyName = "action")]
        public string Action { get; set; }

        /// <summary>
        /// Several C# names differ from their JSON names (PostBackUrl for postbackURL, Custom for
        /// customHeaders, TechNotif for techNotifications). The attribute strings therefore decide
        /// the wire format, not the property names.
        /// </summary>
        [JsonProperty(PropertyName = "postbackURL")]
        public string PostBackUrl { get; set; }

        [JsonProperty(PropertyName = "webhookAttempts")]
        public int WebhookAttempts { get; set; }

        [JsonProperty(PropertyName = "webhookProtocol")]
        public string WebHookProtocol { get; set; }

        [JsonProperty(PropertyName = "customHeaders")]
        public List<CustomHeaders> Custom { get; set; }

        [JsonProperty(PropertyName = "techNotifications")]
        public List<TechNotifications> TechNotif { get; set; }
    }
}
