/*
 * Pairs two plain integers with no validation; both default to zero.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoCodigoTributacao
    {
        public int CodigoTributacao { get; set; }
        public int OperacaoFiscal { get; set; }
    }
}
