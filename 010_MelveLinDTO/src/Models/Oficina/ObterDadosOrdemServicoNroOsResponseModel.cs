/*
 * Order lookup result; every field is nullable, so an absent value simply stays null.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterDadosOrdemServicoNroOsResponseModel
    {
        public long? Contato { get; set; }
        public DateTime? DtaEmissao { get; set; }

        public string Nome { get; set; }
        public int? Departamento { get; set; }

        public int? Cliente { get; set; }

    }
}
