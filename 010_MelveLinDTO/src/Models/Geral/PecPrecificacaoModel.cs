/*
 * Two strings: CoeficientePadraoBeltaroCommerce and PrecificacaoBeltaroCommerce.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecPrecificacaoModel
    {
        public string CoeficientePadraoBeltaroCommerce { get; set; }
        public string PrecificacaoBeltaroCommerce { get; set; }
    }
}
