/*
 * Returns an invoice's customer, two nullable char flags, its access key and a required operation
 * id.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterDadosNfeResponseModel
    {
        public int? Cliente { get; set; }
        public char? NotaProdutoImportado { get; set; }
        public string NfeChaveAcesso { get; set; }
        public char? NfIntegracaoEl { get; set; }
        public int FatOperacao { get; set; }
    }
}
