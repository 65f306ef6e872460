/*
 * Stores a token for one Empresa and Revenda together with UltimaExecucaoToken; only Token gets a
 * JSON name of its own, token.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaTokenModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
       [JsonProperty(PropertyName = "token")]
        public ScaToken Token { get; set; }
        public DateTime UltimaExecucaoToken { get; set; }
    }
}
