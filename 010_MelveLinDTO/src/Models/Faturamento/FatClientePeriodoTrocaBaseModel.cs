/*
 * Identifies a change period by Cliente and Modelo together.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClientePeriodoTrocaBaseModel
    {
        public int Cliente { get; set; }
        public string Modelo { get; set; }
    }
}
