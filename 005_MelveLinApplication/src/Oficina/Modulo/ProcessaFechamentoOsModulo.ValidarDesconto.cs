/*
 * Validates a requested discount on a service order, normalizes it and gathers the approval
 * requests it needs. The method first rebuilds this.Request from the incoming discount request and
 * copies the discount fields into members of the class. It then loads parameters, rejects an order
 * already at the front cashier, and turns percent and value discounts into one consistent pair
 * against gross totals. Each eligible part, and then each service, is checked against group,
 * customer, user and cost limits, building a list of approval requests. When solicitaAprovacao is
 * set, entries that already have a pending request are dropped and the rest are submitted in the
 * shared DbTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        private void ValidarDesconto(AplicarDescontoOsRequest Request, bool Verificar = false, bool ProcessaSolicitados = false,bool solicitaAprovacao = false)
        {
            // The parameter named Request shadows the member, so this line replaces the member
            // while every later Request.X reads the incoming AplicarDescontoOsRequest. A null
            // NroOs becomes 0 here.
            this.Request = new ProcessaFechamentoOsRequest
            {
                Empresa = Request.Empresa,
                Revenda = Request.Revenda,
                NroOs = Request.NroOs.GetValueOrDefault(0),
                Contato = Request.Contato,
                TipoServicoOs = Request.TipoServicoOs,
                TipoOs = Request.TipoOs,
                Usuario = Request.Usuario,
                ClienteNf = Request.ClienteNf
            };

            // These member copies are normalized and overwritten below, while the parameter keeps
            // the values as typed. The approval step at the end tests those typed values.
            PerDescontoMo = Request.PerDescontoMo;
            ValDescontoMo = Request.ValDescontoMo;
            PerDescontoPeca = Request.PerDescontoPeca;
            ValDescontoPeca = Request.ValDescontoPeca;
            PerDescontoMoBeltaroPromo = Request.PerDescontoMoBeltaroPromo;
            ValDescontoMoBeltaroPromo = Request.ValDescontoMoBeltaroPromo;
            PerDescontoPecaBeltaroPromo = Request.PerDescontoPecaBeltaroPromo;
            ValDescontoPecaBeltaroPromo = Request.ValDescontoPecaBeltaroPromo;

            // Must run before the parts loop, which reads Parametros.Oficina.DescontoCfeGrupo.
            ObterParametros(ProcessaSolicitados);

            var isGrupoDesconto = false;
            decimal perDescontoPecaGrupo = 0;
            decimal valorDesconto = 0;
            var aprovacoesParaCriar = new List<ItemParaAprovacaoModel>();

            // Throws before any totals are computed or any approval is built.
            if (EnviadaFrenteCaixa())
            {
                throw new BeltaroParametrosRequestInvalidos($"Ordem de Serviço enviada para o frente de caixa");
            }

            // The returned list is split by Tipo, with 'P' for parts and 'S' for services, to
            // build the gross totals below.
            var pecasServicosOs = ObterItensOs(ProcessaSolicitados, Request.PerDescontoPeca);

            // When no manual discount is typed, this whole block is skipped and
            // aprovacoesParaCriar stays empty, so the closing step has nothing to submit.
            if ((PerDescontoMo > 0 || ValDescontoMo > 0 || PerDescontoPeca > 0 || ValDescontoPeca > 0))
            {
                // Only rows without AcrescimoDesconto count toward the base, and the promo value
                // is then subtracted. Example: rows of 100.004 and 50 give 150.00, and a promo
                // value of 10 leaves 140.
                TotBrutoPecas = Math.Round(pecasServicosOs.Where(x => x.Tipo == 'P' && x.AcrescimoDesconto == null).Sum(x => x.ValTotal), 2) - ValDescontoPecaBeltaroPromo;
                TotBrutoServicos = Math.Round(pecasServicosOs.Where(x => x.Tipo == 'S' && x.AcrescimoDesconto == null).Sum(x => x.ValTotal), 2) - ValDescontoMoBeltaroPromo;
                //se digitou o percentual do desconto e não tem total bruto peças ou total brutos serviços na OS não pode lançar o desconto
                if (PerDescontoPeca > 0 && TotBrutoPecas == 0)
                {
                    // With a zero base the value branch below is also skipped, so a typed
                    // ValDescontoPeca passes through unchanged.
                    PerDescontoPeca = 0;
                }
                if (ValDescontoPeca > 0 && TotBrutoPecas > 0)
                {
                    // The value is turned into a percentage of the base, for example 30 on 200
                    // gives 15.
                    var calcPerDescontoPeca = (ValDescontoPeca * 100) / TotBrutoPecas.Value;
                    // The difference in percent times the base is 100 times the money difference,
                    // so the typed percent is kept only when the two agree to within 0.005.
                    // Example on base 200: typed 15.001 gives 0.2, so 15.001 is kept; typed 14
                    // gives 200, so 15 is used.
                    PerDescontoPeca = Math.Abs(PerDescontoPeca - calcPerDescontoPeca) * TotBrutoPecas.Value < 0.5M ? PerDescontoPeca : calcPerDescontoPeca;
                }
                
                if (PerDescontoMo > 0 && TotBrutoServicos == 0)
                {
                    PerDescontoMo = 0;
                }
                if (ValDescontoMo > 0 && TotBrutoServicos > 0)
                {
                    // calcValDescontoMo holds a percentage, not a value, computed the same way as
                    // for parts.
                    var calcValDescontoMo = (ValDescontoMo * 100) / TotBrutoServicos.Value;
                    // Same tolerance rule as for parts: the typed labor percent survives only if
                    // it matches the value to within 0.005 in money.
                    PerDescontoMo = Math.Abs(PerDescontoMo - calcValDescontoMo) * TotBrutoServicos.Value < 0.5M ? PerDescontoMo : calcValDescontoMo;
                }

                if (PerDescontoMo > 0 && TotBrutoServicos > 0 && ValDescontoMo == 0)
                {
                    // Fills the value only when none was typed, and it is not rounded here.
                    // Example: 10% of 250 gives 25.
                    ValDescontoMo = PerDescontoMo * TotBrutoServicos.Value / 100;
                }

                if (PerDescontoPeca > 0 && TotBrutoPecas > 0 && ValDescontoPeca == 0)
                {
                    ValDescontoPeca = PerDescontoPeca * TotBrutoPecas.Value / 100;
                }

                // Runs after normalization, so a value larger than its base also fails here.
                // Example: value 300 on base 200 gives 150%.
                if (PerDescontoPeca > 100 || PerDescontoMo > 100)
                {
                    throw new BeltaroParametrosRequestInvalidos($"[Erro 2204] Desconto maior que 100%");
                }



                // Without a promo value, the combined percentage is just the manual one.
                PerDescontoPecaTotal = PerDescontoPeca;
                if (ValDescontoPecaBeltaroPromo > 0)
                {
                    if (ValDescontoPeca <= 0)
                    {
                        // No manual value exists, so only the promo percentage applies.
                        PerDescontoPecaTotal = PerDescontoPecaBeltaroPromo;
                    }
                    else
                    {
                        // The manual and promo values are combined over the base before the promo
                        // was removed. Example: original 150, promo 10, base 140, manual 14 gives
                        // 100 × 24 / 150 = 16, passed through Arredonda(4).
                        PerDescontoPecaTotal = (100 * (ValDescontoPeca + ValDescontoPecaBeltaroPromo) / (TotBrutoPecas.GetValueOrDefault() + ValDescontoPecaBeltaroPromo)).Arredonda(4);
                    }
                }

                PerDescontoMoTotal = PerDescontoMo;
                if (ValDescontoMoBeltaroPromo > 0)
                {
                    if (ValDescontoMo <= 0)
                    {
                        PerDescontoMoTotal = PerDescontoMoBeltaroPromo;
                    }
                    else
                    {
                        // Same combination for labor, over TotBrutoServicos plus the promo value.
                        PerDescontoMoTotal = (100 * (ValDescontoMo + ValDescontoMoBeltaroPromo) / (TotBrutoServicos.GetValueOrDefault() + ValDescontoMoBeltaroPromo)).Arredonda(4);
                    }
                }


                var sql = @"SELECT PCT_DESCONTO FROM FAT_CLIENTE WHERE CLIENTE = :ClienteNf ";
                // The customer's own discount percentage, compared per part below to waive group
                // and user limits.
                decimal percDescontoCliente = DbContext.ExecuteScalar<decimal>(sql, new { ClienteNf = ClienteNf }, DbTransaction);

                foreach (var item in PecasOs)
                {
                    // Only parts accepted by PermiteDesconto get a limit check or an approval
                    // entry.
                    if (PermiteDesconto(item.AcrescimoDesconto, item.Kit, item.ItemEstoque))
                    {

                        //Verifica se vai seguir o desconto do grupo de desconto
                        if (Parametros.Oficina.DescontoCfeGrupo == 'S')
                        {
                            // The result is capped to the requested percent, so the applied value
                            // is the smaller of the two. Example: requested 12 and group 8 gives 8
                            // and sets isGrupoDesconto; requested 5 and group 8 gives 5.
                            perDescontoPecaGrupo = funcoesGeraisOficina.BuscaDescontoGrupoPeca(Empresa, Revenda, item.ItemEstoque, DbTransaction);
                            if (PerDescontoPeca < perDescontoPecaGrupo)
                            {
                                perDescontoPecaGrupo = PerDescontoPeca;
                            }
                            if (PerDescontoPeca > perDescontoPecaGrupo)
                            {
                                isGrupoDesconto = true;
                            }
                        }
                        else
                        {
                            // Without the group rule, each part gets the full requested percent.
                            perDescontoPecaGrupo = PerDescontoPeca;
                        }

                        if (Verificar && PodeAtualizarItem(item.TipoServicoOs))
                        {
                            // Only rows whose TIPO_DESCONTO is G or N count, and a null type
                            // becomes '' and is left out. Example: rows worth 500 at a capped 8%
                            // add 40.00 to valorDesconto, which feeds the confirmation message
                            // below.
                            var total = Math.Round(DbContext.ExecuteScalar<decimal>(@"select coalesce(sum(QUANTIDADE * VAL_UNITARIO),0) as TotItem
                                                 from OFI_PECA_OS
                                                where EMPRESA = :Empresa
                                                  and REVENDA = :Revenda
                                                  and NRO_OS = :NroOs
                                                  and ITEM_ESTOQUE = :ItemEstoque
                                                  and coalesce(TIPO_DESCONTO, '') in ('G', 'N') ",
                                                new { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs, ItemEstoque = item.ItemEstoque }, DbTransaction) * (perDescontoPecaGrupo / 100), 2);

                            valorDesconto += total;
                        }



                        var departamentoBalcao = MelveLin.Pecas.Modulos.AtendimentoBalcaoModulo.GetDepartamentoSelecionado(Empresa, Revenda, Contato);
                        // The returned code selects the switch case below: 1 is the group or lot
                        // limit, 2 is the user limit, 3 is below cost, 4 is item not found. Any
                        // other value creates no entry.
                        var departamentoUtilizado = new PecAnalisaDescontoIndividual().AnalisaDescontoIndividual(Empresa,
                                                                                                                         Revenda,
                                                                                                                         Usuario,
                                                                                                                         departamentoBalcao.Departamento,
                                                                                                                         item.ItemEstoque,
                                                                                                                         (double)perDescontoPecaGrupo,
                                                                                                                         item.ValUnitario);
                        // A discount within the customer's own percentage clears codes 1, 2 and 4,
                        // but code 3 (below cost) is kept. Example: customer 10%, part at 8% with
                        // code 2 becomes 0, so no approval is requested.
                        if(perDescontoPecaGrupo <= percDescontoCliente && departamentoUtilizado != 3) {
                            departamentoUtilizado = 0;
                        }


                        // This is the unit price after the capped discount, rounded to 2 places.
                        // Example: 80 at 8% gives 73.60.
                        var valTotalItem = Math.Round(item.ValUnitario - (item.ValUnitario * (perDescontoPecaGrupo / 100)), 2);
                       
                        CalculaRentabilidades(valTotalItem,  item.ItemEstoque);

                        switch (departamentoUtilizado)
                        {
                            case 1:
                                // Group or lot limit exceeded: Funcao 2 with RetDesc 1.
                                aprovacoesParaCriar.Add(new ItemParaAprovacaoModel
                                {
                                    Empresa = Empresa,
                                    Revenda = Revenda,
                                    Contato = Contato,
                                    Usuario = Usuario,
                                    NroOs = Request.NroOs,
                                    Quantidade = item.Quantidade,
                                    ValUnitario = item.ValUnitario,
                                    PercentualSolicitado = (double)perDescontoPecaGrupo,
                                    TipoServicoOs = TipoServicoOs,
                                    Funcao = 2,
                                    RetDesc = 1,
                                    Tipo = 'P',
                                    CodItem = item.ItemEstoque,
                                    DesItem = item.ItemEstoquePub,
                                    Pergunta = $"Desconto para Item [{item.ItemEstoquePub}]\r\nUltrapassa limite do Grupo de Desconto/Lote Econômico!\r\nSolicitar autorização?",
                                    Mensagem = $"Desconto de {perDescontoPecaGrupo.ToString("N2")}% é MAIOR que o desconto [{ObterPercentualDesconto(item.ItemEstoque)}%] permitido para o grupo do Item/lote econômico.{Environment.NewLine}Item: {item.ItemEstoquePub} - QTD: {item.Quantidade}"
                                });
                                break;
                            case 2:
                                // User limit exceeded: also Funcao 2, told apart from case 1 only
                                // by RetDesc 2.
                                aprovacoesParaCriar.Add(new ItemParaAprovacaoModel
                                {
                                    Empresa = Empresa,
                                    Revenda = Revenda,
                                    Contato = Contato,
                                    Usuario = Usuario,
                                    NroOs = Request.NroOs,
                                    Quantidade = item.Quantidade,
                                    ValUnitario = item.ValUnitario,
                                    PercentualSolicitado = (double)perDescontoPecaGrupo,
                                    TipoServicoOs = TipoServicoOs,
                                    Funcao = 2,
                                    RetDesc = 2,
                                    Tipo = 'P',
                                    CodItem = item.ItemEstoque,
                                    DesItem = item.ItemEstoquePub,
                                    Pergunta = $"Desconto para Item [{item.ItemEstoquePub}]\r\nUltrapassa limite de Desconto do Usuário!\r\nSolicitar autorização?",
                                    Mensagem = $"Desconto de {perDescontoPecaGrupo.ToString("N2")}% é MAIOR que o desconto [{UsuariosModulo.MaximoPercentualDescontoUsuario(Usuario)}%] permitido para este usuário.{Environment.NewLine}Item: {item.ItemEstoquePub} - QTD: {item.Quantidade}"
                                });
                                break;
                            case 3:
                                // The price falls below cost, and this case is kept even within
                                // the customer's percentage.
                                aprovacoesParaCriar.Add(new ItemParaAprovacaoModel
                                {
                                    Empresa = Empresa,
                                    Revenda = Revenda,
                                    Contato = Contato,
                                    Usuario = Usuario,
                                    NroOs = Request.NroOs,
                                    Quantidade = item.Quantidade,
                                    ValUnitario = item.ValUnitario,
                                    PercentualSolicitado = (double)perDescontoPecaGrupo,
                                    TipoServicoOs = TipoServicoOs,
                                    Funcao = 4, //Solicitação de Preço Abaixo do Custo
                                    RetDesc = 3,
                                    Tipo = 'P',
                                    CodItem = item.ItemEstoque,
                                    DesItem = item.ItemEstoquePub,
                                    Pergunta = $"Desconto para Item [{item.ItemEstoquePub}]\r\nOcasiona preço final menor que o preço de custo!\r\nSolicitar autorização?",
                                    Mensagem = $"Desconto de {perDescontoPecaGrupo.ToString("N2")}% ocasiona preço final MENOR que o preço de custo.{Environment.NewLine}Item: {item.ItemEstoquePub} - QTD: {item.Quantidade}"
                                });
                                break;
                            case 4:
                                // Aborts the whole validation, so entries gathered for earlier
                                // parts are never submitted.
                                throw new BeltaroParametrosRequestInvalidos($"[Erro 2034] Item do Estoque não encontrado ou removido. Item: [{item.ItemEstoquePub}].");
                        }
                    }
                }

                // Both operands are bools, so & gives the same result as &&. The exception ends
                // the method here, skipping the services loop and any submission, so only a run
                // with Verificar false goes past this point.
                if (Verificar & isGrupoDesconto)
                {
                    var msgPerguntaDesconto = $"Com base no percentual do grupo de desconto/lote econômico dos itens, somente pode ser concedido o desconto de [{valorDesconto.ToString("N2")}]. Confirma ? ";
                    // Code 208 with a yes/no dialog carries the reduced total the group limits
                    // allow.
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", ConfiguracoesComunsDeDialogo.PerguntaSimNao(msgPerguntaDesconto));
                }

                foreach (var item in ServicosOs)
                {
                    // Services use the overload without an item code.
                    if (PermiteDesconto(item.AcrescimoDesconto, item.Kit))
                    {
                        // Read again for each service. It is compared with the normalized
                        // PerDescontoMo, not with PerDescontoMoTotal, which includes the promo.
                        var maxDescontoMo = (decimal)UsuariosModulo.MaximoPercentualDescontoMoUsuario(Usuario);
                        if (PerDescontoMo > maxDescontoMo)
                        {
                            // Every eligible service gets its own Funcao 52 entry, since one labor
                            // percentage covers them all.
                            aprovacoesParaCriar.Add(new ItemParaAprovacaoModel
                            {
                                Empresa = Empresa,
                                Revenda = Revenda,
                                Contato = Contato,
                                Usuario = Usuario,
                                NroOs = Request.NroOs,
                                Quantidade = item.Quantidade,
                                ValUnitario = item.ValServico,
                                PercentualSolicitado = (double)PerDescontoMo,
                                TipoServicoOs = TipoServicoOs,
                                Funcao = 52,
                                RetDesc = 2,
                                Tipo = 'S',
                                CodItem = item.Servico,
                                DesItem = $"{item.ModeloServico}-{item.Maodeobra}",
                                Pergunta = $"Desconto para Item [{$"{item.ModeloServico}-{item.Maodeobra}"}]\r\nUltrapassa limite de Desconto do Usuário!\r\nSolicitar autorização?",
                                Mensagem = $"Desconto de {PerDescontoMo.ToString("N2")}% é MAIOR que o desconto [{maxDescontoMo}%] permitido para este usuário.{Environment.NewLine}Serviço: {item.ModeloServico}-{item.Maodeobra} - {item.Descricao} - QTD: {item.Quantidade}"

                            });

                        }
                    }
                }
            }
            // Without this flag the gathered list is discarded, and the method only updates
            // members or throws.
            if (solicitaAprovacao)

            {
                // Reads the typed values from the parameter, so a part percent zeroed for lack of
                // a base still counts here.
                if ((Request.PerDescontoPeca > 0 || Request.ValDescontoPeca > 0 || Request.PerDescontoMo > 0 || Request.ValDescontoMo > 0))
                {
                    // Walks the distinct Funcao values in ascending order. The ToList copies let
                    // the body remove entries from aprovacoesParaCriar without invalidating the
                    // enumeration.
                    foreach (var funcao in aprovacoesParaCriar.OrderBy(x => x.Funcao).GroupBy(x => x.Funcao).Select(x => x.Key).ToList())
                    {
                        foreach (var desconto in aprovacoesParaCriar.Where(x => x.Funcao == funcao).ToList())
                        {
                            // Queried for each entry, though entries sharing a Funcao pass the
                            // same contact and function.
                            var solicitacoesAprovacao = gerAprovacaoModulo.VerificaAprovacao(Request.Empresa, Request.Revenda, Request.Contato, desconto.Funcao, DbTransaction);

                            // When there is no prior request for this function, the entry is
                            // always kept.
                            if (solicitacoesAprovacao != null)
                            {
                                if (desconto.Tipo == 'P')
                                {
                                    // An item is not requested again while a request for the same
                                    // function and contact is still pending, meaning Aprovado is
                                    // null. Each branch tests the same condition and differs only
                                    // in which requested discount field is set.
                                    if (Request.PerDescontoPeca > 0 && solicitacoesAprovacao.Where(x => x.Aprovado == null).FirstOrDefault() != null) { aprovacoesParaCriar.Remove(desconto); }
                                    else if (Request.ValDescontoPeca > 0 && solicitacoesAprovacao.Where(x => x.Aprovado == null).FirstOrDefault() != null) { aprovacoesParaCriar.Remove(desconto); }
                                }
                                else
                                {
                                    // Service entries apply the same pending test, keyed on the
                                    // labor fields of the incoming request.
                                    if (Request.PerDescontoMo > 0 && solicitacoesAprovacao.Where(x => x.Aprovado == null).FirstOrDefault() != null) { aprovacoesParaCriar.Remove(desconto); }
                                    else if (Request.ValDescontoMo > 0 && solicitacoesAprovacao.Where(x => x.Aprovado == null).FirstOrDefault() != null) { aprovacoesParaCriar.Remove(desconto); }
                                }
                            }

                        }
                    }
                }
                if (solicitaAprovacao && aprovacoesParaCriar.Count > 0)
                {
                    // Only entries left after the pending filter are sent, using Funcao and
                    // UsuarioAprovador from the incoming request.
                    gerAprovacaoModulo.SolicitaAprovacaoParaItens(aprovacoesParaCriar, Request.Funcao, Request.UsuarioAprovador, false, DbTransaction);
                }

            }
        }
    }
}
