/*
 * Adds empresa/revenda, family and salesperson keys with their display names to the BuscaResgate
 * counters, forming one grouped summary row.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class DadosBuscaResgateResult : BuscaResgateItemResult
    {
        public string EmpresaRevenda { get; set; }

        public string EmpresaRevendaNome { get; set; }

        public string Familia { get; set; }

        public string DesFamilia { get; set; }

        public string UsuarioVendedor { get; set; }

        public string VendedorNome { get; set; }
    }
}
