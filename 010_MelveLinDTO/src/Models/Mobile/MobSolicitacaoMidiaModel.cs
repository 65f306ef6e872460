/*
 * Links the integer IdArquivo to an Empresa, Revenda, Contato and NroSolicitacao, all integers
 * except the string Contato.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class MobSolicitacaoMidiaModel
    {
        public int IdArquivo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Contato { get; set; }
        public int NroSolicitacao { get; set; }
    }
}
