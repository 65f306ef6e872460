/*
 * Builds a detailed view of one service order: header data, open requests for the order's contact,
 * parts, services with totals, and CRM contacts and questionnaires. ObterDetalhesOs loads the
 * header through OfiOrdemServicoModulo and rejects an unknown order. Each section then comes from
 * a separate module; the workshop modules share this DbContext, while the CRM modules are supplied
 * by the caller. ListarServicosOs maps the service lines and works out their line and overall
 * totals itself.
 */
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaOs;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaOs;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo.FichaSeguimento
{
    /// <summary>
    /// Query module over the DbContext handed to BaseModulo by the constructor. It holds no state
    /// of its own.
    /// </summary>
    public class ConsultaDetalhadaOsModulo : BaseModulo
    {
        public ConsultaDetalhadaOsModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }


        /// <summary>
        /// cacContatoModulo and cacRespostaModulo are used without a null check, so both must be
        /// non-null. They are reached only after the order header has been found.
        /// </summary>
        public ObterDetalhesOsResponse ObterDetalhesOs(int empresa,
                                                       int revenda,
                                                       int nroOs,
                                                       ICacContatoModulo cacContatoModulo,
                                                       ICacRespostaModulo cacRespostaModulo)
        {
            // All three workshop modules are built on base.DbContext, so every section is read
            // through the same context as the header.
            var ofiOrdemServicoModel = new OfiOrdemServicoModulo(base.DbContext);
            var ofiSolicitacaoModel = new OfiSolicitacaoModulo(base.DbContext);
            var ofiPecaOsModel = new OfiPecaOSModulo(base.DbContext);

            // The header's Contato is used again below to look up the contact's requests.
            var modelOrdemServico = ofiOrdemServicoModel.ObterOrdemServicoSimplificado(empresa, revenda, nroOs);

            // An unknown order throws here, before any section is loaded.
            if (modelOrdemServico == null)
                throw new BeltaroParametrosRequestInvalidos("Ordem de serviço inválida!");

            // Requests are looked up by the order's contact with dtaEmissao null, not by nroOs.
            // Each source list is fetched now, but the Select projections are lazy and run only
            // when the response is enumerated. A null source would make Select throw
            // ArgumentNullException. Servicos is null when the order has no service lines.
            var response = new ObterDetalhesOsResponse()
            {
                DadosOrdemServico = new DadosOrdemServicoModel()
                {
                    NroOS = modelOrdemServico.NroOS,
                    Contato = modelOrdemServico.Contato,
                    NroVirada = modelOrdemServico.NroVirada,
                    Kilometragem = modelOrdemServico.Kilometragem,
                    DtaEmissao = modelOrdemServico.DtaEmissao,
                    DtaEncerramento = modelOrdemServico.DtaEncerramento
                },

                #region Solicitação

                Solicitacoes = ofiSolicitacaoModel.ListarSolicitacoesNaoAbertas(empresa: empresa,
                                                                                revenda: revenda,
                                                                                contato: modelOrdemServico.Contato,
                                                                                dtaEmissao: null).Select(x => new DadosSolicitacaoModel()
                                                                                {
                                                                                    NroSolicitacao = x.NroSolicitacao,
                                                                                    DesSolicitacao = x.DesSolicitacao,
                                                                                    DesDiagnostico = x.DesDiagnostico
                                                                                }),

                #endregion

                #region Peças

                Pecas = ofiPecaOsModel.ListarPecasOrdemServico(empresa: empresa,
                                                               revenda: revenda,
                                                               nroOs: nroOs).Select(x => new DadosPecaModel()
                                                               {
                                                                   DesItemEstoque = x.DesItemEstoque,
                                                                   ItemEstoquePub = x.ItemEstoquePub,
                                                                   NroLancamento = x.NroLancamento,
                                                                   PerDesconto = x.PerDesconto,
                                                                   Quantidade = x.Quantidade,
                                                                   TipoServico = x.TipoServico,
                                                                   ValDesconto = x.ValDesconto,
                                                                   ValTotal = x.ValTotal,
                                                                   ValUnitario = x.ValUnitario
                                                               }),

                #endregion

                #region Serviços

                Servicos = ListarServicosOs(empresa: empresa,
                                            revenda: revenda,
                                            nroOs: nroOs),

                #endregion

                Contatos = cacContatoModulo.ListarContatoPorNroOs(empresa: empresa,
                                                                  revenda: revenda,
                                                                  nroOs: nroOs).Select(x => new DadosContatoModel()
                                                                  {
                                                                      DtaContato = x.DtaContato,
                                                                      DesContato = x.DesContato,
                                                                      Situacao = x.Situacao
                                                                  }),

                Questionarios = cacRespostaModulo.ListarQuestionariosPorNroOs(empresa: empresa,
                                                                              revenda: revenda,
                                                                              nroOs: nroOs).Select(x => new DadosQuestionarioModel()
                                                                              {
                                                                                  DtaResposta = x.DtaResposta,
                                                                                  DesQuestionario = x.DesQuestionario
                                                                              })
            };

            return response;
        }

        /// <summary>
        /// Returns the order's service lines with computed totals, or null when there are none.
        /// </summary>
        public ListarServicosOsResponse ListarServicosOs(int empresa,
                                                         int revenda,
                                                         int nroOs)
        {
            // Shares the caller's DbContext with the other modules in this class.
            var ofiServicoOsModulo = new OfiServicoOSModulo(base.DbContext);

            var servicos = ofiServicoOsModulo.ObterListaOfiServicoOs(empresa: empresa,
                                                                     revenda: revenda,
                                                                     nroOs: nroOs);
            // A response is built only when IsAny reports at least one item. Otherwise the method
            // falls through to return null.
            if (servicos.IsAny())
            {
                #region Response

                // ValTotal is computed in memory as quantity × unit value minus discount, with a
                // missing discount counted as 0: 2 × 150.00 − 30.00 = 270.00. PerDesconto is
                // copied but not used in the sum. ToList materializes the lines, so the Sum below
                // does not repeat the projection.
                var response = new ListarServicosOsResponse()
                {
                    Servicos = servicos.Select(item => new DadosServicoModel()
                    {
                        NroLancamento = item.NroLancamento,
                        ModeloServico = item.ModeloServico,
                        MaoDeObra = item.MaoDeObra,
                        Descricao = item.Descricao,
                        Quantidade = item.Quantidade,
                        ValServico = item.ValServico,
                        PerDesconto = item.PerDesconto,
                        ValDesconto = item.ValDesconto,
                        ValTotal = (item.Quantidade * item.ValServico) - (item.ValDesconto.GetValueOrDefault()),
                        TipoServico = item.TipoServico
                    }).ToList()
                };

                // The overall total adds the computed line totals, e.g. 270.00 + 100.00 = 370.00.
                response.ValorTotal = response.Servicos.Sum(item => item.ValTotal);

                #endregion

                return response;
            }

            // With no service lines the result is null, not an empty response, so ObterDetalhesOs
            // leaves Servicos null.
            return null;
        }
    }
}
