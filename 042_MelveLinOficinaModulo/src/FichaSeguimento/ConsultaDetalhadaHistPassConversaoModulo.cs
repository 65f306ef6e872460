/*
 * Builds a detail response for one chassi and nroOs from two calls to
 * OfiFichaConversaoAcompItemModulo.Listar: the call with code "P" feeds Itens and the call with
 * "S" feeds Servicos. Each entry's Codigo, CodigoComplemento, Descricao and Lcto are copied into
 * the matching model, and the inputs are echoed back in DadosAcompanhamentoOs.
 */
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaHistPassConversao;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaHistPassConversao;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo.FichaSeguimento
{
    public class ConsultaDetalhadaHistPassConversaoModulo : BaseModulo
    {
        public ConsultaDetalhadaHistPassConversaoModulo(IMelveLinDbContext? dbContext = null) : base(dbContext)
        {
        }

        public ObterDetalhesHistPassConversaoResponse ObterDetalhesHistoricoPassagemConversao(string chassi, int nroOs)
        {
            // The helper module is built on this module's DbContext, so both listings run through
            // the same context.
            var modelOfiFichaConversaoAcompItemModulo = new OfiFichaConversaoAcompItemModulo(DbContext);
            var listaItens = modelOfiFichaConversaoAcompItemModulo.Listar(chassi, nroOs, "P");
            var listaServicos = modelOfiFichaConversaoAcompItemModulo.Listar(chassi, nroOs, "S");

            // Itens and Servicos hold deferred Select projections, so the models are created each
            // time a consumer enumerates them, not here.
            ObterDetalhesHistPassConversaoResponse response = new()
            {
                DadosAcompanhamentoOs = new()
                {
                    Chassi = chassi,
                    NroOs = nroOs
                },
                Itens = listaItens.Select(x => new ItemModel()
                {
                    Codigo = x.Codigo,
                    CodigoComplemento = x.CodigoComplemento,
                    Descricao = x.Descricao,
                    Lcto = x.Lcto
                }),
                Servicos = listaServicos.Select(x => new ServicoModel()
                {
                    Codigo = x.Codigo,
                    CodigoComplemento = x.CodigoComplemento,
                    Descricao = x.Descricao,
                    Lcto = x.Lcto
                })
            };
            return response;
        }
    }
}
