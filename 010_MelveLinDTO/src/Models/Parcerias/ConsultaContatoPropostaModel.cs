/*
 * Plain integer key of Empresa, Revenda, Proposta and UsuarioEncaminhado for a contact/proposal
 * lookup.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class ConsultaContatoPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int UsuarioEncaminhado { get; set; }
    }
}
