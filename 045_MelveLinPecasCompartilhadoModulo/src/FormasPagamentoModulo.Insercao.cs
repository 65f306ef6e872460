/*
 * Records the payment conditions chosen for a contact, both on the general payment table and, when
 * a service order number is present, on the per-order table.
 * CalculaNumeroDiasEInsereFormaPagamento is the main path: it finds the day count from the
 * condition's payment type, adjusts it, writes the rows and adds any extra fee to the contact's
 * financial charges. The contact's budget FRANQUIA flag picks the CONTADOR value 1 or 2, and
 * VerificaSePodeSelecionarMaisDeUmaCondicao and InserirFormaPagamento both derive it the same way,
 * so the check reads the same rows the insert writes. Advance-payment variants store title data
 * instead, and OcultaCondicoes decides whether conditions are hidden.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        /// <summary>
        /// Works out the days until payment, then inserts the payment rows; condicaoRepetida shifts
        /// the day count so repeated uses of one condition get distinct dates.
        /// </summary>
        public void CalculaNumeroDiasEInsereFormaPagamento(ValorPagamentoRequest item, int condicaoRepetida, IDbTransaction transaction = null)
        {
            string tipoPagamentoSQL = "SELECT TIPO_PAGTO FROM FAT_CONDICAO_PAGAMENTO WHERE CONDICAO = :Condicao and EMPRESA = :Empresa";

            // A missing payment type becomes a blank, which sends the flow to the else branch
            // below.
            var tipoPagamento = DbContext.ExecuteScalar<char?>(tipoPagamentoSQL, new { item.Empresa, item.CondicaoSelecionada.Condicao }, transaction) ?? ' ';

            var numeroDias = 0;

            // For type 'T' the day count continues from what is already recorded for this order:
            // the highest NRO_DIAS stored for the condition plus one.
            if (tipoPagamento == 'T')
            {
                var vendasPecasSQL = @"SELECT MAX(NRO_DIAS) DIAS FROM OFI_FORMA_PAGAMENTO_OS WHERE CONDICAO = :Condicao and EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOS and TIPO_SERVICO_OS = :TipoServicoOS";

                numeroDias = DbContext.ExecuteScalar<int>(vendasPecasSQL, new { item.Empresa, item.CondicaoSelecionada.Condicao, item.Revenda, item.NroOs, item.TipoServicoOS }, transaction) + 1;
            }
            else
            {
                // For other types the day count comes from the condition's configured day list,
                // using the first entry; an empty list leaves zero.
                var listaFatCondicaoDias = BuscaDadosFatCondicaoDias(item.Empresa, item.CondicaoSelecionada!.Condicao,
                    (DbTransaction?)transaction);
                if (listaFatCondicaoDias.Count > 0)
                {
                    numeroDias = listaFatCondicaoDias.FirstOrDefault()!.QuantidadeDias;
                }
            }

            // Example: a configured 30 days with condicaoRepetida 1 gives 31.
            numeroDias += condicaoRepetida;

            // An explicit payment date replaces everything computed above, including the
            // condicaoRepetida shift.
            if (item.DataPagamento != null)
            {
                // TotalDays is truncated by the cast, measured from today's date at midnight; a
                // date ten days ahead gives 10.
                numeroDias = (int)item.DataPagamento.Value.Subtract(DateTime.Today).TotalDays;
            }

            // A positive order number also writes the per-order row with origin 'G', before the
            // checks that may stop here.
            if (item.NroOs > 0)
            {
                InserirFormaPagamentoOS(item, numeroDias, 'G', (DbTransaction?)transaction);
                // For these origin and service-type pairs only the per-order row is written; the
                // general row and the extra fee are skipped.
                if (item.CodigoOrigem == 28 && item.TipoServicoOS == "F")
                {
                    return;
                }
                if (item.CodigoOrigem == 26 && item.TipoServicoOS[0] == 'C')
                {
                    return;
                }
            }
            // The fee is computed only after the early returns, so orders that stop above never
            // touch FAT_DADO_ADICIONAL.
            var taxaAdicional = CalcularValorTaxaAdicionalProporcional(item);

            InserirFormaPagamento(item, numeroDias, transaction, 'P', taxaAdicional);
            // The financial charges are only adjusted when there is a fee, so a zero fee leaves
            // the contact's record untouched.
            if (taxaAdicional > 0)
            {
                AlteraTaxaAdicionalFatDadoAdicional(item.Empresa, item.Revenda, item.Contato, taxaAdicional);
            }
        }
        /// <summary>
        /// Splits the condition's extra fee in proportion to this payment. Example: Valor 100, fee
        /// 10, Diferenca 40 gives 100 * 10 / 50 = 20. A fee of zero or less returns 0.
        /// </summary>
        public decimal CalcularValorTaxaAdicionalProporcional(ValorPagamentoRequest item)
        {
            decimal taxaAdicional = (decimal)item.CondicaoSelecionada.ValorTaxaAdicional;
            if (taxaAdicional > 0)
            {
                return item.Valor * taxaAdicional / (item.Diferenca + taxaAdicional);
            }
            return 0;
        }
        /// <summary>
        /// Checks whether the selected condition may be added again for the contact and returns how
        /// many rows already use it; rule breaks throw with status 412.
        /// </summary>
        public int VerificaSePodeSelecionarMaisDeUmaCondicao(ValorPagamentoRequest model, IDbTransaction transaction = null)
        {
            var sqlVerificaFormaPagamento = @" Select OFP.CONDICAO Condicao, OFP.NRO_DIAS NumeroDeDias, OFP.CONTATO Contato, FCP.TIPO_PAGTO TipoPagamento, CC.ORIGEM Origem
                      from OFI_FORMA_PAGAMENTO OFP, FAT_CONDICAO_PAGAMENTO FCP, CAC_CONTATO CC 
                      where OFP.EMPRESA = FCP.EMPRESA 
                      and OFP.CONDICAO = FCP.CONDICAO 
                      and OFP.EMPRESA = CC.EMPRESA 
                      and OFP.REVENDA = CC.REVENDA 
                      and OFP.CONTATO = CC.CONTATO 
                      and OFP.EMPRESA = :Empresa
                      and OFP.REVENDA = :Revenda
                      and OFP.CONTATO = :Contato";

            // The budget's FRANQUIA flag selects which CONTADOR set is checked, matching the value
            // InserirFormaPagamento stores.
            var franquiaOrcamento = this.DbContext.ExecuteScalar<char>("SELECT FRANQUIA from OFI_ORCAMENTO WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato",
                new { model.Empresa, model.Revenda, model.Contato }, transaction);

            if (franquiaOrcamento == 'N')
            {
                sqlVerificaFormaPagamento += " and OFP.CONTADOR = 1 ";
            }
            else
            {
                sqlVerificaFormaPagamento += " and OFP.CONTADOR = 2 ";
            }

            // The condition filter is appended last so it follows whichever CONTADOR clause was
            // added.
            sqlVerificaFormaPagamento += " and OFP.CONDICAO = :Condicao";

            var listaFormaPagamento = DbContext.ObterLista<OfiFormaPagamentoAuxiliarPost>(sqlVerificaFormaPagamento, new { model.Empresa, model.Revenda, model.Contato, model.CondicaoSelecionada.Condicao }, transaction, true);

            if (listaFormaPagamento.Count > 0)
            {
                // Types 'A' and 'F' allow a condition only once per contact.
                if (model.CondicaoSelecionada.TipoPagamento == 'A' || model.CondicaoSelecionada.TipoPagamento == 'F')
                {
                    throw new BeltaroException("Condição de pagamento já informada, por favor selecione outra condição de pagamento.", null, 412);
                }
            }

            // Type 'P' may repeat, but not with the same day count as an existing row for the
            // condition.
            if (listaFormaPagamento.Count > 0 && model.CondicaoSelecionada.TipoPagamento == 'P' && listaFormaPagamento.Where(x => x.NumeroDeDias == model.NumeroDeDias).ToList().Count > 0)
            {
                throw new BeltaroException("Condição de pagamento com a mesma data de pagamento selecionada. Selecione outra condição ou altere o número de dias.", null, 412);
            }

            return listaFormaPagamento.Count;
        }
        /// <summary>
        /// Inserts one general payment row with ORDEM fixed at 1; a day count given on the request
        /// takes priority over the numeroDias argument.
        /// </summary>
        public void InserirFormaPagamento(ValorPagamentoRequest item, int numeroDias, IDbTransaction transaction = null, char origem = 'P', decimal taxaAdicional = 0)
        {
            // The request itself serves as the parameter object, so its Empresa, Revenda and
            // Contato properties fill the query.
            var franquiaOrcamento = DbContext.ExecuteScalar<char>("SELECT FRANQUIA from OFI_ORCAMENTO WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato",
                item, transaction);

            var p = new OfiFormaPagamentoAuxiliarPost
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Origem = origem,
                Contador = franquiaOrcamento == 'N' ? 1 : 2,
                Condicao = item.CondicaoSelecionada.Condicao,
                Contato = item.Contato,
                Valor = item.Valor,
                Percentual = item.Percentual,
                NumeroPAC = item.NumeroPAC,
                Usuario = item.Usuario,
                DataPagamento = item.DataPagamento,
                NumeroDeDias = item.NumeroDeDias ?? numeroDias,
                Ordem = 1,
                ValTaxaAdicional = taxaAdicional
            };

            string sql = @"INSERT INTO OFI_FORMA_PAGAMENTO (EMPRESA, REVENDA, CONTATO, CONTADOR, CONDICAO, NRO_DIAS, VALOR, PERCENTUAL, ORDEM, ORIGEM, NRO_PAC, VAL_TAXA_ADICIONAL)
                         values (:Empresa, :Revenda, :Contato, :Contador, :Condicao, :NumeroDeDias, :Valor, :Percentual, :Ordem, :Origem, :NumeroPAC, :ValTaxaAdicional)";

            this.DbContext.Execute(sql, p, transaction);
        }
        /// <summary>
        /// Adds the fee to, or with subtrair subtracts it from, VAL_ENCARGOS_FINANCEIROS on the
        /// contact's row with ORIGEM 'P'.
        /// </summary>
        public void AlteraTaxaAdicionalFatDadoAdicional(int Empresa, int Revenda, long? Contato, decimal ValTaxaAdicional, bool subtrair = false)
        {
            string sqlSubtrate = @"VAL_ENCARGOS_FINANCEIROS - :ValTaxaAdicional";
            // When adding, a NULL column starts at the fee itself rather than staying NULL.
            string sqlAdicionar = @"CASE
                                   WHEN VAL_ENCARGOS_FINANCEIROS IS NULL THEN :ValTaxaAdicional
                                   ELSE VAL_ENCARGOS_FINANCEIROS + :ValTaxaAdicional
                                 END";

            // Only one of the two fixed fragments is placed into the statement; the values
            // themselves stay as bound parameters.
            var sql = string.Format(
                @"UPDATE FAT_DADO_ADICIONAL
                               SET VAL_ENCARGOS_FINANCEIROS = {0}                                    
                             WHERE EMPRESA = :Empresa
                               AND REVENDA = :Revenda
                               AND CONTATO = :Contato
                               AND ORIGEM = 'P'", subtrair ? sqlSubtrate : sqlAdicionar);

            this.DbContext.Execute(sql, new { Empresa, Revenda, Contato, ValTaxaAdicional });
        }
        /// <summary>
        /// Inserts the per-order row keyed by order number and service type; a null origin falls
        /// back to 'G'.
        /// </summary>
        public void InserirFormaPagamentoOS(ValorPagamentoRequest item, int numeroDias, char? origemOS, DbTransaction transaction = null)
        {
            char origemTransferenciaOS = origemOS ?? 'G';

            var p = new OfiFormaPagamentoAuxiliarPost
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Origem = origemTransferenciaOS,
                Condicao = item.CondicaoSelecionada.Condicao,
                Contato = item.Contato,
                Valor = item.Valor,
                Percentual = item.Percentual,
                NumeroPAC = item.NumeroPAC,
                NumeroDeDias = (item.NumeroDeDias ?? numeroDias),
                TipoServicoOS = item.TipoServicoOS,
                NroOs = item.NroOs,
            };

            var sql = @"INSERT INTO OFI_FORMA_PAGAMENTO_OS (EMPRESA, REVENDA, NRO_OS, TIPO_SERVICO_OS, ORIGEM, CONDICAO, NRO_DIAS, VALOR, PERCENTUAL, NRO_PAC)
                         values (:Empresa, :Revenda, :NroOs, :TipoServicoOS, :Origem, :Condicao, :NumeroDeDias, :Valor, :Percentual, :NumeroPAC)";

            DbContext.Execute(sql, p, transaction);
        }
        /// <summary>
        /// Per-order row for an advance: the value is the amount taken from the advance title, and
        /// the title's identifiers are stored with it.
        /// </summary>
        public void InserirFormaPagamentoOSAdiantamento(ValorPagamentoRequest item, AdiantamentoModel adiantamento, int numeroDias, char? origemOS)
        {
            char origemTransferenciaOS = origemOS ?? 'G';

            var p = new OfiFormaPagamentoAuxiliarPost
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Origem = origemTransferenciaOS,
                Condicao = item.CondicaoSelecionada.Condicao,
                Contato = item.Contato,
                Valor = adiantamento.ValorSelecionado,
                Percentual = (double)(adiantamento.ValorSelecionado / (decimal)item.Valor) * 100,
                Titulo = adiantamento.Titulo,
                Duplicata = adiantamento.Duplicata,
                ClienteTitulo = adiantamento.Cliente,
                RevendaTitulo = adiantamento.Revenda,
                NumeroDeDias = numeroDias,
                TipoServicoOS = item.TipoServicoOS,
                NroOs = item.NroOs
            };

            var sql = @"INSERT INTO OFI_FORMA_PAGAMENTO_OS (EMPRESA, REVENDA, NRO_OS, TIPO_SERVICO_OS, ORIGEM, CONDICAO, NRO_DIAS, VALOR, PERCENTUAL, TITULO, DUPLICATA, CLIENTE_TITULO, REVENDA_TITULO)
                         values (:Empresa, :Revenda, :NroOs, :TipoServicoOS, :Origem, :Condicao, :NumeroDeDias, :Valor, :Percentual, :Titulo, :Duplicata, :ClienteTitulo, :RevendaTitulo)";

            DbContext.Execute(sql, p);
        }
        /// <summary>
        /// General-table row for an advance, with origin 'P' and CONTADOR fixed at 1 whatever the
        /// budget's FRANQUIA flag.
        /// </summary>
        public void InserirFormaPagamentoAdiantamento(ValorPagamentoRequest item, AdiantamentoModel adiantamento, int numeroDias)
        {
            var p = new OfiFormaPagamentoAuxiliarPost
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Origem = 'P',
                Contador = 1,
                Condicao = item.CondicaoSelecionada.Condicao,
                Contato = item.Contato,
                Valor = adiantamento.ValorSelecionado,
                Percentual = CNPUtils.RoundToCNP((double)(adiantamento.ValorSelecionado / item.Valor) * 100, -2),
                Titulo = adiantamento.Titulo,
                Duplicata = adiantamento.Duplicata,
                ClienteTitulo = adiantamento.Cliente,
                RevendaTitulo = adiantamento.Revenda,
                NumeroDeDias = numeroDias
            };

            var sql = @"INSERT INTO OFI_FORMA_PAGAMENTO (EMPRESA, REVENDA, CONTATO, CONTADOR, CONDICAO, NRO_DIAS, VALOR, PERCENTUAL, ORIGEM, TITULO, DUPLICATA, CLIENTE_TITULO, REVENDA_TITULO)
                         values (:Empresa, :Revenda, :Contato, :Contador, :Condicao, :NumeroDeDias, :Valor, :Percentual, :Origem, :Titulo, :Duplicata, :ClienteTitulo, :RevendaTitulo)";

            DbContext.Execute(sql, p);
        }
        /// <summary>
        /// Returns false when conditions should stay visible and true when they should be hidden.
        /// </summary>
        public bool OcultaCondicoes(int empresa, int revenda, long contato, char origem, DbTransaction transaction = null)
        {
            var parametroVerificaCreditoEncerramento = PecParametroModulo.GetParametroVerificaCreditoEncerramento(empresa, revenda);

            // For parts origin, the credit-check-at-closing parameter alone keeps them visible.
            if (origem == 'P')
            {
                if (parametroVerificaCreditoEncerramento)
                {
                    return false;
                }
            }
            else if (origem == 'O')
            {
                var chassi = DbContext.ExecuteScalar<string>("SELECT CHASSI FROM OFI_ATENDIMENTO WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato", new { empresa, revenda, contato }, (IDbTransaction?)transaction);
                // The lowest approved budget number is read; anything above zero counts as a
                // direct-sale budget.
                var orcamentoVendaDireta = this.DbContext.ExecuteScalar<long>("SELECT NRO_ORCAMENTO from OFI_ORCAMENTO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and APROVADO = 'S' order by NRO_ORCAMENTO", new { empresa, revenda, contato }, (IDbTransaction?)transaction);

                var liberaAtendimentoModule = new OfiLiberaAtendimentoModulo();
                var liberaAtendimento = liberaAtendimentoModule.LiberaAtendimentoOFI(empresa, revenda, contato, chassi);

                if (liberaAtendimento || orcamentoVendaDireta > 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Maps the order's service flags to a letter, checking external, then internal, then
        /// warranty.
        /// </summary>
        private char RetornarTipoServicoOS(int empresa, int revenda, long contato)
        {
            var sql = @"select os.SERVICO_EXTERNO ServicoExterno, os.SERVICO_INTERNO ServicoInterno, os.SERVICO_GARANTIA ServicoGarantia from OFI_ORDEM_SERVICO os where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
            var p = DbContext.Obter<OfiOrdemServicoModel>(sql, new { empresa, revenda, contato });
            if (p.ServicoExterno == 1)
            {
                return 'E';
            }
            else if (p.ServicoInterno == 1)
            {
                return 'I';
            }
            else if (p.ServicoGarantia == 1)
            {
                return 'G';
            }
            // With no flag set the result is 'E', the same as an external service.
            return 'E';
        }
    }
}
