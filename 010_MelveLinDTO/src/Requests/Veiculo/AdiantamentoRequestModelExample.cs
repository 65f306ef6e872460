/*
 * Builds the sample AdiantamentoRequest that Swashbuckle's example filters show for this request
 * type in the generated Swagger documentation. GetExamples first fills a one-item list of
 * CondicaoPagamentoModel, which holds a nested AdiantamentoTitulosJaSelecionadosModel, and then
 * places that list in the request's Pagamentos property.
 */
using MelveLin.DTO.Models.Veiculo;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class AdiantamentoRequestModelExample : IExamplesProvider<AdiantamentoRequest>
    {
        public AdiantamentoRequest GetExamples()
        {
            List<CondicaoPagamentoModel> condicoesPagamentos = new List<CondicaoPagamentoModel>();
            // The condition's Condicao 239 and ValPagamento 100, and the nested Cliente 18454,
            // repeat the values set on the request returned below.
            condicoesPagamentos.Add(new CondicaoPagamentoModel
            {
                Condicao = 239,
                DesCondicao = "BAIXA ADIANTAMENTO CLIENTE",
                ValPagamento = 100,
                Avaliacao = 0,
                Adiantamento = new AdiantamentoTitulosJaSelecionadosModel
                {
                    EmpresaTitulo = 1,
                    RevendaTitulo = 1,
                    Titulo = 3,
                    Duplicata = "01",
                    Cliente = 18454,
                    Tipo = "AD",
                    Valor = 0,
                    EmpresaPagamento = 1,
                    RevendaPagamento = 1,
                    Proposta = 0,
                    Negociacao = 0,
                    NumeroPagamento = 0,
                    Origem = null,
                    DesOrigem = ""
                }
            });
            return new AdiantamentoRequest
            {
                Empresa = 1,
                Revenda = 1,
                Cliente = 18454,
                Condicao = 239,
                ValPagamento = 100,
                Contato = 0,
                Pagamentos = condicoesPagamentos
            };

        }
    }
}
