/*
 * Holds the unavailability periods returned for a dealer. Each is an Indisponivel with a
 * consultant code and begin and end strings.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class IndisponibilidadeRevendaGet
    {
        [JsonProperty("dealerCode")]
        public string DealerCode { get; set; }

        [JsonProperty("unavailabilities")]
        public List<Indisponivel> Unavailabilities { get; set; }
    }
}
