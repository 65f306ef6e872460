/*
 * Carries Empresa, Revenda and Usuario as plain integers with no validation attributes.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Request
{
    public class ExportacaoBaseRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
