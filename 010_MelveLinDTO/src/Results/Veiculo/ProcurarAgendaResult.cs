/*
 * Returns one schedule search: company, vehicle, start and end times, three optional interval
 * pairs, and two string-keyed dictionaries of time slots.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Veiculo
{
    public class ProcurarAgendaResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int DuracaoTestDrive { get; set; }
        public string CodModelo { get; set; }
        public string Modelo { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        /// <summary>
        /// Every time is nullable, so a missing interval pair stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? HoraInicio { get; set; }
        public DateTime? HoraFim { get; set; }
        public DateTime? Intervalo1Ini { get; set; }
        public DateTime? Intervalo1Fim { get; set; }
        public DateTime? Intervalo2Ini { get; set; }
        public DateTime? Intervalo2Fim { get; set; }
        public DateTime? Intervalo3Ini { get; set; }
        public DateTime? Intervalo3Fim { get; set; }
        public string RazaoSocial { get; set; }


        /// <summary>
        /// Created with the object and given a private setter, so outside code can only add to or
        /// read this dictionary, and it is never null. Add with a duplicate key throws
        /// ArgumentException, while the indexer overwrites.
        /// </summary>
        public IDictionary<string, string> Horarios { get; private set; } = new Dictionary<string, string>();

        /// <summary>
        /// Follows the same rules as Horarios but is a separate instance, so filling one never
        /// changes the other.
        /// </summary>
        public IDictionary<string, string> HorariosVendedor { get; private set; } = new Dictionary<string, string>();


    }
}
