using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Dto para impressao de pedido de peca (coluna utilizada ImpressaoPedidoPecaProcess)
    /// </summary>
    public class ImpressaoPedidoPecaModel
    {
        #region Propriedades

        /// <summary>
        /// Parametro Empresa: para ImpressaoPedidoPecaProcess
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Parametro Revenda: para ImpressaoPedidoPecaProcess
        /// </summary>
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Parametro número do pedido: para ImpressaoPedidoPecaProcess
        /// </summary>
        public string NroPedido { get; set; }

        /// <summary>
        /// Parametro Tipo valor selecionado pelo usuário: para ImpressaoPedidoPecaProcess
        /// </summary>
        public int TipoValor { get; set; }

        /// <summary>
        /// Parametro codigo de localizacao: para ImpressaoPedidoPecaProcess
        /// </summary>
        public string SequenciaOrdenacao { get; set; }

        /// <summary>
        /// Parametro Mostrar resumo de lote economico: para ImpressaoPedidoPecaProcess
        /// </summary>
        public bool ResumoLoteEconomico { get; set; }

        /// <summary>
        /// Parametro Mostrar resumo de valor minimo do fornecedor: para ImpressaoPedidoPecaProcess
        /// </summary>
        public bool ResumoValorMinimoFornecedor { get; set; }

        /// <summary>
        /// Parametro usuario: para ImpressaoPedidoPecaProcess
        /// </summary>
        public int Usuario { get; set; }

        #endregion
    }
}
