/*
 * Holds one DadosOS entry: its NumeroOS, a required-type DtaEmissao, two nullable closing dates
 * and a Kilometragem that defaults to 0.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosOS
    {
        public int NumeroOS { get; set; }
        public DateTime DtaEmissao { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        public DateTime? DtaConclusao { get; set; }
        public int Kilometragem { get; set; }
    }
}
