/*
 * Pairs a single-char Liberada flag with an optional DtaEntregaPrevista date.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class PortariaLiberadaModel
    {
        public char Liberada { get; set; }
        public DateTime? DtaEntregaPrevista { get; set; }
    }
}
