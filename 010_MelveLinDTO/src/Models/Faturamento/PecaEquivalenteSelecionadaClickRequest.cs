/*
 * Carries Empresa, an ItemEstoque and one PecaEquivalenteModel row.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PecaEquivalenteSelecionadaClickRequest
    {
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public PecaEquivalenteModel PecaEquivalente { get; set; }
    }

}
