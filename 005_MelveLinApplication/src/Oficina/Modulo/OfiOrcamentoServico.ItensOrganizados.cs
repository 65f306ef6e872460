/*
 * Turns workshop budget data into flat rows of services and parts, toggles an item's approval
 * flag, and picks the transaction type code for a budget's profitability request. Both row
 * builders read the negotiation parameters once per call through OfiParametroModulo. They then
 * copy each service and each part into an ItensOrcamentoOrganizado, services before parts, mapping
 * numeric situations to short labels and optionally keeping only one request number.
 * ItensOrcamentoOrganizado also reads the service order types of each budget's requests from the
 * database, so its negotiation and discount flags depend on both the parameters and those types,
 * while ItensSemOrcamentoOrganizado applies the parameters alone. ObtemTransacao layers several
 * parameter, form and department lookups, and each later matching rule overrides the earlier ones.
 */
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        /// <summary>
        /// Flips Aprovado2 between 'S' and 'N' on the request object itself, because Response is
        /// made to point at request, so the returned object and the argument are the same instance.
        /// Any value other than 'S' becomes 'S'. When Aprovado2 is 'S', the request must really be
        /// an OfiServicoSolicitadoModel, or the casts below throw InvalidCastException.
        /// </summary>
        public ServicosOrcamentoModel ModificaAprovadoServicoOrcamento(ServicosOrcamentoModel request)
        {
            ServicosOrcamentoModel Response = new ServicosOrcamentoModel();
            Response = request;

            // An approved item whose Situacao is not 1 is returned untouched, so only items in
            // situation 1 can be switched from 'S' to 'N'. Example: Aprovado2 'S' with Situacao 2
            // comes back still 'S'.
            if (request.Aprovado2 == 'S' && ((OfiServicoSolicitadoModel)request).Situacao != 1)
            {
                return request;
            }

            if(request.Aprovado2 == 'S')
            {
                // Turning an approved item off is refused while it carries a discount: any
                // ValDesconto above zero raises BeltaroException before the flag is touched, and
                // the message asks the user to clear the discounts first and apply them again
                // after rejecting.
                if (((OfiServicoSolicitadoModel)request).ValDesconto > 0)
                {
                    // Status 412 is passed to BeltaroException together with the user-facing
                    // message.
                    throw new BeltaroException($"Não é permitido rejeitar itens com desconto do orçamento.\nLogo é necessário limpar os descontos antes de rejeitar os itens para depois dar o desconto.", null, 412, "", null);
                }
            }

            if (request.Aprovado2 == 'S') // sim
            {
                Response.Aprovado2 = 'N';
            }
            else
            {
                Response.Aprovado2 = 'S';
            }

            return Response;
        }

        /// <summary>
        /// Builds rows for items not yet tied to a budget; a null requestSemOrcamento yields an
        /// empty list. The negotiation parameters for empresa and revenda are applied to every row
        /// without regard to the kind of service order.
        /// </summary>
        public List<ItensOrcamentoOrganizado> ItensSemOrcamentoOrganizado(ObterItensSemOrcamentoResponseModel requestSemOrcamento, int empresa, int revenda, int contato, int? solicitacao = null)
        {
            OfiParametroModulo parametroModulo = new OfiParametroModulo();
            List<ItensOrcamentoOrganizado> Response = new List<ItensOrcamentoOrganizado>();
            // Loaded before the null check, so the parameter lookup runs even when there are no
            // items to map.
            PermiteNegociacaoParametroModel permiteNegociarParametros = parametroModulo.ObterPermiteNegociacaoParametros(empresa, revenda);

            if(requestSemOrcamento != null)
            {
                foreach (var item in requestSemOrcamento.Servicos)
                {
                    ItensOrcamentoOrganizado servico = new ItensOrcamentoOrganizado();
                    servico.Aprovado = item.Aprovado;
                    servico.TipoItem = "Serviço";
                    servico.Solicitacao = item.NroSolicitacao;
                    servico.Nro = item.NroLancamento;
                    servico.Kit = item.Kit;
                    servico.Modelo = item.ModeloServico;
                    // For services, Tempo carries the same Quantidade value that is also copied
                    // into Quantidade.
                    servico.Tempo = (decimal)item.Quantidade;
                    servico.CodigoItem = item.MaoDeObra;
                    servico.DescricaoItem = item.Descricao;
                    servico.ValorUnitario = (decimal)item.ValUnitario;
                    servico.Quantidade = (decimal)item.Quantidade;
                    // Services get an empty discount group and zero IPI and ICMS values here; the
                    // part rows below copy their real tax values instead.
                    servico.GrupoDesconto = "";
                    servico.PercentualDesconto = (decimal)item.PerDesconto;
                    servico.ValorDesconto = (decimal)item.ValDesconto;
                    servico.AliquotaIPI = 0;
                    servico.ValorIPI = 0;
                    servico.ValorICMSDesconto = 0;
                    servico.ValorICMSRetido = 0;
                    servico.ValorICMS = 0;
                    servico.ValorTotal = (decimal)item.Total;
                    servico.PermiteDesconto = item.PermiteDesconto ? 'S' : 'N';
                    // PermiteNegociar starts at 'N' and becomes 'S' only if internal negotiation
                    // is enabled; PermiteDesconto keeps the item's own flag unless external or
                    // warranty negotiation is enabled, which forces it to 'S'. Example: Interna
                    // false, Externa true and an item with PermiteDesconto false give
                    // PermiteNegociar 'N' and PermiteDesconto 'S'.
                    servico.PermiteNegociar = 'N';

                    if (permiteNegociarParametros.PermiteNegociarInterna)
                    {
                        servico.PermiteNegociar = 'S';
                    }

                    if (permiteNegociarParametros.PermiteNegociarExterna)
                    {
                        servico.PermiteDesconto = 'S';
                    }

                    if (permiteNegociarParametros.PermiteNegociarGarantia)
                    {
                        servico.PermiteDesconto = 'S';
                    }

                    if (permiteNegociarParametros.PermiteNegociarGarantia)
                    {
                        servico.PermiteDesconto = 'S';
                    }

                    // Situation codes 1, 2, 3, 4 and 9 map to short labels; any other code leaves
                    // Situacao unassigned on the row.
                    switch (item.Situacao)
                    {
                        case 1:
                            servico.Situacao = "Sol";
                            break;
                        case 2:
                            servico.Situacao = "Orc";
                            break;
                        case 3:
                            servico.Situacao = "S/Est";
                            break;
                        case 4:
                            servico.Situacao = "Ped";
                            break;
                        case 9:
                            servico.Situacao = "Aloc";
                            break;
                    }

                    // With a solicitacao given, only items of that request number are kept; with
                    // null, every item is kept. The two checks are exclusive, so no row is added
                    // twice. Example: solicitacao 3 keeps a service of request 3 and drops one of
                    // request 5.
                    if (solicitacao != null)
                    {
                        if(item.NroSolicitacao == solicitacao)
                        {
                            Response.Add(servico);
                        }
                    }
                    
                    if(solicitacao == null)
                    {
                        Response.Add(servico);
                    }                    
                }
                // Parts are appended after all services, so the list holds services first, then
                // parts, each in input order.
                foreach (var item in requestSemOrcamento.Pecas)
                {
                    ItensOrcamentoOrganizado peca = new ItensOrcamentoOrganizado();
                    peca.Aprovado = item.Aprovado;
                    peca.TipoItem = "Peças";
                    peca.Solicitacao = item.NroSolicitacao;
                    peca.Nro = item.NroLancamento;
                    peca.Kit = item.Kit;
                    peca.Modelo = null;
                    // Quantidade is nullable for parts, so a part with no quantity makes .Value
                    // throw InvalidOperationException and aborts the whole build.
                    peca.Tempo = item.Quantidade.Value;
                    peca.CodigoItem = item.ItemEstoquePublico;
                    peca.DescricaoItem = item.Descricao;
                    peca.ValorUnitario = item.ValUnitario;
                    peca.Quantidade = item.Quantidade;
                    peca.GrupoDesconto = item.GrupoDesconto;
                    peca.PercentualDesconto = item.PerDesconto;
                    peca.ValorDesconto = item.ValDesconto;
                    peca.AliquotaIPI = item.AliquotaIpi;
                    peca.ValorIPI = item.ValIpi;
                    peca.ValorICMSDesconto = item.ValIcmsDesconto;
                    peca.ValorICMSRetido = item.ValIcmsRetido;
                    peca.ValorICMS = item.ValIcmsNormal;
                    peca.ValorTotal = item.Total;
                    peca.PermiteDesconto = item.PermiteDesconto ? 'S' : 'N';
                    peca.PermiteNegociar = 'N';

                    if (permiteNegociarParametros.PermiteNegociarInterna)
                    {
                        peca.PermiteNegociar = 'S';
                    }

                    if (permiteNegociarParametros.PermiteNegociarExterna)
                    {
                        peca.PermiteDesconto = 'S';
                    }

                    if (permiteNegociarParametros.PermiteNegociarGarantia)
                    {
                        peca.PermiteDesconto = 'S';
                    }

                    if (permiteNegociarParametros.PermiteNegociarGarantia)
                    {
                        peca.PermiteDesconto = 'S';
                    }

                    // A null situation skips the mapping and leaves Situacao unassigned, the same
                    // outcome as an unknown code.
                    if(item.Situacao != null)
                    {
                        switch (item.Situacao)
                        {
                            case 1:
                                peca.Situacao = "Sol";
                                break;
                            case 2:
                                peca.Situacao = "Orc";
                                break;
                            case 3:
                                peca.Situacao = "S/Est";
                                break;
                            case 4:
                                peca.Situacao = "Ped";
                                break;
                            case 9:
                                peca.Situacao = "Aloc";
                                break;
                        }
                    }

                    // Same request-number filter as for services: kept when it matches a given
                    // solicitacao, or always when solicitacao is null.
                    if (solicitacao != null)
                    {
                        if (item.NroSolicitacao == solicitacao)
                        {
                            Response.Add(peca);
                        }
                    }

                    if (solicitacao == null)
                    {
                        Response.Add(peca);
                    }
                }
            }
            return Response;
        }

        /// <summary>
        /// Builds rows for a list of budgets; a null list yields an empty list. Unlike
        /// ItensSemOrcamentoOrganizado, each negotiation parameter only takes effect when the
        /// budget holds a request of the matching service order type, found with one database query
        /// per budget.
        /// </summary>
        public List<ItensOrcamentoOrganizado> ItensOrcamentoOrganizado(List<OfiOrcamentoModel> request, int empresa, int revenda, int? solicitacao = null)
        {
            OfiParametroModulo parametroModulo = new OfiParametroModulo();
            List<ItensOrcamentoOrganizado> Response = new List<ItensOrcamentoOrganizado>();
            // Per-budget flags recording which service order types appear among the budget's
            // requests; they are cleared at the end of each budget.
            bool isInterna = false, isExterna = false, isReclamacao = false, isGarantia = false;
            // Reads the service order type of every request of one budget, keyed by empresa,
            // revenda, contato and budget number; the ordering does not affect the flags, which
            // only record presence.
            string sqlTipoOs = @"SELECT TIPO_SERVICO_OS
                           from OFI_SOLICITACAO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_ORCAMENTO = :orcamento 
                          order by NRO_SOLICITACAO";
            PermiteNegociacaoParametroModel permiteNegociarParametros = parametroModulo.ObterPermiteNegociacaoParametros(empresa, revenda);

            if (request != null)
            {                 
                foreach (var item in request)
                {
                    foreach (var tipoOs in DbContext.ObterLista<string>(sqlTipoOs, new { empresa = item.Empresa, revenda = item.Revenda, contato = item.Contato, orcamento = item.Orcamento }, null, true))
                    {
                        if(tipoOs == "E")
                        {
                            isExterna = true;
                        }
                        if (tipoOs == "I")
                        {
                            isInterna = true;
                        }
                        if (tipoOs == "R")
                        {
                            isReclamacao = true;
                        }
                        if (tipoOs == "G")
                        {
                            isGarantia = true;
                        }
                    }

                    foreach (var item2 in item.Servicos)
                    {
                        ItensOrcamentoOrganizado servico = new ItensOrcamentoOrganizado();
                        servico.Aprovado = item2.Aprovado;
                        servico.TipoItem = "Serviço";
                        servico.Solicitacao = item2.NroSolicitacao;
                        servico.Nro = item2.NroLancamento;
                        servico.Kit = item2.Kit;
                        servico.Modelo = item2.ModeloServico;
                        servico.Tempo = (decimal)item2.Quantidade;
                        servico.CodigoItem = item2.MaoDeObra;
                        servico.DescricaoItem = item2.Descricao;
                        // ValUnitario, PerDesconto and ValDesconto are read with .Value, so a
                        // service with any of them null throws InvalidOperationException.
                        servico.ValorUnitario = (decimal)item2.ValUnitario.Value;
                        servico.Quantidade = (decimal)item2.Quantidade;
                        servico.GrupoDesconto = "";
                        servico.PercentualDesconto = (decimal)item2.PerDesconto.Value;
                        servico.ValorDesconto = (decimal)item2.ValDesconto.Value;
                        servico.AliquotaIPI = 0;
                        servico.ValorIPI = 0;
                        servico.ValorICMSDesconto = 0;
                        servico.ValorICMSRetido = 0;
                        servico.ValorICMS = 0;
                        servico.ValorTotal = (decimal)item2.Total;
                        servico.PermiteDesconto = item2.PermiteDesconto ? 'S' : 'N';
                        // Each override needs both the budget type and the parameter; isReclamacao
                        // budgets are gated by PermiteNegociarGarantia rather than a parameter of
                        // their own. Example: a budget with only type E requests and Interna and
                        // Externa both enabled gives PermiteNegociar 'N' and PermiteDesconto 'S'.
                        servico.PermiteNegociar = 'N';

                        if (isInterna && permiteNegociarParametros.PermiteNegociarInterna)
                        {
                            servico.PermiteNegociar = 'S';
                        }

                        if (isExterna && permiteNegociarParametros.PermiteNegociarExterna)
                        {
                            servico.PermiteDesconto = 'S';
                        }

                        if (isGarantia && permiteNegociarParametros.PermiteNegociarGarantia)
                        {
                            servico.PermiteDesconto = 'S';
                        }

                        if (isReclamacao && permiteNegociarParametros.PermiteNegociarGarantia)
                        {
                            servico.PermiteDesconto = 'S';
                        }

                        switch (item2.Situacao)
                        {
                            case 1:
                                servico.Situacao = "Sol";
                                break;
                            case 2:
                                servico.Situacao = "Orc";
                                break;
                            case 3:
                                servico.Situacao = "S/Est";
                                break;
                            case 4:
                                servico.Situacao = "Ped";
                                break;
                            case 9:
                                servico.Situacao = "Aloc";
                                break;
                        }

                        // Same request-number filter as in ItensSemOrcamentoOrganizado, applied
                        // per budget.
                        if (solicitacao != null)
                        {
                            if (item2.NroSolicitacao == solicitacao)
                            {
                                Response.Add(servico);
                            }
                        }

                        if (solicitacao == null)
                        {
                            Response.Add(servico);
                        }
                    }
                    // Parts of a budget follow that budget's services, so the result is grouped
                    // budget by budget, services before parts within each.
                    foreach (var item3 in item.Pecas)
                    {
                        ItensOrcamentoOrganizado peca = new ItensOrcamentoOrganizado();
                        peca.Aprovado = item3.Aprovado;
                        peca.TipoItem = "Peças";
                        peca.Solicitacao = item3.NroSolicitacao;
                        peca.Nro = item3.NroLancamento;
                        peca.Kit = item3.Kit;
                        peca.Modelo = null;
                        // Tempo uses .Value on the part's Quantidade, so a null quantity throws
                        // InvalidOperationException here.
                        peca.Tempo = item3.Quantidade.Value;
                        peca.CodigoItem = item3.ItemEstoquePublico;
                        peca.DescricaoItem = item3.Descricao;
                        peca.ValorUnitario = item3.ValUnitario;
                        peca.Quantidade = item3.Quantidade;
                        peca.GrupoDesconto = item3.GrupoDesconto;
                        peca.PercentualDesconto = item3.PerDesconto;
                        peca.ValorDesconto = item3.ValDesconto;
                        peca.AliquotaIPI = item3.AliquotaIpi;
                        peca.ValorIPI = item3.ValIpi;
                        peca.ValorICMSDesconto = item3.ValIcmsDesconto;
                        peca.ValorICMSRetido = item3.ValIcmsRetido;
                        peca.ValorICMS = item3.ValIcmsNormal;
                        peca.ValorTotal = item3.Total;
                        peca.PermiteDesconto = item3.PermiteDesconto ? 'S' : 'N';
                        peca.PermiteNegociar = 'N';

                        // Parts follow the same type-and-parameter gating as the services of their
                        // budget, using the flags set for that budget.
                        if (isInterna && permiteNegociarParametros.PermiteNegociarInterna)
                        {
                            peca.PermiteNegociar = 'S';
                        }

                        if (isExterna && permiteNegociarParametros.PermiteNegociarExterna)
                        {
                            peca.PermiteDesconto = 'S';
                        }

                        if (isGarantia && permiteNegociarParametros.PermiteNegociarGarantia)
                        {
                            peca.PermiteDesconto = 'S';
                        }

                        if (isReclamacao && permiteNegociarParametros.PermiteNegociarGarantia)
                        {
                            peca.PermiteDesconto = 'S';
                        }

                        if (item3.Situacao != null)
                        {
                            switch (item3.Situacao)
                            {
                                case 1:
                                    peca.Situacao = "Sol";
                                    break;
                                case 2:
                                    peca.Situacao = "Orc";
                                    break;
                                case 3:
                                    peca.Situacao = "S/Est";
                                    break;
                                case 4:
                                    peca.Situacao = "Ped";
                                    break;
                                case 9:
                                    peca.Situacao = "Aloc";
                                    break;
                            }
                        }

                        if (solicitacao != null)
                        {
                            if (item3.NroSolicitacao == solicitacao)
                            {
                                Response.Add(peca);
                            }
                        }

                        if (solicitacao == null)
                        {
                            Response.Add(peca);
                        }
                    }
                    // Clearing the flags here keeps one budget's service order types from carrying
                    // over to the next; without it a later budget with no internal request would
                    // still get PermiteNegociar 'S'.
                    isInterna = false;
                    isExterna = false;
                    isReclamacao = false;
                    isGarantia = false;
                }
            }            

            return Response;
        }

        /// <summary>
        /// Delegates to a new OfiSolicitacaoModulo to obtain the request record identified by
        /// empresa, revenda, contato and nroSolicitacao, and returns its result as is.
        /// </summary>
        public OfiSolicitacaoResultModel AtualizaAtendimento(int empresa, int revenda, long contato, int nroSolicitacao)
        {
            OfiSolicitacaoModulo ofiSolicitacao = new OfiSolicitacaoModulo();

            return ofiSolicitacao.ObterOfiSolicitacao(empresa, revenda, contato, nroSolicitacao);
        }

        /// <summary>
        /// Chooses the transaction type code for a budget. It loads the budget's service order
        /// type, the revenda's service invoice form settings, the workshop parameters and the
        /// department transaction, then assigns transacao in a fixed order where each later
        /// matching rule overwrites the earlier one, so a non-empty department transaction always
        /// wins. The result can be null when the chosen parameter field is null and no later rule
        /// applies.
        /// </summary>
        public string ObtemTransacao(RentabilidadeRequest request)
        {
            OfiParametroModulo parametroModulo = new OfiParametroModulo();
            OfiSolicitacaoModulo solicitacaoOficina = new OfiSolicitacaoModulo();
            GerRevendaModulo repoGerRevenda = new GerRevendaModulo();

            // transacaoBase and transacaoGar collect the internal and warranty codes used by the
            // order-type overrides near the end; an empty string means none was set.
            string transacao = "";
            string transacaoBase = "";
            // Filled from the transaction type of the department selected for this contato's
            // attendance, looked up through AtendimentoBalcaoModulo and GerDepartamentoModulo.
            string transacaoDepartamento = "";
            string transacaoExtPecas = "";
            string transacaoGar = "";
            // Set from the service invoice form settings; when true it enables the parts-specific
            // transaction codes below.
            bool verificaNFSErvico = false;
            //Busca Atendimento
            string tipoOS = solicitacaoOficina.RetornaTipoServicoOsOrcamento(request.Empresa, request.Revenda, request.Contato, request.Orcamento);
            //Busca NF PREST SERV
            GerRevendaImprimeNFSErvicoForm dadosGeraNFSErvicoForm = repoGerRevenda.RetornaDadosGeraNFSOutroFormulario(request.Empresa, request.Revenda);
            //Busca parametros
            var parametro = parametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,                
            });
            //Transação de Departamento
            transacaoDepartamento = GerDepartamentoModulo.RetornaTipoTransacaoDepartamento(request.Empresa, request.Revenda, AtendimentoBalcaoModulo.GetDepartamentoSelecionado(request.Empresa, request.Revenda, request.Contato).Departamento);

            //Regra se imprime ou não peças em outro formulário de NF Prest Serv
            if (!string.IsNullOrEmpty(dadosGeraNFSErvicoForm.ImprimeNFSErvicosOutroForm.ToString()))
            {
                if (!string.IsNullOrEmpty(dadosGeraNFSErvicoForm.ModeloNFSPrestServ.ToString()))
                {
                    verificaNFSErvico = true;
                }
            }
            if (!string.IsNullOrEmpty(dadosGeraNFSErvicoForm.PerguntaSeparaPecServ.ToString()))
            {
                if (!string.IsNullOrEmpty(dadosGeraNFSErvicoForm.ModeloNFSPrestServ.ToString()))
                {
                    verificaNFSErvico = true;
                }
            }
            if (!string.IsNullOrEmpty(dadosGeraNFSErvicoForm.ImpNfPecServFormSeparado.ToString()))
            {
                if (!string.IsNullOrEmpty(dadosGeraNFSErvicoForm.ModeloNFSPrestServ.ToString()))
                {
                    verificaNFSErvico = true;
                }
            }
            // Both branches assign, so after this check the flag is true exactly when
            // ModeloNFSPrestServ's string form is non-empty, whatever the three checks above
            // found.
            if (!string.IsNullOrEmpty(dadosGeraNFSErvicoForm.ModeloNFSPrestServ.ToString()))
            {
                verificaNFSErvico = true;
            }
            else
            {
                verificaNFSErvico = false;
            }

            // A null parameter field leaves these as empty strings, which the IsNullOrEmpty checks
            // at the end treat as not set.
            if (parametro.TipoTransacaoInt != null)
            {
                transacaoBase = parametro.TipoTransacaoInt;
            }
            if (parametro.TipoTransacaoGar != null)
            {
                transacaoGar = parametro.TipoTransacaoGar;
            }
            //Se imprime em outro form o gar peças, sobrepoe
            if (parametro.TipoTransacaoGarPecas != null & verificaNFSErvico == true)
            {
                // When the service invoice form is in use, a non-null TipoTransacaoGarPecas
                // replaces TipoTransacaoGar as the warranty code applied to type G orders.
                transacaoGar = parametro.TipoTransacaoGarPecas;
            }
            //Busca tipos de transação
            if (request.CheckBoxInterna)
            {
                // First choice follows the checkboxes: internal takes priority over warranty, and
                // warranty falls back to the external code when TipoTransacaoGar is null.
                // TipoTransacaoInt is taken even when it is null.
                transacao = parametro.TipoTransacaoInt;
            }
            else if (request.CheckBoxGarantia && parametro.TipoTransacaoGar != null)
            {
                transacao = parametro.TipoTransacaoGar;
            }
            else
            {
                transacao = parametro.TipoTransacaoExt;
            }

            //Busca Peças em transação de NF PREST SERV ou não
            if ((request.CheckBoxExterna == true || (tipoOS != null && tipoOS == "E")) && parametro.TipoTransacaoExtPecas != null & verificaNFSErvico == true)
            {
                // External requests, by checkbox or order type E, switch to TipoTransacaoExtPecas
                // only when that code is set and the service invoice form is in use.
                transacao = parametro.TipoTransacaoExtPecas;
            }
            if ((request.CheckBoxGarantia == true || (tipoOS != null && tipoOS == "G")) && parametro.TipoTransacaoGarPecas != null & verificaNFSErvico == true)
            {
                // Evaluated after the external rule, so a request that is both external and
                // warranty ends with TipoTransacaoGarPecas.
                transacao = parametro.TipoTransacaoGarPecas;
            }

            if (tipoOS == "G" && !string.IsNullOrEmpty(transacaoGar))
            {
                transacao = transacaoGar;
            }
            if (tipoOS == "I" && !string.IsNullOrEmpty(transacaoBase))
            {
                transacao = transacaoBase;
            }
            if (tipoOS == "E" || tipoOS == "R")
            {
                if (!string.IsNullOrEmpty(transacaoExtPecas))
                {
                    transacao = transacaoExtPecas;
                }
            }
            // Last rule: a non-empty department transaction replaces whatever the earlier rules
            // chose.
            if (!string.IsNullOrEmpty(transacaoDepartamento))
            {
                transacao = transacaoDepartamento;
            }

            return transacao;
        }
    }
}
