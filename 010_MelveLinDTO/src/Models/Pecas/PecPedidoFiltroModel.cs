using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Order search filter in which only Empresa and Revenda are required; the date bounds and
    /// Pedido may be null.
    /// </summary>
    public class PecPedidoFiltroModel
    {
        #region Propriedades

        /// <summary>
        /// Propriedade Empresa: para filtro de PEC_PEDIDO
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Propriedade Revenda: para filtro de PEC_PEDIDO
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Propriedade Pedido: para filtro de PEC_PEDIDO
        /// </summary>
        public string Pedido { get; set; }

        /// <summary>
        /// Propriedade DtaEmissaoInical: para filtro de PEC_PEDIDO
        /// </summary>
        public DateTime? DtaEmissaoInicial { get; set; }

        /// <summary>
        /// Propriedade DtaEmissaoFinal: para filtro de PEC_PEDIDO
        /// </summary>
        public DateTime? DtaEmissaoFinal { get; set; }

        /// <summary>
        /// Propriedade NaoEmitidos: para filtro de PEC_PEDIDO
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
        public char NaoEmitidos { get; set; }

        /// <summary>
        /// Propriedade NaoCancelados: para filtro de PEC_PEDIDO
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
        public char NaoCancelados { get; set; }

        #endregion
    }
}
