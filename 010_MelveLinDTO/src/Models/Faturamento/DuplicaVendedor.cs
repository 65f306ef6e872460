/*
 * Carries a source Empresa, Revenda and Vendedor, a target NovoVendedor number and an
 * EmpresaRevendaSelecionadas string, none of them validated.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DuplicaVendedor
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Vendedor { get; set; }

        public string EmpresaRevendaSelecionadas { get; set; }
        public int NovoVendedor { get; set; }
    }
}
