/*
 * Order summary with keys, four int service fields, opening date, mileage, observations and
 * consultant; it has no attributes, so nothing is validated.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemSevicoResumoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroOS { get; set; }
        public int ServicoExterno { get; set; }
        public int ServicoInterno { get; set; }
        public int ServicoRevisao { get; set; }
        public int ServicoGarantia { get; set; }
        public DateTime DtaAbertura { get; set; }
        /// <summary>
        /// The only nullable field here, where null means no value rather than zero.
        /// </summary>
        public int? NumeroVirada { get; set; }
        public int Km { get; set; }
        public string Observacoes { get; set; }
        public string Consultor { get; set; }
    }
}
