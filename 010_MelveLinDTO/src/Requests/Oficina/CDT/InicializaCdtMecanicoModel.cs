/*
 * Bool flags and a DataCdt returned together; HoraCentesimal is a bool here, not a time value.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class InicializaCdtMecanicoModel
    {
        public bool AdicionalLiberado { get; set; }

        public bool ValorLiberado { get; set; }

        public DateTime DataCdt { get; set; }

        public bool DescricaoMoLiberado { get; set; }

        public bool HoraCentesimal { get; set; }
    }
}
