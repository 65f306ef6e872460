/*
 * Not a BuscaSelRegistro subclass: Empresa and Revenda ints plus EmpresaRevendaSelecionadas and
 * Selecionados strings, none of them validated.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorPorEmpresaRevenda
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string EmpresaRevendaSelecionadas { get; set; }
        public string Selecionados { get; set; }
    }
}
