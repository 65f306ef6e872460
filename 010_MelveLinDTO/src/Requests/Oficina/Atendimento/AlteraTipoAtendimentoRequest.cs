/*
 * Changes a contact's service type; NroOS stays null unless a service order number is sent.
 */
namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class AlteraTipoAtendimentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int AtendimentoTipo { get; set; }
        public int Usuario { get; set; }
        public int? NroOS { get; set; } = null;
    }
}
