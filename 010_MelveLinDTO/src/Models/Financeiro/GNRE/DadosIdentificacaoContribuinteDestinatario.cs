/*
 * Holds a destination taxpayer's identification as a CNPJ or CPF string.
 */
namespace MelveLin.DTO.Models.Financeiro.GNRE
{
    public class DadosIdentificacaoContribuinteDestinatario
    {
        public string CNPJ { get; set; }
        public string CPF { get; set; }
    }
}
