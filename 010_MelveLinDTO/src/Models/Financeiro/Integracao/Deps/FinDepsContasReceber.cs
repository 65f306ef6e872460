using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    /// <summary>
    /// Contas a receber detalhado do cliente enviado à Deps: o período dos títulos e um item por título.
    /// </summary>
    public class FinDepsContasReceber
    {
        [JsonProperty(PropertyName = "inicio")]
        public string Inicio { get; set; }

        [JsonProperty(PropertyName = "fim")]
        public string Fim { get; set; }

        [JsonProperty(PropertyName = "clienteId")]
        public string ClienteId { get; set; }

        [JsonProperty(PropertyName = "tipoFiltro")]
        public string TipoFiltro { get; set; }

        [JsonProperty(PropertyName = "detalhado")]
        public List<FinDepsDetalhado> Detalhado { get; set; }
    }

    /// <summary>
    /// Um título do contas a receber detalhado; as datas vão como texto (vazio quando não há).
    /// </summary>
    public class FinDepsDetalhado
    {
        [JsonProperty(PropertyName = "documento")]
        public string Documento { get; set; }

        [JsonProperty(PropertyName = "codigoTitulo")]
        public string CodigoTitulo { get; set; }

        [JsonProperty(PropertyName = "numeroTitulo")]
        public int NumeroTitulo { get; set; }

        [JsonProperty(PropertyName = "dataEmissao")]
        public string DataEmissao { get; set; }

        [JsonProperty(PropertyName = "dataVencimento")]
        public string DataVencimento { get; set; }

        [JsonProperty(PropertyName = "dataPagamento")]
        public string DataPagamento { get; set; }

        [JsonProperty(PropertyName = "valor")]
        public double Valor { get; set; }

        [JsonProperty(PropertyName = "saldo")]
        public double Saldo { get; set; }
    }
}
