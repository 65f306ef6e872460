/*
 * Opens a CDT entry for a mechanic on one order entry, with the start time and an
 * ExibeServicosSemAgendamento character.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class IniciaCDTBeltaroModel
    {
        public FilialBeltaroModel Filial { get; set; }
        public int CodigoMecanico { get; set; }
        /// <summary>
        /// As in EncerraCDTBeltaroModel, DataProcessamento is a string while the CDT time is a
        /// DateTime.
        /// </summary>
        public string DataProcessamento { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public DateTime DataInicioCDT { get; set; }
        public char ExibeServicosSemAgendamento { get; set; }
    }
}
