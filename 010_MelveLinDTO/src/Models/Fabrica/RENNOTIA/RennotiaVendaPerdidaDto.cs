/*
 * Carries a lost-sale record serialized with Newtonsoft.Json, in which the account, the reason and
 * the proposed vehicle are each an id/name reference object. The JsonIgnore string properties read
 * and write those nested ids as text, and they create the reference when it is absent. Status and
 * ContatoId are also kept out of the JSON.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    [Serializable]
    public class RennotiaVendaPerdidaDto
    {
        [JsonProperty(PropertyName = "cr093VendaPerdidaId")]
        public Guid? VendaPerdidaId { get; set; }

        [JsonProperty(PropertyName = "cr093NovaColuna")]
        public string NovaColuna { get; set; }

        [JsonProperty(PropertyName = "cr093Conta")]
        public VendaPerdidaReferencia Conta { get; set; }

        [JsonProperty(PropertyName = "cr093InformacoesAdicionais")]
        public string InformacoesAdicionais { get; set; }

        [JsonProperty(PropertyName = "cr093MotivodeVendaPerdida")]
        public VendaPerdidaReferencia MotivodeVendaPerdida { get; set; }

        [JsonProperty(PropertyName = "cr093VeiculoProposta")]
        public VendaPerdidaReferencia VeiculoProposta { get; set; }
        [JsonIgnore]
        public string Status { get; set; }

        [JsonIgnore]
        public string ContaId
        {
            // Because Id is a nullable Guid, this returns null when Conta is missing but an empty
            // string when Conta exists with no Id.
            get { return Conta?.Id.ToString(); }
            set
            {
                // Blank input stores Guid.Empty instead of clearing Id, so the getter then gives
                // the all-zero Guid text and not an empty string. Text that is not a Guid throws a
                // FormatException.
                Conta ??= new VendaPerdidaReferencia();
                if (!string.IsNullOrWhiteSpace(value))
                    Conta.Id = new Guid(value);
                else
                    Conta.Id = new Guid();
            }
        }
        [JsonIgnore]
        public string MotivodeVendaPerdidaId
        {
            get { return MotivodeVendaPerdida?.Id.ToString(); }
            set
            {
                MotivodeVendaPerdida ??= new VendaPerdidaReferencia();
                if (!string.IsNullOrWhiteSpace(value))
                    MotivodeVendaPerdida.Id = new Guid(value);
                else
                    MotivodeVendaPerdida.Id = new Guid();
            }
        }
        [JsonIgnore]
        public string VeiculoPropostaId
        {
            get { return VeiculoProposta?.Id.ToString(); }
            set
            {
                VeiculoProposta ??= new VendaPerdidaReferencia();
                if (!string.IsNullOrWhiteSpace(value))
                    VeiculoProposta.Id = new Guid(value);
                else
                    VeiculoProposta.Id = new Guid();
            }
        }
        [JsonIgnore]
        public long ContatoId { get; set; }
    }
    public class VendaPerdidaReferencia
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        /// <summary>
        /// Nullable so that a missing or null id in the JSON stays distinct from Guid.Empty.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public Guid? Id { get; set; }

    }
}
