/*
 * Declares one operation that takes an EFD-Reinf XML signing request and returns the signed-XML
 * response.
 */
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;

namespace MelveLin.DTO.Interfaces.Faturamento.EFDReinf
{
    public interface IFatEFDReinfAssinarXML
    {
        FatEFDReinfXMLAssinadoResponse AssinarXML(FatEFDReinfAssinarXMLRequest request);
    }
}
