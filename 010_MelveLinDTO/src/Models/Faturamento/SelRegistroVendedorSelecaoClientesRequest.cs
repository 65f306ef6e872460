/*
 * Extends BuscaSelRegistro with two parallel sets, one for Vei and one for OS, each made of a bool
 * flag, a Departamento string and a Revenda string.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorSelecaoClientesRequest : BuscaSelRegistro
    {
        public bool VendedorVei { get; set; }
        public bool VendedorOS { get; set; }
        public string DepartamentoVei { get; set; }
        public string DepartamentoOS { get; set; }
        public string RevendaVendaVei { get; set; }
        public string RevendaOS { get; set; }
    }
}
