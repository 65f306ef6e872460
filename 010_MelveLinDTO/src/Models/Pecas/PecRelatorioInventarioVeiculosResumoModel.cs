/*
 * Adds Quantidade, IndicaPropriedade and a nullable NovoUsado char to the values inherited from
 * PecRelatorioInventarioVeiculosModel.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRelatorioInventarioVeiculosResumoModel : PecRelatorioInventarioVeiculosModel
    {
        public int Quantidade { get; set; }
        public int IndicaPropriedade { get; set; }
        public char? NovoUsado { get; set; }
    }
}
