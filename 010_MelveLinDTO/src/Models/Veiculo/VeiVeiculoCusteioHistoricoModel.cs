/*
 * Holds one formula line of a vehicle cost with its historical and present values. Percentage, FI
 * client and cost date are optional, and VeiculoFormulaCusteioModel builds on this class.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVeiculoCusteioHistoricoModel
    {
        public string Formula { get; set; }
        public int LinhaFormula { get; set; }
        public decimal ValHistorico { get; set; }
        public decimal ValPresente { get; set; }
        public decimal? Percentual { get; set; }
        public int? ClienteFI { get; set; }
        public DateTime? DtaCusto { get; set; }
    }
}
