/*
 * Holds a CNPJ's certificate data as strings: expiry date, certificate content and password.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDReinfCertificadoModel
    {
        public string Cnpj { get; set; }
        public string DataExpiracao { get; set; }
        public string Certificado { get; set; }
        public string Senha { get; set; }
    }
}
