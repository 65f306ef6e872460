/*
 * Manufacturer registry row with code, name, CgcCpf text, a one-character Situacao and a
 * DtaInativacao that is null when no date is stored.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaCadFabricanteResult
    {
        public int CodFabricante { get; set; }
        public string Nome { get; set; }
        public string CgcCpf { get; set; }
        public char Situacao { get; set; }
        public DateTime? DtaInativacao { get; set; }
    }
}
