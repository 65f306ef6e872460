/*
 * Checks a payment line against its sale before the form of payment is selected. It first works
 * out the payable balance from the sale's origin code. A value that would push the listed payments
 * above that balance, or a zero value or percentage, stops the call with an exception. The checks
 * that follow run in a fixed order, and most hand over to
 * GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao with a function number and a message: Deps
 * credit integration, term limits, minimum value, conditions needing approval, credit date, credit
 * limit and overdue debts. Operations of type 'O' skip the credit checks and go through the
 * additional-rate step instead. Every call ends by selecting the form of payment and applying the
 * discount-percentage block.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Oficina.NfRemessaCampo;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        /// <summary>
        /// item is both input and output: origin 28 rewrites NroOs and TipoServicoOS, and the later
        /// steps read the rewritten values.
        /// </summary>
        public void ValidacaoCondicaoPagamento(ValorPagamentoRequest item, IDbTransaction transaction = null)
        {
            // Stays 0 for any origin code not listed in the switch, so such a payment fails the
            // balance check below unless its service type starts with 'C'.
            decimal valorSaldo = 0m;
            switch (item.CodigoOrigem)
            {
                case 32:
                case 81:
                case 83:
                case 84:
                case 85:
                case 82:
                    // For these counter-sale origins, the balance is the contact's total from the
                    // counter module, plus the share of the additional fee when there is one.
                    valorSaldo = (decimal)atendimentoBalcaoModulo.RetornaValorRentabilidadeETotal(item.Empresa, item.Revenda, item.Contato).Valor;
                    double? valorTaxaAdicional = item.CondicaoSelecionada.ValorTaxaAdicional;
                    // A fee is added only when it is present and above zero.
                    if (valorTaxaAdicional.GetValueOrDefault() > 0.0 && valorTaxaAdicional.HasValue)
                    {
                        // The fee's share of this value is Valor × fee / (Diferenca + fee). For
                        // example, Valor 100, fee 10 and Diferenca 90 give 100 × 10 / 100 = 10,
                        // which is added to the balance.
                        decimal placeholder = (item.Valor * (decimal)item.CondicaoSelecionada.ValorTaxaAdicional!.Value) / (item.Diferenca + (decimal)item.CondicaoSelecionada.ValorTaxaAdicional!.Value);
                        valorSaldo += placeholder;
                    }

                    break;
                case 26:
                    {
                        // Total of the service order for the first letter of the type; a null type
                        // passes null.
                        valorSaldo = ofiOrdemServicoModulo.ValorTotalOSPorTipo(item.Empresa, item.Revenda, item.Contato, item.NroOs ?? 0, item.TipoServicoOS?[0]).ValorTotal;
                        // Unless the type is "F", the franchise items of an actual order (number
                        // above 0) are subtracted from the balance.
                        if (item.TipoServicoOS != "F" && (item.NroOs ?? 0) > 0)
                        {
                            valorSaldo -= ofiOrdemServicoModulo.ValorTotalFraquiaItensOS(item.Empresa, item.Revenda, item.NroOs ?? 0);
                        }

                        break;
                    }
                case 24:
                    {
                        DadosCondicoesPagamentoModel filtro = new DadosCondicoesPagamentoModel
                        {
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            Contato = item.Contato,
                            CodigoOrigem = item.CodigoOrigem,
                            Cliente = item.Cliente,
                            Usuario = item.Usuario
                        };
                        // The balance is the sum of TotalGeral over every budget the filter
                        // returns; when no budget is returned, it stays 0.
                        foreach (RetornoOrcamentoModel orcamento in RetornaDadosOrcamentoCondicoesPagamento(filtro))
                        {
                            valorSaldo += orcamento.TotalGeral;
                        }

                        break;
                    }
                case 27:
                    {
                        ValorTotalAuxiliarModel valorTotalAuxiliarModel = new OfiLiberaAtendimentoModulo().BuscaValorAtendimento(item.Empresa, item.Revenda, item.Contato);
                        // The parts total and the services total each go through Arredonda(2)
                        // before being added, and a null total counts as 0.
                        valorSaldo = valorTotalAuxiliarModel.ValorTotalPecas?.Arredonda(2) ?? 0;
                        valorSaldo += valorTotalAuxiliarModel.ValorTotalServicos?.Arredonda(2) ?? 0;
                        break;
                    }
                case 28:
                    {
                        // Origin 28 computes the balance the same way as 26, but keeps the lookup
                        // result so its order numbers can be reused.
                        OfiValorOrdemServicoDoContatoModel ofiValorOrdemServicoDoContatoModel = ofiOrdemServicoModulo.ValorTotalOSPorTipo(item.Empresa, item.Revenda, item.Contato, item.NroOs ?? 0, item.TipoServicoOS?[0]);
                        valorSaldo = ofiValorOrdemServicoDoContatoModel.ValorTotal;
                        if (item.TipoServicoOS != "F" && (item.NroOs ?? 0) > 0)
                        {
                            valorSaldo -= ofiOrdemServicoModulo.ValorTotalFraquiaItensOS(item.Empresa, item.Revenda, item.NroOs ?? 0);
                        }

                        // Takes the first order number the lookup returns and writes it back to
                        // item, so ListaPagamentos, TotalAPrazo and the later checks see it.
                        item.NroOs = int.Parse(ofiValorOrdemServicoDoContatoModel.NumerosOrdemServico![0]);
                        if (item.TipoServicoOS != "F")
                        {
                            // Except for type "F", the service type is replaced by the one found
                            // for the contact, which also decides whether the 'C' exemption below
                            // applies.
                            item.TipoServicoOS = RetornarTipoServicoOS(item.Empresa, item.Revenda, item.Contato).ToString();
                        }

                        break;
                    }
                case 91:
                    // Origin 91 gets a balance only for type 'C', and that type is also exempt
                    // from the balance check; any other type keeps a balance of 0 and fails it.
                    if (item.TipoServicoOS![0] == 'C')
                    {
                        valorSaldo = item.Valor;
                    }

                    break;
                case 18:
                case 40:
                case 50:
                case 8:
                    // These origins use the entered value as the balance, so only the payments
                    // already listed can push the total above it.
                    valorSaldo = item.Valor;
                    break;
            }

            // For example, with a balance of 500, payments already listed of 400 and this value of
            // 150, the total is 550 > 500 and the call stops; a percentage above 100 also stops it
            // whatever the value.
            if (item.TipoServicoOS?[0] != 'C' && ((ListaPagamentos(item).ValorTotal + item.Valor) > valorSaldo || item.Percentual > 100.0))
            {
                throw new ExceptionManager.BeltaroException("Valor informado é maior que saldo para pagamento");
            }

            // Rejects the line when either the value or the percentage is exactly zero.
            if (item.Valor == 0.0m || item.Percentual.Equals(0.0))
            {
                throw new ExceptionManager.BeltaroException(" É necessário que o valor ou porcentagem seja maior que 0");
            }

            // A condition with no setting counts as 'N', so the PAC number is required only when
            // the setting is 'S'.
            char requisitarNroPac = item.CondicaoSelecionada.RequisitarNroPac ?? 'N';
            ValidaPagamento(item, requisitarNroPac == 'S');
            // Worked out here but used only at the end, when the form of payment is selected.
            int selecaoCondicao = VerificaSePodeSelecionarMaisDeUmaCondicao(item, transaction);
            // When the branch's term-sale block is on, a foreign customer without a CPF is checked
            // before any credit rule runs.
            char bloqueioVendaAPrazo = GerRevendaModulo.BuscaDadosRevenda(item.Empresa, item.Revenda).BloqueioVendaAPrazo ?? 'N';
            if (bloqueioVendaAPrazo == 'S')
            {
                VerificaVendaClienteExteriorSemCPF(item);
            }

            VerificaValorMinimoCondicao(item, transaction);
            VerificaValorMinimoFaturamentoETransacao(item, transaction);
            // The item itself is the parameter object, so :TipoTransacao binds to
            // item.TipoTransacao.
            char tipoFatTransacao = base.DbContext.ExecuteScalar<char>("SELECT TIPO FROM FAT_TIPO_TRANSACAO WHERE TIPO_TRANSACAO = :TipoTransacao", item, transaction);
            // Deps integration runs only for origin 32 with transaction type 'S', and only when
            // the integration applies to this customer. For this cast and the later ones, the
            // selected condition must be a PecConsultaCondicoesPagamentoAtendimentoBalcaoModel at
            // run time.
            if (item.CodigoOrigem == 32 && tipoFatTransacao == 'S' && new GerIntegraDepsModulo().UtilizaIntegracaoDeps(item.Empresa, item.Revenda, item.Cliente, ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).VerificaCreditoDeps, item.Contato))
            {
                bool isVendedorPermitido = UsuariosModulo.VerificaFuncao(item.Usuario, 947).UsuarioPossuiFuncao == "S";
                if (!string.IsNullOrEmpty(item.RetornoDeps))
                {
                    // Normalizes the reply so the phrase test ignores case and line layout; for
                    // example, "ok|cliente" becomes "OK CLIENTE".
                    string retornoDeps = item.RetornoDeps.ToUpper().Replace("|", " ");
                    retornoDeps = retornoDeps.Replace("\n", " ");
                    List<VerificarAprovacaoModel> aprovacoes = new GerAprovacaoModulo().VerificaAprovacao(item.Empresa, item.Revenda, item.Contato, 947);
                    // A clean reply for a seller who lacks function 947 and has no approval on
                    // record is logged as an approval already granted ('S'), with the user's
                    // manager as approver, so no question is raised.
                    if (retornoDeps.Contains("OK CLIENTE") && !isVendedorPermitido && (aprovacoes == null || aprovacoes.Count <= 0))
                    {
                        int? nroUsuarioAprovador = UsuariosModulo.BuscaGerenteUsuario(item.Usuario);
                        GerAprovacaoModel setGerAprovacaoModel = new GerAprovacaoModel
                        {
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            NumeroSolicitacaoAprovacao = -1L,
                            Contato = item.Contato,
                            Funcao = 947,
                            TipoOperacao = 'P',
                            UsuarioSolicitante = item.Usuario,
                            UsuarioAprovador = nroUsuarioAprovador,
                            PercentualAprovado = 0.0,
                            PercentualSolicitado = 0.0,
                            ValorAprovado = 0.0m,
                            ValorSolicitado = item.Valor,
                            ObservacaoIda = "Integração Deps: " + retornoDeps.Trim(),
                            ObservacaoVolta = "",
                            Aprovado = 'S'
                        };
                        GerAprovacaoModulo.GravaSolicitacaoAprovacao(setGerAprovacaoModel);
                    }
                    else
                    {
                        // Every other case, including a seller who holds function 947 or approvals
                        // already on record, goes through the approval check for 947 with the Deps
                        // reply as the note.
                        string msgMensagem = "Cliente com restrição de crédito, informado pela Integração Deps. Deseja Solicitar Autorização?";
                        GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(item.Empresa, item.Revenda, item.Contato, item.Usuario, 947, msgMensagem, true, null, -1L, 'P', null, null, item.Valor, item.Valor, "Integração Deps: " + retornoDeps.Trim(), true, ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).Condicao);
                    }
                }
            }

            // True when the parameter for checking credit at closing is off; the minimum-value and
            // credit-limit blocks below run only in that case.
            bool naoVerificaCreditoEncerramento = !PecParametroModulo.GetParametroVerificaCreditoEncerramento(item.Empresa, item.Revenda);
            // Operations of type 'O' skip every term and credit check here and go through the rate
            // step further down instead.
            if (item.TipoOperacao != 'O')
            {
                // The financial and credit parameters are read once here and reused by the blocks
                // below.
                FinParametroModel finParametroModel = ObterDadosFinParametro(item.Empresa, item.Revenda, (DbTransaction)transaction);
                PecParametroAuxiliarCondicaoPagamentoModel pecParametroAuxiliarCondicaoPagamentoModel = PecParametroModulo.RetornaDadosCredito(item.Empresa, item.Revenda);
                // Runs only when the minimum, the maximum and the days are all set; for example,
                // limits of 30 to 60 with 75 days are out of range.
                if (item.CondicaoSelecionada.DiasMinimo.HasValue && item.CondicaoSelecionada.DiasMaximo.HasValue && item.NumeroDeDias.HasValue && (item.NumeroDeDias < item.CondicaoSelecionada.DiasMinimo || item.NumeroDeDias > item.CondicaoSelecionada.DiasMaximo))
                {
                    // For a non-expense note whose condition applies the limits to expenses,
                    // out-of-range days are a hard error; otherwise they go to approval under
                    // function 318.
                    if (!item.NotaDespesa && item.CondicaoSelecionada.UsaLimiteDiasDespesas == 'S')
                    {
                        throw new ExceptionManager.BeltaroException($"[Erro 2325] Prazo fora dos limites da condição de pagamento");
                    }

                    int nroEmpresa = item.Empresa;
                    int nroUnidadeFaturamento = item.Revenda;
                    long numeroOrcamento = item.Contato;
                    int usuarioAutenticado = item.Usuario;
                    int funcao = 318;
                    string msgMensagem2 = "Prazo fora dos limites da condição de pagamento. Solicitar autorização?";
                    bool autorizaConsulta = true;
                    int? nroUsuarioAprovador = null;
                    long? numeroSolicitacao = -1L;
                    // The origin letter comes from the item's origin, unlike the fixed 'P' used by
                    // the other requests in this method.
                    char origem = SelPecaPaiOrigemModulo.TestaOrigem(item).RetornaOrigem();
                    double? percentualSolicitado = null;
                    double? percentualAprovado = null;
                    decimal? valorSolicitado = null;
                    decimal? valorAprovado = null;
                    string observacao = "Aprovação para inclusão de Despesas, pois a Data de Vencimento está fora do limite estipulado no cadastro da condição de Pagamento nos campos Mínimo e Máximo";
                    bool manterAprovado = true;
                    int? condicao = null;
                    int? prazoSolicitado = null;
                    GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(nroEmpresa, nroUnidadeFaturamento, numeroOrcamento, usuarioAutenticado, funcao, msgMensagem2, autorizaConsulta, nroUsuarioAprovador, numeroSolicitacao, origem, percentualSolicitado, percentualAprovado, valorSolicitado, valorAprovado, observacao, manterAprovado, condicao, null, prazoSolicitado);
                }

                // Applies only when the check at closing is off, the condition blocks credit and
                // the payment type is 'F' or 'N'.
                if (naoVerificaCreditoEncerramento && ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).BloqueiaCredito == 'S' && (((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).TipoPagamento == 'F' || ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).TipoPagamento == 'N'))
                {
                    // Skipped when the transaction's subtype is 'D'; otherwise, a value below the
                    // condition's minimum asks for approval under function 374.
                    if (AtendimentoBalcaoModulo.BuscaDadosTransacao(item.TipoTransacao).SubTipoTransacao != 'D')
                    {
                        decimal valorMinimo = BuscaValorMinimo(item.Empresa, ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).Condicao, transaction);
                        if (item.Valor < valorMinimo)
                        {
                            string msgValorMinimo = string.Format("Valor mínimo para faturamento é [{0}]. Solicitar autorização?", valorMinimo);
                            GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(item.Empresa, item.Revenda, item.Contato, item.Usuario, 374, msgValorMinimo, true, null, -1L, 'P', null, null, null, null, "", true, null, null, null);
                        }
                    }
                }

                char tipoTransacaoCondicao = base.DbContext.ExecuteScalar<char>("SELECT TIPO FROM FAT_TIPO_TRANSACAO WHERE TIPO_TRANSACAO = :TipoTransacao", item, transaction);
                bool isVendedorPermitido2 = UsuariosModulo.VerificaFuncao(item.Usuario, 169).UsuarioPossuiFuncao == "S";
                // A condition marked for approval needs it unless the transaction type is 'E' or
                // the user holds function 169.
                if (item.CondicaoSelecionada.SolicitaAprovacao == 'S' && tipoTransacaoCondicao != 'E' && !isVendedorPermitido2)
                {
                    int empresa = item.Empresa;
                    int cliente = item.Cliente;
                    int condicao2 = ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).Condicao;
                    char? preLiberada = base.DbContext.ObterScalar<char?>("SELECT PRE_LIBERADA FROM FAT_CLIENTE_PAGTO WHERE EMPRESA = :Empresa AND CLIENTE = :Cliente AND CONDICAO = :Condicao", new
                    {
                        Empresa = empresa,
                        Cliente = cliente,
                        Condicao = condicao2
                    });
                    // A customer with the condition pre-released ('S') skips the request; a
                    // missing row gives null and still asks for approval under 169.
                    if (preLiberada != 'S')
                    {
                        int nroEmpresa2 = item.Empresa;
                        int nroUnidadeFaturamento2 = item.Revenda;
                        long numeroOrcamento2 = item.Contato;
                        int usuarioAutenticado2 = item.Usuario;
                        int funcaoUtilizarCondPgt = 169;
                        string msgMensagem3 = "Esta condição de pagamento necessita de aprovação. Deseja solicitar?";
                        bool autorizaConsulta2 = true;
                        int? nroUsuarioAprovador2 = null;
                        long? numeroSolicitacao2 = -1L;
                        char origem2 = 'P';
                        double? percentualSolicitado2 = null;
                        double? percentualAprovado2 = null;
                        decimal? valorSolicitado2 = item.Valor;
                        decimal? valorAprovado2 = item.Valor;
                        string observacao2 = $"Aprovação para utilização da condição de pagamento [{((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).Condicao}] - [APROVAÇÃO DE CONDIÇÃO DE PAGAMENTO] Valor: {item.Valor} Data Base: {DateTime.Now}";
                        bool manterAprovado2 = true;
                        int? condicao3 = ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).Condicao;
                        int? prazoSolicitado2 = null;
                        GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(nroEmpresa2, nroUnidadeFaturamento2, numeroOrcamento2, usuarioAutenticado2, funcaoUtilizarCondPgt, msgMensagem3, autorizaConsulta2, nroUsuarioAprovador2, numeroSolicitacao2, origem2, percentualSolicitado2, percentualAprovado2, valorSolicitado2, valorAprovado2, observacao2, manterAprovado2, condicao3, null, prazoSolicitado2);
                    }
                }

                // The internal-order customer from OFI_PARAMETRO, or 0 when unset, is exempt from
                // the credit checks below.
                int clienteOsInterna = base.DbContext.ExecuteScalar<int?>("select CLIENTE_OS_INTERNA from OFI_PARAMETRO op where EMPRESA = :Empresa and REVENDA = :Revenda", item, transaction) ?? 0;
                if (((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).BloqueiaCredito == 'S' && naoVerificaCreditoEncerramento && clienteOsInterna != item.Cliente)
                {
                    bool integracaoSap = base.DbContext.ExecuteScalar<char?>("Select INTEGRACAO_SAP from GER_EMPRESA where EMPRESA = :Empresa", new { Empresa = item.Empresa }, transaction) == 'S';
                    bool ignoraIntegracaoSap = true;
                    DadosClienteAtendimentoBalcao dadosClienteAtendimentoBalcao = BuscaDadosCliente(item.Cliente, (DbTransaction)transaction);
                    // The group's credit date takes precedence; the customer's own date is used
                    // only when the group has none.
                    DateTime? dataLimiteCredito = ((!dadosClienteAtendimentoBalcao.DataLimiteCreditoGrupo.HasValue) ? dadosClienteAtendimentoBalcao.DataLimiteCredito : dadosClienteAtendimentoBalcao.DataLimiteCreditoGrupo);
                    char? limiteCreditoMensal = finParametroModel.LimiteCreditoMensal;
                    bool limitePorMes = limiteCreditoMensal.GetValueOrDefault() == 'S';
                    // A credit date earlier than today, compared by day only, asks for approval
                    // under function 644; when there is no date, this check is skipped.
                    if (dataLimiteCredito.HasValue && DateTime.Now.Date > dataLimiteCredito!.Value.Date)
                    {
                        int nroEmpresa3 = item.Empresa;
                        int nroUnidadeFaturamento3 = item.Revenda;
                        long numeroOrcamento3 = item.Contato;
                        int usuarioAutenticado3 = item.Usuario;
                        int funcao2 = 644;
                        string msgMensagem4 = $"Data de Limite de Crédito informada [{dataLimiteCredito!.Value.Date}] é inferior a Data de Processamento.\r\nDeseja Solicitar Autorização?";
                        bool autorizaConsulta3 = true;
                        int? nroUsuarioAprovador3 = null;
                        long? numeroSolicitacao3 = -1L;
                        char origem3 = 'P';
                        double? percentualSolicitado3 = 0.0;
                        double? percentualAprovado3 = 0.0;
                        decimal? valorSolicitado3 = item.Valor;
                        decimal? valorAprovado3 = item.Valor;
                        string observacao3 = $"Data de Limite de Crédito informada [{dataLimiteCredito!.Value.Date}] é inferior a Data de Processamento.\r\nDeseja Solicitar Autorização?";
                        bool manterAprovado3 = true;
                        int? condicao4 = null;
                        int? prazoSolicitado3 = null;
                        GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(nroEmpresa3, nroUnidadeFaturamento3, numeroOrcamento3, usuarioAutenticado3, funcao2, msgMensagem4, autorizaConsulta3, nroUsuarioAprovador3, numeroSolicitacao3, origem3, percentualSolicitado3, percentualAprovado3, valorSolicitado3, valorAprovado3, observacao3, manterAprovado3, condicao4, null, prazoSolicitado3);
                    }

                    List<ParcelaCondicaoPagamento> parcelas = new List<ParcelaCondicaoPagamento>();

                    // With monthly credit limits, the value is split into the condition's
                    // installments; otherwise a single installment carries the whole value, with
                    // -1 days when the item has none.
                    if (limitePorMes)
                    {
                        parcelas.AddRange(SeparaParcelas(item.Empresa, item.Valor, ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).Condicao, item.NumeroDeDias ?? -1, transaction));
                    }
                    else
                    {
                        parcelas.Add(new ParcelaCondicaoPagamento
                        {
                            Dias = item.NumeroDeDias ?? -1,
                            Valor = item.Valor
                        });
                    }

                    // Term amount already launched for this contact and order, read after origin
                    // 28 may have rewritten item.NroOs and TipoServicoOS.
                    decimal valorLancado = TotalAPrazo(item.Empresa, item.Revenda, item.Contato, item.NroOs, item.TipoServicoOS, transaction);
                    decimal? aPrazo = null;
                    decimal? vencido = null;
                    // Fills aPrazo and vencido by reference for the given installments; a null
                    // result counts as 0 in the sums below.
                    FuncoesGerais.VerificaCreditoClienteB(item.Empresa, item.Revenda, item.Contato, 1, 0, item.Cliente, 1, "", DateTime.Now, ref aPrazo, ref vencido, parcelas);
                    aPrazo = aPrazo.GetValueOrDefault(0m);
                    vencido = vencido.GetValueOrDefault(0m);
                    bool origemPecas = SelPecaPaiOrigemModulo.TestaOrigem(item).VerificaOrigemPecas();
                    bool verificaCreditoEncerramento = pecParametroAuxiliarCondicaoPagamentoModel.VerificaCreditoEncerramento;
                    // Equivalent to: not a parts origin, or the credit-at-closing parameter is
                    // off.
                    if (!origemPecas || (origemPecas && !verificaCreditoEncerramento))
                    {
                        parcelas.ForEach(delegate (ParcelaCondicaoPagamento parcela)
                        {
                            // Each installment is tested on its own. For example, a limit of 1000
                            // with 600 on term, 0 overdue, 200 launched and an installment of 300
                            // gives 1100 and asks for approval under function 38.
                            decimal? totalGeral = aPrazo + vencido + valorLancado + parcela.Valor;
                            if (totalGeral > (dadosClienteAtendimentoBalcao.LimiteCredito ?? 0m))
                            {
                                string msgMensagem5 = string.Format("Limite do Cliente [{0}] \r\nTotal de Compras Anteriores a Prazo [{1}] \r\nTotal desta Compra [{2}] \r\nTotal Geral de Compras a Prazo [{3}] \r\nDeseja Solicitar Autorização?", dadosClienteAtendimentoBalcao.LimiteCredito ?? 0m, aPrazo + vencido + valorLancado, item.Valor, totalGeral);
                                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(item.Empresa, item.Revenda, item.Contato, item.Usuario, 38, msgMensagem5, true, null, -1L, 'P', 0.0, 0.0, item.Valor, item.Valor, msgMensagem5, true, ((PecConsultaCondicoesPagamentoAtendimentoBalcaoModel)item.CondicaoSelecionada).Condicao);
                            }
                        });
                        // When the financial parameters have no DiasBloqueioCredito, the overdue
                        // check below never fires.
                        int? diasBloqueioCredito = finParametroModel.DiasBloqueioCredito;
                        bool isUsaDiasBloqueioCredito = diasBloqueioCredito.HasValue;
                        bool consultaSomenteBloqueioCredito = false;
                        // A second call, with 4 in place of 1, refreshes aPrazo and vencido. A
                        // result of 4, together with a set DiasBloqueioCredito and an overdue
                        // amount above 0, asks for approval under function 61.
                        if ((FuncoesGerais.VerificaCreditoClienteB(item.Empresa, item.Revenda, item.Contato, 1, 0, item.Cliente, 4, "", DateTime.Now, ref aPrazo, ref vencido) == 4 && isUsaDiasBloqueioCredito && !consultaSomenteBloqueioCredito && vencido > 0.0m) || (integracaoSap && !ignoraIntegracaoSap))
                        {
                            int nroEmpresa4 = item.Empresa;
                            int nroUnidadeFaturamento4 = item.Revenda;
                            long numeroOrcamento4 = item.Contato;
                            int usuarioAutenticado4 = item.Usuario;
                            int funcao3 = 61;
                            // Uses the overdue amount as refreshed by the second call, not the one
                            // from the installment check.
                            string msgMensagem6 = $"Cliente possui duplicatas em atraso, no valor de [{vencido}]. Deseja Solicitar Autorização?";
                            bool autorizaConsulta4 = true;
                            int? nroUsuarioAprovador4 = null;
                            long? numeroSolicitacao4 = -1L;
                            char origem4 = 'P';
                            double? percentualSolicitado4 = 0.0;
                            double? percentualAprovado4 = 0.0;
                            decimal? valorSolicitado4 = item.Valor;
                            decimal? valorAprovado4 = item.Valor;
                            string observacao4 = "Aprovação para venda a prazo para cliente com débito. Valor do débito" + vencido;
                            bool manterAprovado4 = true;
                            int? condicao5 = null;
                            int? prazoSolicitado4 = null;
                            GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(nroEmpresa4, nroUnidadeFaturamento4, numeroOrcamento4, usuarioAutenticado4, funcao3, msgMensagem6, autorizaConsulta4, nroUsuarioAprovador4, numeroSolicitacao4, origem4, percentualSolicitado4, percentualAprovado4, valorSolicitado4, valorAprovado4, observacao4, manterAprovado4, condicao5, null, prazoSolicitado4);
                        }
                    }
                }
            }

            if (item.TipoOperacao == 'O')
            {
                // Null settings count as 'N' and 0 when deciding whether the additional rate
                // applies; when it does, the payments are updated.
                char utilizaTaxaAcessorios = item.CondicaoSelecionada.UtilizaTaxaAcessorios ?? 'N';
                double percentualTaxaAdicional = item.CondicaoSelecionada.PercentualTaxaAdicional ?? 0.0;
                if (UtilizaTaxa(utilizaTaxaAcessorios, percentualTaxaAdicional, item.Cliente, transaction))
                {
                    AtualizaPagamentos();
                }
            }

            // Uses the selection rule computed near the start, after every check above has passed.
            SelecionarFormaPagamento(item, selecaoCondicao, transaction);
            // As the last step, applies the discount-percentage block for the whole contact, built
            // from empresa, revenda, contato and the operation type.
            new PecPagtoDescGrpdptoModulo().BloquearVendaPercentualDescontoCondicaoPagamento(new DadosAtendimentoModel
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Contato = item.Contato,
                TipoOperacao = item.TipoOperacao
            });
        }
    }
}
