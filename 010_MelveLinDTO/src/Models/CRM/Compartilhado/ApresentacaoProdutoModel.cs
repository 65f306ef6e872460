/*
 * Carries a presentation result code, an optional TipoApresentacaoProduto and a free-text comment.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class ApresentacaoProdutoModel
    {
        public int Resultado { get; set; }
        public int? TipoApresentacaoProduto { get; set; }
        public string Comentario { get; set; }
    }
}
