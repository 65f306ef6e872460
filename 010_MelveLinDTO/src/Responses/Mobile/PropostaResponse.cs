/*
 * A flat record in which money, dates, mileage and days are all strings; the only numeric field is
 * QuantidadeVeiculosComprados. Three collections hold untyped objects, while Custos holds a typed
 * cost item.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class PropostaResponse
    {
        public string Cor { get; set; }
        /// <summary>
        /// List&lt;object&gt; gives no element shape, so readers must cast or inspect each item.
        /// Like every list in this type, it starts as null.
        /// </summary>
        public List<object> VeiculosUsados { get; set; }
        public string Filial { get; set; }
        public string MargemLucro { get; set; }
        public string NomeCliente { get; set; }
        public string AnoFabricacaoModelo { get; set; }
        public List<object> Acessorios { get; set; }
        public List<CustoResponse> Custos { get; set; }
        public string IdentificadorVeiculo { get; set; }
        public string CustoTotal { get; set; }
        public string DataHora { get; set; }
        public string LucroLiquido { get; set; }
        public string Modelo { get; set; }
        public string ValorProposta { get; set; }
        public string Combustivel { get; set; }
        public string CodigoProposta { get; set; }
        public List<object> OutrasReceitasDespesas { get; set; }
        public string DiasEstoque { get; set; }
        public string NomeConsultor { get; set; }
        public string Quilometragem { get; set; }
        public int QuantidadeVeiculosComprados { get; set; }
    }
}
