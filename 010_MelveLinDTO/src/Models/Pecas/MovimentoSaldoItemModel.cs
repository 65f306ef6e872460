/*
 * One stock movement line: a quantity, an average cost, several one-character codes, and the
 * optional FatoperacaoOriginal and SubtipoOriginal values.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class MovimentoSaldoItemModel
    {
        /// <summary>
        /// The attribute is fully qualified because only System is imported. On a non-nullable
        /// Double or Char, Required always passes, so an unset Quantidade stays 0 and is not
        /// rejected.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public Double Quantidade { get; set; }

        public Decimal? ValCustoMedio { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public Char Tipo { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public Char Identificacao { get; set; }

        public Char? AtualizaDemanda { get; set; }

        public Int32? FatoperacaoOriginal { get; set; }

        public Char? SubtipoOriginal { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public Char SubtipoTransacao { get; set; }

        public Char? ExcluirFcpBasePisCofins { get; set; }

        public Char? ExcluirIcmsBasePisCofins { get; set; }
    }
}
