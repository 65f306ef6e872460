/*
 * Repeats the three fields of ApresentacaoProdutoModel and adds Usuario, Contato, Ficha, Empresa
 * and Revenda to name the record an update applies to.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaApresentacaoProdutoModel
    {
        public int Usuario { get; set; }
        public long Contato { get; set; }
        public long Ficha { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Resultado { get; set; }
        public int? TipoApresentacaoProduto { get; set; }
        public string Comentario { get; set; }
    }
}
