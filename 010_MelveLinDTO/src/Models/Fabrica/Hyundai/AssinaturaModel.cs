/*
 * Pairs a DtaInclusao string with an optional iText image, which is held as a public field.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class AssinaturaModel
    {
        public string DtaInclusao { get; set; }
        public iText.Layout.Element.Image? Assinatura;
    }
}
