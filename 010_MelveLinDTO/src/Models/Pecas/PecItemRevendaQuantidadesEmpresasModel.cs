/*
 * Per-Empresa quantity row: the shared filiais base plus NomeFantasia and an optional CustoMedio.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaQuantidadesEmpresasModel : PecItemRevendaQuantidadesFiliaisBase
    {
        public string NomeFantasia { get; set; }
        public double? CustoMedio { get; set; }
    }
}
