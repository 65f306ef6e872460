/*
 * Identifies a contact by Empresa, Revenda and Contato, with its origin, an optional numeric
 * exemption reason and an optional char about discounting exempted ICMS from the invoice.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class MotivoDesoneradoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string Origem { get; set; }
        public int? MotivoDesoneracao { get; set; }
        public char? DescontarValorICMSDesoneradoNota { get; set; }
    }
}
