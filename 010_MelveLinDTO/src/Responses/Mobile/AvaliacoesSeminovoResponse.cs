/*
 * One record of the list in BuscarAvaliacaoSeminovoResponse. It mixes vehicle data, customer
 * contact data and value fields with a nested CotacaoResponse. Every property is a plain
 * auto-property, so the values are whatever the producer set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class AvaliacoesSeminovoResponse
    {
        public string DescricaoCombustivel { get; set; }
        public string EstadoPedido { get; set; }
        public string Placa { get; set; }
        /// <summary>
        /// ValorBaseCliente and ValorMercado are int, so they hold whole numbers only.
        /// </summary>
        public int ValorBaseCliente { get; set; }
        public int AnoModelo { get; set; }
        /// <summary>
        /// The element type is object, so the list items keep whatever shape the producer or
        /// deserializer gives them; nothing here types them.
        /// </summary>
        public List<object> CodigosItemChecklist { get; set; }
        public string DescricaoModelo { get; set; }
        /// <summary>
        /// DataPedido is kept as a string; its format is set by whoever fills it and is never
        /// parsed here.
        /// </summary>
        public string DataPedido { get; set; }
        public string CodigoCombustivel { get; set; }
        public string Observacao { get; set; }
        public int CodigoTipoVeiculo { get; set; }
        public string Celular { get; set; }
        public string CodigoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string InteresseCliente { get; set; }
        public string NomeCliente { get; set; }
        public string DddTelefone { get; set; }
        public string DddCelular { get; set; }
        public string NotaVeiculo { get; set; }
        /// <summary>
        /// Nested object that stays null unless a producer assigns it, since nothing here creates
        /// it.
        /// </summary>
        public CotacaoResponse Cotacao { get; set; }
        public int CodigoCliente { get; set; }
        public string DescricaoMarca { get; set; }
        public string CorExterna { get; set; }
        public string Telefone { get; set; }
        public int ValorMercado { get; set; }
        public string CodigoFilial { get; set; }
        public string CodigoAvaliacaoSeminovo { get; set; }
        public int Quilometragem { get; set; }
        public string CodigoMarca { get; set; }
        public string Renavam { get; set; }
        public string Solicitante { get; set; }
    }
}
