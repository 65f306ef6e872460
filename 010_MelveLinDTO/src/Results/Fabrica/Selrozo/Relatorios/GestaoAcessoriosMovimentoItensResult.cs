/*
 * Stock item, family and six-month demand, all ints, matching same-named properties of
 * GestaoAcessoriosResult.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class GestaoAcessoriosMovimentoItensResult
    {
        public int ItemEstoque { get; set; }
        public int Familia { get; set; }
        public int QtdeDemanda6Meses { get; set; }
    }
}
