/*
 * Recursive JSON model. Each node can hold a list of child VencimentoPorModalidade nodes plus one
 * object per category key, from carteiraAtiva to coobrigacaoRecebida. Json.NET builds the tree as
 * deep as the JSON nests. Every member ignores nulls, so a node fills only the categories present
 * in its JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class VencimentoPorModalidade
    {
        /// <summary>
        /// The list has the class's own type, which is how nesting arises. A node whose JSON lacks
        /// this key has it null, while an empty JSON array gives an empty list.
        /// </summary>
        [JsonProperty(PropertyName = "vencimentoPorModalidades", NullValueHandling = NullValueHandling.Ignore)]
        public List<VencimentoPorModalidade> VencimentoPorModalidades { get; set; }

        /// <summary>
        /// Each category property maps one JSON key to its own type of the same name, and the types
        /// are independent of each other. Adding a category therefore means a new property with its
        /// own JsonProperty name.
        /// </summary>
        [JsonProperty(PropertyName = "carteiraAtiva", NullValueHandling = NullValueHandling.Ignore)]
        public CarteiraAtiva CarteiraAtiva { get; set; }

        [JsonProperty(PropertyName = "prejuizo", NullValueHandling = NullValueHandling.Ignore)]
        public Prejuizo Prejuizo { get; set; }

        [JsonProperty(PropertyName = "carteiraCredito", NullValueHandling = NullValueHandling.Ignore)]
        public CarteiraCredito CarteiraCredito { get; set; }

        [JsonProperty(PropertyName = "repasseInterfinanceiro", NullValueHandling = NullValueHandling.Ignore)]
        public RepasseInterfinanceiro RepasseInterfinanceiro { get; set; }

        [JsonProperty(PropertyName = "coobrigacao", NullValueHandling = NullValueHandling.Ignore)]
        public Coobrigacao Coobrigacao { get; set; }

        [JsonProperty(PropertyName = "responsabilidadeTotal", NullValueHandling = NullValueHandling.Ignore)]
        public ResponsabilidadeTotal ResponsabilidadeTotal { get; set; }

        [JsonProperty(PropertyName = "creditoLiberar", NullValueHandling = NullValueHandling.Ignore)]
        public CreditoLiberar CreditoLiberar { get; set; }

        [JsonProperty(PropertyName = "limiteCredito", NullValueHandling = NullValueHandling.Ignore)]
        public LimiteCredito LimiteCredito { get; set; }

        [JsonProperty(PropertyName = "riscoIndireto", NullValueHandling = NullValueHandling.Ignore)]
        public RiscoIndireto RiscoIndireto { get; set; }

        [JsonProperty(PropertyName = "riscoAssumido", NullValueHandling = NullValueHandling.Ignore)]
        public RiscoAssumido RiscoAssumido { get; set; }

        [JsonProperty(PropertyName = "riscoTotal", NullValueHandling = NullValueHandling.Ignore)]
        public RiscoTotal RiscoTotal { get; set; }

        [JsonProperty(PropertyName = "coobrigacaoRecebida", NullValueHandling = NullValueHandling.Ignore)]
        public CoobrigacaoRecebida CoobrigacaoRecebida { get; set; }
    }
}
