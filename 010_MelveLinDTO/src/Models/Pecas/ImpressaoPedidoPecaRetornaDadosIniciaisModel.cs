using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Initial data for the print screen; the list starts out empty rather than null.
    /// </summary>
    public class ImpressaoPedidoPecaRetornaDadosIniciaisModel
    {
        #region Atributos

        public List<TipoValorImprimirModel> TipoValorImprimir { get; set; } = new List<TipoValorImprimirModel>();

        #endregion
    }
    /// <summary>
    /// One option a user can choose for the value type when printing an order.
    /// </summary>
    public class TipoValorImprimirModel
    {
        #region Atributos

        /// <summary>
        /// Via Valor do tipo de valor para impressao
        /// </summary>
        public int Valor { get; set; }

        /// <summary>
        /// Via Descricao do tipo de valor para impressao
        /// </summary>
        public string Descricao { get; set; }

        #endregion
    }
}
