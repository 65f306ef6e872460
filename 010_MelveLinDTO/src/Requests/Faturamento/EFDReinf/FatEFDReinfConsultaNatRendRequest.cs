/*
 * Carries DataNf as a plain string, so no date parsing happens when the request is bound.
 */
namespace MelveLin.DTO.Requests.Faturamento.EFDReinf
{
    public class FatEfdReinfConsultaNatRendRequest
    {
        public string DataNf { get; set; }
    }
}
