/*
 * Two request bodies: one carries a client's e-mail, and the other keys a checklist record by
 * Empresa, Revenda, NroCheckin and Categoria.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class ObterCheckListMecanicoModal
    {
        public string emailCliente { get; set; }
    }

    public class GravaOsChecklistMecanicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroCheckin { get; set; }
        public int Categoria { get; set; }
    }
}
