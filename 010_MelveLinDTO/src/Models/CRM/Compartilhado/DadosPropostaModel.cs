/*
 * Carries only the four keys Empresa, Revenda, Ficha and Contato, with Ficha and Contato as long.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class DadosPropostaModel
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Ficha { get; set; }
        
        public long Contato { get; set; }
    }
}
