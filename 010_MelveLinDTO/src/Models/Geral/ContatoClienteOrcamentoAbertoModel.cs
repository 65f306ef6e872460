/*
 * Identifies a contact by long id within an Empresa/Revenda pair.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ContatoClienteOrcamentoAbertoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
