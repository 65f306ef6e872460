/*
 * Closes a CDT entry: the Filial, mechanic, order and entry numbers, the user, the end time as
 * DateTime, and the ManterAberto and Motivo strings.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class EncerraCDTBeltaroModel
    {
        public FilialBeltaroModel Filial { get; set; }
        public int CodigoMecanico { get; set; }
        /// <summary>
        /// DataProcessamento is a string while DataFimCDT is a DateTime.
        /// </summary>
        public string DataProcessamento { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int CodigoUsuario { get; set; }
        public DateTime DataFimCDT { get; set; }
        public string ManterAberto { get; set; }
        public string Motivo { get; set; }
    }
}
