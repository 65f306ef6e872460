/*
 * Groups a list of ConsultaAtendimentoModel entries under one Vendedor code and name, with a
 * decimal TotalUsuario; the list is null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaAtendimentoVendedorModel
    {
        public int Vendedor { get; set; }

        public string NomeVendedor { get; set; }

        public decimal TotalUsuario { get; set; }

        public List<ConsultaAtendimentoModel> Atendimentos { get; set; }
    }
}
