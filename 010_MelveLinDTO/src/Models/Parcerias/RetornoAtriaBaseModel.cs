/*
 * Shared consultant code, name and reference inherited by the RetornoAtria result models.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoAtriaBaseModel
    {
        public int CodigoConsultor { get; set; }
        public string Consultor { get; set; }
        public string Referencia { get; set; }
    }
}
