/*
 * Groups six values, all marked Required, that describe one Empresa and Indice over a period from
 * DtaPeriodoInicial to DtaPeriodoFinal, with a starting ValIndiceInicial and a PercJurosAoMes
 * rate.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class CriaIntervaloRegistrosFinValorIndice
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Indice { get; set; }

        [Required]
        public DateTime DtaPeriodoInicial { get; set; }

        [Required]
        public DateTime DtaPeriodoFinal { get; set; }

        [Required]
        public decimal ValIndiceInicial { get; set; }

        [Required]
        public decimal PercJurosAoMes { get; set; }
    }
}
