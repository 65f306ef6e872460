/*
 * Extends FinTituloModel with a date and a text field mapped to the DTA_APROVACAO and
 * DES_OBSERVACAO columns.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Alcadas
{
    public class FinAutorizaTituloModel : FinTituloModel
    {
        [Column("DTA_APROVACAO")]
        public DateTime DtaAprovacao { get; set; }

        [Column("DES_OBSERVACAO")]
        public string DesObservacao { get; set; }
    }
}
