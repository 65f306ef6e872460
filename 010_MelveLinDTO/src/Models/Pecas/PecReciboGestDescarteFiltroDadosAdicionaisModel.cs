/*
 * Holds filter values. Empresa and Revenda are Required and range-checked, while the dates,
 * Contato, GrupoPecas, MarcaPecas and NroRecibo are nullable, so each one can be absent.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteFiltroDadosAdicionaisModel
    {
        /// <summary>
        /// Range 0–999999 allows six digits; 1000000 fails with the message shown.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Nullable, so DtaInicial and DtaFinal can each be absent on their own.
        /// </summary>
        public Nullable<DateTime> DtaInicial { get; set; }
        public Nullable<DateTime> DtaFinal { get; set; }
        public Nullable<long> Contato { get; set; }
        public Nullable<int> GrupoPecas { get; set; }
        public String MarcaPecas { get; set; }
        public Nullable<long> NroRecibo { get; set; }
    }
}
