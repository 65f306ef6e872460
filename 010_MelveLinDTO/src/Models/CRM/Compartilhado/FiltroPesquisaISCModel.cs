/*
 * Carries the key Empresa, Revenda, Contato and Ficha plus CodigoUsuario; Contato and Ficha are
 * long.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroPesquisaISCModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int CodigoUsuario { get; set; }
        public long Ficha { get; set; }
    }
}
