/*
 * Response DTOs for a payment-option lookup. BuscaFormaPagamentoResponseModel carries a decimal
 * Diferenca and two lists, one of available options and one of selected options, and both lists
 * start empty rather than null. The two item types share Condicao, Descricao and Tipo through
 * BuscaFormaPagamentoBaseModel.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Oficina
{
    public class BuscaFormaPagamentoResponseModel
    {
        public decimal Diferenca { get; set; }
        public List<BuscaFormaPagamentoDisponivelModel> FormasPagamentoDisponiveis { get; set; } = new List<BuscaFormaPagamentoDisponivelModel>();
        public List<BuscaFormaPagamentoSelecionadasModel> FormasPagamentoSelecionadas { get; set; } = new List<BuscaFormaPagamentoSelecionadasModel>();
    }

    public class BuscaFormaPagamentoDisponivelModel : BuscaFormaPagamentoBaseModel
    {
        /// <summary>
        /// Holds DataBasePagamento as a string, while the selected-option type holds a single
        /// nullable char under the same name.
        /// </summary>
        public string DataBasePagamento { get; set; }
    }

    public class BuscaFormaPagamentoSelecionadasModel : BuscaFormaPagamentoBaseModel
    {
        /// <summary>
        /// Nullable char, so a selected option may carry no DataBasePagamento at all.
        /// </summary>
        public char? DataBasePagamento { get; set; }
        public decimal Valor { get; set; }
    }

    public class BuscaFormaPagamentoBaseModel
    {
        public int Condicao { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
    }
}
