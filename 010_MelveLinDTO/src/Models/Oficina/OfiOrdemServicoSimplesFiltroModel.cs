/*
 * Search filter for simple service-order lists. Empresa and Revenda always hold values, while
 * every other criterion is nullable or a reference type and may be left unset.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSimplesFiltroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public string NomeCliente { get; set; }

        public int? NroOs { get; set; }
        public string Chassi { get; set; }

        public string Placa { get; set; }

        public bool? Aberta { get; set; }

        public DateTime? DataAberturaInicio { get; set; }

        public DateTime? DataAberturaFinal { get; set; }
    }
}
