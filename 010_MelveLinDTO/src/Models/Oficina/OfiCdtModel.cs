/*
 * Key of a CDT record: company, Revenda, mechanic, start date and a sequence number.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCdtModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public DateTime DataInicio { get; set; }
        public int Sequencia { get; set; }
    }
}
