/*
 * Supplies a sample AtualizaApresentacaoProdutoModel to Swashbuckle's examples filter, so the
 * generated API docs show a filled-in request body.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaApresentacaoProdutoModelExample : IExamplesProvider<AtualizaApresentacaoProdutoModel>
    {
        public AtualizaApresentacaoProdutoModel GetExamples()
        {
            // Usuario is not set here, so the sample shows it as 0, the int default.
            return new AtualizaApresentacaoProdutoModel()
            {
                Contato = 351880,
                Ficha = 51,
                Empresa = 1,
                Revenda = 1,
                Resultado = 1,
                TipoApresentacaoProduto = 0,
                Comentario = "TESTE"
            };
        }
    }
}
