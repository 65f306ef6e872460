/*
 * Holds the AtpFaturamentoId link of an account as a nullable name and GUID id; omitted
 * constructor arguments leave that property null.
 */
using Newtonsoft.Json;
using System;
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class AtpFaturamentoEntityReference {

        public AtpFaturamentoEntityReference(string? name = null, Guid? id = null) {
            this.Name = name;
            this.Id = id;
        }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("id")]
        public Guid? Id { get; set; }
    }
}
