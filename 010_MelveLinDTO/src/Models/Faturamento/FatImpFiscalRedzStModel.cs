/*
 * Holds a nullable ValSt per CodfiscalOperacaoSt for one Impressora and DtaReducao. Only Empresa
 * carries Required, and that cannot fail on an int.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatImpFiscalRedzStModel
    {
        [Required]
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Impressora { get; set; }

        public DateTime DtaReducao { get; set; }

        public int CodfiscalOperacaoSt { get; set; }

        public decimal? ValSt { get; set; }
    }
}
