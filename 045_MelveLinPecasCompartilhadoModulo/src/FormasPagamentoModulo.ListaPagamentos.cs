/*
 * Splits a sale's total between parts with and without tax substitution, inserts payment-form
 * rows, updates the invoice client and lists and validates payment conditions for an attendance.
 * ListaPagamentos sends franchise autoshop orders to a query built by
 * MontaSqlConsultaCondicoesPagamentoOs and every other case to the counter attendance module. The
 * write methods take an optional transaction so callers can run them together with other
 * statements. The two checks on a ValorPagamentoRequest report problems differently: the DEPS
 * check throws an exception, while the minimum-days check returns a message for the caller to
 * show.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.Json;
using MelveLin.DTO;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Pecas.Modulos;
using MelveLin.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        /// <summary>
        /// Adds the attendance's additional value and each selected part's ValTotal into
        /// ValorTotalVenda, then sorts each part into the tax-substitution (ST) or normal (PN)
        /// bucket by the fiscal data for its stock item, and returns the PN share of the total as a
        /// percentage and ST as the rest.
        /// </summary>
        private ValoresTotais CalculaValorTotalPecas(DadosConfirmarPagamentosModel atendimento)
        {
            var dadosPecas = AtendimentoBalcaoModulo.GetPecasSelecionadas(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);
            char substituicao = 'N';
            var categoriaCliente = atendimentoBalcaoModulo.BuscaCategoriaCliente(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);
            var cliente = AtendimentoBalcaoModulo.BuscaDadosCliente(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);

            var result = new ValoresTotais();
            // The total starts from the additional value for 'P', so the percentages are shares of
            // the whole sale and not only of the parts.
            result.ValorTotalVenda = atendimentoBalcaoModulo.CalculaValorAdicional(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, 'P'); ;
            foreach (var item in dadosPecas)
            {
                result.ValorTotalVenda += item.ValTotal;
                decimal desconto = item.ValDesconto;

                if (item.ValIcmsComoDesconto > 0 && item.ValDesconto > 0)
                {
                    if (item.ValDesconto >= item.ValIcmsComoDesconto)
                        desconto -= (decimal)item.ValIcmsComoDesconto;
                }

                decimal totalLiquido = item.ValTotal;
                // The fiscal lookup gets the full list of parts on every pass, and the current
                // part is then picked out of its result by ItemEstoque.
                List<AuxiliarItemModel> lRetornoAux = atendimentoBalcaoModulo.BuscaDadosRefCodigoFiscal(atendimento.Empresa, atendimento.Revenda, atendimento.TipoTransacao,
                    cliente.Uf, categoriaCliente, dadosPecas);

                // When the lookup returns null, the part's value still counts in ValorTotalVenda
                // but goes into neither the PN nor the ST bucket.
                if (lRetornoAux != null)
                {
                    if (lRetornoAux != null)
                        substituicao = lRetornoAux.Find(x => x.ItemEstoque == item.ItemEstoque).Substituicao;

                    // Only 'S' counts as substitution; any other flag sends the part's value to
                    // the PN bucket.
                    if (substituicao == 'S')
                    {
                        result.ValorTotalPecasST += totalLiquido;
                    }
                    else
                    {
                        result.ValorTotalPecasPN += totalLiquido;
                    }
                }
            }
            // Guards the division when the total is zero. Example: additional value 20, an ST part
            // of 50 and a PN part of 30 give a total of 100 and PercentualPN 30.
            if (result.ValorTotalVenda > 0)
            {
                result.PercentualPN = (result.ValorTotalPecasPN * 100) / result.ValorTotalVenda;
            }
            // ST is taken as the remainder, so in the example above it is 70 and includes the 20
            // of additional value. With a zero total, PercentualPN keeps its initial value and ST
            // is 100 minus that.
            result.PercentualST = 100 - result.PercentualPN;
            return result;
        }

        /// <summary>
        /// Metóodo que efetua o registro de formas de pagamento
        /// </summary>
        public void GravaRegistroEspecialFormaPagamento(OfiFormaPagamentoAuxiliarPost model, DbTransaction transaction = null)
        {
            // Each :Name placeholder is filled from the property of the same name on the model,
            // and the statement runs inside the caller's transaction when one is given.
            string sql = @"INSERT INTO OFI_FORMA_PAGAMENTO (
                          EMPRESA, 
                          REVENDA, 
                          CONTATO, 
                          CONTADOR,
                          CONDICAO, 
                          NRO_DIAS, 
                          VALOR, 
                          PERCENTUAL,
                          TITULO, 
                          DUPLICATA, 
                          ORDEM, 
                          REVENDA_TITULO,
                          ORIGEM 
                        ) 
                        VALUES (
                          :Empresa,
                          :Revenda,
                          :Contato,
                          :Contador,
                          :Condicao,
                          :NumeroDeDias,
                          :Valor,
                          :Percentual,
                          :Titulo,
                          :Duplicata,
                          :Ordem,
                          :RevendaTitulo,
                          :Origem)";
            DbContext.Execute(sql, model, transaction);
        }

        public bool AtualizaClienteNF(AlterarClienteNfModel model, DbTransaction transaction = null)
        {
            var atendimento = ofiAtendimentoModulo.ObterAtendimento(model.Empresa, model.Revenda, model.Contato, transaction);
            // Returns true without writing anything when the attendance already has this client,
            // so an unchanged value never issues an UPDATE.
            if (model?.ClienteEmissaoNf == atendimento.ClienteEmissaoNf)
                return true;

            // The invoice-issue client, the billing client and their _S counterparts all receive
            // the same client value.
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE OFI_ATENDIMENTO SET CLIENTE_EMISSAO_NF = :ClienteEmissaoNf, ");
            sql.Append("CLIENTE_FATURAMENTO = :ClienteEmissaoNf, ");
            sql.Append("CLIENTE_EMISSAO_NF_S = :ClienteEmissaoNf, ");
            sql.Append("CLIENTE_FATURAMENTO_S = :ClienteEmissaoNf ");
            sql.Append("WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato ");

            // True only when at least one attendance row matched the company, dealer and contact
            // keys.
            return DbContext.Execute(sql.ToString(), model, transaction) > 0;
        }

        public InformacoesPagamentoPecPecaBalcaoModel ListaPagamentos(DadosIdentificacaoAtendimentoModel atendimento)
        {
            // Only service type "F" with an origin that the origin test reports as autoshop reads
            // the stored payment conditions of the order. Every other case is handled by the
            // counter module.
            if (atendimento.TipoServicoOS == "F" && SelPecaPaiOrigemModulo.TestaOrigem(atendimento).AtendimentoAutoshop())
            {
                return this.ListaPagamentosFranquia(atendimento);
            }

            return this.atendimentoBalcaoModulo.ListaPagamentos(atendimento);
        }

        public InformacoesPagamentoPecPecaBalcaoModel ListaPagamentosFranquia(DadosIdentificacaoAtendimentoModel atendimento)
        {

            // A missing order number becomes 0 here.
            var sql = MontaSqlConsultaCondicoesPagamentoOs(atendimento.Empresa, atendimento.Revenda, atendimento.NroOs.GetValueOrDefault(), atendimento.TipoServicoOS);
            InformacoesPagamentoPecPecaBalcaoModel pagamentos = new InformacoesPagamentoPecPecaBalcaoModel()
            {
                ListaPagamentos = Conexao.GetInstance().ObterLista<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel>(sql),
                ValorTotal = 0
            };

            // ValorTotal stays 0 when the query returns no rows, and otherwise is the sum of every
            // row's Valor.
            if (pagamentos.ListaPagamentos.Any())
                pagamentos.ValorTotal = (decimal)pagamentos.ListaPagamentos.Sum(x => x.Valor);

            return pagamentos;
        }

        private string MontaSqlConsultaCondicoesPagamentoOs(int empresa, int revenda, long nroOs, string tipoServicoOs)
        {
            // Doubling single quotes keeps the service type inside the quoted SQL literal it is
            // placed in. A null service type stays null.
            var tipoServicoOsSeguro = tipoServicoOs?.Replace("'", "''");
            // Selects only origin 'G' rows for the order and fills Ordem and Contador with a
            // literal 0. CRLF line breaks are stripped from the finished text.
            return @$"SELECT 
                        OFPO.EMPRESA Empresa,
                        OFPO.REVENDA Revenda,
                        OFPO.NRO_OS NroOs,
                        OFPO.TIPO_SERVICO_OS TipoServicoOs,
                        OFPO.ORIGEM,
                        OFPO.CONDICAO Condicao,
                        OFPO.NRO_DIAS NumeroDeDias,
                        OFPO.TITULO Titulo,
                        OFPO.REVENDA_TITULO RevendaTitulo,
                        OFPO.DUPLICATA Duplicata,
                        0 Ordem,
                        FCD.DES_CONDICAO DescricaoPagamento,
                        0 Contador,
                        OFPO.VALOR Valor,
                        OOS.CONTATO Contato,
                        FCD.TIPO_PAGTO TipoPagamento,
                        FCD.BLOQUEIA_CREDITO BloqueiaCredito,
                        FCD.VERIFICA_CREDITO_DEPS VerificaCreditoDeps
                    FROM OFI_FORMA_PAGAMENTO_OS OFPO
                    inner join FAT_CONDICAO_PAGAMENTO FCD on (OFPO.EMPRESA = FCD.EMPRESA AND OFPO.CONDICAO = FCD.CONDICAO)
                    inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OFPO.EMPRESA and OOS.REVENDA = OFPO.REVENDA and OOS.NRO_OS = OFPO.NRO_OS)
                    where OFPO.ORIGEM = 'G'
                      and OFPO.TIPO_SERVICO_OS = '{tipoServicoOsSeguro}'
                      and OFPO.EMPRESA = {empresa}
                      and OFPO.REVENDA = {revenda}
                      and OFPO.NRO_OS = {nroOs}".Replace("\r\n", "");
        }

        public string ConsultaDepsCondicaoPagamento(ValorPagamentoRequest item, System.Data.IDbTransaction transaction = null)
        {
            string error = "";
            // Reads the kind of the request's transaction type to decide whether a DEPS credit
            // check applies.
            char tipoFatTipoTransacao = DbContext.ExecuteScalar<char>("SELECT TIPO FROM FAT_TIPO_TRANSACAO WHERE TIPO_TRANSACAO = :TipoTransacao", item, transaction);
            // The check runs only for origin code 32, transaction kind 'S', and a client and
            // condition for which the DEPS integration module reports that the integration is
            // used.
            if (item.CodigoOrigem == 32 && tipoFatTipoTransacao == 'S' && new GerIntegraDepsModulo().UtilizaIntegracaoDeps(item.Empresa, item.Revenda, item.Cliente, item.CondicaoSelecionada.VerificaCreditoDeps, item.Contato))
            {
                // Blocks on the asynchronous integration call, then turns each '|' separator in
                // its result into a line break for the dialog text.
                error = ProcessaIntegracaoDepsAsync(item.Empresa, item.Revenda, item.Cliente).Result.ToString();
                error = error.Replace("|", "\n");
                var BeltaroDialogConfirmation = ConfiguracoesComunsDeDialogo.DialogoOk(error);
                // Throws the message with an OK dialog attached instead of returning it, so this
                // method only ever returns the empty string.
                throw new BeltaroException(error, "", null, 208, "", BeltaroDialogConfirmation);
            }
            return error;
        }

        public string CheckDiasMinimosCondicaoPagamento(ValorPagamentoRequest item)
        {
            var error = "";
            // Reads the minimum days to due date configured for the origin of the selected
            // condition.
            var diasMinimosVencimentoOrigem = DbContext.ObterScalar<int>(@"SELECT DIAS_MINIMO_VECTO FROM FIN_ORIGEM WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ORIGEM = :NumeroOrigem", new { item.Empresa, item.Revenda, item.CondicaoSelecionada.NumeroOrigem });
            // The comparison is strict. With a minimum of 5, a condition of 3 days returns the
            // message, while 5 days returns an empty string.
            if (item.NumeroDeDias < diasMinimosVencimentoOrigem)
                error = "Data de vencimento abaixo dos dias mínimos informados na Origem, em relação à data da Operação. \r\n MelveLin > Financeiro > Cadastros > Origens Pagamentos, campo 'Dias mínimo para vencimento de títulos'.";
            return error;
        }
    }
}
