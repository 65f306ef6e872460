using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Allocated part. ItemEstoque is range checked to seven digits. A null Quantidade means no
    /// quantity was informed.
    /// </summary>
    public class PecaAlocadaModel
    {
        /// <summary>
        /// IDENTIFICA POR QUE ITEM A PEÇA EXISTE NO ESTOQUE.
        /// </summary>
        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// INDICA A QUANTIDADE ALOCADA
        /// </summary>
        public decimal? Quantidade { get; set; }
    }
}
