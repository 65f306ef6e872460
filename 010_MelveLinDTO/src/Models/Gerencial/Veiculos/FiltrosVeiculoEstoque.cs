/*
 * Holds Familia and SituacaoEstoque. The constructor sets both to empty strings, so neither starts
 * null.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class FiltrosVeiculoEstoque
    {
        public FiltrosVeiculoEstoque()
        {
            Familia = "";
            SituacaoEstoque = "";
        }

        public string Familia { get; set; }
        public string SituacaoEstoque { get; set; }
    }
}
