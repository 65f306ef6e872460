/*
 * Data for messaging the people tied to a stock item request: requesting and opening users and
 * managers, item code and description, a decimal quantity, an Os number and a contact. Only
 * UsuarioSolicitante is nullable, so the other ids read as zero when unset.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class EnviaMensagemRequisitantesModel
    {
        public int? UsuarioSolicitante { get; set; }
        public int GerenteSolicitante { get; set; }
        public int UsuarioAbriu { get; set; }
        public int GerenteAbriu { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
        public int NroOs { get; set; }
        public string Contato { get; set; }
    }
}
