/*
 * Identifies one product presentation by Contato, Ficha, Empresa and Revenda, the same keys the
 * update model carries.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroApresentacaoProdutoModel
    {
        public long Contato { get; set; }
        public long Ficha { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
