/*
 * Holds one row of optional-equipment data for a vehicle evaluation, keyed by company and
 * evaluation, with nullable text fields for model and descriptions.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// PROC SP_VEI_AVALIACAO_OPCIONAL
    /// </summary>
    public class AvaliacaoOpcionalModel
    {
        public int Empresa { get; set; }

        public int Avaliacao { get; set; }

        public string? Modelo { get; set; }

        public string? OpcionalPub { get; set; }

        public string? DesOpcional { get; set; }

        public int Opcional { get; set; }
    }
}
