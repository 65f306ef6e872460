using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Part under negotiation with a committed quantity. ItemEstoque is limited to seven digits,
    /// and the committed quantity may be null.
    /// </summary>
    public class PecaNegociacaoModel
    {
        /// <summary>
        /// IDENTIFICA POR QUE ITEM A PEÇA EXISTE NO ESTOQUE.
        /// </summary>
        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        ///INDICA LOCAIS QUANTIDADE COMPROMETIDA PARA PROMOÇÃO, PEDIDO AUTO PEÇAS OU WHISLIST.
        /// </summary>     
        public decimal?  QtdeComprometida { get; set; }

    }
}
