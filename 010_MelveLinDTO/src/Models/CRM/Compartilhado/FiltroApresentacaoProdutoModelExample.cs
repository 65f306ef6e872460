/*
 * Gives Swashbuckle a sample FiltroApresentacaoProdutoModel whose key values match those in
 * AtualizaApresentacaoProdutoModelExample. As a result, the documented filter and update requests
 * point at the same record.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroApresentacaoProdutoModelExample : IExamplesProvider<FiltroApresentacaoProdutoModel>
    {
        public FiltroApresentacaoProdutoModel GetExamples()
        {
            return new FiltroApresentacaoProdutoModel()
            {
                Contato = 351880,
                Ficha = 51,
                Empresa = 1,
                Revenda = 1
            };
        }
    }
}
