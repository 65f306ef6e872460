/*
 * Describes an order-creation call for a card terminal. The outer request pairs a required
 * KeyConta with the Requisicao body. Newtonsoft serializes the body and its nested customer and
 * item models under the snake_case keys named in each JsonProperty, not under the C# property
 * names. The Required and MaxLength attributes take effect only when a DataAnnotations validator
 * runs on the object.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Connect;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Financeiro.Connect
{
    public class CriarPedidoMaquininhaConnectRequest
    {
        [Required]
        public string KeyConta { get; set; }
        [Required]
        public CriarPedidoMaquininhaConnectModel Requisicao { get; set; }
    }
    public class CriarPedidoMaquininhaConnectModel
    {
        [JsonProperty(PropertyName = "customer")]
        public ClienteCriaPedidoMaquininhaConnectModel Cliente { get; set; }

        [Required]
        [JsonProperty(PropertyName = "items")]
        public IList<ItensPedidosConnectModel> Itens { get; set; }

        /// <summary>
        /// Because a bool is never null, Required accepts both values here, and false is sent as
        /// "closed": false.
        /// </summary>
        [Required]
        [JsonProperty(PropertyName = "closed")]
        public bool Fechado { get; set; }

        [Required]
        [JsonProperty(PropertyName = "poi_payment_settings")]
        public DadosPagamentoConnectModel ConfiguracoesPedidos { get; set; }
    }

    /// <summary>
    /// Every property of the customer is optional. Unset strings serialize as null rather than
    /// being left out, because Newtonsoft includes null members by default.
    /// </summary>
    public class ClienteCriaPedidoMaquininhaConnectModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }
        /// <summary>
        /// MaxLength counts characters. A null Email passes, and a 65-character address fails
        /// validation.
        /// </summary>
        [MaxLength(64, ErrorMessage = "Deve conter no máximo 64 dígitos.")]
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "delinquent")]
        public bool Inadimplente { get; set; }
        /// <summary>
        /// These dates are not nullable, so when unset they still serialize, as default(DateTime).
        /// </summary>
        [JsonProperty(PropertyName = "created_at")]
        public DateTime CriadoEm { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public DateTime AtualizadoEm { get; set; }
        [JsonProperty(PropertyName = "phones")]
        public PhonesModel Telefone { get; set; }

    }

    /// <summary>
    /// A line item of the order. Codigo becomes code and ValorUnitario becomes amount; being an
    /// int, amount carries no fractional part.
    /// </summary>
    public class ItensPedidosConnectModel
    {
        [JsonProperty(PropertyName = "code")]
        public string Codigo { get; set; }
        [JsonProperty(PropertyName = "amount")]
        public int ValorUnitario { get; set; }
        [JsonProperty(PropertyName = "description")]
        public string DescricaoItem { get; set; }
        [JsonProperty(PropertyName = "quantity")]
        public int QuantidadeItens { get; set; }

    }
}
