/*
 * End time in TimeSpan and centesimal form with HoraReal; the ManterAberto value and its Tab and
 * Leitura flags are nullable.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class RetornoDataFinalCdtMecanicoModel
    {
        public TimeSpan HoraFinal { get; set; }

        public double HoraFinalCentesimal { get; set; }

        public double HoraReal { get; set; }

        public bool? ManterAbertoTab { get; set; }

        public bool? ManterAbertoLeitura{ get; set; }

        public char? ManterAberto { get; set; }
    }
}
