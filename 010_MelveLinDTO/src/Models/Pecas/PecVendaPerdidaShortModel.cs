/*
 * Summarises one lost-sale entry for display. It holds a date, a quantity, unit and total values
 * as doubles, reason text up to 30 characters, a login up to 15 and an optional Contato.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecVendaPerdidaShortModel
    {
        public DateTime DataVendaPerdida { get; set; }

        public int Quantidade { get; set; }

        public double ValorUnitario { get; set; }

        public double ValorTotal { get; set; }

        [MaxLength(30)]
        public string DescricaoMotivo { get; set; }

        [MaxLength(15)]
        public string LoginUsuario { get; set; }

        public int? Contato { get; set; }
    }
}
