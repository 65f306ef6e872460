/*
 * Pairs an event id with an establishment CNPJ and its RazaoSocial.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDReinfEventosModel
    {
        public string CnpjEstab { get; set; }
        public string IdEvento { get; set; }
        public string RazaoSocial { get; set; }
    }
}
