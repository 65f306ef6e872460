/*
 * Row returned when looking up a note by its NFe key. It holds the note identity with its counter,
 * an optional client, a cancel flag and processing date, plus a type character and a name.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaNotaChaveNfeModel
    {
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public int? Cliente { get; set; }
        public char? Cancelar { get; set; }
        public DateTime? DtaProcessamento { get; set; }
        public char Tipo { get; set; }
        public string Nome { get; set; }
    }
}
