/*
 * Removes and saves the payment conditions of an attendance, running SQL through DbContext with
 * named parameters bound from the model's properties. RemoverCondicao first refuses to delete a
 * condition configured as the ICMS ST condition or as a vehicle-value condition. It then deletes
 * the matching rows in OFI_FORMA_PAGAMENTO_OS, OFI_FORMA_PAGAMENTO, GER_APROVACAO and
 * FAT_OPERACAO_CONDICAO and re-applies the discount block for the contact.
 * SalvarInformacoesCondicaoPagamento validates the totals and the cashier/bank data, may promote
 * rows kept at CONTADOR 9 to 1, then deletes the rows of origin N and T and rewrites them through
 * GravaFormaPagamento. ObterDadosFatOperacaoCondicao and FaltaCaixaBanco share one
 * FAT_OPERACAO_CONDICAO row per condition and counter, keyed on the highest operation number.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Oficina.NfRemessaCampo;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
     public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
     {
          /// <summary>
          /// The protected-condition checks run before any statement in this method writes, so a
          /// rejected condition leaves every table untouched. After them come the OS-level delete,
          /// the contact-level delete with its fee adjustment, the approval delete and the
          /// operation link delete, in that order.
          /// </summary>
          public void RemoverCondicao(DadosRemocaoCondicaoModel model, int? fonte = null, char? tipoComercializacao = null)
          {
               // ------------------------------------------------------------------------
               // Apenas verifica se a condição em questão é parametrizada para alguma partes do sistema como ICMS ST e condição do VEI para a partir dela proteger das exclusões que não podem ser excluidas
               // ------------------------------------------------------------------------
               var condPgtoIcmsSt = -1;
               var condPgtoVeiculo = -1;
               bool consisteCondPagto = false;

               // For entry-note origins, the ICMS ST condition comes from the parts parameters.
               // When a fonte is passed, it is replaced by that fonte's TIPO_FONTE from FAT_FONTE,
               // and model.Condicao is compared with that value instead.
               if (SelPecaPaiOrigemModulo.TestaOrigem(model).VerificaSeNotasDeEntrada())
               {
                    condPgtoIcmsSt =
                              PecParametroModulo.CondicaoPagamentoIcmsST(model.Empresa, model.Revenda);

                    if (fonte != null)
                    {
                         var sql =
                              "SELECT TIPO_FONTE FROM FAT_FONTE WHERE FONTE = :Fonte";

                         condPgtoIcmsSt = DbContext.ExecuteScalar<int>(sql, new { Fonte = fonte.Value });
                    }
               }

               // For vehicle-receipt origins, the value from VEI_PARAMETRO overwrites whatever the
               // entry-note branch set if both origin tests hold.
               if (SelPecaPaiOrigemModulo.TestaOrigem(model).VerificaSeRecebimentoVeiculo())
               {
                    var sql =
                              "SELECT COND_PAGTO_ICMS_ST from VEI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

                    condPgtoIcmsSt = DbContext.ExecuteScalar<int>(sql, model);

                    if (tipoComercializacao != null)
                    {
                         sql =
                              "select COND_PAGTO_VAL_VEI, TIPO_COMERCIALIZACAO from VEI_TIPO_COMERCIALIZACAO where EMPRESA = :Empresa and TIPO_COMERCIALIZACAO = :TipoComercializacao";

                         // A missing row or a null column becomes -1 through the ?? operator, so
                         // no vehicle-value check is made. For example, a tipoComercializacao with
                         // no row in VEI_TIPO_COMERCIALIZACAO gives -1.
                         condPgtoVeiculo = DbContext.ExecuteScalar<int?>(sql, new { model.Empresa, TipoComercializacao = tipoComercializacao.Value }) ?? -1;
                    }
               }

               if (condPgtoIcmsSt > -1 && model.Condicao == condPgtoIcmsSt && !consisteCondPagto)
               {
                    throw new BeltaroException("A condição de pagamento de ICMS ST definida nos parâmetros não pode ser excluída.");
               }

               if (condPgtoVeiculo > -1 && condPgtoVeiculo == model.Condicao)
               {
                    throw new BeltaroException("A condição de pagamento do valor de veículo definida no tipo de comercialização não pode ser excluída.");
               }

               // For the PayhubLegado origin, NroOs is replaced by the first OS number returned by
               // ValorTotalOSPorTipo for the contact and the first character of TipoServicoOS. An
               // empty TipoServicoOS, an empty number list or a non-numeric entry throws here.
               if (model.CodigoOrigem == (int)OrigemType.PayhubLegado)
               {
                    OfiValorOrdemServicoDoContatoModel valorOsPorTipo =
                         ofiOrdemServicoModulo.ValorTotalOSPorTipo(model.Empresa, model.Revenda, model.Contato.GetValueOrDefault(), model.NroOs.GetValueOrDefault(), model.TipoServicoOS[0]);

                    model.NroOs = long.Parse(valorOsPorTipo.NumerosOrdemServico[0]);

                    // A service type other than F is recomputed from the contact through
                    // RetornarTipoServicoOS. The OS-number requirement applies only when the
                    // resulting type is F.
                    if (model.TipoServicoOS != ((char)TipoServicoOrdemServicoType.F).ToString())
                    {
                         model.TipoServicoOS = RetornarTipoServicoOS(model.Empresa, model.Revenda, model.Contato.GetValueOrDefault()).ToString();
                    }

                    if (model.TipoServicoOS == ((char)TipoServicoOrdemServicoType.F).ToString())
                    {
                         if (!model.NroOs.HasValue)
                         {
                              throw new BeltaroException("Número da OS não informado.");
                         }
                    }
               }

               long nroOrcamento = DbContext.ExecuteScalar<long>(
                    "SELECT NRO_ORCAMENTO from OFI_ORCAMENTO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and APROVADO = 'S' order by NRO_ORCAMENTO", model);

               // With an OS number, only the OS row matching this exact condition and number of
               // days is deleted. The discount block is then re-evaluated as a budget of service
               // type E. Contato.Value throws if Contato is null on this path.
               if (model.NroOs != null)
               {
                    var sqlDelete =
                         "delete from OFI_FORMA_PAGAMENTO_OS where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOs and TIPO_SERVICO_OS = :TipoServicoOS and CONDICAO = :Condicao AND NRO_DIAS = :NumeroDeDias";

                    DbContext.Execute(sqlDelete, model);

                    new PecPagtoDescGrpdptoModulo().BloquearVendaPercentualDescontoCondicaoPagamento(new DadosAtendimentoModel()
                    {
                         Empresa = model.Empresa,
                         Revenda = model.Revenda,
                         Contato = model.Contato.Value,
                         TipoOperacao = (char)TipoOperacaoType.Orcamento,
                         TipoServicoOS = (char)TipoServicoOrdemServicoType.E
                    });

                    // PayhubLegado with service type F stops after the OS-level delete, so the
                    // contact rows, the approvals and the operation link are kept.
                    if (model.TipoServicoOS == ((char)TipoServicoOrdemServicoType.F).ToString() &&
                        model.CodigoOrigem == (int)OrigemType.PayhubLegado)
                    {
                         return;
                    }
               }

               // The additional fee is read from the exact row (contact, counter, condition, days)
               // before DeletaOfiFormaPagamento removes it. A missing row or a null fee becomes 0
               // and skips AlteraTaxaAdicionalFatDadoAdicional; for example, a fee of 15.50 is
               // passed on with the flag true.
               decimal valTaxaAdicional = DbContext.ObterScalar<decimal?>(
                    "select VAL_TAXA_ADICIONAL\n" +
                    "                                                                                      from OFI_FORMA_PAGAMENTO\n" +
                    "                                                                                     where EMPRESA = :Empresa\n" +
                    "                                                                                       and REVENDA = :Revenda\n" +
                    "                                                                                       and CONTATO = :Contato\n" +
                    "                                                                                       and CONTADOR = :Contador\n" +
                    "                                                                                       and CONDICAO = :Condicao\n" +
                    "                                                                                       and NRO_DIAS = :NumeroDeDias", model) ?? 0;

               if (valTaxaAdicional > 0)
               {
                    AlteraTaxaAdicionalFatDadoAdicional(model.Empresa, model.Revenda, model.Contato, valTaxaAdicional, true);
               }

               // The default contador of true deletes only the row whose CONTADOR equals
               // model.Contador.
               DeletaOfiFormaPagamento(model);

               // The discount block is re-run as a sale operation, without a service type, and
               // only when a contact is present.
               if (model.Contato != null)
               {
                    new PecPagtoDescGrpdptoModulo().BloquearVendaPercentualDescontoCondicaoPagamento(new DadosAtendimentoModel()
                    {
                         Empresa = model.Empresa,
                         Revenda = model.Revenda,
                         Contato = model.Contato.Value,
                         TipoOperacao = (char)TipoOperacaoType.Venda
                    });
               }

               // Approval rows of function 38 for the contact and condition are removed whatever
               // their counter or number of days.
               DeletaGerAprovacao(model);

               // When InformaOutros is positive, the link between operation NumeroOperacao and the
               // condition is also removed, for every counter.
               if (model.InformaOutros > 0)
               {
                    var sqlDeleteOpe =
                    "delete from FAT_OPERACAO_CONDICAO where EMPRESA = :Empresa and REVENDA = :Revenda and OPERACAO = :NumeroOperacao and CONDICAO = :Condicao";

                    DbContext.Execute(sqlDeleteOpe, model);
               }
          }

          /// <summary>
          /// With contador true, only the row with model.Contador is removed. With false, every
          /// counter except 9 is removed, which keeps the reserved rows that
          /// SalvarInformacoesCondicaoPagamento later promotes. The leading space in each suffix
          /// keeps the SQL valid after the trailing "and ".
          /// </summary>
          public void DeletaOfiFormaPagamento(DadosRemocaoCondicaoModel model, bool contador = true)
          {
               var sql =
                    "delete from OFI_FORMA_PAGAMENTO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and CONDICAO = :Condicao AND NRO_DIAS = :NumeroDeDias and ";
               sql += contador ? " CONTADOR = :Contador" : " CONTADOR <> 9";

               DbContext.Execute(sql, model);
          }

          public void DeletaGerAprovacao(DadosRemocaoCondicaoModel model)
          {
               var sql =
                      "delete from GER_APROVACAO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and CONDICAO = :Condicao AND FUNCAO = 38";

               DbContext.Execute(sql, model);
          }

          /// <summary>
          /// The total checks run before anything is written. However, the InformaOutros loop
          /// already updates FAT_CONDICAO_PAGAMENTO and may insert into FAT_OPERACAO_CONDICAO
          /// before the cashier/bank check can throw.
          /// </summary>
          public void SalvarInformacoesCondicaoPagamento(DadosConfirmarPagamentosModel atendimento)
          {
               // Same early exit as the OS branch of RemoverCondicao: PayhubLegado with service
               // type F saves nothing here.
               if (atendimento.TipoServicoOS == ((char)TipoServicoOrdemServicoType.F).ToString() &&
                    atendimento.CodigoOrigem == (int)OrigemType.PayhubLegado)
               {
                    return;
               }

               var formasPagamentoSalvar = this.ListaPagamentos(atendimento);

               // For expense notes, a difference beyond 0.001 in either direction blocks the save.
               // For example, -0.01 throws while -0.0005 passes. Otherwise only a positive
               // difference throws, and a negative one continues.
               if (atendimento.NotaDespesa)
               {
                    if (Math.Abs(atendimento.Diferenca) > 0.001m)
                    {
                         throw new BeltaroException("Existem condições que precisam ser autorizadas.");
                    }
               }

               if (atendimento.Diferenca > 0)
               {
                    throw new BeltaroException("Total de pagamentos difere do total de itens.");
               }

               if (atendimento.Diferenca > 0 && formasPagamentoSalvar.ValorTotal != atendimento.Diferenca)
               {
                    throw new BeltaroException("Forma de Pagamento não definida.");
               }
               // For type 'A' items, NRO_DIAS in FAT_CONDICAO_PAGAMENTO becomes the item's days
               // plus 100, so 30 becomes 130. Every item also gets its FAT_OPERACAO_CONDICAO row
               // ensured.
               if (atendimento.InformaOutros > 0)
               {
                    foreach (var item in formasPagamentoSalvar.ListaPagamentos)
                    {
                         if (item.TipoPagamento == 'A')
                         {
                              DbContext.Execute("UPDATE FAT_CONDICAO_PAGAMENTO SET NRO_DIAS = :NumeroDeDias + 100 WHERE EMPRESA = :Empresa and CONDICAO = :Condicao", item);
                         }

                         ObterDadosFatOperacaoCondicao(item);
                    }
               }

               // The PecasOrdemServico origin skips the cashier/bank requirement. FaltaCaixaBanco
               // can itself insert FAT_OPERACAO_CONDICAO rows through
               // ObterDadosFatOperacaoCondicao.
               if (!atendimento.CodigoOrigem.Equals((int)OrigemType.PecasOrdemServico) && atendimento.InformaOutros > 0 && FaltaCaixaBanco(formasPagamentoSalvar.ListaPagamentos))
               {
                    throw new BeltaroException("Falta informar Caixa/Banco\nro. Cheque/Vencimento para a condição de pagamento.");
               }

               // After a removal, when the OFI_PARAMETRO flag and VerificaPaBloqOrcaSPagto both
               // allow it, rows kept at CONTADOR 9 replace the active ones. The counter-1 rows are
               // deleted, along with every OS row of NroOs when it is set, and the counter-9 rows
               // are renumbered to 1.
               if (atendimento.RemoveuAlgumaCondicao)
               {
                    if (DbContext.ObterScalar<char?>("SELECT CONSISTE_APROVACAO_CONDPAGTO from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", atendimento) == (int)SimNaoType.Sim
                        && new OfiParametroModulo().VerificaPaBloqOrcaSPagto(atendimento.Empresa, atendimento.Revenda, atendimento.TipoServicoOS[0]))
                    {
                         // Despite its name, this holds the CONDICAO column of a counter-9 row,
                         // and a value above zero is read as "a reserved row exists".
                         var contador =
                        DbContext.ObterScalar<int>(
                            "select OFP.CONDICAO from  OFI_FORMA_PAGAMENTO OFP where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and CONTADOR = 9",
                            atendimento);
                         if (contador > 0)
                         {
                              DbContext.Execute("DELETE OFI_FORMA_PAGAMENTO WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and CONTADOR = 1", atendimento);

                              if (atendimento.NroOs != null)
                              {
                                   DbContext.Execute("DELETE OFI_FORMA_PAGAMENTO_OS WHERE EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOs", atendimento);
                              }

                              DbContext.Execute("UPDATE OFI_FORMA_PAGAMENTO SET CONTADOR = 1 WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and CONTADOR = 9", atendimento);
                         }
                    }
               }

               // The PayhubLegado and OrdemServico origins end here, without rewriting the N/T
               // rows or updating the budget.
               if (atendimento.CodigoOrigem == (int)OrigemType.PayhubLegado ||
                   atendimento.CodigoOrigem == (int)OrigemType.OrdemServico)
               {
                    return;
               }

               // The list is fetched again after the counter changes above, and that fresh list is
               // what gets written.
               var listaCondicoesPagamentos = this.ListaPagamentos(atendimento);

               // The N and T rows are deleted first so the save replaces them rather than adding
               // to them. The budget is marked Sim when conditions remain and Nao when the list is
               // empty.
               DeletaFormasPagamento(atendimento);

               if (listaCondicoesPagamentos.ListaPagamentos.Count > 0)
               {
                    new ManipulaOrcamentoModulo().AtualizaCondicaoPagamentoNoOrcamento(atendimento, (char)SimNaoType.Sim);
                    // Passing false writes only the parts and ST rows for each payment, with no
                    // sale-origin row at counter 1.
                    GravaFormaPagamento(atendimento, listaCondicoesPagamentos.ListaPagamentos, false);
               }
               else
               {
                    new ManipulaOrcamentoModulo().AtualizaCondicaoPagamentoNoOrcamento(atendimento, (char)SimNaoType.Nao);
               }
          }

          #region Tarefa RAP 37382 - Gravação da Nota de Entrada

          /// <summary>
          /// The highest OPERACAO in FAT_OPERACAO for the company and store, or 1 when there is
          /// none, is the operation key. If no FAT_OPERACAO_CONDICAO row exists for the item's
          /// condition and counter under that key, one is inserted with the item's value. The row
          /// is then re-read, so callers get the stored bank, cashier and cheque fields.
          /// </summary>
          public FatOperacaoCondicaoAuxModel ObterDadosFatOperacaoCondicao(PecConsultaCondicoesPagamentoAtendimentoBalcaoModel item)
          {
               var sql = "SELECT MAX(OPERACAO) FROM FAT_OPERACAO WHERE EMPRESA = :Empresa and REVENDA = :Revenda";

               int proximoOperacao = DbContext.ObterScalar<int?>(sql, item) ?? 1;


               var sqlOpeCond = "select BANCO Banco, CAIXA Caixa, DTA_VENCIMENTO_CHEQUE DataVencimentoCheque, NUMERO_CHEQUE NumeroCheque from FAT_OPERACAO_CONDICAO where EMPRESA = :Empresa and REVENDA = :Revenda and CONDICAO = :Condicao and CONTADOR = :Contador and OPERACAO = :Operacao";

               if (DbContext.Obter<FatOperacaoCondicaoAuxModel>(sqlOpeCond, new { item.Empresa, item.Revenda, item.Condicao, item.Contador, Operacao = proximoOperacao }) == null)
               {
                    sql = "INSERT INTO FAT_OPERACAO_CONDICAO (EMPRESA, REVENDA, OPERACAO, CONDICAO, CONTADOR, VAL_OPERACAO_CONDICAO) VALUES (:Empresa, :Revenda, :Operacao, :Condicao, :Contador, :ValorOperacaoCondicao)";

                    DbContext.Execute(sql, new { item.Empresa, item.Revenda, item.Condicao, item.Contador, Operacao = proximoOperacao, ValorOperacaoCondicao = item.Valor });
               }

               return DbContext.Obter<FatOperacaoCondicaoAuxModel>(sqlOpeCond, new { item.Empresa, item.Revenda, item.Condicao, item.Contador, Operacao = proximoOperacao });
          }

          /// <summary>
          /// Returns true at the first item missing a required field: D and C need Caixa, N and F
          /// need Banco, N needs DataVencimentoCheque, and P and C need NumeroCheque. Other types
          /// never fail, and an empty list returns false. A row freshly inserted by
          /// ObterDadosFatOperacaoCondicao does not set these columns in its insert.
          /// </summary>
          public bool FaltaCaixaBanco(List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> lista)
          {
               foreach (var item in lista)
               {
                    var condOrcOcr = ObterDadosFatOperacaoCondicao(item);
                    if (item.TipoPagamento == 'D' || item.TipoPagamento == 'C')
                    {
                         if (!condOrcOcr.Caixa.HasValue)
                         {
                              return true;
                         }
                    }

                    if (item.TipoPagamento == 'N' || item.TipoPagamento == 'F')
                    {
                         if (!condOrcOcr.Banco.HasValue)
                         {
                              return true;
                         }
                    }

                    if (item.TipoPagamento == 'N')
                    {
                         if (!condOrcOcr.DataVencimentoCheque.HasValue)
                         {
                              return true;
                         }
                    }

                    if (item.TipoPagamento == 'P' || item.TipoPagamento == 'C')
                    {
                         if (!condOrcOcr.NumeroCheque.HasValue)
                         {
                              return true;
                         }
                    }
               }

               return false;
          }
          #endregion

          /// <summary>
          /// Only rows of ORIGEM N and T are removed; rows with any other origin stay.
          /// </summary>
          private void DeletaFormasPagamento(DadosConfirmarPagamentosModel atendimento)
          {
               var sql = "Delete from OFI_FORMA_PAGAMENTO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato " +
                         "and ORIGEM = 'N'";

               DbContext.Execute(sql, atendimento);

               sql = "Delete from OFI_FORMA_PAGAMENTO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato " +
                     "and ORIGEM = 'T'";

               DbContext.Execute(sql, atendimento);
          }

          /// <summary>
          /// For each payment, when gravarOrigemP is set, a sale-origin row is written first at
          /// counter 1. Its days come from BuscaNroDias and are copied back into pgtos.
          /// BuscaContador then gives the counter, starting from 0 or from 2, for a parts row and
          /// an ST row on consecutive counters. For example, Valor 1000 with PercentualPN 80 and
          /// PercentualST 20 gives 800 and 200.
          /// </summary>
          public void GravaFormaPagamento(DadosConfirmarPagamentosModel atendimento, List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> listaPagamentos, bool gravarOrigemP = false, DbTransaction transaction = null)
          {
               var ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo(DbContext);
               var calculaValores = CalculaValorTotalPecas(atendimento);
               foreach (var pgtos in listaPagamentos)
               {
                    var item = new OfiFormaPagamentoAuxiliarPost
                    {
                         Empresa = atendimento.Empresa,
                         Revenda = pgtos.Revenda,
                         Contato = pgtos.Contato,
                         Condicao = pgtos.Condicao,
                         NumeroDeDias = pgtos.NumeroDeDias,
                         Titulo = pgtos.Titulo,
                         Duplicata = pgtos.Duplicata,
                         Ordem = pgtos.Ordem,
                         RevendaTitulo = pgtos.RevendaTitulo
                    };
                    var proximoContador = 0;
                    if (gravarOrigemP)
                    {
                         item.Contador = 1;
                         item.NumeroDeDias = ofiFormaPagamentoModulo.BuscaNroDias(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, item.Contador.Value, pgtos.Condicao, transaction: transaction);
                         pgtos.NumeroDeDias = item.NumeroDeDias.Value;
                         item.Valor = (decimal)pgtos.Valor;
                         // The percentage is the payment's share of Diferenca, so 500 of 2000
                         // gives 25. A Diferenca of zero makes this decimal division throw.
                         item.Percentual = (double)((decimal)pgtos.Valor / atendimento.Diferenca) * 100;
                         item.Origem = (char)FormaPagamentoType.Venda;

                         this.GravaRegistroEspecialFormaPagamento(item, transaction);
                         proximoContador = 2;
                    }

                    item.Contador = ofiFormaPagamentoModulo.BuscaContador(proximoContador, atendimento.Empresa, atendimento.Revenda, atendimento.Contato, pgtos.Condicao, pgtos.NumeroDeDias, transaction);

                    // In this mode a counter of 2 becomes 3, so the parts and ST rows take 3 and 4
                    // after the counter-1 sale row.
                    if (gravarOrigemP && item.Contador == 2)
                    {
                         item.Contador = item.Contador + 1;
                    }

                    // The product is computed in double, so 1000 × 80 / 100 = 800, then passed to
                    // CNPUtils.RoundToCNP with -2 before being converted back to decimal.
                    item.Valor = (decimal)CNPUtils.RoundToCNP(Convert.ToDouble(pgtos.Valor) * Convert.ToDouble(calculaValores.PercentualPN) / 100d, -2);
                    item.Percentual = (double)calculaValores.PercentualPN;
                    item.Origem = (char)FormaPagamentoType.Pecas;

                    this.GravaRegistroEspecialFormaPagamento(item, transaction);
                    // The ST row takes the next counter, so each payment uses two consecutive
                    // counters, or three when the sale-origin row is written.
                    item.Contador = item.Contador + 1;

                    item.Valor = (decimal)CNPUtils.RoundToCNP(Convert.ToDouble(pgtos.Valor) * Convert.ToDouble(calculaValores.PercentualST) / 100d, -2);
                    item.Percentual = (double)calculaValores.PercentualST;
                    item.Origem = (char)FormaPagamentoType.OrgaoST;
                    this.GravaRegistroEspecialFormaPagamento(item, transaction);
               }
          }
     }
}
