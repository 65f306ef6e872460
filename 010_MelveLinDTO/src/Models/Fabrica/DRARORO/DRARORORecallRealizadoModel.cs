/*
 * Carries one recall record for a chassis in a company and dealership, with its recall codes,
 * date, a flag, a justification and a contact number.
 */
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class DRARORORecallRealizadoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CodRecallDpc { get; set; }
        public string CodRecall { get; set; }
        public string Chassi { get; set; }
        public DateTime DataRecall { get; set; }

        /// <summary>
        /// A nullable char, so a record can carry no flag at all as well as any char value.
        /// </summary>
        public char? Realizado { get; set; }

        public string Justificativa { get; set; }
        public long Contato { get; set; }
    }
}
