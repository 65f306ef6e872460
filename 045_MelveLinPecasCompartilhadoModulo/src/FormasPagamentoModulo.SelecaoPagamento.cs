/*
 * Validates and records the payment conditions chosen for counter sales and service orders. Each
 * rule reads a single value from configuration or sales tables through DbContext scalar queries. A
 * failed rule either throws a BeltaroException, mostly with status 412, or calls
 * GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao with a function code and a message, some of
 * it built by RetornaMensagemObservacao. SelecionarFormaPagamento turns away advance-type
 * conditions ('A'), checks service orders for duplicates and then inserts the payment.
 * SelecionarFormaPagamentoAdiantamento handles the advances themselves: it checks the selected
 * amounts, asks for approval 770 and inserts one row per selected title. Optional IDbTransaction
 * arguments are passed on to the queries.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using System;
using Microsoft.AspNetCore.Http;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        /// <summary>
        /// True only when the parameter row holds 'S'; a missing row or a null flag defaults to 'N'
        /// and gives false.
        /// </summary>
        private bool TemLimiteCreditoCondPag(int empresa, int revenda)
        {
            var Consultar = $@"SELECT LIMITE_CREDITO_COND_PAG FROM PEC_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            { return DbContext.ObterScalar<char?>(Consultar, new { empresa, revenda }).GetValueOrDefault('N') == 'S'; }
        }

        /// <summary>
        /// Sums the values already recorded under credit-type conditions (TIPO_PAGTO N, F or P).
        /// Without an OS it reads the contact's rows with origin 'P'; with an OS it reads that OS
        /// and service type's rows with origin 'G'. A null sum, as when there are no rows, becomes
        /// 0.
        /// </summary>
        internal decimal TotalAPrazo(int empresa, int revenda, long contato, long? nroOs, string tipoServicoOS, IDbTransaction transaction = null)
        {
            var query = $@"Select SUM(OFP.VALOR) Valor 
                          from OFI_FORMA_PAGAMENTO OFP
                    inner join FAT_CONDICAO_PAGAMENTO FCP on (OFP.EMPRESA = FCP.EMPRESA
                                                          and OFP.CONDICAO = FCP.CONDICAO)
                         where OFP.EMPRESA = :Empresa 
                           and OFP.REVENDA = :Revenda 
                           and OFP.CONTATO = :Contato 
                           and FCP.TIPO_PAGTO in ('N', 'F', 'P')
                           and OFP.ORIGEM = 'P'";
            #region Se for ordem de serviço
            // Replaces the contact query outright, so an OS total never includes contact-level
            // rows.
            if (nroOs != null)
            {
                query = $@"Select SUM(OFPO.VALOR) Valor 
                          from OFI_FORMA_PAGAMENTO_OS OFPO
                    inner join FAT_CONDICAO_PAGAMENTO FCP on (OFPO.EMPRESA = FCP.EMPRESA
                                                          and OFPO.CONDICAO = FCP.CONDICAO)
                         where OFPO.EMPRESA = :Empresa 
                           and OFPO.REVENDA = :Revenda 
                           and OFPO.NRO_OS = :NroOs 
                           and OFPO.TIPO_SERVICO_OS = :TipoServicoOS 
                           and FCP.TIPO_PAGTO in ('N', 'F', 'P')
                           and OFPO.ORIGEM = 'G'";
            }
            #endregion

            // One parameter object serves both queries. A null nroOs is sent as 0, and only the OS
            // query reads it.
            return DbContext.ObterScalar<decimal?>(query, new { empresa, revenda, contato, NroOs = nroOs.GetValueOrDefault(), tipoServicoOS }, transaction).GetValueOrDefault();
        }

        private long ObterNroOSAutoshop(int empresa, int revenda, long contato)
        {
            var query = @"select NRO_OS from OFI_ORDEM_SERVICO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";

            return this.DbContext.ObterScalar<long>(query, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Builds the observation text sent with an approval request, chosen by the function code.
        /// Codes with no case return an empty string.
        /// </summary>
        public string RetornaMensagemObservacao(SolicitaAutorizacaoModel item, int condicao, int cliente)
        {
            switch (item.Funcao)
            {
                case 169://[APROVAÇÃO DE CONDIÇÃO DE PAGAMENTO]
                    return $"Aprovação para utilização da condição de pagamento [{condicao}] - [APROVAÇÃO DE CONDIÇÃO DE PAGAMENTO] Valor: {item.ValorTotal} Data Base: {DateTime.Now}";

                case 38://[VENDAS A CRÉDITO]
                    var finParametro = this.ObterDadosFinParametro(item.Empresa, item.Revenda);
                    var clienteAtendimentoBalcao = this.BuscaDadosCliente(cliente);

                    // With the monthly-limit flag 'S', the purchase is split into installments by
                    // SeparaParcelas. Otherwise a single entry with Dias -1 carries the whole
                    // value.
                    var isCreditoPorParcela = finParametro.LimiteCreditoMensal == 'S';
                    var parcelas = new List<ParcelaCondicaoPagamento>();
                    if (isCreditoPorParcela)
                    {
                        parcelas.AddRange(this.SeparaParcelas(item.Empresa, item.ValorTotal, condicao, -1));
                    }
                    else
                    {
                        parcelas.Add(new ()
                        {
                            Dias = -1,
                            Valor = item.ValorTotal
                        });
                    }

                    // The default is origin 'P' with no OS. AutoShop contacts use their service
                    // order number and the workshop service type, so TotalAPrazo reads the OS rows
                    // instead.
                    long? nroOs = null;
                    var tipoOs = 'P';
                    if (item.CodigoOrigem == (int)FuncaoOrigemContato.AutoShop)
                    {
                        nroOs = this.ObterNroOSAutoshop(item.Empresa, item.Revenda, item.Contato);
                        tipoOs = OfiOrdemServicoModulo.TIPO_SERVICO_OFICINA;
                    }

                    var totalAPrazo = this.TotalAPrazo(item.Empresa, item.Revenda, item.Contato, nroOs, tipoOs.ToString());

                    #region Totais de crédito
                    decimal? limiteGrupoUtilizado = null;
                    decimal? limiteClienteUtilizado = null;
                    // Fills both ref totals for the group and client credit already used, and
                    // receives the installment list.
                    MelveLin.Geral.FuncoesGerais.VerificaCreditoClienteB(item.Empresa, item.Revenda, item.Contato, 1, 0, cliente, 1, "", DateTime.Now, ref limiteGrupoUtilizado, ref limiteClienteUtilizado, parcelas);

                    // A null total becomes zero so that the sum below cannot turn null.
                    limiteGrupoUtilizado ??= 0m;
                    limiteClienteUtilizado ??= 0m;
                    #endregion

                    var primeiraParcela = parcelas.First();
                    // Adds the first installment, not the full purchase. Example: group 100,
                    // client 50, earlier credit 200 and a first installment of 300 give 650.
                    var totalReservado = limiteGrupoUtilizado + limiteClienteUtilizado + totalAPrazo + primeiraParcela.Valor;
                    const string msg = "Limite do Cliente [{0}] \r\nTotal de Compras Anteriores a Prazo [{1}] \r\nTotal desta Compra [{2}] \r\nTotal Geral de Compras a Prazo [{3}] \r\nDeseja Solicitar Autorização?";
                    
                    // The purchase line shows item.ValorTotal, and Replace removes the closing
                    // question, so the text ends after the general total line.
                    return string.Format(msg, clienteAtendimentoBalcao.LimiteCredito.GetValueOrDefault(), limiteGrupoUtilizado + limiteClienteUtilizado, item.ValorTotal, totalReservado).Replace("Deseja Solicitar Autorização?", "");

                case 644://Controle de limite por data de inadimplência
                    var dadosCliente = this.BuscaDadosCliente(cliente);
                    // The group date comes first and the customer date is the fallback; if both
                    // are null, .Value throws InvalidOperationException.
                    var dataLimiteCreditoGrupo = dadosCliente.DataLimiteCreditoGrupo ?? dadosCliente.DataLimiteCredito;
                    return $"Data de Limite de Crédito informada [{dataLimiteCreditoGrupo!.Value}] é inferior a Data de Processamento.\r\nDeseja Solicitar Autorização?";

                case 318://Aprovação para inclusão de Despesas, pois a Data de Vencimento está fora do limite estipulado no cadastro da condição de Pagamento nos campos Mínimo e Máximo
                    return "Aprovação para inclusão de Despesas, pois a Data de Vencimento está fora do limite estipulado no cadastro da condição de Pagamento nos campos Mínimo e Máximo";

                case 61:
                    decimal? limiteGrupoUtilizado1 = null;
                    decimal? limiteClienteUtilizado1 = null;
                    // Uses mode 4 and no installment list, unlike case 38; only the client total
                    // is used afterwards.
                    MelveLin.Geral.FuncoesGerais.VerificaCreditoClienteB(item.Empresa, item.Revenda, item.Contato, 1, 0, cliente, 4, "", DateTime.Now, ref limiteGrupoUtilizado1, ref limiteClienteUtilizado1);

                    // The client's used total is appended to the text; a null total adds nothing.
                    return $"Aprovação para venda a prazo para cliente com débito. Valor do débito" + limiteClienteUtilizado1;

                default:
                    return "";
            }
        }

        /// <summary>
        /// Origin 'O' is fixed for function 770 (advances); every other function takes its origin
        /// from SelPecaPaiOrigemModulo. The payment condition is passed as the last argument, and
        /// the observation text comes from RetornaMensagemObservacao.
        /// </summary>
        public string SolicitaAutorizacao(SolicitaAutorizacaoModel item, int condicao, int cliente)
        {
            return GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(item.Empresa, item.Revenda, item.Contato, item.Usuario, item.Funcao, null, true, item.UsuarioAprovador, -1L, item.Funcao == 770 ? 'O' : SelPecaPaiOrigemModulo.TestaOrigem(item).RetornaOrigem(), null, null, item.ValorTotal, item.ValorTotal, RetornaMensagemObservacao(item, condicao, cliente), true, /*id_excessao*/ condicao);
        }

        public bool UtilizaTaxa(char utilizaTaxaAcessorios, double percentualTaxaAdicional, int cliente, IDbTransaction? transaction = null)
        {
            // All three must hold. The customer query runs first, even when the flag or the
            // percentage would already fail.
            return PermiteTaxaAdicional(cliente,transaction) && utilizaTaxaAcessorios == 'S' && percentualTaxaAdicional > 0;
        }

        public bool PermiteTaxaAdicional(int cliente, IDbTransaction? transaction = null)
        {
            string consultar = "SELECT COBRA_TAXA FROM FAT_CLIENTE  WHERE CLIENTE = :Cliente";
            return DbContext.ExecuteScalar<char>(consultar, new { Cliente = cliente}, transaction) == 'S';
        }

        /// <summary>
        /// Asks for approval 489 when the condition blocks discounts ('S'), the counter items carry
        /// a positive discount total and the transaction subtype is not 'D'. A missing flag counts
        /// as 'N'.
        /// </summary>
        public void VerificaValorMinimoFaturamentoETransacao(ValorPagamentoRequest item,IDbTransaction transaction = null)
        {
            var queryValidacaoAutorizacaoEstoqueMinimo = @"SELECT BLOQUEAR_DESCONTO from FAT_CONDICAO_PAGAMENTO where EMPRESA = :Empresa and CONDICAO = :Condicao";
            var validacao = DbContext.ExecuteScalar<char?>(queryValidacaoAutorizacaoEstoqueMinimo, new { item.Empresa, item.CondicaoSelecionada.Condicao },transaction: transaction).GetValueOrDefault('N') == 'S';

            var queryDesconto = "select sum(val_desconto) from pec_peca_balcao where empresa = :Empresa and revenda= :Revenda and atende_balcao = :Contato";
            // The request object itself is the parameter object, so Empresa, Revenda and Contato
            // come from its properties. A null sum becomes 0.
            var valorDesconto = DbContext.ExecuteScalar<decimal?>(queryDesconto, item, transaction: transaction).GetValueOrDefault();

            if (valorDesconto > 0 && validacao && AtendimentoBalcaoModulo.BuscaDadosTransacao(item.TipoTransacao).SubTipoTransacao != 'D')
            {
                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(item.Empresa, item.Revenda, item.Contato, item.Usuario, 489, "Condição de pagamento não permite desconto. Solicitar autorização", true, null, -1, SelPecaPaiOrigemModulo.TestaOrigem(item).RetornaOrigem(), null, null, item.Valor, item.Valor);
            }
        }

        public void VerificaValorMinimoCondicao(ValorPagamentoRequest item,IDbTransaction transaction = null)
        {
            // A minimum of 0, whether stored or missing, means the condition has no minimum.
            var valorMinimoFaturamento = this.BuscaValorMinimo(item.Empresa, item.CondicaoSelecionada.Condicao, transaction);

            // Example: with a minimum of 50 and a value of 49.99, this throws and shows "[50.00]"
            // in invariant-culture format.
            if (valorMinimoFaturamento > 0 && item.Valor < valorMinimoFaturamento)
            {
                throw new BeltaroException(string.Format("Valor mínimo para a condição de pagamento é [{0}]", valorMinimoFaturamento.ToString("F2", CultureInfo.InvariantCulture)),"",null,StatusCodes.Status412PreconditionFailed,"",null);
            }
        }

        public decimal BuscaValorMinimo(int empresa, int condicao,IDbTransaction transaction = null)
        {
            var queryValorMinimo = @"SELECT VAL_MINIMO_FATURAMENTO from FAT_CONDICAO_PAGAMENTO where EMPRESA = :Empresa and CONDICAO = :Condicao";
            return this.DbContext.ExecuteScalar<decimal?>(queryValorMinimo, new { empresa, condicao}, transaction).GetValueOrDefault();
        }

        public void VerificaVendaClienteExteriorSemCPF(ValorPagamentoRequest item)
        {
            DadosClienteAtendimentoBalcao cliente = AtendimentoBalcaoModulo.BuscaDadosCliente(item.Empresa, item.Revenda, item.Contato);

            // Only credit-type conditions (P, F, N) need a document; other types pass without
            // checks.
            if (item.CondicaoSelecionada.TipoPagamento == 'P'
        || item.CondicaoSelecionada.TipoPagamento == 'F'
        || item.CondicaoSelecionada.TipoPagamento == 'N')
            {
                if (string.IsNullOrEmpty(cliente.Cgc))
                {
                    // The sale is refused only when the customer has no CNPJ and no CPF, the user
                    // lacks function 234 and the customer is not flagged as foreign.
                    if (!cliente.Cpf.HasValue && UsuariosModulo.VerificaFuncao(item.Usuario, 234).UsuarioPossuiFuncao != "S")
                    {
                        if (cliente.ClienteEstrangeiro.GetValueOrDefault('N') != 'S')
                            throw new BeltaroException("Cliente não possui CNPJ/CPF cadastrado, \r\nportanto não poderá realizar uma compra\r\na prazo. (Função: 234)","",null,StatusCodes.Status412PreconditionFailed,"",null);
                    }
                }
            }
        }

        public void SelecionarFormaPagamentoAdiantamento(AdiantamentoSelecionadoRequest item)
        {
            // Non-advance conditions make the method do nothing.
            if (item.CondicaoSelecionada.TipoPagamento == 'A')
            {
                var mensagemAutorizacao = "Aprovação para utilização de adiantamento(s) como forma de pagamento: ";

                var totalAdiantamentoSelecionado = 0m;
                // Titles with a zero or negative selected value are left out of validation, the
                // message and insertion.
                var listOfTitulos = item.ListaAdiantamentoSelecionado.Where(x => x.ValorSelecionado > 0).ToList();

                foreach (var titulo in listOfTitulos)
                {
                    // Each title is checked on its own, so one excess stops the whole selection
                    // before approval or any insert.
                    if (titulo.ValorSelecionado > titulo.ValorTitulo)
                    {
                        throw new BeltaroException($"O valor selecionado é superior ao valor disponível no adiantamento. O valor disponível é {titulo.ValorTitulo}.", "", null, StatusCodes.Status412PreconditionFailed, "", null);
                    }

                    totalAdiantamentoSelecionado += titulo.ValorSelecionado;

                    mensagemAutorizacao += $"Revenda: [{titulo.Revenda}] / Cliente: [{titulo.Cliente}] / Adiantamento: [{titulo.Titulo} - {titulo.Duplicata}] / [Valor: [{titulo.ValorSelecionado}]";
                }

                // Rejects a total under one cent, which includes the case where no title was
                // selected.
                if (totalAdiantamentoSelecionado < 0.01m)
                {
                    throw new BeltaroException("Valor selecionado é 0 (zero)", "", null,StatusCodes.Status412PreconditionFailed, "", null);
                }

                // Asks for approval with the summed value and a message that lists each selected
                // title.
                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(item.Empresa, item.Revenda, item.Contato, item.Usuario, 770, "Adiantamento(s) selecionado(s) para utilização, deseja solicitar aprovação?", true, null, -1L, 'O', null, null, totalAdiantamentoSelecionado, totalAdiantamentoSelecionado, mensagemAutorizacao);

                if (item.CodigoOrigem == (int)FuncaoOrigemContato.AutoShop)
                {
                    // For AutoShop, NroOs is replaced by the first OS number that
                    // ValorTotalOSPorTipo returns. int.Parse throws FormatException if that text
                    // is not an integer.
                    item.NroOs = int.Parse(this.ofiOrdemServicoModulo.ValorTotalOSPorTipo(item.Empresa,item.Revenda,item.Contato,item.NroOs.GetValueOrDefault(),item.TipoServicoOS?[0], false).NumerosOrdemServico![0]);

                    if(item.TipoServicoOS != "F")
                    {
                        // Only types other than "F" are recalculated from the contact.
                        item.TipoServicoOS = this.RetornarTipoServicoOS(item.Empresa, item.Revenda, item.Contato).ToString();
                    }
                }

                // Sequence number given to each inserted row, from 1 and rising by one per
                // selected title.
                var adiantamento = 1;

                foreach (var selecionado in listOfTitulos)
                {
                    if (item.NroOs > 0)
                    {
                        // With an OS, the row goes to the OS payments with origin 'G'.
                        this.InserirFormaPagamentoOSAdiantamento(item, selecionado, adiantamento, 'G');

                        // Se a os não existia no momento na validação, mas agora já existe com a forma de pagamento em branco, deve-se concluir a operação
                        var hasDadosContato = DbContext.ObterScalar<long>("SELECT CONTATO FROM OFI_FORMA_PAGAMENTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND CONTADOR = 1 AND CONDICAO = :Condicao AND NRO_DIAS = :NumeroDeDias",
                                                                       new { item.Empresa, item.Revenda, item.Contato, item.CondicaoSelecionada.Condicao, NumeroDeDias = item.NumeroDeDias.GetValueOrDefault(item.CondicaoSelecionada.NumeroDeDias) });
                        // A contact-level row is also inserted when none exists with CONTADOR 1
                        // and the same condition and days, unless the contact is AutoShop with
                        // type "F". Example: AutoShop with "F" gets only the OS row.
                        if (hasDadosContato == 0 && (item.CodigoOrigem != (int)FuncaoOrigemContato.AutoShop ||
                                                     item.TipoServicoOS != "F"))
                        {
                            this.InserirFormaPagamentoAdiantamento(item, selecionado, adiantamento);
                        }
                    }
                    else
                    {
                        this.InserirFormaPagamentoAdiantamento(item, selecionado, adiantamento);
                    }
                    adiantamento++;
                }
            }
        }

        /// <summary>
        /// The order matters: the duplicate check for service orders runs before
        /// CalculaNumeroDiasEInsereFormaPagamento inserts anything.
        /// </summary>
        public void SelecionarFormaPagamento(ValorPagamentoRequest item, int condicaoRepetida, IDbTransaction transaction = null)
        {
            if (item.CondicaoSelecionada.TipoPagamento == 'A')
            {
                // Advance conditions must go through the advance listing and
                // SelecionarFormaPagamentoAdiantamento, so this path throws with status 204.
                throw new BeltaroException("Necessário abrir a tela de adiantamento, chamar a requisição 'AbaGeral/CondicoesPagamento/ListaAdiantamento' ", "", null, StatusCodes.Status204NoContent, "", null);
            }

            if (item.NroOs > 0)
            {
                VerificaSeTemMesmaCondicaoParaMesmoDia(item, transaction);
            }

            CalculaNumeroDiasEInsereFormaPagamento(item, condicaoRepetida, transaction);
        }

        /// <summary>
        /// Looks for an OS payment row with the same condition and number of days for the same OS
        /// and service type. The days default to the condition's own value when the request gives
        /// none.
        /// </summary>
        public void VerificaSeTemMesmaCondicaoParaMesmoDia(ValorPagamentoRequest item, IDbTransaction transaction = null)
        {
            var query = @$" Select CONDICAO FROM OFI_FORMA_PAGAMENTO_OS WHERE
                      EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and NRO_OS = :NroOs 
                      and TIPO_SERVICO_OS = :TipoServicoOS
                      and CONDICAO  = :Condicao
                      and NRO_DIAS = :NumeroDeDias";
            var hasValueCondicao = DbContext.ExecuteScalar<int>(query, new { item.Empresa, item.Revenda, item.NroOs, item.TipoServicoOS, item.CondicaoSelecionada.Condicao, NumeroDeDias = item.NumeroDeDias.GetValueOrDefault(item.CondicaoSelecionada.NumeroDeDias) }, transaction);

            // A match returns the same condition code and is rejected with 412. With no row the
            // scalar is 0, which passes for any nonzero condition.
            if (hasValueCondicao == item.CondicaoSelecionada.Condicao) throw new BeltaroException("Forma de Pagamento já definida.",null,StatusCodes.Status412PreconditionFailed);
        }
    }
}
