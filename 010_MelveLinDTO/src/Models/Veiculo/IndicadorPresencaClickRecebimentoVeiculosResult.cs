/*
 * Returns one boolean, LabelIndicadorPresença, which is false unless it is set.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class IndicadorPresencaClickRecebimentoVeiculosResult
    {
        public bool LabelIndicadorPresença { get; set; }
    }
}
