/*
 * Holds one required decimal amount and an optional cheque due date. Only the due date may be
 * null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class FatOperacaoCondicaoAux
    {
        [Required]
        public decimal ValOperacaoCondicao { get; set; }
        public DateTime? DtaVencimentoCheque { get; set; }
    }
}
