/*
 * Manages the PEC_ITEM_INVENTARIO rows of a physical stock count and turns the final differences
 * into stock-adjustment invoices. Counts are added per item and per round (counter and boutique
 * areas, rounds 1 to 4). CalcularDivergenciasContagemDigitacao then runs
 * CalculaDivergenciaContagem on each row and saves it, closing the row with an adjustment quantity
 * or leaving it divergent for the next round. GerarNotasAjusteItensInventariados reads the closed
 * rows with positive and negative adjustments and writes entry and exit invoice headers and lines
 * in batches of 400 items. It also posts boutique transfers, all in one database transaction, and
 * marks the processed rows 'X'. The helpers share state through the instance properties (current
 * note number, series, tax codes, running tax totals), so InicializaParametrosInventario must run
 * before each invoice and the helpers must be called in the order
 * GerarNotasAjusteItensInventariados uses.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulo.Belrorix;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculo.Modulo;
using NotaFiscalRequestModel = MelveLin.DTO.Models.Pecas.NotaFiscalRequestModel;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Keeps one adjustment run's working state in its public properties.
    /// BuscaParametrosGeralInventario, BuscaParametrosAjustaImpostos, InsereFatMovtoCapaInventario
    /// and AtualizaTotalOutrosInventario read and write NrNota, the series, the tax codes and the
    /// running T* totals instead of passing them as arguments. Two requests running on one instance
    /// would therefore mix each other's values.
    /// </summary>
    public class PecItemInventarioModulo : BaseModulo
    {
        /// <summary>
        /// Created without a DbContext and used twice per run to insert the contact record whose
        /// number (NroContato) is written into every invoice header and total update of that run.
        /// </summary>
        private readonly CacContatoModulo cacContatoModulo = new CacContatoModulo();
        /// <summary>
        /// Invoice type for entry notes: stays 'N' unless the entry form is NF-e and the branch
        /// uses NF-e, in which case it becomes 'E' and is passed as TipoNF to the entry headers.
        /// </summary>
        public char TipoNFE { get; set; } = 'N';
        /// <summary>
        /// Available boutique quantity of the last item looked up by AtualizaDadosItemInventario;
        /// reset to 0 before the boutique transfers are built.
        /// </summary>
        public double DisponivelBoutique { get; set; }
        /// <summary>
        /// Available counter (BALCAO) quantity of the last item looked up by
        /// AtualizaDadosItemInventario, copied as an int into each boutique transfer line.
        /// </summary>
        double disponivelBalcao = 0;
        public double NegociacaoBoutique { get; set; }
        /// <summary>
        /// QTD_BOUTIQUE of the last item looked up by AtualizaDadosItemInventario; cast to int into
        /// the QtdBoutique of each boutique transfer line.
        /// </summary>
        double quantidadeBoutique;
        /// <summary>
        /// Filled by reference by FuncoesGerais.RetornaCodTributacao and copied into each invoice
        /// line as CodBenefFiscal; cleared to an empty string before every item.
        /// </summary>
        string CodBeneficioFiscal = "";
        /// <summary>
        /// Accumulates error texts, each prefixed with " - ", from the helpers that roll back the
        /// transaction. GerarNotasAjusteItensInventariados returns it on failure and replaces it
        /// with the summary text on success.
        /// </summary>
        public string Mensagem { get; set; }
        /// <summary>
        /// Operation number drawn from FAT_OPERACAO by InicializaParametrosInventario before each
        /// invoice and stored in that invoice header as Fatoperacao.
        /// </summary>
        public int Fat_op { get; set; }
        /// <summary>
        /// Operation number drawn from GER_OPERACAO before each invoice; stored as the header
        /// Operacao and passed to the accounting integration, which therefore handles one operation
        /// per invoice.
        /// </summary>
        public int Ger_op { get; set; }
        /// <summary>
        /// First of the running per-invoice totals (T* properties): InicializaParametrosInventario
        /// zeroes them all, each invoice line adds its values, and AtualizaTotalOutrosInventario
        /// writes the sums into the invoice header.
        /// </summary>
        public double TBaseICMS { get; set; }
        public double TValorICMS { get; set; }
        public double TIsento { get; set; }
        public double TOutros { get; set; }
        /// <summary>
        /// Retained ICMS totals collect only when CalcularICMSRecolher is false; otherwise the same
        /// line values go to TBaseICMSRetARecol/TValorICMSRetARecol instead.
        /// </summary>
        public double TBaseICMSRet { get; set; }
        public double TValorICMSRet { get; set; }
        public double TBaseICMS_Outros { get; set; }
        public double TValorICMS_Outros { get; set; }
        public double TBasePis { get; set; }
        public double TValorPis { get; set; }
        public double TBaseCofins { get; set; }
        public double TValorCofins { get; set; }
        /// <summary>
        /// Cost totals with and without retained ICMS; they differ only when SomaICMSRetCustoMedio
        /// or SomaICMSRetaRecolCustoMedio makes each line's ValCustoMedio include ValorICMSRet.
        /// </summary>
        public double TCustoComICMSRet { get; set; }
        public double TCustoSemICMSRet { get; set; }
        public double TBaseICMSRetARecol { get; set; }
        public double TValorICMSRetARecol { get; set; }
        /// <summary>
        /// Number of the invoice being built; read implicitly by InsereFatMovtoCapaInventario,
        /// SalvaItensReferenciaInventario, the total updates and the accounting error log, so it
        /// must be set before any of them run.
        /// </summary>
        public long NrNota { get; set; }
        /// <summary>
        /// Series of the entry notes; either the series of the entry form, or the literal "AJIG"
        /// when notes are not printed or only exit notes are printed.
        /// </summary>
        public string SrNotaE { get; set; }
        /// <summary>
        /// Series of the exit notes; either the series of the exit form or "AJIG" when notes are
        /// not printed.
        /// </summary>
        public string SrNotaS { get; set; }
        /// <summary>
        /// Customer code registered for the branch itself, used as the customer on every adjustment
        /// invoice and in the tax and CFOP lookups; the run stops when it is below 1.
        /// </summary>
        public long? CodCliente { get; set; }
        public long NroContato { get; set; }
        /// <summary>
        /// "S" when the branch is set to print adjustment invoices; "N" makes the run use the GER
        /// numbering, the "AJIG" series, zeroed ICMS and a zero ValTotalRealItem.
        /// </summary>
        public string ImprimeNFAjuste { get; set; }
        /// <summary>
        /// "S" makes a printing branch print only exit notes: entry notes then follow the
        /// non-printing path (AJIG series, GER numbering, zeroed ICMS).
        /// </summary>
        public string ImprimeAjusteApenasSaida { get; set; }
        /// <summary>
        /// Header totals of the current invoice; always stored as positive values because the batch
        /// sum is sign-flipped when negative.
        /// </summary>
        public double TotalMercadorias { get; set; }
        public double TotalCustoMedio { get; set; }
        public double TotalNotaFiscal { get; set; }
        public char? SituacaoNFeE { get; set; }
        public int? FormularioE { get; set; }
        /// <summary>
        /// UF from the branch parameters, used as the state in every CFOP lookup and stored as the
        /// customer UF on the invoice headers.
        /// </summary>
        public string PUF { get; set; }
        /// <summary>
        /// Tax code used by BuscaParametrosAjustaImpostos; reset to 0 per item and then filled from
        /// the item's entry or exit code, possibly converted by RetornaCodTributacao.
        /// </summary>
        public int CodTributacao { get; set; }
        /// <summary>
        /// Tax code used for the CFOP lookup and stored on the invoice line; stays the unconverted
        /// item code when FuncoesGerais.UtilizaNovaRefCTCFOP() is true and follows the converted
        /// code otherwise.
        /// </summary>
        public int CodTributacaoCFO { get; set; }
        /// <summary>
        /// CFOP found for the current item; RetornaCFO returns -1 when no mapping exists, which
        /// aborts the run with a rollback.
        /// </summary>
        public int CodFiscalOper { get; set; }
        /// <summary>
        /// Fiscal position passed to the CFOP and margin lookups; reset to 0 per item and by
        /// VerificaMapeamento.
        /// </summary>
        public long PPosicaoFiscal { get; set; }
        /// <summary>
        /// Profit margin passed into the tax calculation. The method sets it to 0 once per run;
        /// afterwards it is only overwritten by a positive configured margin or a positive item
        /// margin.
        /// </summary>
        public double? PerMargemLucro { get; set; }
        /// <summary>
        /// Set to false before each item's tax calculation and passed as PestPecas_St to the tax
        /// model.
        /// </summary>
        public bool PEstPecas_St { get; set; }
        /// <summary>
        /// Per-item PIS/COFINS rates passed to the tax model; cleared to 0 before each item.
        /// </summary>
        public double PctPis { get; set; }
        public double PctCofins { get; set; }
        /// <summary>
        /// Branch-level PIS/COFINS percentages read from the adjustment parameters once per run and
        /// passed unchanged for every item.
        /// </summary>
        public double? PercentPis { get; set; }
        public double? PercentCofins { get; set; }

        /// <summary>
        /// Created without a DbContext and queried for the entry notes of an item that still have a
        /// balance (BuscaNotasItemSaldoDisponivel); drives the exit tax code and the split of exit
        /// quantities when more than one taxation is in use.
        /// </summary>
        public PecPecaDuasTributacoesRepositoryModulo Repository { get; set; } = new PecPecaDuasTributacoesRepositoryModulo();
        /// <summary>
        /// Looks up the series of the entry and exit forms (BuscaSerieNotaInventario) when the
        /// branch prints adjustment invoices.
        /// </summary>
        public GerFormularioCapaModulo CapaModulo { get; set; } = new GerFormularioCapaModulo();

        public PecItemInventarioModulo() { }

        /// <summary>
        /// Passes the context to the base class; the DbContext used throughout this class is the
        /// one the base exposes.
        /// </summary>
        public PecItemInventarioModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext)
         : base(dbContext) { }


        /// <summary>
        /// Returns a SELECT of every PEC_ITEM_INVENTARIO column, aliased to the
        /// PecItemInventarioModel property names and filtered by :Empresa and :Revenda. sqlConsulta
        /// is appended verbatim, so it must start with " AND" and its placeholders must exist on
        /// the parameter object, e.g. " AND ITEM_ESTOQUE = :ItemEstoque".
        /// </summary>
        private string SqlItemInventario(string sqlConsulta, string sqlOrdenacao = "")
        {
            string sqlItemInventario = @"   SELECT
	                        EMPRESA Empresa,
						    REVENDA Revenda,
						    ITEM_ESTOQUE ItemEstoque,
						    QUANTIDADE Quantidade,
						    CUSTO_MEDIO CustoMedio,
						    QTDE_ANTERIOR QtdeAnterior,
						    CMED_ANTERIOR CmedAnterior,
						    CUSTO_TOT_ANTERIOR CustoTotAnterior,
						    SITUACAO Situacao,
						    SEQ_CONTAGEM SeqContagem,
						    CONTAGEM_1 Contagem1,
						    DIVERGENCIA_1 Divergencia1,
						    CONTAGEM_2 Contagem2,
						    DIVERGENCIA_2 Divergencia2,
						    CONTAGEM_3 Contagem3,
						    DIVERGENCIA_3 Divergencia3,
						    CONTAGEM_4 Contagem4,
						    DIVERGENCIA_4 Divergencia4,
						    QTDE_AJUSTE QtdeAjuste,
						    ORDEM_TRANSACAO OrdemTransacao,
						    PAGINA Pagina,
						    LINHA Linha,
						    BRIRAZO_CONTAGEM BrirazoContagem,
						    CONTAGEM_BOUTIQUE_1 ContagemBoutique1,
						    DIVERGENCIA_BOUTIQUE_1 DivergenciaBoutique1,
						    CONTAGEM_BOUTIQUE_2 ContagemBoutique2,
						    DIVERGENCIA_BOUTIQUE_2 DivergenciaBoutique2,
						    CONTAGEM_BOUTIQUE_3 ContagemBoutique3,
						    DIVERGENCIA_BOUTIQUE_3 DivergenciaBoutique3,
						    CONTAGEM_BOUTIQUE_4 ContagemBoutique4,
						    DIVERGENCIA_BOUTIQUE_4 DivergenciaBoutique4,
						    QUANTIDADE_BOUTIQUE QuantidadeBoutique,
						    QTDE_ANTERIOR_BOUTIQUE QtdeAnteriorBoutique,
						    QTDE_AJUSTE_BOUTIQUE QtdeAjusteBoutique,
						    CUSTO_MEDIO_TERCEIROS CustoMedioTerceiros,
						    CMED_ANTERIOR_TERCEIROS CmedAnteriorTerceiros,
						    CUSTO_TOT_ANTERIOR_TERCEIROS CustoTotAnteriorTerceiros
                        FROM
	                        PEC_ITEM_INVENTARIO
                        WHERE
	                        EMPRESA = :Empresa
	                        AND REVENDA = :Revenda" +
                            sqlConsulta +
                            sqlOrdenacao;

            return sqlItemInventario;
        }

        /// <summary>
        /// Same idea for the count-typing screens, but returns only the key, sequence, page and
        /// line plus one count column. contagem is a column name spliced into the SELECT list, e.g.
        /// "CONTAGEM_2", and is exposed as Contagem. Callers check the round with ValidarContagem
        /// before building the name.
        /// </summary>
        private string SqlItemInventarioDigitacaoContagem(string sqlConsulta, string contagem, string sqlOrdenacao = "")
        {
            string sqlItemInventario = @"  SELECT
	                        PII.EMPRESA Empresa,
	                        PII.REVENDA Revenda,
	                        PII.ITEM_ESTOQUE ItemEstoque,
	                        PII.SEQ_CONTAGEM SeqContagem,
	                        " + contagem + @" Contagem,
	                        PII.PAGINA Pagina,
	                        PII.LINHA Linha
                        FROM
	                        PEC_ITEM_INVENTARIO PII
                        WHERE
	                        PII.EMPRESA = :Empresa
	                        AND PII.REVENDA = :Revenda" +
                            sqlConsulta +
                            sqlOrdenacao;

            return sqlItemInventario;
        }


        /// <summary>
        /// Reads one inventory row by company, branch and internal item code, optionally inside the
        /// caller's transaction.
        /// </summary>
        public PecItemInventarioModel ObterItemInventario(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            var sqlItemInventario = SqlItemInventario(" AND ITEM_ESTOQUE = :ItemEstoque", "");

            var params1 = new
            {
                Empresa = empresa,
                Revenda = revenda,
                ItemEstoque = itemEstoque
            };

            return DbContext.Obter<PecItemInventarioModel>(sqlItemInventario, params1, transaction);
        }

        /// <summary>
        /// Writes every column of the model back to its row, matched on Empresa, Revenda and
        /// ItemEstoque. The model's property names must match the placeholders, and a row that does
        /// not exist is simply not updated.
        /// </summary>
        public void AlteraItemInventario(PecItemInventarioModel itemInventario, IDbTransaction transaction = null)
        {
            string consulta = @"UPDATE
	                                PEC_ITEM_INVENTARIO
                                SET 
	                                QUANTIDADE = :Quantidade,
	                                CUSTO_MEDIO = :CustoMedio,
	                                QTDE_ANTERIOR = :QtdeAnterior,
	                                CMED_ANTERIOR = :CmedAnterior,
	                                CUSTO_TOT_ANTERIOR = :CustoTotAnterior,
	                                SITUACAO = :Situacao,
	                                SEQ_CONTAGEM = :SeqContagem,
	                                CONTAGEM_1 = :Contagem1,
	                                DIVERGENCIA_1 = :Divergencia1,
	                                CONTAGEM_2 = :Contagem2,
	                                DIVERGENCIA_2 = :Divergencia2,
	                                CONTAGEM_3 = :Contagem3,
	                                DIVERGENCIA_3 = :Divergencia3,
	                                CONTAGEM_4 = :Contagem4,
	                                DIVERGENCIA_4 = :Divergencia4,
	                                QTDE_AJUSTE = :QtdeAjuste,
	                                ORDEM_TRANSACAO = :OrdemTransacao,
	                                PAGINA = :Pagina,
	                                LINHA = :Linha,
	                                BRIRAZO_CONTAGEM = :BrirazoContagem,
	                                CONTAGEM_BOUTIQUE_1 = :ContagemBoutique1,
	                                DIVERGENCIA_BOUTIQUE_1 = :DivergenciaBoutique1,
	                                CONTAGEM_BOUTIQUE_2 = :ContagemBoutique2,
	                                DIVERGENCIA_BOUTIQUE_2 = :DivergenciaBoutique2,
	                                CONTAGEM_BOUTIQUE_3 = :ContagemBoutique3,
	                                DIVERGENCIA_BOUTIQUE_3 = :DivergenciaBoutique3,
	                                CONTAGEM_BOUTIQUE_4 = :ContagemBoutique4,
	                                DIVERGENCIA_BOUTIQUE_4 = :DivergenciaBoutique4,
	                                QUANTIDADE_BOUTIQUE = :QuantidadeBoutique,
	                                QTDE_ANTERIOR_BOUTIQUE = :QtdeAnteriorBoutique,
	                                QTDE_AJUSTE_BOUTIQUE = :QtdeAjusteBoutique,
	                                CUSTO_MEDIO_TERCEIROS = :CustoMedioTerceiros,
	                                CMED_ANTERIOR_TERCEIROS = :CmedAnteriorTerceiros,
	                                CUSTO_TOT_ANTERIOR_TERCEIROS = :CustoTotAnteriorTerceiros
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND ITEM_ESTOQUE = :ItemEstoque";
            DbContext.Execute(consulta, itemInventario, transaction);
        }

        //Controle de Processo

        public PecItemInventarioModel CalculaDivergenciaContagem(PecItemInventarioModel itemInventario, int nrContagem)
        {
            // Settles one row after count round nrContagem. The round's total (counter + boutique)
            // is compared with the system stock, then with each earlier round in order; the first
            // exact match, or reaching round 4, closes the row ('F') with QtdeAjuste = counted
            // total − stock. Otherwise the row stays divergent ('D'). Example: Quantidade 10 with
            // 3 in the boutique, round 1 counts 6+3 → difference 1 → 'D'; round 2 counts 6+3 again
            // → matches round 1 → 'F', QtdeAjuste −1, QtdeAjusteBoutique 0.
            var pecItemInventarioCalcContagemModel = new PecItemInventarioCalcContagemModel();

            // Chooses the counter and boutique counts of the current round; any number other than
            // 1, 2 or 3 reads round 4. The boutique counts and QuantidadeBoutique are read with
            // .Value, so they must not be null.
            switch (nrContagem)
            {
                case 1:
                    pecItemInventarioCalcContagemModel.Qtde = itemInventario.Contagem1;
                    pecItemInventarioCalcContagemModel.QtdeBoutique = itemInventario.ContagemBoutique1.Value;
                    break;
                case 2:
                    pecItemInventarioCalcContagemModel.Qtde = itemInventario.Contagem2;
                    pecItemInventarioCalcContagemModel.QtdeBoutique = itemInventario.ContagemBoutique2.Value;
                    break;
                case 3:
                    pecItemInventarioCalcContagemModel.Qtde = itemInventario.Contagem3;
                    pecItemInventarioCalcContagemModel.QtdeBoutique = itemInventario.ContagemBoutique3.Value;
                    break;
                default:
                    pecItemInventarioCalcContagemModel.Qtde = itemInventario.Contagem4;
                    pecItemInventarioCalcContagemModel.QtdeBoutique = itemInventario.ContagemBoutique4.Value;
                    break;
            }

            // Counter stock is the total stock minus the boutique share, floored at 0: Quantidade
            // 2 with QuantidadeBoutique 5 gives 0 at the counter and 5 in the boutique.
            pecItemInventarioCalcContagemModel.QtdeBase0 = itemInventario.Quantidade - itemInventario.QuantidadeBoutique.Value;
            if (pecItemInventarioCalcContagemModel.QtdeBase0 < 0)
            {
                pecItemInventarioCalcContagemModel.QtdeBase0 = 0;
            }

            pecItemInventarioCalcContagemModel.QtdeBaseBoutique0 = itemInventario.QuantidadeBoutique.Value;
            // Earlier rounds' totals serve as alternative references; round k is only compared
            // against references 0..k−1.
            pecItemInventarioCalcContagemModel.QtdeBase1 = itemInventario.Contagem1;
            pecItemInventarioCalcContagemModel.QtdeBaseBoutique1 = itemInventario.ContagemBoutique1.Value;
            pecItemInventarioCalcContagemModel.QtdeBase2 = itemInventario.Contagem2;
            pecItemInventarioCalcContagemModel.QtdeBaseBoutique2 = itemInventario.ContagemBoutique2.Value;
            pecItemInventarioCalcContagemModel.QtdeBase3 = itemInventario.Contagem3;
            pecItemInventarioCalcContagemModel.QtdeBaseBoutique3 = itemInventario.ContagemBoutique3.Value;

            // First reference is the system stock: |(count + boutique count) − (counter stock +
            // boutique stock)|. A zero here means the count agrees with the system.
            pecItemInventarioCalcContagemModel.QtdeDiv = Math.Abs(pecItemInventarioCalcContagemModel.Qtde + pecItemInventarioCalcContagemModel.QtdeBoutique - (pecItemInventarioCalcContagemModel.QtdeBase0 + pecItemInventarioCalcContagemModel.QtdeBaseBoutique0));
            // Each nested test runs only while the count still differs and an earlier round
            // exists, so the comparison stops at the first reference it agrees with. Example:
            // round 3 totals 9, stock 10, round 1 totaled 8, round 2 totaled 9 → differences 1, 1,
            // 0 → settled.
            if (pecItemInventarioCalcContagemModel.QtdeDiv > 0 && nrContagem > 1)
            {
                pecItemInventarioCalcContagemModel.QtdeDiv = Math.Abs(pecItemInventarioCalcContagemModel.Qtde + pecItemInventarioCalcContagemModel.QtdeBoutique - (pecItemInventarioCalcContagemModel.QtdeBase1 + pecItemInventarioCalcContagemModel.QtdeBaseBoutique1));
                if (pecItemInventarioCalcContagemModel.QtdeDiv > 0 && nrContagem > 2)
                {
                    pecItemInventarioCalcContagemModel.QtdeDiv = Math.Abs(pecItemInventarioCalcContagemModel.Qtde + pecItemInventarioCalcContagemModel.QtdeBoutique - (pecItemInventarioCalcContagemModel.QtdeBase2 + pecItemInventarioCalcContagemModel.QtdeBaseBoutique2));
                    if (pecItemInventarioCalcContagemModel.QtdeDiv > 0 && nrContagem > 3)
                    {
                        pecItemInventarioCalcContagemModel.QtdeDiv = Math.Abs(pecItemInventarioCalcContagemModel.Qtde + pecItemInventarioCalcContagemModel.QtdeBoutique - (pecItemInventarioCalcContagemModel.QtdeBase3 + pecItemInventarioCalcContagemModel.QtdeBaseBoutique3));
                    }
                }
            }

            // Agreement with any reference settles the row; the adjustment is always measured
            // against the system stock, not against the matching round, and is signed (positive =
            // more counted than the system holds).
            if (pecItemInventarioCalcContagemModel.QtdeDiv.IsEqual(0))
            {
                itemInventario.Situacao = char.Parse("F");
                itemInventario.QtdeAjuste = pecItemInventarioCalcContagemModel.Qtde + pecItemInventarioCalcContagemModel.QtdeBoutique - (pecItemInventarioCalcContagemModel.QtdeBase0 + pecItemInventarioCalcContagemModel.QtdeBaseBoutique0);
                // Boutique adjustment alone: boutique count minus boutique stock, e.g. counted 4
                // with 3 on record → +1.
                itemInventario.QtdeAjusteBoutique = pecItemInventarioCalcContagemModel.QtdeBoutique - pecItemInventarioCalcContagemModel.QtdeBaseBoutique0;
            }
            else
            {
                // The fourth round settles the row even when it matches nothing, taking its own
                // total as final.
                if (nrContagem > 3)
                {
                    itemInventario.Situacao = char.Parse("F");
                    itemInventario.QtdeAjuste = pecItemInventarioCalcContagemModel.Qtde + pecItemInventarioCalcContagemModel.QtdeBoutique - (pecItemInventarioCalcContagemModel.QtdeBase0 + pecItemInventarioCalcContagemModel.QtdeBaseBoutique0);
                    itemInventario.QtdeAjusteBoutique = pecItemInventarioCalcContagemModel.QtdeBoutique - pecItemInventarioCalcContagemModel.QtdeBaseBoutique0;
                }
                else
                {
                    // Still divergent; QtdeAjuste and QtdeAjusteBoutique keep whatever values the
                    // row already had.
                    itemInventario.Situacao = char.Parse("D");
                }
            }

            // Stores this round's per-area divergence against the previous round (against the
            // system stock in round 1), separately for counter and boutique, as absolute values.
            switch (nrContagem)
            {
                case 1:
                    itemInventario.Divergencia1 = Math.Abs(pecItemInventarioCalcContagemModel.Qtde - pecItemInventarioCalcContagemModel.QtdeBase0);
                    itemInventario.DivergenciaBoutique1 = Math.Abs(pecItemInventarioCalcContagemModel.QtdeBoutique - pecItemInventarioCalcContagemModel.QtdeBaseBoutique0);
                    break;
                case 2:
                    itemInventario.Divergencia2 = Math.Abs(pecItemInventarioCalcContagemModel.Qtde - pecItemInventarioCalcContagemModel.QtdeBase1);
                    itemInventario.DivergenciaBoutique2 = Math.Abs(pecItemInventarioCalcContagemModel.QtdeBoutique - pecItemInventarioCalcContagemModel.QtdeBaseBoutique1);
                    break;
                case 3:
                    itemInventario.Divergencia3 = Math.Abs(pecItemInventarioCalcContagemModel.Qtde - pecItemInventarioCalcContagemModel.QtdeBase2);
                    itemInventario.DivergenciaBoutique3 = Math.Abs(pecItemInventarioCalcContagemModel.QtdeBoutique - pecItemInventarioCalcContagemModel.QtdeBaseBoutique2);
                    break;
                default:
                    itemInventario.Divergencia4 = Math.Abs(pecItemInventarioCalcContagemModel.Qtde - pecItemInventarioCalcContagemModel.QtdeBase3);
                    itemInventario.DivergenciaBoutique4 = Math.Abs(pecItemInventarioCalcContagemModel.QtdeBoutique - pecItemInventarioCalcContagemModel.QtdeBaseBoutique3);
                    break;
            }

            // The row now records the round just processed; ExisteItemNaoContato and the typing
            // screens select rows by this sequence.
            itemInventario.SeqContagem = nrContagem;

            // BrirazoContagem holds the round the row expects next: the same round once settled,
            // the following round while divergent.
            if (itemInventario.Situacao == char.Parse("F"))
            {
                itemInventario.BrirazoContagem = nrContagem;
            }
            else
            {
                itemInventario.BrirazoContagem = nrContagem + 1;
            }

            return itemInventario;
        }

        /// <summary>
        /// Recomputes and saves every non-'X' row whose SEQ_CONTAGEM equals nrContagem, one update
        /// per row inside the given transaction; rows at other sequences are left untouched.
        /// </summary>
        public void CalcularDivergenciasContagemDigitacao(int empresa, int revenda, int seqContagem, int nrContagem, IDbTransaction transaction = null)
        {
            var sqlItemInventario = SqlItemInventario(" AND SEQ_CONTAGEM = :SeqContagem AND SITUACAO <> 'X'", "");
            var queryParam = new
            {
                Empresa = empresa,
                Revenda = revenda,
                SeqContagem = nrContagem,
            };

            // Rows are loaded in full so CalculaDivergenciaContagem can read all four rounds'
            // counts of each item.
            var itensInventario = DbContext.ObterLista<PecItemInventarioModel>(sqlItemInventario, queryParam, transaction, true);

            foreach (PecItemInventarioModel itemInventario in itensInventario)
            {
                itemInventario.SeqContagem = seqContagem;
                PecItemInventarioModel pecItemInventarioCalculado = CalculaDivergenciaContagem(itemInventario, nrContagem);
                AlteraItemInventario(pecItemInventarioCalculado, transaction);
            }
        }

        /// <summary>
        /// Tells whether any item is still behind: the value received is lowered by 2 and rows with
        /// SEQ_CONTAGEM 0 or at most that value count as not counted. Example: 3 → looks for
        /// sequences 0 or ≤1. Item codes are loaded only to test whether the list is empty.
        /// </summary>
        public bool ExisteItemNaoContato(int empresa, int revenda, int brirazoContagem)
        {
            brirazoContagem -= 2;
            string sqlGetItens = @"SELECT
	                                ITEM_ESTOQUE
                                FROM
	                                PEC_ITEM_INVENTARIO
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND (SEQ_CONTAGEM = 0 OR SEQ_CONTAGEM <= :BrirazoContagem)";
            var paran = new
            {
                Empresa = empresa,
                Revenda = revenda,
                BrirazoContagem = brirazoContagem
            };

            var itensInventario = DbContext.ObterListaScalar<double>(sqlGetItens, paran);
            if (itensInventario.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts the distinct count sequences present among rows in the given situation ('I' by
        /// default) for the branch.
        /// </summary>
        public int CountSeqContagemSituacao(int empresa, int revenda, string situacao = "I")
        {
            string sqlGetItens = @"SELECT
	                                COUNT(DISTINCT(SEQ_CONTAGEM)) CountSqlContagem
                                FROM
	                                PEC_ITEM_INVENTARIO
                                WHERE
	                                SITUACAO = :Situacao
	                                AND EMPRESA = :Empresa
	                                AND REVENDA = :Revenda";

            return DbContext.ObterScalar<int>(sqlGetItens, new { Situacao = situacao, Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Returns MAX of the column named by field among rows whose SITUACAO is in situacoes. Both
        /// the column name and the quoted characters are pasted into the SQL text, e.g.
        /// {'D','I','F'} → IN ('D','I','F'). field must be a real column name and situacoes must
        /// not be empty, or the SQL text is invalid.
        /// </summary>
        public T ObterMaxPorSituacaoes<T>(int empresa, int revenda, char[] situacoes, string field, IDbTransaction transaction = null)
        {
            var sql = $@"   SELECT
	                                    MAX({field})
                                    FROM
	                                    PEC_ITEM_INVENTARIO
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda
	                                    AND SITUACAO IN ({string.Join(',', situacoes.Select(x => $"'{x}'"))})";

            var requestQueryInput = new { Empresa = empresa, Revenda = revenda };

            return DbContext.ObterScalar<T>(sql, requestQueryInput, transaction);
        }

        /// <summary>
        /// Counting is finished only when no row of the branch is still 'D' or 'I'; a null count
        /// result yields false.
        /// </summary>
        public bool ContagemFinalizada(int empresa, int revenda)
        {
            string verificaContagemFinalizada = @"SELECT
	                                COUNT(*) ContagemFinalizada
                                FROM
	                                PEC_ITEM_INVENTARIO
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND SITUACAO IN ('D', 'I')";

            var contagemFinalizada = DbContext.ObterScalar<int?>(verificaContagemFinalizada, new { Empresa = empresa, Revenda = revenda });
            return contagemFinalizada == 0;
        }

        /// <summary>
        /// True when at least one row of the branch is still marked 'D' after the last round.
        /// </summary>
        public bool ExisteDivergenciasContagem(int empresa, int revenda)
        {
            string verificaContagemFinalizada = @"SELECT
                                    COUNT(*)
                                FROM
                                    PEC_ITEM_INVENTARIO
                                WHERE
                                    EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND SITUACAO = 'D'";

            var divergencias = DbContext.ObterScalar<int>(verificaContagemFinalizada, new { Empresa = empresa, Revenda = revenda });
            return divergencias > 0;
        }

        /// <summary>
        /// Moves one item to a report page and line and sets its expected round; runs outside any
        /// transaction.
        /// </summary>
        public void AtualizarBrirazoContagem(int empresa, int revenda, int itemEstoque, int brirazoContagem, int pagina, int linha)
        {
            var consulta = @"UPDATE
	                                PEC_ITEM_INVENTARIO
                                SET
	                                PAGINA = :Pagina,
	                                LINHA = :Linha,
	                                BRIRAZO_CONTAGEM = :BrirazoContagem
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND ITEM_ESTOQUE = :ItemEstoque";
            DbContext.Execute(consulta, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque, BrirazoContagem = brirazoContagem, Pagina = pagina, Linha = linha });
        }

        public void AtualizaContagemIniciarPorSituacao(int empresa, int revenda, int contagem, char[] situacoes)
        {
            string consulta = $@"   UPDATE
	                                    PEC_ITEM_INVENTARIO
                                    SET
	                                    BRIRAZO_CONTAGEM = :BrirazoContagem,
	                                    PAGINA = :Pagina,
                                        LINHA = :Linha, 
	                                    SEQ_CONTAGEM = :SeqContagem
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda
                                        AND SITUACAO IN ({string.Join(',', situacoes.Select(x => $"'{x}'"))})";
            DbContext.Execute(consulta, new { Empresa = empresa, Revenda = revenda, BrirazoContagem = contagem, Pagina = contagem, Linha = contagem, SeqContagem = contagem });
        }

        /// <summary>
        /// Adds parametros.Quantidade to one count column instead of overwriting it, so two
        /// readings of 3 and 2 for the same item leave 5. OrigemContagem 0 targets CONTAGEM_n, any
        /// other value CONTAGEM_BOUTIQUE_n. In SQL, a NULL column plus a number stays NULL.
        /// </summary>
        public void AtualizaQtdeContagemInventario(PecItemInventarioAtualizaQtdeModel parametros, int contagem, IDbTransaction transaction = null)
        {
            var origem = parametros.OrigemContagem == 0 ? "CONTAGEM_" : "CONTAGEM_BOUTIQUE_";

            // The round is checked before it becomes part of the column name, so only
            // CONTAGEM_1..4 or CONTAGEM_BOUTIQUE_1..4 can be targeted; any other number throws
            // BeltaroParametrosRequestInvalidos.
            if (!new[] { 1, 2, 3, 4 }.Contains(contagem))
            {
                throw new BeltaroParametrosRequestInvalidos("Contagem inválida.");
            }

            origem += $"{contagem}";

            var sql = $@"   UPDATE
	                                    PEC_ITEM_INVENTARIO
                                    SET
	                                    {origem} = {origem} + :Quantidade
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda
	                                    AND ITEM_ESTOQUE = :ItemEstoque";

            // parametros is the binding source, so it must expose Empresa, Revenda, ItemEstoque
            // and Quantidade.
            DbContext.Execute(sql, parametros, transaction);
        }

        /// <summary>
        /// Tells the screen whether to show the counter/boutique filter: only when the branch's
        /// boutique-stock parameter returns 'S'.
        /// </summary>
        public InputVisiveisItensNaoContadosResult InputVisiveisItensNaoContados(int empresa, int revenda)
        {
            var bPus = new PecParametroModulo();
            var result = new InputVisiveisItensNaoContadosResult();

            var boutique = bPus.RetornaControlaEstoqueBoutique(empresa, revenda);

            result.AtivarFiltroEstoque = boutique == 'S' ? true : false;

            return result;
        }

        /// <summary>
        /// Lists items that still need counting, with their description, group and location, for
        /// printing. The count column is chosen by FiltroEstoque: null or 0 means counter, anything
        /// else boutique. request is also the parameter object, so :Empresa, :Revenda and :Contagem
        /// bind from its properties.
        /// </summary>
        public List<ConsultaItensNaoContadosModel> ImprimirConsultaItensNaoContados(ConsultaItensNaoContadosRequest request)
        {
            string coluna = "";
            if (request.FiltroEstoque == null || request.FiltroEstoque == 0)
            {
                // The round number is pasted into the column name, e.g. Contagem 2 →
                // PII.CONTAGEM_2.
                coluna = $"PII.CONTAGEM_{request.Contagem}";
            }
            else
            {
                coluna = $"PII.CONTAGEM_BOUTIQUE_{request.Contagem}";
            }

            string query = @"select 
                         PIE.ITEM_ESTOQUE as ItemEstoque,  
			             PIE.DES_ITEM_ESTOQUE as DesItemEstoque, 
                         PIE.ITEM_EDICAO as ItemEdicao, 
			             PIE.CATEGORIA as Categoria, 
			             PIE.GRUPO as Grupo,
			             PIR.LOCACAO_RUA as LocacaoRua, 
                         PIR.LOCACAO_ESTANTE as LocacaoEstante, 
			             PIR.LOCACAO_PRATELEIRA as LocacaoPrateleira, 
			             PIR.LOCACAO_ZONA as LocacaoZona, 
                         PIR.LOCACAO_NUMERO as LocacaoNumero,
			             (PII.SEQ_CONTAGEM + 1) as SeqContagem
                     from PEC_ITEM_INVENTARIO PII, PEC_ITEM_ESTOQUE PIE, 
                          PEC_ITEM_REVENDA PIR 
                     where PIE.EMPRESA = PII.EMPRESA 
                       and PIE.ITEM_ESTOQUE = PII.ITEM_ESTOQUE 
                       and PIR.EMPRESA = PII.EMPRESA 
                       and PIR.REVENDA = PII.REVENDA 
                       and PIR.ITEM_ESTOQUE = PII.ITEM_ESTOQUE 
                       and PII.EMPRESA = :Empresa
                       and PII.REVENDA = :Revenda ";

            var bPus = new PecParametroModulo();
            var boutique = bPus.RetornaControlaEstoqueBoutique(request.Empresa, request.Revenda);

            // With boutique control, an item is uncounted when it sits at sequence :Contagem with
            // a zero in the chosen count column and has stock in that area (counter = total minus
            // boutique). Without it, rows at sequence 0 or at the previous round are listed.
            if (boutique == 'S')
            {
                query = query + @"  and ((PII.SEQ_CONTAGEM = :Contagem)
                         and (" + coluna + " = 0))";

                if (request.FiltroEstoque == null || request.FiltroEstoque == 0)
                {
                    query += @"   and (PII.QUANTIDADE - PII.QUANTIDADE_BOUTIQUE) > 0 ";
                }
                else
                {
                    query += @"  and PII.QUANTIDADE_BOUTIQUE > 0 ";
                }

            }
            else
            {
                // Here the previous round is computed in C# and pasted into the SQL, e.g. Contagem
                // 3 → SEQ_CONTAGEM = 0 or 2.
                query += $@"  and (PII.SEQ_CONTAGEM = 0 or SEQ_CONTAGEM = {request.Contagem - 1})  ";
            }

            // Divergencias 'S' limits the list to divergent rows; otherwise only rows already
            // adjusted ('X') are left out.
            if (request.Divergencias == 'S')
            {
                query += @" and PII.SITUACAO = 'D' ";
            }
            else
            {
                query += @" and PII.SITUACAO <> 'X' ";
            }

            var itensNaoContados = DbContext.ObterLista<ConsultaItensNaoContadosModel>(query, request);

            foreach (var item in itensNaoContados)
            {
                // Builds the printed location as zone, street, shelf unit, shelf level and number,
                // padding street, unit and number to two digits: zone A, street 3, unit 12, level
                // B, number 5 → "A 03 12 B 05".
                item.LocacaoCompleta = $@"{item.LocacaoZona} {item.LocacaoRua.ToString().PadLeft(2,'0')} {item.LocacaoEstante.ToString().PadLeft(2,'0')} {item.LocacaoPrateleira} {item.LocacaoNumero.ToString().PadLeft(2,'0')}";
            }


            return itensNaoContados;
        }

        /// <summary>
        /// Runs the whole adjustment: validates parameters and request, loads surplus and shortage
        /// rows, then writes entry notes (surplus) and exit notes (shortage) in batches plus
        /// boutique transfers inside one transaction. After commit it registers the notes for dual
        /// taxation when that mode is on. It returns a text describing the notes or the error.
        /// Errors in parameters or request either throw before the transaction or return a message
        /// after rolling back.
        /// </summary>
        public string GerarNotasAjusteItensInventariados(AtualizaItensInventariadosObsRequest request)
        {
            // Maximum number of items per invoice; used both to count the notes and to slice the
            // item lists, e.g. 950 surplus items → notes of 400, 400 and 150.
            var QTDE_NOTA_ITENS = 400.00;
            StringBuilder sbEntrada = new StringBuilder();
            StringBuilder sbSaida = new StringBuilder();
            int formNotaE = 0;
            int formNotaS = 0;
            bool ehNFeEntrada = false;
            bool ehNFeSaida = false;
            var usaNfe = "";
            var serieNFeContingenciaEntrada = "";
            var serieNFeContingenciaSaida = "";
            char TipoNF = 'N';
            char? vNFeSituacao = null;
            int? vFormulario = null;
            PerMargemLucro = 0.0;
            PercentPis = 0;
            PercentCofins = 0;
            double QuantidadeNotasEnt = 0;
            double QuantidadeNotasSai = 0;
            // Returned unchanged when a required field of the request is missing; no exception is
            // raised in that case.
            string retorno = "Observações Incompletas";

            double qtdTopEnt = 0;

            int contaQtdeEntrada;
            string usouNotasFiscaisEnt = "";

            double qtdTopSai = 0;

            bool possuiItensEntrada = false;
            bool possuiItensSaida = false;
            bool possuiItensBoutEntrada = false;
            bool possuiItensBoutSaida = false;

            // Dual-taxation mode: every note written is queued in listaEntradas for registration
            // after commit, and exit items take their tax code and quantity split from the entry
            // notes that still hold a balance.
            var usaMaisUma = new PecParametrosDMSModulo().UsaMaisDeUmaTributacao(request.Empresa, request.Revenda);

            // Busca os parametros para geração de notas
            var _bp = new GerRevendaModulo();
            var parametros = _bp.ObtemParametrosAjusteInventario(request.Empresa, request.Revenda);

            // Branch-level percentages and print flags are read once and kept in instance
            // properties for the helpers.
            PercentPis = parametros.PctPis;
            PercentCofins = parametros.PctCofins;
            ImprimeNFAjuste = parametros.ImprimeNFAjusteInv;
            ImprimeAjusteApenasSaida = parametros.ImprimeNFAjusteSaida;
            if (parametros.UsaNfe == "S")
            {
                usaNfe = "S";
            }

            PUF = parametros.UF;

            // A branch not set to print adjustment invoices needs an explicit confirmation:
            // without ContinuaGeracaoNF the call throws a BeltaroException with code 208 carrying
            // a yes/no question, so nothing is written until the caller repeats the request with
            // the flag set.
            if (ImprimeNFAjuste == "N" && !request.ContinuaGeracaoNF)
            {
                string var = "Identificamos que a revenda não está parametrizada para emitir nota fiscal no processo de inventário. \n Menu: [Configuração > Cadastros > Empresas e Revendas], aba [Parâmetros] sub aba [Geral], \n opção [Imprime N.F. nos Ajustes Inventário] \n Deseja finalizar o processo de inventário sem emitir nota fiscal ?";

                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "",
                    ConfiguracoesComunsDeDialogo.PerguntaSimNao(var));

            }


            // Every contact and accounting field below must be filled; a zero or null value ends
            // the call with retorno before any database change.
            if (request.Departamento == 0)
            {
                return retorno;
            }
            if (request.TransaDeSaida == null)
            {
                return retorno;
            }
            if (request.TransaDeEntrada == null)
            {
                return retorno;
            }
            if (request.TipoContato == 0)
            {
                return retorno;
            }
            if (request.SubTipoContato == 0)
            {
                return retorno;
            }
            if (request.FormaContato == 0)
            {
                return retorno;
            }
            if (request.Fonte == 0)
            {
                return retorno;
            }


            //Itens com quatidade a maior
            var itensInventariadoAjuste = new List<PecItemInventarioModel>();
            // Rows with positive QtdeAjuste ("MAIOR") feed entry notes, rows with negative
            // QtdeAjuste ("MENOR") feed exit notes; the lists are read once, before the
            // transaction, and batches are taken from them by position.
            itensInventariadoAjuste = ObterItensInventariadosParaAjuste(request.Empresa, request.Revenda, "MAIOR");

            // Holds the number of items, not notes; TotalNFItensInventariados converts it into a
            // note count.
            QuantidadeNotasEnt = itensInventariadoAjuste.Count;

            if (QuantidadeNotasEnt > 0)
            {
                possuiItensEntrada = true;
            }

            //Itens com quantidade a menor
            var itensInventariadoAjusteMenor = new List<PecItemInventarioModel>();
            itensInventariadoAjusteMenor = ObterItensInventariadosParaAjuste(request.Empresa, request.Revenda, "MENOR");

            QuantidadeNotasSai = itensInventariadoAjusteMenor.Count;

            if (QuantidadeNotasSai > 0)
            {
                possuiItensSaida = true;
            }

            //Itens com quatidade a maior
            var itensBoutiqueAjuste = new List<ItensParaAjustesInventarioResult>();
            // Boutique rows come from settled rows ('F') with a non-zero QtdeAjusteBoutique and
            // become internal transfers, not invoices.
            itensBoutiqueAjuste = ObterItensBoutiqueParaAjuste(request.Empresa, request.Revenda, "MAIOR");

            if (itensBoutiqueAjuste.Count > 0)
            {
                possuiItensBoutEntrada = true;
            }

            //Itens com quantidade a menor
            var itensBoutiqueAjusteMenor = new List<ItensParaAjustesInventarioResult>();
            itensBoutiqueAjusteMenor = ObterItensBoutiqueParaAjuste(request.Empresa, request.Revenda, "MENOR");

            if (itensBoutiqueAjusteMenor.Count > 0)
            {
                possuiItensBoutSaida = true;
            }

            // The run needs at least one kind of adjustment; otherwise it throws before any note
            // or transaction exists.
            if (!possuiItensSaida && !possuiItensEntrada && !possuiItensBoutSaida && !possuiItensBoutEntrada)
            {
                throw new BeltaroException("Não Existem Itens Para Ajuste!");
            }

            // Note counts per direction, e.g. 401 exit items → 2 exit notes; a count of 0 skips
            // that direction entirely.
            qtdTopEnt = TotalNFItensInventariados(QuantidadeNotasEnt, QTDE_NOTA_ITENS);
            qtdTopSai = TotalNFItensInventariados(QuantidadeNotasSai, QTDE_NOTA_ITENS);


            // For printed notes the entry ('E') and exit ('S') forms are looked up. A form marked
            // NF-e in a branch that uses NF-e switches that direction's type to 'E', situation
            // 'V', and records its form and contingency series. The entry form is skipped when
            // only exit notes are printed.
            if (ImprimeNFAjuste == "S")
            {
                if (ImprimeAjusteApenasSaida == "N")
                {
                    var capaResponse =
                        new GerRevendaModulo().BuscaFormularioNotas(request.Empresa, request.Revenda, 'E', 'P');
                    formNotaE = capaResponse.FormularioNota;

                    if (capaResponse.FormularioEhNFe && usaNfe == "S")
                    {
                        TipoNFE = 'E';
                        SituacaoNFeE = 'V';
                        FormularioE = capaResponse.FormularioNota;
                        serieNFeContingenciaEntrada = capaResponse.SerieNFeContingencia;
                        ehNFeEntrada = true;
                        SrNotaE = capaResponse.SerieNFe;

                    }
                }

                var snc = new GerRevendaModulo().BuscaFormularioNotas(request.Empresa, request.Revenda, 'S', 'P');
                formNotaS = snc.FormularioNota;

                if (snc.FormularioEhNFe && usaNfe == "S")
                {
                    TipoNF = 'E';

                    vNFeSituacao = 'V';

                    vFormulario = snc.FormularioNota;
                    serieNFeContingenciaSaida = snc.SerieNFeContingencia;

                    ehNFeSaida = true;

                    SrNotaS = snc.SerieNFe;
                }
            }
            else
            {
                // Without printing both directions use form 0 and the "AJIG" series.
                formNotaE = 0;
                formNotaS = 0;
                SrNotaE = "AJIG";
                SrNotaS = "AJIG";
            }

            // The series that goes on the notes is read from the form's header record here,
            // replacing any series set in the block above; the "AJIG" series is kept for unprinted
            // directions.
            if (ImprimeNFAjuste == "S")
            {
                if (ImprimeAjusteApenasSaida == "N")
                {
                    var capa = CapaModulo.BuscaSerieNotaInventario(request.Empresa, formNotaE);
                    SrNotaE = capa.Serie;
                }
                else
                {
                    SrNotaE = "AJIG";
                }

                var fat = CapaModulo.BuscaSerieNotaInventario(request.Empresa, formNotaS);
                SrNotaS = fat.Serie;
            }
            else
            {
                SrNotaE = "AJIG";
                SrNotaS = "AJIG";

            }

            //verificar se existe formulario de operação
            if (SrNotaE == "" || SrNotaS == "")
            {
                // Both series must be known before numbering starts; an empty series stops the run
                // before the transaction.
                throw new BeltaroException("Serie da Nota Fiscal, Inexistente");
            }

            //Bitributação logica formNotaE e formNotaS
            if (ImprimeNFAjuste == "S" && usaNfe == "S" && ehNFeEntrada | ehNFeSaida)
            {
                usouNotasFiscaisEnt = "P";
            }

            // The branch's own customer is the counterparty of every note; a value below 1 stops
            // the run.
            CodCliente = _bp.ClienteRevenda(request.Empresa, request.Revenda);

            if (CodCliente < 1)
            {
                throw new BeltaroException("Código do Cliente da Filial não encontrado no Cadastro de Revendas.");
            }

            // Collects the key of every note written in dual-taxation mode, entry and exit alike,
            // for GravaNotaPecPecaDuasTributacoes after commit.
            var listaEntradas = new List<NotaFiscalRequestModel>();


            // One transaction covers all notes, stock updates and boutique transfers; it is
            // committed once at the end. Each early return inside it goes through a rollback,
            // either here or inside the helper that reported the failure.
            DbTransaction transaction = DbContext.BeginTrasaction();
            try
            {
                var itemModulo = new PecItemRevendaModulo(DbContext);

                // One contact model is reused for both directions; each direction inserts it once
                // and stores the new number in NroContato, which the following headers and totals
                // use.
                var contatoc = new CacContatoInventarioModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    DataContato = DateTime.Now,
                    Situacao = "F",
                    DesContato = "AJUSTE DE INVENTARIO",
                    AtivoPassivo = "P",
                    Departamento = request.Departamento,
                    TipoContato = (long)request.TipoContato,
                    SubTipoContato = (long)request.SubTipoContato,
                    UsuarioAbriu = request.Usuario,
                    UsuarioEncaminhado = request.Usuario,
                    UsuarioEncaminhadoOriginal = request.Usuario,
                    Cliente = CodCliente,
                    FormaContato = request.FormaContato,
                    Origem = "P"
                };

                if (qtdTopEnt > 0)
                {
                    NroContato = cacContatoModulo.InserirContatoInventario(contatoc);

                    if (possuiItensEntrada)
                    {
                        if (ImprimeNFAjuste == "S" && ImprimeAjusteApenasSaida == "N")
                        {
                            // Before any entry note is numbered, every surplus item must have a
                            // mapped CFOP; VerificaMapeamento has already written the error into
                            // Mensagem when it fails.
                            if (!VerificaMapeamento(request.Empresa, request.Revenda, request.TransaDeEntrada, "E", itensInventariadoAjuste, PUF, transaction))
                            {
                                DbContext.RollbackTransaction(transaction);
                                return Mensagem;
                            }
                        }

                        // Offset of the first item of the next entry note in
                        // itensInventariadoAjuste; advanced by 400 after each note.
                        contaQtdeEntrada = 0;

                        for (int i = 0; i < qtdTopEnt; i++)
                        {
                            if (ImprimeNFAjuste == "S" && ImprimeAjusteApenasSaida == "N")
                            {
                                // Printed entry notes take the next number of the entry form;
                                // unprinted ones take the next "AJUSTE_INDIVIDUAL" number from the
                                // general numerator, inside the transaction.
                                NrNota = new FatMovimentoCapaModulo().BuscaNumeroNF(request.Empresa, request.Revenda, formNotaE, 'N');

                                if (usouNotasFiscaisEnt == "S" && ehNFeEntrada)
                                {
                                    SrNotaE = serieNFeContingenciaEntrada;
                                }
                            }
                            else
                            {
                                NrNota = new FuncoesGeraisOficinaModulo(DbContext).BuscaProximoNumeroEmGerNumerador(request.Empresa, request.Revenda, "AJUSTE_INDIVIDUAL", "FAT_MOVIMENTO_CAPA", transaction);
                            }

                            // A number below 1 means no number could be obtained; the whole run is
                            // rolled back.
                            if (NrNota < 1)
                            {
                                DbContext.RollbackTransaction(transaction);
                                Mensagem += " - Não foi Possivel Gerar Numero de Nota FiscalF";
                                return Mensagem;
                            }

                            // Builds the list of notes for the final message, e.g. "1201-AJIG,
                            // 1202-AJIG".
                            if (sbEntrada.ToString() == "")
                            {
                                sbEntrada.Append(NrNota.ToString() + "-" + SrNotaE);
                            }
                            else
                            {
                                sbEntrada.Append(", " + NrNota + "-" + SrNotaE);
                            }


                            // Must precede the header insert: it creates the FAT and GER
                            // operations the header references and zeroes the running T* totals so
                            // each note sums only its own lines.
                            InicializaParametrosInventario(request.Empresa, request.Revenda, request.Usuario, "E");
                            try
                            {
                                if (possuiItensEntrada)
                                {

                                    double total = 0;
                                    double valCustoMedioItem = 0;

                                    //Para pegar a quantidade maxima de itens possiveis em uma nota
                                    var itensAjusteEntrada = itensInventariadoAjuste
                                        .Skip(contaQtdeEntrada)
                                        .Take((int)QTDE_NOTA_ITENS)
                                        .ToList();

                                    // Header total of the batch. An item with a cost adds
                                    // QtdeAjuste × CustoMedio. An item with zero cost adds its
                                    // replacement cost once, not multiplied by the quantity, e.g.
                                    // qty 2 at 15.50 → 31.00, while an item with no cost and a
                                    // replacement cost of 8 → 8.
                                    foreach (var item in itensAjusteEntrada)
                                    {
                                        valCustoMedioItem = 0;
                                        if (item.CustoMedio == 0)
                                        {
                                            valCustoMedioItem =
                                                new FuncoesGerais().CalculaCustoReposicao(request.Empresa, request.Revenda, item.ItemEstoque);
                                        }

                                        total += (valCustoMedioItem + ((item.QtdeAjuste) *
                                                                       Decimal.ToDouble(item.CustoMedio)));
                                    }

                                    //contaQtdeEntrada Recebe o Qtdade de itens que serao pego para inventario
                                    contaQtdeEntrada += (int)QTDE_NOTA_ITENS;

                                    // All three header totals carry the same batch value, made
                                    // positive below.
                                    TotalMercadorias = total;
                                    TotalCustoMedio = total;
                                    TotalNotaFiscal = total;

                                    if (this.TotalMercadorias < 0)
                                    {
                                        this.TotalMercadorias *= -1;
                                    }

                                    if (this.TotalCustoMedio < 0)
                                    {
                                        this.TotalCustoMedio *= -1;
                                    }

                                    if (this.TotalNotaFiscal < 0)
                                    {
                                        this.TotalNotaFiscal *= -1;
                                    }




                                    // Queued before the header insert; only the note key is needed
                                    // for the later dual-taxation registration.
                                    if (usaMaisUma)
                                    {
                                        // Nota Fiscal Bi Tributação
                                        listaEntradas.Add(new NotaFiscalRequestModel()
                                        {
                                            Empresa = request.Empresa,
                                            Revenda = request.Revenda,
                                            NumeroNotaFiscal = NrNota,
                                            SerieNotaFiscal = SrNotaE,
                                            TipoTransacao = request.TransaDeEntrada,
                                            Contador = 0,
                                            TipoAtendimento = "A"
                                        });
                                    }

                                    // Writes the note header; it fails when the number already
                                    // exists for this series and transaction, and has then rolled
                                    // back and filled Mensagem.
                                    if (!InsereFatMovtoCapaInventario(request, request.TransaDeEntrada, TipoNFE, SituacaoNFeE, FormularioE, SrNotaE, transaction))
                                    {
                                        return Mensagem;
                                    }


                                    // Line order within the note starts at 1 because it is
                                    // incremented before use.
                                    int ilcOrdemI = 0;
                                    foreach (var item in itensAjusteEntrada)
                                    {
                                        // Per-item tax state is cleared so no code from the
                                        // previous item leaks into the lookup or the tax
                                        // calculation.
                                        CodTributacao = 0;
                                        CodTributacaoCFO = 0;
                                        CodBeneficioFiscal = "";
                                        CodFiscalOper = 0;
                                        PctPis = 0;
                                        PctCofins = 0;
                                        PPosicaoFiscal = 0;

                                        ilcOrdemI++;

                                        if (ImprimeNFAjuste == "S" && ImprimeAjusteApenasSaida == "N")
                                        {
                                            // Printed entry notes load the item's entry tax code,
                                            // benefit code and CFOP here; a missing CFOP has
                                            // already rolled back inside the helper.
                                            if (!BuscaParametrosGeralInventario(request, item.ItemEstoque, transaction))
                                            {
                                                return Mensagem;
                                            }
                                        }

                                        // Line value is quantity × average cost; when that is zero
                                        // the replacement cost is used as the whole line value.
                                        double valTotal = item.QtdeAjuste * Decimal.ToDouble(item.CustoMedio);

                                        if (valTotal.IsEqual(0))
                                        {
                                            valTotal = new FuncoesGerais().CalculaCustoReposicao(request.Empresa, request.Revenda, item.ItemEstoque);
                                        }

                                        // The entry transaction type decides whether PIS/COFINS is
                                        // calculated for the line.
                                        var ftt = new FatTipoTransacaoModulo();
                                        var trans = ftt.CarregaDadosTransacao(request.TransaDeEntrada, false);
                                        var l_sCalculaPisCofins = trans.CalculaPisCofins;

                                        var m = new SelPecaPaiSelectionModulo();

                                        PEstPecas_St = false;

                                        // Margin for the tax calculation: a positive configured
                                        // margin for this customer, code, UF and fiscal position
                                        // replaces the current value, and a positive item margin
                                        // at this branch takes precedence over it.
                                        if (ImprimeNFAjuste == "S" && ImprimeAjusteApenasSaida == "N")
                                        {
                                            //Configuração Gerencial - Margem de Lucro
                                            double percMargLuc = FuncoesGerais.BuscaPercentualMargemLucro(request.Empresa,
                                                request.Revenda, (int)CodCliente, CodTributacaoCFO, "E", PUF,
                                                PPosicaoFiscal.ToString(), 'S');
                                            if (percMargLuc > 0)
                                            {
                                                PerMargemLucro = percMargLuc;
                                            }

                                            var itemRevendaModulo = new PecItemRevendaModulo();
                                            var localizacoesItem = itemRevendaModulo.ObterLocalizacaoItem(request.Empresa,
                                                request.Revenda, item.ItemEstoque);
                                            var valPctMargemLucro = localizacoesItem.PctMargemLucro;

                                            if (valPctMargemLucro > 0)
                                            {
                                                PerMargemLucro = localizacoesItem.PctMargemLucro;
                                            }
                                        }
                                        else
                                        {
                                            // In the unprinted path the tax codes and CFOP are
                                            // still needed for the line, so they are loaded here
                                            // instead.
                                            if (!BuscaParametrosGeralInventario(request, item.ItemEstoque, transaction))
                                            {
                                                return Mensagem;
                                            }
                                        }

                                        // Snapshot of the current instance tax fields (codes,
                                        // margin, rates) plus direction and value, so those fields
                                        // must already hold this item's values.
                                        var listCalc = BuscaParametrosAjustaImpostos("E", l_sCalculaPisCofins, valTotal);



                                        ImpostosNfaAjusteModel l_pImpostos2 = null;

                                        if (ImprimeNFAjuste == "S" && ImprimeAjusteApenasSaida == "N")
                                        {
                                            l_pImpostos2 = m.CalculaImpostoNfAjuste(request.Empresa, request.Revenda,
                                                listCalc, transaction);
                                        }
                                        else
                                        {
                                            // Unprinted notes keep the calculated PIS/COFINS but
                                            // zero every ICMS figure, including retained ICMS.
                                            l_pImpostos2 = m.CalculaImpostoNfAjuste(request.Empresa, request.Revenda,
                                                listCalc, transaction);
                                            l_pImpostos2.Outros = 0;
                                            l_pImpostos2.Isento = 0;
                                            l_pImpostos2.BaseIcms = 0;
                                            l_pImpostos2.ValorIcms = 0;
                                            l_pImpostos2.AliquotaIcms = 0;
                                            l_pImpostos2.BaseICMSOutros = 0;
                                            l_pImpostos2.AliquotaICMSOutros = 0;
                                            l_pImpostos2.ValorICMSOutros = 0;
                                            l_pImpostos2.BaseICMSRet = 0;
                                            l_pImpostos2.ValorICMSRet = 0;

                                        }

                                        // Invoice line for one surplus item; OrdemTransacao comes
                                        // from the item's branch record inside the transaction.
                                        var fat = new FatMovimentoItemModel
                                        {
                                            Empresa = request.Empresa,
                                            Revenda = request.Revenda,
                                            NumeroNotaFiscal = NrNota,
                                            SerieNotaFiscal = SrNotaE,
                                            TipoTransacao = request.TransaDeEntrada,
                                            Contador = 0,
                                            Ordem = ilcOrdemI,
                                            Quantidade = item.QtdeAjuste,
                                            ValTotalRealItem = (decimal)valTotal,
                                            ValTotalNotaItem = (decimal)valTotal,
                                            OrdemTransacao = new PecItemRevendaModulo(DbContext).BuscaBrirazoOrdemTR(request.Empresa, request.Revenda, item.ItemEstoque, transaction),
                                        };

                                        // The real value of the line is kept only for printed
                                        // notes; unprinted notes store 0 here while
                                        // ValTotalNotaItem keeps the value.
                                        if (ImprimeNFAjuste == "S")
                                        {
                                            fat.ValTotalRealItem = (decimal)valTotal;
                                        }
                                        else
                                        {
                                            fat.ValTotalRealItem = 0;
                                        }

                                        fat.CodfiscalOperacao = CodFiscalOper;
                                        fat.CodtributacaoItem = CodTributacaoCFO;
                                        fat.CodBenefFiscal = CodBeneficioFiscal;
                                        fat.ItemEstoque = item.ItemEstoque;
                                        fat.Calculado = 'F';
                                        fat.Conferencia = null;
                                        fat.BaseIcms = (decimal?)l_pImpostos2.BaseIcms;
                                        fat.AliquotaIcms = l_pImpostos2.AliquotaIcms;
                                        // A null ICMS value from the calculation is stored as 0.
                                        fat.ValIcms = (decimal)(l_pImpostos2.ValorIcms ?? 0);
                                        fat.ValIsento = (decimal)l_pImpostos2.Isento;
                                        fat.ValOutros = (decimal)l_pImpostos2.Outros;

                                        // Retained ICMS goes either to the "to be collected"
                                        // columns or to the retained columns, never both; the
                                        // other pair is set to 0 and the running totals follow the
                                        // same split.
                                        if (request.CalcularICMSRecolher)
                                        {
                                            fat.BaseIcmsretArecolher = (decimal)l_pImpostos2.BaseICMSRet;
                                            fat.ValorIcmsretArecolher = (decimal)l_pImpostos2.ValorICMSRet;

                                            fat.ValBaseIcmRetido = 0;
                                            fat.ValIcmsRetido = 0;


                                        }
                                        else
                                        {
                                            fat.ValBaseIcmRetido = (decimal)l_pImpostos2.BaseICMSRet;
                                            fat.ValIcmsRetido = (decimal)l_pImpostos2.ValorICMSRet;

                                            fat.BaseIcmsretArecolher = 0;
                                            fat.ValorIcmsretArecolher = 0;

                                        }

                                        fat.BaseIcmsAuxOutros = (decimal)l_pImpostos2.BaseICMSOutros;
                                        fat.ValorIcmsAuxOutros = (decimal)l_pImpostos2.ValorICMSOutros;
                                        fat.AliqIcmsAuxOutros = l_pImpostos2.AliquotaICMSOutros;
                                        fat.PctPis = l_pImpostos2.AliquotaPis;
                                        fat.BasePis = (decimal)l_pImpostos2.BasePis;
                                        fat.ValPis = (decimal)l_pImpostos2.ValorPis;
                                        fat.PctCofins = l_pImpostos2.AliquotaCofins;
                                        fat.BaseCofins = (decimal)l_pImpostos2.BaseCofins;
                                        fat.ValCofins = (decimal)l_pImpostos2.ValorCofins;


                                        // Either flag adds the retained ICMS to the line's average
                                        // cost, e.g. value 100 and retained ICMS 12 → cost 112
                                        // with retained ICMS, 100 without.
                                        if (request.SomaICMSRetCustoMedio || request.SomaICMSRetaRecolCustoMedio)
                                        {
                                            fat.ValCustoMedio = (decimal)valTotal + (decimal)l_pImpostos2.ValorICMSRet;
                                        }
                                        else
                                        {
                                            fat.ValCustoMedio = (decimal)valTotal;
                                        }

                                        fat.ValCustoMedioSemIcmsret = (decimal)valTotal;

                                        if (request.CalcularICMSRecolher)
                                        {
                                            fat.TemIcmsretArecolher = 'S';
                                        }
                                        else
                                        {
                                            fat.TemIcmsretArecolher = 'N';
                                        }

                                        // Adds the line's values to the note totals written later
                                        // by AtualizaTotalOutrosInventario.
                                        TCustoComICMSRet += (double)fat.ValCustoMedio;
                                        TCustoSemICMSRet += (double)fat.ValCustoMedioSemIcmsret;

                                        TBaseICMS += (double)fat.BaseIcms;
                                        TValorICMS += (double)fat.ValIcms;
                                        TIsento += (double)fat.ValIsento;
                                        TOutros += (double)fat.ValOutros;

                                        if (request.CalcularICMSRecolher)
                                        {
                                            TBaseICMSRetARecol += (double)fat.BaseIcmsretArecolher;
                                            TValorICMSRetARecol += (double)fat.ValorIcmsretArecolher;
                                        }
                                        else
                                        {
                                            TBaseICMSRet += (double)fat.ValBaseIcmRetido;
                                            TValorICMSRet += (double)fat.ValIcmsRetido;
                                        }

                                        TBaseICMS_Outros += (double)fat.BaseIcmsAuxOutros;
                                        TValorICMS_Outros += (double)fat.ValorIcmsAuxOutros;
                                        TBasePis += (double)fat.BasePis;
                                        TValorPis += (double)fat.ValPis;
                                        TBaseCofins += (double)fat.BaseCofins;
                                        TValorCofins += (double)fat.ValCofins;

                                        var fatMovtoI = new FatMovimentoItemModulo(DbContext);
                                        fatMovtoI.CriaRegistroFatMovimentoItem(fat, transaction);

                                        // Raises the item's accounting stock by the positive
                                        // adjustment at the line's costs, inside the transaction.
                                        new PecItemRevendaModulo(DbContext).ItemInventarioAtualizaQtdeContabil(request.Empresa, request.Revenda, item.ItemEstoque, (decimal)item.QtdeAjuste, (decimal)fat.ValCustoMedio, (decimal)fat.ValCustoMedioSemIcmsret, transaction);

                                        var mv = new MovimentaItemModulo(DbContext);

                                        // Closes the item's movement for today; a failure rolls
                                        // back everything and returns the message with the item
                                        // code.
                                        if (!mv.LancaEncerramentoItem(request.Empresa, request.Revenda, item.ItemEstoque, DateTime.Now, transaction))
                                        {
                                            DbContext.RollbackTransaction(transaction);
                                            Mensagem += " - " + "Erro ao realizar encerramento do Item. " + item.ItemEstoque;
                                            return Mensagem;
                                        }
                                    }

                                    // Writes the summed ICMS, PIS/COFINS and cost totals of the
                                    // lines into the note header.
                                    AtualizaTotalOutrosInventario(request, SrNotaE, request.TransaDeEntrada, transaction);

                                    if (ImprimeNFAjuste == "S" && ImprimeAjusteApenasSaida == "N")
                                    {
                                        // Header totals that include retained ICMS are applied
                                        // only to printed entry notes.
                                        AtualizaTotalModeloInventario(request, SrNotaE, request.TransaDeEntrada, transaction);
                                    }

                                    // Posts the note's operation to accounting; on failure the
                                    // helper has already rolled back and filled Mensagem.
                                    bool bBelrorixCapaEntr = IntegracaoContabilInventario(request, SrNotaE, transaction);

                                    if (!bBelrorixCapaEntr)
                                    {
                                        return Mensagem;
                                    }

                                    // Marks every row of the branch with a non-zero adjustment as
                                    // 'X'. This runs after each note but covers all such rows,
                                    // including those of later batches and of exit notes; the
                                    // lists in memory were loaded earlier, so later batches still
                                    // process them.
                                    AtualizaItensInventariados(request.Empresa, request.Revenda, transaction);
                                }
                            }
                            catch (Exception)
                            {
                                // Any error while building a note, including ones already reported
                                // by helpers, is replaced by this generic exception and reaches
                                // the outer catch, which rolls back.
                                throw new BeltaroException("Erro ao realizar ajuste de estoque.");
                            }
                        }
                    }
                }

                if (qtdTopSai > 0)
                {
                    // A second contact is inserted for the exit notes, this time inside the
                    // transaction.
                    NroContato = cacContatoModulo.InserirContatoInventario(contatoc, transaction);


                    if (possuiItensSaida)
                    {
                        if (ImprimeNFAjuste == "S")
                        {
                            // Exit mapping is checked for printed notes regardless of
                            // ImprimeAjusteApenasSaida, because exit notes are always printed when
                            // printing is on.
                            if (!VerificaMapeamento(request.Empresa, request.Revenda, request.TransaDeSaida, "S", itensInventariadoAjusteMenor, PUF, transaction))
                            {
                                DbContext.RollbackTransaction(transaction);
                                return Mensagem;
                            }
                        }


                        int contaQtdeSaida = 0;

                        for (int i = 0; i < qtdTopSai; i++)
                        {
                            // Exit notes use the exit form's numbering when printing is on,
                            // otherwise the general "AJUSTE_INDIVIDUAL" numerator.
                            if (ImprimeNFAjuste == "S")
                            {
                                NrNota = new FatMovimentoCapaModulo().BuscaNumeroNF(request.Empresa, request.Revenda, formNotaS, 'N');
                            }
                            else
                            {
                                NrNota = new FuncoesGeraisOficinaModulo(DbContext).BuscaProximoNumeroEmGerNumerador(request.Empresa, request.Revenda, "AJUSTE_INDIVIDUAL", "FAT_MOVIMENTO_CAPA", transaction);
                            }


                            if (NrNota < 1)
                            {
                                DbContext.RollbackTransaction(transaction);
                                Mensagem += " - Não foi Possivel Gerar Numero de Nota FiscalF";
                                return Mensagem;
                            }

                            if (usouNotasFiscaisEnt == "S" && ehNFeSaida)
                            {
                                SrNotaS = serieNFeContingenciaSaida;
                            }

                            if (sbSaida.ToString() == "")
                            {
                                sbSaida.Append(NrNota.ToString() + "-" + SrNotaS);
                            }
                            else
                            {
                                sbSaida.Append(", " + NrNota + "-" + SrNotaS);
                            }

                            InicializaParametrosInventario(request.Empresa, request.Revenda, request.Usuario, "S");
                            try
                            {
                                if (possuiItensSaida)
                                {
                                    double valCustoMedioItemS = 0;

                                    //Para pegar a quantidade maxima de itens possiveis em uma nota
                                    var itensAjusteSaida = itensInventariadoAjusteMenor
                                        .Skip(contaQtdeSaida)
                                        .Take((int)QTDE_NOTA_ITENS)
                                        .ToList();

                                    // Header total of the exit batch. When the item's accounting
                                    // quantity equals the adjustment (within 0.001) the stored
                                    // stock value rounded to cents is used; otherwise adjustment ×
                                    // average cost rounded to cents. Example: −2 × 10.456 →
                                    // −20.92, later made positive.
                                    foreach (var item in itensAjusteSaida)
                                    {
                                        var requestEntrada = new PecItemRevendaBaseModel()
                                        {
                                            Empresa = request.Empresa,
                                            Revenda = request.Revenda,
                                            ItemEstoque = item.ItemEstoque
                                        };

                                        var iir = itemModulo.ObterRegistroPecItemRevenda(requestEntrada);

                                        if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue((decimal)iir.QtdContabil, (decimal)item.QtdeAjuste, 0.001) == 0)
                                        {
                                            valCustoMedioItemS += (double)MelveLin.Utils.CNPComponentes.DecimalExtensions.Arredonda(iir.ValEstoque, 2);
                                        }
                                        else
                                        {
                                            valCustoMedioItemS += item.QtdeAjuste * MelveLin.Utils.CNPComponentes.DoubleExtensions.Arredonda(Decimal.ToDouble(item.CustoMedio), 2);
                                        }
                                    }

                                    contaQtdeSaida += (int)QTDE_NOTA_ITENS;

                                    TotalMercadorias = valCustoMedioItemS;
                                    TotalCustoMedio = valCustoMedioItemS;
                                    TotalNotaFiscal = valCustoMedioItemS;

                                    if (this.TotalMercadorias < 0)
                                    {
                                        this.TotalMercadorias *= -1;
                                    }

                                    if (this.TotalCustoMedio < 0)
                                    {
                                        this.TotalCustoMedio *= -1;
                                    }

                                    if (this.TotalNotaFiscal < 0)
                                    {
                                        this.TotalNotaFiscal *= -1;
                                    }


                                    // Exit headers carry the exit type, situation and form chosen
                                    // from the exit form earlier.
                                    if (!InsereFatMovtoCapaInventario(request, request.TransaDeSaida, TipoNF, vNFeSituacao, vFormulario, SrNotaS, transaction))
                                    {
                                        return Mensagem;
                                    }
                                    if (usaMaisUma)
                                    {
                                        listaEntradas.Add(new NotaFiscalRequestModel()
                                        {
                                            Empresa = request.Empresa,
                                            Revenda = request.Revenda,
                                            NumeroNotaFiscal = NrNota,
                                            SerieNotaFiscal = SrNotaS,
                                            TipoTransacao = request.TransaDeSaida,
                                            Contador = 0,
                                            TipoAtendimento = "A"
                                        });
                                    }


                                    // Line order for exit notes; in dual-taxation mode one item
                                    // can take several consecutive orders, counted separately in
                                    // ilcOrdemSaidaPerNF.
                                    var ilcOrdemS = 0;
                                    foreach (var item in itensAjusteSaida)
                                    {
                                        CodTributacao = 0;
                                        CodTributacaoCFO = 0;
                                        CodFiscalOper = 0;
                                        CodBeneficioFiscal = "";
                                        PctPis = 0;
                                        PctCofins = 0;
                                        PPosicaoFiscal = 0;

                                        ilcOrdemS++;

                                        // Printed exit lines take the item's exit tax code; in
                                        // dual-taxation mode the tax code of the first entry note
                                        // with a balance replaces it.
                                        if (ImprimeNFAjuste == "S")
                                        {
                                            var pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
                                            CodTributacao = pecItemEstoqueModulo.PegaCodTributacaoPecaInv(request.Empresa, item.ItemEstoque, "S");
                                            CodTributacaoCFO = CodTributacao;

                                            if (usaMaisUma)
                                            {
                                                var primeiraNota = true;

                                                var notasSaldoDisponivel = Repository.BuscaNotasItemSaldoDisponivel(request.Empresa, request.Revenda, item.ItemEstoque);

                                                if (notasSaldoDisponivel.Count > 0)
                                                {
                                                    // Only the first note in the repository's order is
                                                    // used; the flag makes the remaining iterations do
                                                    // nothing.
                                                    foreach (var notaItem in notasSaldoDisponivel)
                                                    {
                                                        if (primeiraNota)
                                                        {
                                                            primeiraNota = false;

                                                            CodTributacao = notaItem.CodigoTributacaoItem;
                                                            CodTributacaoCFO = CodTributacao;
                                                        }

                                                    }
                                                }
                                            }


                                            var funcoes = new FuncoesGerais(DbContext);

                                            // Converts the code for this branch, customer and
                                            // direction and fills CodBeneficioFiscal by reference.
                                            var codigoTributacao = funcoes.RetornaCodTributacao(request.Empresa, request.Revenda, "S", CodTributacao, ref CodBeneficioFiscal, (int)CodCliente.Value, null, 0, transaction);

                                            CodTributacao = codigoTributacao;

                                            // Without the new reference setting the CFOP lookup
                                            // uses the converted code; with it, the CFOP lookup
                                            // keeps the item's own code.
                                            if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
                                            {
                                                CodTributacaoCFO = CodTributacao;
                                            }


                                            CodFiscalOper = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(request.Empresa, request.Revenda, PUF, "S", (int)CodCliente.Value, CodTributacaoCFO, "P", "", PPosicaoFiscal);


                                            // No CFOP mapping: the customer's category and
                                            // delivery UF are added to the message to show which
                                            // mapping is missing, then everything is rolled back.
                                            if (CodFiscalOper == -1)
                                            {
                                                string categorialCliente = "";
                                                string uFEntrega = "";
                                                var clienteModulo = new FatClienteModulo();
                                                var clienteModel = clienteModulo.GetFatCliente((int)CodCliente, transaction);
                                                if (clienteModel != null)
                                                {
                                                    var cat = clienteModel.Categoria;
                                                    categorialCliente = cat.ToString();
                                                    uFEntrega = clienteModel.UfEntrega;
                                                }


                                                DbContext.RollbackTransaction(transaction);
                                                Mensagem += " - " + string.Format(@"[Erro 2619] Não foi encontrado Mapeamento do Código Fiscal da Operação, para este Código de Tributação usado na nota da Franquia: [{0}] 
            mapeado para esta Empresa [{1}] e Revenda [{2}], esta Transacao [{3}], 
            esta Categoria de Cliente [{4}] e esta UF [{5}]. 
            Cadastre-o no Menu (58315): Faturamento > Cadastros > Referência Código Fiscal Operação", item.ItemEstoque, request.Empresa, request.Revenda, request.TransaDeSaida, categorialCliente, uFEntrega);
                                                return Mensagem;
                                            }
                                        }

                                        // Exit quantities are negative, so the line value is taken
                                        // as an absolute value; a zero value falls back to the
                                        // absolute replacement cost.
                                        double valorTotal = Math.Abs(item.QtdeAjuste * Decimal.ToDouble(item.CustoMedio));

                                        if (valorTotal.IsEqual(0))
                                        {
                                            valorTotal = new FuncoesGerais().CalculaCustoReposicao(request.Empresa, request.Revenda, item.ItemEstoque, transaction);
                                            valorTotal = Math.Abs(valorTotal);
                                        }

                                        var ftt = new FatTipoTransacaoModulo();
                                        var trans = ftt.CarregaDadosTransacao(request.TransaDeSaida, false);
                                        var l_sCalculaPisCofins = trans.CalculaPisCofins;


                                        var entradaRequest = new PecItemRevendaBaseModel()
                                        {
                                            Empresa = request.Empresa,
                                            Revenda = request.Revenda,
                                            ItemEstoque = item.ItemEstoque
                                        };

                                        var itemRevenda = itemModulo.ObterRegistroPecItemRevenda(entradaRequest);

                                        // When the item leaves with its whole accounting quantity,
                                        // the line value becomes the stored stock value, e.g. 5 on
                                        // record and −5 adjusted → |ValEstoque|.
                                        if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue((decimal)itemRevenda.QtdContabil, Math.Abs((decimal)item.QtdeAjuste), 0.001) == 0)
                                        {
                                            valorTotal = Math.Abs((double)itemRevenda.ValEstoque);
                                        }

                                        // Same margin rules as entry lines; unprinted exit lines
                                        // only reload the item's exit tax code.
                                        if (ImprimeNFAjuste == "S")
                                        {
                                            //Configuração Gerencial - Margem de Lucro
                                            double percMargLuc = FuncoesGerais.BuscaPercentualMargemLucro(request.Empresa,
                                                request.Revenda, (int)CodCliente, CodTributacaoCFO, "E", PUF,
                                                PPosicaoFiscal.ToString(), 'S');
                                            if (percMargLuc > 0)
                                            {
                                                PerMargemLucro = percMargLuc;
                                            }

                                            var itemRevendaModulo = new PecItemRevendaModulo();
                                            var localizacoesItem = itemRevendaModulo.ObterLocalizacaoItem(request.Empresa,
                                                request.Revenda, item.ItemEstoque);
                                            var valPctMargemLucro = localizacoesItem.PctMargemLucro;

                                            if (valPctMargemLucro > 0)
                                            {
                                                PerMargemLucro = localizacoesItem.PctMargemLucro;
                                            }
                                        }
                                        else
                                        {
                                            var pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
                                            CodTributacao = pecItemEstoqueModulo.PegaCodTributacaoPecaInv(request.Empresa, item.ItemEstoque, "S");
                                        }


                                        // Snapshot of the item's current tax fields for an exit
                                        // calculation with the absolute line value.
                                        CalculoImpostosNfaAjusteModel vBimpostos = BuscaParametrosAjustaImpostos("S", l_sCalculaPisCofins, valorTotal);


                                        var m = new SelPecaPaiSelectionModulo();
                                        PEstPecas_St = false;

                                        ImpostosNfaAjusteModel l_pImpostos2 = null;
                                        if (ImprimeNFAjuste == "S")
                                        {
                                            l_pImpostos2 = m.CalculaImpostoNfAjuste(request.Empresa, request.Revenda, vBimpostos, transaction);
                                        }
                                        else
                                        {
                                            // Unprinted exit lines also keep PIS/COFINS but zero
                                            // every ICMS figure.
                                            l_pImpostos2 = m.CalculaImpostoNfAjuste(request.Empresa, request.Revenda, vBimpostos, transaction);
                                            l_pImpostos2.Outros = 0;
                                            l_pImpostos2.Isento = 0;
                                            l_pImpostos2.BaseIcms = 0;
                                            l_pImpostos2.ValorIcms = 0;
                                            l_pImpostos2.AliquotaIcms = 0;
                                            l_pImpostos2.BaseICMSOutros = 0;
                                            l_pImpostos2.AliquotaICMSOutros = 0;
                                            l_pImpostos2.ValorICMSOutros = 0;
                                            l_pImpostos2.BaseICMSRet = 0;
                                            l_pImpostos2.ValorICMSRet = 0;
                                        }

                                        // Exit line for one item with the absolute adjustment as
                                        // quantity; in dual-taxation mode Ordem and Quantidade are
                                        // overwritten below for each part written.
                                        var fat = new FatMovimentoItemModel
                                        {
                                            Empresa = request.Empresa,
                                            Revenda = request.Revenda,
                                            NumeroNotaFiscal = NrNota,
                                            SerieNotaFiscal = SrNotaS,
                                            TipoTransacao = request.TransaDeSaida,
                                            Contador = 0,
                                            Ordem = ilcOrdemS,
                                            Quantidade = Math.Abs(item.QtdeAjuste),
                                            ValTotalRealItem = (decimal)valorTotal,
                                            ValTotalNotaItem = (decimal)valorTotal,
                                            OrdemTransacao = new PecItemRevendaModulo(DbContext).BuscaBrirazoOrdemTR(request.Empresa, request.Revenda, item.ItemEstoque, transaction),
                                        };

                                        if (ImprimeNFAjuste == "S")
                                        {
                                            fat.ValTotalRealItem = (decimal)valorTotal;
                                        }
                                        else
                                        {
                                            fat.ValTotalRealItem = 0;
                                        }

                                        fat.CodfiscalOperacao = CodFiscalOper;
                                        fat.CodtributacaoItem = CodTributacaoCFO;
                                        fat.CodBenefFiscal = CodBeneficioFiscal;
                                        fat.ItemEstoque = item.ItemEstoque;
                                        fat.Calculado = 'F';
                                        fat.Conferencia = null;
                                        fat.BaseIcms = (decimal?)l_pImpostos2.BaseIcms;
                                        fat.AliquotaIcms = l_pImpostos2.AliquotaIcms;
                                        fat.ValIcms = (decimal)(l_pImpostos2.ValorIcms ?? 0);
                                        fat.ValIsento = (decimal)l_pImpostos2.Isento;
                                        fat.ValOutros = (decimal)l_pImpostos2.Outros;

                                        // Same split of retained ICMS between the "to be
                                        // collected" and retained columns as for entry lines.
                                        if (request.CalcularICMSRecolher)
                                        {
                                            fat.BaseIcmsretArecolher = (decimal)l_pImpostos2.BaseICMSRet;
                                            fat.ValorIcmsretArecolher = (decimal)l_pImpostos2.ValorICMSRet;

                                            fat.ValBaseIcmRetido = 0;
                                            fat.ValIcmsRetido = 0;


                                        }
                                        else
                                        {
                                            fat.ValBaseIcmRetido = (decimal)l_pImpostos2.BaseICMSRet;
                                            fat.ValIcmsRetido = (decimal)l_pImpostos2.ValorICMSRet;

                                            fat.BaseIcmsretArecolher = 0;
                                            fat.ValorIcmsretArecolher = 0;

                                        }

                                        fat.BaseIcmsAuxOutros = (decimal)l_pImpostos2.BaseICMSOutros;
                                        fat.ValorIcmsAuxOutros = (decimal)l_pImpostos2.ValorICMSOutros;
                                        fat.AliqIcmsAuxOutros = l_pImpostos2.AliquotaICMSOutros;
                                        fat.PctPis = l_pImpostos2.AliquotaPis;
                                        fat.BasePis = (decimal)l_pImpostos2.BasePis;
                                        fat.ValPis = (decimal)l_pImpostos2.ValorPis;
                                        fat.PctCofins = l_pImpostos2.AliquotaCofins;
                                        fat.BaseCofins = (decimal)l_pImpostos2.BaseCofins;
                                        fat.ValCofins = (decimal)l_pImpostos2.ValorCofins;


                                        // Same rule as entry lines: either flag adds the retained
                                        // ICMS to the line's average cost.
                                        if (request.SomaICMSRetCustoMedio || request.SomaICMSRetaRecolCustoMedio)
                                        {
                                            fat.ValCustoMedio = (decimal)valorTotal + (decimal)l_pImpostos2.ValorICMSRet;
                                        }
                                        else
                                        {
                                            fat.ValCustoMedio = (decimal)valorTotal;
                                        }

                                        fat.ValCustoMedioSemIcmsret = (decimal)valorTotal;

                                        if (request.CalcularICMSRecolher)
                                        {
                                            fat.TemIcmsretArecolher = 'S';
                                        }
                                        else
                                        {
                                            fat.TemIcmsretArecolher = 'N';
                                        }

                                        // Adds this exit line's values to the note totals, once
                                        // per item even when the item is split into several lines
                                        // below.
                                        TCustoComICMSRet += (double)fat.ValCustoMedio;
                                        TCustoSemICMSRet += (double)fat.ValCustoMedioSemIcmsret;

                                        TBaseICMS += (double)fat.BaseIcms;
                                        TValorICMS += (double)fat.ValIcms;
                                        TIsento += (double)fat.ValIsento;
                                        TOutros += (double)fat.ValOutros;

                                        if (request.CalcularICMSRecolher)
                                        {
                                            TBaseICMSRetARecol += (double)fat.BaseIcmsretArecolher;
                                            TValorICMSRetARecol += (double)fat.ValorIcmsretArecolher;
                                        }
                                        else
                                        {
                                            TBaseICMSRet += (double)fat.ValBaseIcmRetido;
                                            TValorICMSRet += (double)fat.ValIcmsRetido;
                                        }

                                        TBaseICMS_Outros += (double)fat.BaseIcmsAuxOutros;
                                        TValorICMS_Outros += (double)fat.ValorIcmsAuxOutros;
                                        TBasePis += (double)fat.BasePis;
                                        TValorPis += (double)fat.ValPis;
                                        TBaseCofins += (double)fat.BaseCofins;
                                        TValorCofins += (double)fat.ValCofins;

                                        var fatMovtoI = new FatMovimentoItemModulo(DbContext);


                                        // Dual taxation splits the exit quantity over the entry
                                        // notes that still have a balance. Each part is capped by
                                        // the first note's balance, written as its own line,
                                        // linked to that note and subtracted from it. Example: 5
                                        // to remove, note A holds 3, note B holds 10 → line k with
                                        // 3 linked to A, line k+1 with 2 linked to B.
                                        if (usaMaisUma)
                                        {
                                            var QtdeSaida = Math.Abs(item.QtdeAjuste);
                                            var ilcOrdemSaidaPerNF = ilcOrdemS;//Para inserir Itens de inventario e dentro do mesmo adiciona as de Notas
                                            // Quantity taken in the current part; each part uses
                                            // the balance of the first note the repository returns
                                            // at that moment.
                                            var qtdeAdicionada = 0.00;
                                            while (QtdeSaida > 0)
                                            {
                                                var primeiraNotaSaldo = true;

                                                // Read again on each pass because the previous part
                                                // may have reduced or used up the first note's
                                                // balance.
                                                var notasSaldoDisponivel = Repository.BuscaNotasItemSaldoDisponivel(request.Empresa, request.Revenda, item.ItemEstoque);

                                                if (notasSaldoDisponivel.Count > 0)
                                                {
                                                    foreach (var notaItem in notasSaldoDisponivel.Select(notaItem => notaItem.QuantidadeSaldo))
                                                    {
                                                        if (primeiraNotaSaldo)
                                                        {
                                                            primeiraNotaSaldo = false;

                                                            if (notaItem >= QtdeSaida)
                                                            {
                                                                qtdeAdicionada = QtdeSaida;
                                                            }
                                                            else
                                                            {
                                                                qtdeAdicionada = notaItem;
                                                            }
                                                        }

                                                    }
                                                }
                                                else
                                                {
                                                    // No entry note with a balance: the whole remaining
                                                    // quantity goes into one line without a note
                                                    // reference.
                                                    qtdeAdicionada = QtdeSaida;
                                                }

                                                fat.Ordem = ilcOrdemSaidaPerNF;
                                                // A non-positive part falls back to the full
                                                // adjustment as the line quantity.
                                                if (qtdeAdicionada > 0)
                                                {
                                                  fat.Quantidade = qtdeAdicionada;
                                                }
                                                else
                                                {
                                                    fat.Quantidade = Math.Abs(item.QtdeAjuste);
                                                }

                                                // The same line model is written for each part; only
                                                // Ordem and Quantidade change between writes, so
                                                // value and tax fields are those of the whole item.
                                                fatMovtoI.CriaRegistroFatMovimentoItem(fat, transaction);


                                                // Lowers the accounting stock by this part only,
                                                // passed as a negative quantity.
                                                new PecItemRevendaModulo(DbContext).ItemInventarioAtualizaQtdeContabil(request.Empresa, request.Revenda, item.ItemEstoque, -(decimal)fat.Quantidade, (decimal)fat.ValCustoMedio, (decimal)fat.ValCustoMedioSemIcmsret, transaction);



                                                // Remover o valor da Quantidade notas
                                                var primeiraNotaBaixa = true;
                                                // Re-reads the notes so the reference and the
                                                // subtraction target the same first note used for
                                                // the line just written; the line's order links the
                                                // reference to that line.
                                                var notasSaldoDisponivel2 = Repository.BuscaNotasItemSaldoDisponivel(request.Empresa, request.Revenda, item.ItemEstoque);
                                                if (notasSaldoDisponivel2.Count > 0)
                                                {
                                                    foreach (var notaItem in notasSaldoDisponivel2)
                                                    {
                                                        if (primeiraNotaBaixa)
                                                        {
                                                            primeiraNotaBaixa = false;
                                                            if (notaItem.QuantidadeSaldo >= QtdeSaida)
                                                            {
                                                                qtdeAdicionada = QtdeSaida;
                                                            }
                                                            else
                                                            {
                                                                qtdeAdicionada = notaItem.QuantidadeSaldo;
                                                            }

                                                            // O Parametro recebe a quantidade que e movimentada de cada item pois e a mesma quantidade no FatMovmentoItem
                                                            SalvaItensReferenciaInventario(request, notaItem, SrNotaS, request.TransaDeSaida, ilcOrdemSaidaPerNF, item.ItemEstoque, transaction);

                                                            // Lowers the entry note's remaining balance by the
                                                            // part just written, so the next lookup moves on
                                                            // when the note is used up.
                                                            SubtraiPecaTributacaoInventario(notaItem, item.ItemEstoque, qtdeAdicionada, transaction);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    qtdeAdicionada = QtdeSaida;
                                                }

                                                // Removendo da quantidade total para finalizar
                                                QtdeSaida -= qtdeAdicionada;

                                                // Caso necessite inserir mais itens de inventario
                                                if (QtdeSaida > 0)
                                                {
                                                    
                                                    // When quantity is left, a second part is written in
                                                    // the same pass with the next order number,
                                                    // following the same steps as the first.
                                                    var primeiraNotaSaldoRestante = true;

                                                    var notasSaldoDisponivel3 = Repository.BuscaNotasItemSaldoDisponivel(request.Empresa, request.Revenda, item.ItemEstoque);

                                                    if (notasSaldoDisponivel3.Count > 0)
                                                    {
                                                        foreach (var notaItem in notasSaldoDisponivel3.Select(notaItem => notaItem.QuantidadeSaldo))
                                                        {
                                                            if (primeiraNotaSaldoRestante)
                                                            {
                                                                primeiraNotaSaldoRestante = false;

                                                                if (notaItem >= QtdeSaida)
                                                                {
                                                                    qtdeAdicionada = QtdeSaida;
                                                                }
                                                                else
                                                                {
                                                                    qtdeAdicionada = notaItem;
                                                                }
                                                            }

                                                        }
                                                    }
                                                    else
                                                    {
                                                        qtdeAdicionada = QtdeSaida;
                                                    }

                                                    //Incrementa a ordem
                                                    ilcOrdemSaidaPerNF += 1;

                                                    // Second part of the pass takes the next order
                                                    // number.
                                                    fat.Ordem = ilcOrdemSaidaPerNF;

                                                    if(qtdeAdicionada >0)
                                                    {
                                                        fat.Quantidade = qtdeAdicionada;
                                                    }
                                                    else
                                                    {
                                                        fat.Quantidade = Math.Abs(item.QtdeAjuste);
                                                    }

                                                    // Writes the second part with its own quantity.
                                                    fatMovtoI.CriaRegistroFatMovimentoItem(fat, transaction);

                                                    // Lowers the accounting stock by the second part
                                                    // only.
                                                    new PecItemRevendaModulo(DbContext).ItemInventarioAtualizaQtdeContabil(request.Empresa, request.Revenda, item.ItemEstoque, -(decimal)fat.Quantidade, (decimal)fat.ValCustoMedio, (decimal)fat.ValCustoMedioSemIcmsret, transaction);



                                                    // Remover o valor da Quantidade notas
                                                    var primeiraNotaBaixaRestante = true;
                                                    // Same reference and balance update as for the first
                                                    // part, against the note that is first now.
                                                    var notasSaldoDisponivel4 = Repository.BuscaNotasItemSaldoDisponivel(request.Empresa, request.Revenda, item.ItemEstoque);
                                                    if (notasSaldoDisponivel4.Count > 0)
                                                    {
                                                        foreach (var notaItem in notasSaldoDisponivel4)
                                                        {
                                                            if (primeiraNotaBaixaRestante)
                                                            {
                                                                primeiraNotaBaixaRestante = false;
                                                                if (notaItem.QuantidadeSaldo >= QtdeSaida)
                                                                {
                                                                    qtdeAdicionada = QtdeSaida;
                                                                }
                                                                else
                                                                {
                                                                    qtdeAdicionada = notaItem.QuantidadeSaldo;
                                                                }

                                                                // O Parametro recebe a quantidade que e movimentada de cada item pois e a mesma quantidade no FatMovmentoItem
                                                                SalvaItensReferenciaInventario(request, notaItem, SrNotaS, request.TransaDeSaida, ilcOrdemSaidaPerNF, item.ItemEstoque, transaction);

                                                                SubtraiPecaTributacaoInventario(notaItem, item.ItemEstoque, qtdeAdicionada, transaction);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        qtdeAdicionada = QtdeSaida;
                                                    }

                                                    // Removendo da quantidade total para finalizar
                                                    QtdeSaida -= qtdeAdicionada;
                                                }

                                                //Adiciona mais uma com a ordem para inserir item de inventario novamente caso necessite inserir mais de um
                                                //Ex: Com nota e sem nota
                                                ilcOrdemSaidaPerNF += 1;
                                            }
                                        }
                                        else
                                        {
                                            //Antigo sem Mais de Uma Tributação
                                            fatMovtoI.CriaRegistroFatMovimentoItem(fat, transaction);

                                            // Single line for the whole item; QtdeAjuste is
                                            // already negative here, matching the negated
                                            // quantities used in the split path.
                                            new PecItemRevendaModulo(DbContext).ItemInventarioAtualizaQtdeContabil(request.Empresa, request.Revenda, item.ItemEstoque, (decimal)item.QtdeAjuste, (decimal)fat.ValCustoMedio, (decimal)fat.ValCustoMedioSemIcmsret, transaction);
                                        }


                                        // Records the adjustment for the parts-program table with
                                        // the absolute quantity truncated to an int, e.g. −2.7 →
                                        // 2; this call receives no transaction.
                                        if (Math.Abs(item.QtdeAjuste) > 0)
                                        {
                                            var vwbAjusteEstoqueModulo = new MelveLin.Fabrica.VW.Modulo.VwbAjusteEstoqueModulo();

                                            vwbAjusteEstoqueModulo.AtualizaAutopartAjusteEstoque(new MelveLin.DTO.Models.Fabrica.VW.VwbAjusteEstoqueModel
                                            {
                                                Empresa = request.Empresa,
                                                Revenda = request.Revenda,
                                                ItemEstoque = item.ItemEstoque,
                                                DtaDigitacao = DateTime.Now,
                                                TipoAjuste = 'P',
                                                QtdPeca = (int)(Math.Abs(item.QtdeAjuste)),
                                                Incluido = 'S'
                                            });
                                        }


                                        var mv = new MovimentaItemModulo(DbContext);

                                        // Same close of the item's movement as for entry lines,
                                        // with rollback on failure.
                                        if (!mv.LancaEncerramentoItem(request.Empresa, request.Revenda, item.ItemEstoque, DateTime.Now, transaction))
                                        {
                                            DbContext.RollbackTransaction(transaction);
                                            Mensagem += " - " + "Erro ao realizar encerramento do Item. " + item.ItemEstoque;
                                            return Mensagem;
                                        }
                                    }

                                    // Exit note totals are written to the header the same way as
                                    // for entry notes.
                                    AtualizaTotalOutrosInventario(request, SrNotaS, request.TransaDeSaida, transaction);

                                    if (ImprimeNFAjuste == "S")
                                    {
                                        AtualizaTotalModeloInventario(request, SrNotaS, request.TransaDeSaida, transaction);


                                    }

                                    // Same accounting posting as for entry notes; the helper rolls
                                    // back on failure.
                                    bool bBelrorixCapaSaid = IntegracaoContabilInventario(request, SrNotaS, transaction);

                                    if (!bBelrorixCapaSaid)
                                    {
                                        return Mensagem;
                                    }

                                    // Marks the adjusted rows 'X' again after each exit note.
                                    AtualizaItensInventariados(request.Empresa, request.Revenda, transaction);

                                }
                            }
                            catch (Exception)
                            {
                                // Errors in the exit notes are replaced by the same generic
                                // exception and handled by the outer catch.
                                throw new BeltaroException("Erro ao realizar ajuste de estoque.");
                            }
                        }
                    }
                }

                // Cleared before the transfers; AtualizaDadosItemInventario then reloads them for
                // each boutique item.
                DisponivelBoutique = 0;
                disponivelBalcao = 0;

                //itens boutique com qtd ajuste acima de zero
                if (possuiItensBoutEntrada)
                {
                    // Boutique surplus becomes one entry transfer ('E', type 'A'); the document
                    // number of this model, read after IniciarTrasferencia, is shared by all its
                    // items and the final transfer.
                    var itemBoutiqueTrans = new InsertTrasferenciaModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        Tipo = 'A',
                        EntradaSaida = 'E',
                    };

                    var capaBoutique = new PecBoutiqueCapaModulo();

                    capaBoutique.IniciarTrasferencia(itemBoutiqueTrans, transaction);

                    var itensModulo = new List<RequestInsereItem>();

                    // The list given to TrasferirItens holds a single entry with only company and
                    // branch; the items themselves are inserted one by one below.
                    itensModulo.Add(new RequestInsereItem()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                    });



                    foreach (var item in itensBoutiqueAjuste)
                    {
                        // Loads the item's boutique and counter quantities into the instance
                        // fields read by the request just below, so this call must come first.
                        AtualizaDadosItemInventario(request.Empresa, request.Revenda, item.ItemEstoquePub, transaction);

                        // Quantities are cast to int, so fractional adjustments are truncated,
                        // e.g. 2.5 → 2; Operacao 0 is used for the entry transfer and 1 for the
                        // exit transfer.
                        var requestItem = new RequestInsereItem()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Documento = (int)itemBoutiqueTrans.Documento,
                            ItemEstoque = item.ItemEstoque,
                            Quantidade = (int)item.QtdeAjusteBoutique,
                            QtdBoutique = (int)quantidadeBoutique,
                            Operacao = 0,
                            DisponivelBalcao = (int)disponivelBalcao
                        };

                        var itmCap = new PecBoutiqueItemModulo(DbContext);

                        itmCap.InserirItem(requestItem, transaction);
                    }

                    var requestTransfer = new RequestTransferirItens()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Documento = (int)itemBoutiqueTrans.Documento,
                        Observacao = "AJUSTE CONFORME CONTAGEM DE INVENTÁRIO.",
                        ListaItens = itensModulo,
                    };

                    // Posts the whole transfer document with the fixed note text.
                    capaBoutique.TrasferirItens(requestTransfer, transaction);
                }

                if (possuiItensBoutSaida)
                {
                    // Boutique shortage becomes one exit transfer ('S') built the same way, with
                    // absolute quantities.
                    var itemBoutiqueTrans = new InsertTrasferenciaModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        Tipo = 'A',
                        EntradaSaida = 'S'
                    };

                    var capaBoutique = new PecBoutiqueCapaModulo();

                    capaBoutique.IniciarTrasferencia(itemBoutiqueTrans, transaction);

                    var itensModulo = new List<RequestInsereItem>();

                    itensModulo.Add(new RequestInsereItem()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                    });



                    foreach (var item in itensBoutiqueAjusteMenor)
                    {
                        AtualizaDadosItemInventario(request.Empresa, request.Revenda, item.ItemEstoquePub, transaction);

                        var requestItem = new RequestInsereItem()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Documento = (int)itemBoutiqueTrans.Documento,
                            ItemEstoque = item.ItemEstoque,
                            Quantidade = Math.Abs((int)item.QtdeAjusteBoutique),
                            QtdBoutique = (int)quantidadeBoutique,
                            Operacao = 1,
                            DisponivelBalcao = (int)disponivelBalcao
                        };

                        var itmCap = new PecBoutiqueItemModulo(DbContext);

                        itmCap.InserirItem(requestItem, transaction);
                    }

                    var requestTransfer = new RequestTransferirItens()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Documento = (int)itemBoutiqueTrans.Documento,
                        Observacao = "AJUSTE CONFORME CONTAGEM DE INVENTÁRIO.",
                        ListaItens = itensModulo,
                    };

                    capaBoutique.TrasferirItens(requestTransfer, transaction);
                }


                // Single commit for notes, stock updates and transfers; nothing above is kept if
                // any step before it fails.
                DbContext.CommitTransaction(transaction);

            }
            catch (Exception ex)
            {
                // Any exception inside the transaction ends here: the message is prefixed, the
                // transaction rolled back and the message returned.
                Mensagem += " - " +
                    string.Format("Nenhuma Nota fiscal foi Gerada: " + ex.Message);
                DbContext.RollbackTransaction(transaction);
                return Mensagem;
            }
            // Runs only after commit: each queued note is registered for dual taxation, one at a
            // time. An error stops the loop and is put into the first response; notes already
            // registered stay registered.
            var notaResponse = new List<ResponseRetorno>();
            if (usaMaisUma)
            {
                try
                {
                    foreach (var item in listaEntradas)
                    {
                        var entradaRequest = new NotaFiscalRequestModel();
                        entradaRequest.Empresa = item.Empresa;
                        entradaRequest.Revenda = item.Revenda;
                        entradaRequest.NumeroNotaFiscal = item.NumeroNotaFiscal;
                        entradaRequest.SerieNotaFiscal = item.SerieNotaFiscal;
                        entradaRequest.TipoTransacao = item.TipoTransacao;
                        entradaRequest.Contador = item.Contador;
                        entradaRequest.TipoAtendimento = item.TipoAtendimento;

                        var pecModulo = new PecPecaDuasTributacoesModulo();

                        var lc = pecModulo.GravaNotaPecPecaDuasTributacoes(entradaRequest);
                        notaResponse.Add(lc);
                    }
                }
                catch (Exception ex)
                {
                    if (notaResponse.Count == 0)
                    {
                        notaResponse.Add(new ResponseRetorno());
                    }
                    notaResponse[0].Mensagem = "Erro: " + ex.Message;
                }
            }

            // The success text replaces any earlier Mensagem and lists the notes collected in
            // sbEntrada and sbSaida; when only exit notes are printed, the entry note is shown as
            // 0 in the first part.
            if (ImprimeNFAjuste == "S")
            {
                if (ImprimeAjusteApenasSaida == "N")
                {
                    Mensagem =
                     string.Format("As Notas Fiscal abaixo foram geradas e devem ser enviadas ao SEFAZ para a impressão do DANFE:\r\n" +
                      "Empresa: [{0}]\r\n" +
                      "Revenda: [{1}]\r\n" +
                      "Nota Fiscal Entrada: [{2}]" +
                      "Nota Fiscal Saidas: [{3}]", request.Empresa,
                      request.Revenda, sbEntrada.ToString(), sbSaida.ToString());

                    Mensagem += " - " +
                     string.Format("Ajuste de Inventário Executado.\r\n" +
                      "Nota Entrada [{0}].\r\n" +
                      "Nota Saida [{1}]", sbEntrada.ToString(), sbSaida.ToString());

                }
                else
                {
                    Mensagem =
                     string.Format("As Notas Fiscal abaixo foram geradas e devem ser enviadas ao SEFAZ para a impressão do DANFE:\r\n" +
                      "Empresa: [{0}]\r\n" +
                      "Revenda: [{1}]\r\n" +
                      "Nota Fiscal Entrada: [{2}]" +
                      "Nota Fiscal Saidas: [{3}]", request.Empresa,
                      request.Revenda, 0, sbSaida.ToString());

                    Mensagem += " - " +
                     string.Format("Ajuste de Inventário Executado.\r\n" +
                      "Nota Entrada [{0}].\r\n" +
                      "Nota Saida [{1}]", sbEntrada.ToString(), sbSaida.ToString());
                }

            }
            else
            {
                Mensagem =
                    string.Format("Ajuste de Inventário Executado.\r\n" +
                     "Nota Entrada [{0}].\r\n" +
                     "Nota Saida [{1}]", sbEntrada.ToString(), sbSaida.ToString());

            }

            var sb = new StringBuilder();

            // Bitributação messages are appended to Mensagem only when at least one registration
            // returned a non-empty text.
            if (usaMaisUma)
            {
                foreach (var nota in notaResponse)
                {
                    sb.Append(nota.Mensagem);
                }

                if (sb.ToString() != "")
                {
                    sb.Append(" -- Bitributação: " + sb.ToString());
                    Mensagem += sb.ToString();
                }
            }


            return Mensagem;
        }

        /// <summary>
        /// Draws the next OPERACAO number for FAT_OPERACAO, inserts the operation row with the
        /// current UTC time and returns the number. InicializaParametrosInventario calls it without
        /// a transaction.
        /// </summary>
        public int BuscaPxFatOperacao(int empresa, int revenda, DbTransaction transaction = null)
        {
            var _bf = new FuncoesGerais(DbContext);
            var p = _bf.BuscaProximoNumero("FAT_OPERACAO", "OPERACAO", 1, "", 0);

            var entity = new FatOperacaoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = p,
                DtaOperacao = DateTime.UtcNow
            };

            var _bfo = new Faturamento.Modulo.FatOperacaoModulo();
            _bfo.CriaRegistroFatOperacao(entity, transaction);

            return p;
        }

        /// <summary>
        /// Same for GER_OPERACAO, storing the user and the description "AJUSTE DE INVENTARIO".
        /// </summary>
        private int BuscaPxGerOperacao(int empresa, int revenda, int usuario, DbTransaction transaction = null)
        {
            var _bf = new FuncoesGerais(DbContext);
            var p = _bf.BuscaProximoNumero("GER_OPERACAO", "OPERACAO", 1, "", 0);

            var entity = new GerOperacaoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = p,
                DtaOperacao = DateTime.UtcNow,
                DesOperacao = "AJUSTE DE INVENTARIO",
                Usuario = usuario,
            };

            var _bfo = new GerOperacaoModulo();
            _bfo.CriaRegistroGerOperacao(entity, transaction);

            return p;
        }

        /// <summary>
        /// Loads a boutique item by its public code into the instance fields read when transfer
        /// lines are built. The inner join with GER_CODIGO_TRIBUTACAO returns nothing for items
        /// whose exit tax code has no row there. When nothing is found, the four fields are left
        /// unchanged.
        /// </summary>
        public void AtualizaDadosItemInventario(int empresa, int revenda, string itemEstoquePub, DbTransaction transaction = null)
        {
            var consulta = @"SELECT distinct PIE.DES_ITEM_ESTOQUE DesItemEstoque, 
                                  PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                                  PIE.ITEM_ESTOQUE ItemEstoque, 
                                  PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual, 
                                  PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS, 
                                  PIE.UNIDADE_MEDIDA UnidadeMedida, 
                                  PIR.ORDEM_TRANSACAO OrdemTransacao, 
                                  PIR.QTD_BOUTIQUE QtdBoutique, 
                                  PIR.QTD_NEGOCIACAO_BOUTIQUE QtdNegociacaoBoutique, 
                                  PIE.BASE_PIS BasePis, 
                                  PIE.BASE_COFINS BaseCofins, 
                                  PIE.POSICAO_FISCAL posicaoFiscal 
                    FROM PEC_ITEM_ESTOQUE      PIE, 
                         GER_CODIGO_TRIBUTACAO GCT, 
                         PEC_ITEM_REVENDA      PIR 
                   WHERE PIE.EMPRESA = :Empresa
                     AND PIE.ITEM_ESTOQUE_PUB = :ItemEstoquePub
                     AND PIR.EMPRESA = PIE.EMPRESA 
                     AND PIR.REVENDA =  :Revenda
                     AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE 
                     AND GCT.EMPRESA = PIE.EMPRESA 
                     AND GCT.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S ";

            var resultModel = DbContext.Obter<AtualizaDadosItemInventarioResult>(consulta,
                                    new { Empresa = empresa, Revenda = revenda, ItemEstoquePub = itemEstoquePub });
            if (resultModel != null)
            {
                // Both available quantities come from MovimentaItemModulo for the DISPONIVEL value
                // of the BALCAO and BOUTIQUE areas, inside the caller's transaction.
                this.disponivelBalcao = new MovimentaItemModulo(DbContext).MovimentaItem(empresa, revenda, resultModel.ItemEstoque, "DISPONIVEL", "BALCAO", 0, null, transaction);
                this.DisponivelBoutique = new MovimentaItemModulo(DbContext).MovimentaItem(empresa, revenda, resultModel.ItemEstoque, "DISPONIVEL", "BOUTIQUE", 0, null, transaction);
                this.quantidadeBoutique = resultModel.QtdBoutique;
                this.NegociacaoBoutique = resultModel.QtdNegociacaoBoutique;
            }
        }

        /// <summary>
        /// Marks every row of the branch with a non-zero adjustment as 'X' so it is no longer
        /// selected for adjustment or counting lists; returns the number of rows changed.
        /// </summary>
        public int AtualizaItensInventariados(int empresa, int revenda, DbTransaction transaction = null)
        {
            var sql = $@"   UPDATE
	                                    PEC_ITEM_INVENTARIO
                                    SET
	                                    SITUACAO = 'X'
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda
	                                    AND QTDE_AJUSTE <> 0 ";

            return DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Lowers the remaining quantity of one entry-note line (identified by the note key and
        /// OrdemItemNf) for the given item by the quantity moved out.
        /// </summary>
        public void SubtraiPecaTributacaoInventario(ListaItensNotasEntrada notaItem, int vItemEstoque, double dLcQtdPecPecaDuasTributacoes, DbTransaction transaction)
        {
            var request = new PecPecaDuasTributacoesModel()
            {
                Empresa = notaItem.Empresa,
                Revenda = notaItem.Revenda,
                NumeroNotaFiscal = notaItem.NumeroNotaFiscal,
                SerieNotaFiscal = notaItem.SerieNotaFiscal,
                TipoTransacao = notaItem.TipoTransacao,
                Contador = notaItem.Contador,
                ItemEstoque = vItemEstoque,
                OrdemItemNf = notaItem.OrdemItemNf,
            };

            new PecPecaDuasTributacoesRepositoryModulo(DbContext).SubtraiQuantidadePecPecaDuasTributacoes(request, (decimal)dLcQtdPecPecaDuasTributacoes, transaction);
        }

        /// <summary>
        /// Links the exit line being written (current NrNota, given series, transaction and order)
        /// to the entry-note line it consumes. NrNota is read from the instance, so it must still
        /// hold the note being built.
        /// </summary>
        public void SalvaItensReferenciaInventario(AtualizaItensInventariadosObsRequest request, ListaItensNotasEntrada notaItem, string serie, string tipoTransacao, int vIlcOrdemI, int vItem, DbTransaction dbTransaction)
        {
            var modulo = new PecPecaDuasTributacoesRepositoryModulo(DbContext);

            var requestModel = new FatMovimentoItemReferencia()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NumeroNotaFiscal = this.NrNota,
                SerieNotaFiscal = serie,
                TipoTransacao = tipoTransacao,
                Contador = 0,
                Ordem = vIlcOrdemI,
                RefEmpresa = notaItem.Empresa,
                RefRevenda = notaItem.Revenda,
                RefNumeroNotaFiscal = notaItem.NumeroNotaFiscal,
                RefSerieNotaFiscal = notaItem.SerieNotaFiscal,
                RefTipoTransacao = notaItem.TipoTransacao,
                RefContador = notaItem.Contador,
                RefOrdem = notaItem.OrdemItemNf,
                RefItemNF = vItem
            };

            modulo.CreateFatMovimentoItemReferencia(requestModel, dbTransaction);
        }

        /// <summary>
        /// Posts the current GER operation to accounting. A non-zero status or an exception rolls
        /// back the caller's transaction, adds to Mensagem and returns false. An exception also
        /// writes an error log entry carrying the note number and series.
        /// </summary>
        public bool IntegracaoContabilInventario(AtualizaItensInventariadosObsRequest request, string serie, IDbTransaction dbTransaction)
        {
            bool retorno = true;
            var moFatBelrorix = new FatBelrorixLogModulo();

            try
            {
                var response = new Financeiro.Modulos.ContabilidadeModulo().IntegraContabilidade(request.Empresa, request.Revenda, request.Usuario, Ger_op, "A", 0, 0, false, false, false);

                if (response.status != 0)
                {
                    DbContext.RollbackTransaction(dbTransaction);
                    Mensagem += " - " + string.Format("Erro na Integracao Contabil: " + response.mensagem);
                    retorno = false;
                }
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(dbTransaction);
                Mensagem += " - " + string.Format("Erro Integração Contabil: " + ex.Message);
                moFatBelrorix.SetRegistroDeErroDeImportacaoDoXML(request.Empresa, request.Revenda, $"Erro Contabil {NrNota}-{serie}", NrNota.ToString(), SrNotaE, 0, request.TransaDeEntrada, "doc", "I");
                retorno = false;
            }

            return retorno;
        }

        /// <summary>
        /// Updates the header totals for printed notes. With CalcularICMSRecolher the total stays
        /// TotalNotaFiscal and SomaIcmretCusto follows SomaICMSRetaRecolCustoMedio. Otherwise, only
        /// when SomaICMSRetCustoMedio is set, retained ICMS is added, e.g. 1000 + 80 → 1080. With
        /// neither flag nothing is written.
        /// </summary>
        public void AtualizaTotalModeloInventario(AtualizaItensInventariadosObsRequest request, string serie, string tipoTransacao, IDbTransaction dbTransaction)
        {
            var bp = new FatMovimentoCapaModulo(DbContext);

            var parametros = new MelveLin.DTO.Models.Geral.FatMovimentoCapaDadosModel();

            parametros.Empresa = request.Empresa;
            parametros.Revenda = request.Revenda;
            parametros.Contato = NroContato;
            parametros.NumeroNotaFiscal = NrNota;
            parametros.SerieNotaFiscal = serie;
            parametros.TipoTransacao = tipoTransacao;

            char vSomaIcmret;
            if (request.CalcularICMSRecolher)
            {
                if (request.SomaICMSRetaRecolCustoMedio)
                    vSomaIcmret = 'S';
                else
                    vSomaIcmret = 'N';

                parametros.TotNotaFiscal = (decimal)TotalNotaFiscal;

                parametros.SomaIcmsRetido = 'N';
                parametros.SomaIcmretCusto = vSomaIcmret;
                parametros.CodModeloNfUsofiscal = "55";
                bp.TotaisAtuInventarioFatMovimentoCapa(parametros, dbTransaction);
            }
            else
            {
                if (request.SomaICMSRetCustoMedio)
                {
                    parametros.TotNotaFiscal = (decimal)(TotalNotaFiscal + this.TValorICMSRet);

                    parametros.SomaIcmsRetido = 'S';
                    parametros.SomaIcmretCusto = 'S';
                    parametros.CodModeloNfUsofiscal = "55";

                    bp.TotaisAtuInventarioFatMovimentoCapa(parametros, dbTransaction);
                }
            }
        }

        /// <summary>
        /// Copies the current tax fields into the calculation model, so it must run after the
        /// item's codes, margin and rates have been set.
        /// </summary>
        public CalculoImpostosNfaAjusteModel BuscaParametrosAjustaImpostos(string entradaSaida, string calculaPisCofins, double valorTotal)
        {
            return new CalculoImpostosNfaAjusteModel
            {
                CodTributacao = CodTributacao,
                CodFiscalOper = CodFiscalOper,
                perMargemLucro = PerMargemLucro,
                Valortotal = valorTotal,
                PestPecas_St = PEstPecas_St,
                EntradaSaida = entradaSaida,
                calculaPisCofins = calculaPisCofins,
                PctPis = PctPis,
                PctCofins = PctCofins,
                PercentPis = PercentPis,
                PercentCofins = PercentCofins
            };
        }

        /// <summary>
        /// Copies the running T* totals of the current note into its header, keyed by NrNota,
        /// series, transaction and contact; it must run after the last line of the note and before
        /// InicializaParametrosInventario starts the next note.
        /// </summary>
        public void AtualizaTotalOutrosInventario(AtualizaItensInventariadosObsRequest request, string serie, string tipoTransacao, IDbTransaction dbTransaction)
        {
            var parametros = new MelveLin.DTO.Models.Geral.FatMovimentoCapaDadosModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = this.NroContato,
                NumeroNotaFiscal = this.NrNota,
                SerieNotaFiscal = serie,
                TipoTransacao = tipoTransacao,
                ValBaseIcms = (decimal)this.TBaseICMS,
                ValIcms = (decimal)this.TValorICMS,
                ValIsento = (decimal)this.TIsento,
                ValOutrosIcms = (decimal)this.TOutros,
                TotCustoMedio = (decimal)TCustoComICMSRet,
                TotCustoMedioSemIcmsret = (decimal)TCustoSemICMSRet,
                ValBaseIcmRetido = (decimal)this.TBaseICMSRet,
                ValIcmsRetido = (decimal)this.TValorICMSRet,
                BaseIcmsAuxOutros = (decimal)this.TBaseICMS_Outros,
                ValorIcmsAuxOutros = (decimal)this.TValorICMS_Outros,
                ValBasePis = (decimal)this.TBasePis,
                ValPis = (decimal)this.TValorPis,
                ValBaseCofins = (decimal)this.TBaseCofins,
                ValCofins = (decimal)this.TValorCofins,

                BaseIcmsretArecolher = (decimal)this.TBaseICMSRetARecol,
                ValorIcmsretArecolher = (decimal)TValorICMSRetARecol
            };

            new FatMovimentoCapaModulo(DbContext).AtualizaAtuInventarioFatMovimentoCapa(parametros, dbTransaction);
        }

        /// <summary>
        /// Loads the entry tax data of one item into the instance: base code, converted code and
        /// benefit code, then the CFOP. The CFOP lookup uses the base code when the new reference
        /// setting is on and the converted code otherwise. A missing CFOP (-1) rolls back the
        /// caller's transaction and returns false.
        /// </summary>
        public bool BuscaParametrosGeralInventario(AtualizaItensInventariadosObsRequest request, int itemEstoque, IDbTransaction dbTransaction)
        {
            bool retorno = true;
            var itemModulo = new PecItemEstoqueModulo(DbContext);

            CodTributacao = itemModulo.PegaCodTributacaoPecaInv(request.Empresa, itemEstoque, "E");
            CodTributacaoCFO = CodTributacao;

            var funcoes = new FuncoesGerais(DbContext);
            var codigoTributacao = funcoes.RetornaCodTributacao(request.Empresa, request.Revenda, "E", CodTributacao, ref CodBeneficioFiscal, (int)CodCliente.Value, null, 0, dbTransaction);

            this.CodTributacao = codigoTributacao;
            if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
            {
                this.CodTributacaoCFO = CodTributacao;
            }

            this.CodFiscalOper = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(request.Empresa, request.Revenda, PUF, "E", (int)CodCliente.Value, CodTributacaoCFO, "P", "", this.PPosicaoFiscal);

            if (this.CodFiscalOper == -1)
            {
                DbContext.RollbackTransaction(dbTransaction);
                this.Mensagem += " - " + string.Format("[Erro 2109] Erro em RetornaCFO para o item [{0}].", itemEstoque);
                retorno = false;
            }

            return retorno;
        }

        /// <summary>
        /// Inserts the invoice header with today's date, the current note number, operations,
        /// contact, customer and totals. A printed note gets 'C' and the fiscal integration flags
        /// 'S'; an unprinted one gets 'E' and null flags. A number already used for this series and
        /// transaction rolls back and returns false before inserting.
        /// </summary>
        public bool InsereFatMovtoCapaInventario(AtualizaItensInventariadosObsRequest request, string vTransacao, char vTipoNF, char? vNfeSituacao, int? vFormulario, string vSerieNotaFiscal, IDbTransaction dbTransaction)
        {
            bool retorno = true;

            var parametros = new MelveLin.DTO.Models.Geral.FatMovimentoCapaDadosModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                TipoTransacao = vTransacao,
                NumeroNotaFiscal = NrNota,
                SerieNotaFiscal = vSerieNotaFiscal,
                Contador = 0,
                DtaEntradaSaida = Convert.ToDateTime(DateTime.Now).Date,
                DtaDocumento = Convert.ToDateTime(DateTime.Now).Date,
                Modalidade = 'V',
                Status = 'F',
                ViaTransporte = 1,
                Fatoperacao = Fat_op,
                Caixa = null,
                Cliente = (int)CodCliente,
                Departamento = request.Departamento,
                Operacao = Ger_op,
                Fonte = request.Fonte,
                Usuario = request.Usuario,
                Motivo = null,
                Contato = NroContato,
                Cancelar = (ImprimeNFAjuste == "S" ? 'C' : 'E'),
                TotMercadoria = (decimal?)TotalMercadorias,
                TotCustoMedio = (decimal?)TotalCustoMedio,
                ValBaseIpi = null,
                TotIpi = null,
                TotNotaFiscal = (decimal?)TotalNotaFiscal,
                ValBaseIcms = null,
                ValIcms = null,
                ValIsento = null,
                ValOutrosIcms = null,
                Valdesconto = null,
                ValdescontoMo = null,
                ValBaseIss = null,
                ValIss = null,
                ValFrete = null,
                ValSeguro = null,
                ValFretePf = null,
                ValBaseIcmRetido = null,
                ValIcmsRetido = null,
                Fatura = null,
                TotCustoReposicao = null,
                ValIcmFreteSeguro = null,
                ValEmbalagem = null,
                ValIssRetido = null,
                DtaCancelamentoNota = null,
                SomaIcmsRetido = null,
                ValBasePisSubtributa = null,
                ValBaseCofinsSubtributa = null,
                ValCofinsSubstTributa = null,
                SomaPisCofins = null,
                NotaReferenteCupom = null,
                NumeroCupom = null,
                ValCupom = null,
                ValEncargosFinanceiros = null,
                IntegracaoLivroFiscal = (ImprimeNFAjuste == "S" ? 'S' : (char?)null),
                IntegraSpedPisCofins = (ImprimeNFAjuste == "S" ? 'S' : (char?)null),
                DiferencialIcms = null,
                ValImpostoRenda = null,
                ValInssRetido = null,
                ValMoeda1 = null,
                ValMoeda2 = null,
                ValMoeda3 = null,
                TotQuantidades = null,
                CalcularIpi = null,
                TipoNf = vTipoNF,
                NfeSituacao = vNfeSituacao,
                Formulario = vFormulario,
                SomaIpiBaseIcms = null,
                UfCliente = PUF,
                DtaProcessamento = DateTime.Now,
            };

            var modulo = new FatMovimentoCapaModulo(DbContext);
            // The duplicate check runs before the insert, so a note number reused by another
            // process ends the run instead of creating a second header.
            if (modulo.ConsultaNumeroNotaFiscalExiste(request.Empresa, request.Revenda, vTransacao, NrNota, vSerieNotaFiscal, 0) > 0)
            {
                DbContext.RollbackTransaction(dbTransaction);
                Mensagem += " - Nota Fiscal já cadastrada." + this.NrNota.ToString();
                return false;
            }

            modulo.InsereAtuInventarioFatMovimentoCapa(parametros, dbTransaction);

            return retorno;
        }

        /// <summary>
        /// Must run before each invoice: it creates the FAT and GER operations whose numbers go
        /// into the header and the accounting posting, and zeroes every running total so each note
        /// sums only its own lines.
        /// </summary>
        public void InicializaParametrosInventario(int Empresa, int Revenda, int Usuario, string tipo)
        {
            //Buca transação em FAT_OPERACAO
            Fat_op = BuscaPxFatOperacao(Empresa, Revenda);

            //Buca transação em GER_OPERACAO
            Ger_op = BuscaPxGerOperacao(Empresa, Revenda, Usuario);

            //Inicializa os campos de soma
            TBaseICMS = 0.00;
            // The totals are cleared here because the line loops only add to them.
            TValorICMS = 0.00;
            TIsento = 0.00;
            TOutros = 0.00;
            TBaseICMSRet = 0.00;
            TValorICMSRet = 0.00;
            TBaseICMS_Outros = 0.00;
            TValorICMS_Outros = 0.00;
            TBasePis = 0.00;
            TValorPis = 0.00;
            TBaseCofins = 0.00;
            TValorCofins = 0.00;
            TCustoComICMSRet = 0.00;
            TCustoSemICMSRet = 0.00;
            TBaseICMSRetARecol = 0.00;
            TValorICMSRetARecol = 0.00;

        }

        /// <summary>
        /// Checks, before any note is numbered, that every item of the list has a CFOP for this
        /// direction. It converts each item's tax code and looks up the CFOP with the item's own
        /// code, stopping at the first item without a mapping with an error naming it. It also
        /// changes PPosicaoFiscal, CodBeneficioFiscal and, without the new reference setting,
        /// CodTributacaoCFO.
        /// </summary>
        public bool VerificaMapeamento(int empresa, int revenda, string trEntrada, string tipoTrans, List<PecItemInventarioModel> relacaoItens, string pUF, IDbTransaction transaction = null)
        {
            int vCod_Tributacao;
            int vCod_TributacaoBase;
            // A null customer code converts to 0 here.
            int vCod_Cliente = Convert.ToInt32(CodCliente);

            PPosicaoFiscal = 0;
            var _bf = new FuncoesGerais(DbContext);

            foreach (int vItemEstoque in relacaoItens.Select(item => item.ItemEstoque))
            {
                var itemModulo = new PecItemEstoqueModulo(DbContext);
                //Códgio Tributação do Item
                vCod_Tributacao = itemModulo.PegaCodTributacaoPecaInv(empresa, vItemEstoque, tipoTrans, transaction);

                vCod_TributacaoBase = vCod_Tributacao;
                vCod_Tributacao = _bf.RetornaCodTributacao(empresa, revenda, tipoTrans, vCod_Tributacao, ref CodBeneficioFiscal, vCod_Cliente, null, 0, transaction);

                if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
                {
                    CodTributacaoCFO = vCod_Tributacao;
                }

                //Código CFOP - Validando se encontra mapeamento do CFOP
                int cod_FiscalOper = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, pUF, tipoTrans, vCod_Cliente, vCod_TributacaoBase, "P", "", PPosicaoFiscal);
                if (cod_FiscalOper == -1)
                {
                    Mensagem += " - " + string.Format("[Erro 2251] O item [{0}] do Cód Tributação [{1}] não possui CFOP mapeado para esta Empresa [{2}] e Revenda [{3}] e esta Transacao [{4}].\r\n " +
                  "Não é possível emitir a nota fiscal.", vItemEstoque, vCod_Tributacao, empresa, revenda, trEntrada);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Report of the adjustments still pending (non-zero and not 'X') with item description,
        /// ABC/XYZ classes and cost, sorted by public code in memory after loading.
        /// </summary>
        public List<AtualizaItensInventariadosResult> ObterItensInventariadosAjuste(int empresa, int revenda)
        {
            var query = @" SELECT
                                    PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                                    PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                    PIR.CLASS_ABC ClassABC,
                                    PIR.CLASS_XYZ ClassXYZ,
                                    PII.QTDE_AJUSTE QtdeAjuste,
                                    PII.CUSTO_MEDIO CustoMedio
                                 FROM
                                   PEC_ITEM_INVENTARIO PII,
                                   PEC_ITEM_REVENDA PIR,
                                   PEC_ITEM_ESTOQUE PIE
                                 WHERE
                                   PIE.EMPRESA = PII.EMPRESA
                                   and PIE.ITEM_ESTOQUE = PII.ITEM_ESTOQUE
                                   and PII.QTDE_AJUSTE <> 0
                                   and PII.SITUACAO <> 'X'
                                   and PII.EMPRESA = PIR.EMPRESA
                                   and PII.REVENDA = PIR.REVENDA
                                   and PII.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                   and PII.EMPRESA = :Empresa
                                   and PII.REVENDA = :Revenda";

            var itensInventariado = DbContext.ObterLista<AtualizaItensInventariadosResult>(query,
                new { Empresa = empresa, Revenda = revenda }, null, true).OrderBy(x => x.ItemEstoquePub).ToList();

            return itensInventariado;
        }

        /// <summary>
        /// Loads the rows not yet adjusted whose adjustment is positive ("MAIOR") or, for any other
        /// value, negative. No ORDER BY is given, so the database's row order decides which items
        /// fall into each 400-item batch.
        /// </summary>
        public List<PecItemInventarioModel> ObterItensInventariadosParaAjuste(int empresa, int revenda, string ajuste)
        {
            var query = @" SELECT
                                    PII.QTDE_AJUSTE QtdeAjuste,
                                    PII.CUSTO_MEDIO CustoMedio,
                                    PII.ITEM_ESTOQUE ItemEstoque
                                 FROM
                                   PEC_ITEM_INVENTARIO PII
                                 WHERE
                                   PII.SITUACAO <> 'X'";

            if (ajuste == "MAIOR")
            {
                query += " and PII.QTDE_AJUSTE > 0 ";
            }
            else
            {
                query += " and PII.QTDE_AJUSTE < 0 ";
            }


            query += @" and PII.EMPRESA = :Empresa
                                                          and PII.REVENDA = :Revenda";

            var itensInventariado = DbContext.ObterLista<PecItemInventarioModel>(query,
                new { Empresa = empresa, Revenda = revenda }, null, true);

            return itensInventariado;
        }

        /// <summary>
        /// Loads settled rows ('F') with a positive or, for any value other than "MAIOR", negative
        /// boutique adjustment, with the item's public code needed by AtualizaDadosItemInventario.
        /// </summary>
        public List<ItensParaAjustesInventarioResult> ObterItensBoutiqueParaAjuste(int empresa, int revenda, string ajuste)
        {
            var query = @" SELECT
                                     PII.EMPRESA Empresa, 
                                     PII.REVENDA Revenda,
                                     PII.ITEM_ESTOQUE ItemEstoque, 
                                     PII.QUANTIDADE Quantidade, 
                                     PII.QTDE_AJUSTE_BOUTIQUE QtdeAjusteBoutique, 
                                     PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
                                from PEC_ITEM_INVENTARIO PII, PEC_ITEM_ESTOQUE PIE
                               where PIE.EMPRESA = PII.EMPRESA
                                 and PIE.ITEM_ESTOQUE = PII.ITEM_ESTOQUE
                                 and PII.EMPRESA = :Empresa
                                 and PII.REVENDA = :Revenda
                                 and PII.SITUACAO = 'F' ";

            if (ajuste == "MAIOR")
            {
                query += " and PII.QTDE_AJUSTE_BOUTIQUE > 0 ";
            }
            else
            {
                query += " and PII.QTDE_AJUSTE_BOUTIQUE < 0 ";
            }

            var itensInventariado =
                DbContext.ObterLista<ItensParaAjustesInventarioResult>(query,
                    new { Empresa = empresa, Revenda = revenda }, null, true);

            return itensInventariado;
        }

        /// <summary>
        /// Number of notes needed for totalItens at maximoItens per note, rounding up: 0 → 0, 250 →
        /// 1, 800 → 2, 801 → 3 (801/400 truncated to 2, remainder 1 adds one). maximoItens must not
        /// be 0 when totalItens exceeds it.
        /// </summary>
        public double TotalNFItensInventariados(double totalItens, double maximoItens)
        {
            double TopNotas = 0;

            if (totalItens.IsEqual(0))
            {
                TopNotas = 0;
            }
            else if (totalItens <= maximoItens)
            {
                TopNotas = 1;
            }
            else
            {
                TopNotas = MelveLin.Utils.CNPComponentes.DoubleExtensions.Trunca((totalItens / maximoItens), 0);
                if ((totalItens % maximoItens) > 0)
                {
                    TopNotas += 1;
                }
            }

            return TopNotas;
        }

        /// <summary>
        /// Lists settled items with a non-zero adjustment and a system quantity below 1, with last
        /// entry cost and previous average cost, so their average cost can be reviewed before the
        /// adjustment; ordered by public code.
        /// </summary>
        public List<PecInventarioModel> GetItensManutencaoCustoMedio(int empresa, int revenda)
        {
            string query = $@"SELECT PII.EMPRESA Empresa,
									PII.REVENDA Revenda,
									PII.ITEM_ESTOQUE ItemEstoque,
									PII.QUANTIDADE Quantidade,
									PII.CUSTO_MEDIO CustoMedio,
									PII.QTDE_ANTERIOR QtdAnterior,
									PII.CMED_ANTERIOR CustoMedioAnterior,
									PII.CUSTO_TOT_ANTERIOR CustoTotalAnterior,
									PII.SITUACAO Situacao,
									PII.SEQ_CONTAGEM SeqContagem,
									PII.CONTAGEM_1 Contagem1,
									PII.DIVERGENCIA_1 Divergencia1,
									PII.CONTAGEM_2 Contagem2,
									PII.DIVERGENCIA_2 Divergencia2,
									PII.CONTAGEM_3 Contagem3,
									PII.DIVERGENCIA_3 Divergencia3,
									PII.CONTAGEM_4 Contagem4,
									PII.DIVERGENCIA_4 Divergencia4,
									PII.QTDE_AJUSTE QtdAjuste,
									PII.ORDEM_TRANSACAO OrdemTransacao,
									PII.PAGINA Pagina,
									PII.LINHA Linha,
									PII.BRIRAZO_CONTAGEM BrirazoContagem,
									PII.CONTAGEM_BOUTIQUE_1 ContagemBoutique1,
									PII.DIVERGENCIA_BOUTIQUE_1 DivergenciaBoutique1,
									PII.CONTAGEM_BOUTIQUE_2 ContagemBoutique2,
									PII.DIVERGENCIA_BOUTIQUE_2 DivergenciaBoutique2,
									PII.CONTAGEM_BOUTIQUE_3 ContagemBoutique3,
									PII.DIVERGENCIA_BOUTIQUE_3 DivergenciaBoutique3,
									PII.CONTAGEM_BOUTIQUE_4 ContagemBoutique4,
									PII.DIVERGENCIA_BOUTIQUE_4 DivergenciaBoutique4,
									PII.QUANTIDADE_BOUTIQUE QtdBoutique,
									PII.QTDE_ANTERIOR_BOUTIQUE QtdAnteriorBoutique,
									PII.QTDE_AJUSTE_BOUTIQUE QtdAjusteBoutique,
									PII.CUSTO_MEDIO_TERCEIROS CustoMedioTerceiros,
									PII.CMED_ANTERIOR_TERCEIROS CmedAnteriroTerceiros,
									PII.CUSTO_TOT_ANTERIOR_TERCEIROS CustoTotalAnteriorTerceiros,
									PIE.DES_ITEM_ESTOQUE DesItemEstoque,
									PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
									PIR.CUS_ULT_ENTRADA CustoUltimaEntrada
								   FROM PEC_ITEM_ESTOQUE PIE,
									PEC_ITEM_REVENDA PIR,
									PEC_ITEM_INVENTARIO PII
								  WHERE PII.EMPRESA = :empresa
									AND PII.REVENDA = :revenda
									AND PII.EMPRESA = PIE.EMPRESA
									AND PII.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
									AND PII.EMPRESA = PIR.EMPRESA
									AND PII.REVENDA = PIR.REVENDA
									AND PII.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
									AND PII.QUANTIDADE < 1
									AND PII.SITUACAO = 'F'
									AND PII.QTDE_AJUSTE <> 0
								   ORDER BY PIE.ITEM_ESTOQUE_PUB";

            var itensPecInventario = this.DbContext.ObterLista<PecInventarioModel>(query, new
            {
                empresa = empresa,
                revenda = revenda
            },null,true);

            return itensPecInventario;
        }

        /// <summary>
        /// Same selection with only the columns the cost-review grid shows.
        /// </summary>
        public List<RetornaSqlSimplificado> GetItensManutencaoCustoMedioSimplificado(int empresa, int revenda)
        {

            string query2 = $@"SELECT PII.ITEM_ESTOQUE ItemEstoque,
							  PIE.ITEM_ESTOQUE_PUB CodigoItem,
							  PIE.DES_ITEM_ESTOQUE Descricao,
							  PII.QTDE_AJUSTE QtdAjuste,
							  PII.SITUACAO Situacao,
							  PIR.CUS_ULT_ENTRADA CustoUltimaEntrada,
							  PII.CMED_ANTERIOR CustoMedioAnterior,
							  PII.CUSTO_MEDIO CustoMedio
						 FROM PEC_ITEM_ESTOQUE PIE,
							  PEC_ITEM_REVENDA PIR,
							  PEC_ITEM_INVENTARIO PII
							WHERE PII.EMPRESA = :empresa
							  AND PII.REVENDA = :revenda
							      AND PII.EMPRESA = PIE.EMPRESA
							  AND PII.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
							  AND PII.EMPRESA = PIR.EMPRESA
							  AND PII.REVENDA = PIR.REVENDA
							  AND PII.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
							  AND PII.QUANTIDADE < 1
							  AND PII.SITUACAO = 'F'
							  AND PII.QTDE_AJUSTE <> 0
							     ORDER BY PIE.ITEM_ESTOQUE_PUB";

            var itensPecInventario = this.DbContext.ObterLista<RetornaSqlSimplificado>(query2, new
            {
                empresa = empresa,
                revenda = revenda
            }, null, true);

            return itensPecInventario;
        }

        /// <summary>
        /// Applies cost edits sent as two parallel semicolon-separated lists: position i of
        /// CustoMedio goes to position i of ItemEstoque, e.g. "101;102" and "12.5;8" → item 101
        /// gets 12.5. Costs are parsed with a dot as decimal separator and each update runs on its
        /// own without a transaction.
        /// </summary>
        public void AlteraItemManutencaoCustoMedio(RequestEditarCustoMedio request)
        {
            //Separa itemEstoque e CustoMedio
            string[] itemEstoqueSplit = request.ItemEstoque.Substring(0).Split(';');
            // A value that is not a valid number makes decimal.Parse throw before any update runs;
            // a cost list shorter than the item list throws when its end is passed.
            decimal[] custoMedioSplit = Array.ConvertAll(request.CustoMedio.Substring(0).Split(';'),
                s => decimal.Parse(s, CultureInfo.InvariantCulture));

            for (int i = 0; i < itemEstoqueSplit.Length; i++)
            {
                var query = @"UPDATE PEC_ITEM_INVENTARIO SET CUSTO_MEDIO = :custoMedio 
							where EMPRESA = :empresa 
							and REVENDA = :revenda 
							and ITEM_ESTOQUE = :itemEstoque";

                this.DbContext.Execute(query, new { custoMedio = custoMedioSplit[i], empresa = request.Empresa, revenda = request.Revenda, itemEstoque = itemEstoqueSplit[i] }, null, true);
            }
        }

        /// <summary>
        /// Finds an item typed by public code (e.g. from a barcode reader) only if it has an
        /// inventory row at the given sequence that has not been adjusted yet.
        /// </summary>
        public PecItemInventarioDigitacaoContagemLeitorResult ObterItemInventarioDigitacaoContagemLeitor(int empresa, int revenda, int seqContagem, string itemEstoquePub, IDbTransaction transaction = null)
        {
            var consulta = @"SELECT
	                                DISTINCT PIE.DES_ITEM_ESTOQUE DesItemEstoque,
	                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                                PIE.ITEM_ESTOQUE ItemEstoque	                              
                                FROM
	                                PEC_ITEM_ESTOQUE PIE,
	                                PEC_ITEM_REVENDA PIR,
	                                PEC_ITEM_INVENTARIO PII
                                WHERE
	                                PIE.EMPRESA = :Empresa
	                                AND PIE.ITEM_ESTOQUE_PUB = :ItemEstoquePub
	                                AND PIR.EMPRESA = PIE.EMPRESA
	                                AND PIR.REVENDA = :Revenda
	                                AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
	                                AND PII.EMPRESA = PIR.EMPRESA
	                                AND PII.REVENDA = PIR.REVENDA
	                                AND PII.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
	                                AND PII.SEQ_CONTAGEM = :SeqContagem
	                                AND PII.SITUACAO <> 'X'";

            var resultModel = DbContext.Obter<PecItemInventarioDigitacaoContagemLeitorResult>(consulta,
                new { Empresa = empresa, ItemEstoquePub = itemEstoquePub, Revenda = revenda, SeqContagem = seqContagem },
                transaction);

            return resultModel;
        }

        /// <summary>
        /// Undoes one counter round for a page, or for all pages when pagina is null. Rows go back
        /// to sequence contagem − 1, expect that round again, return to 'I' and have that round's
        /// counter count and divergence zeroed; boutique columns are untouched. Example: round 3,
        /// page 5 → those rows at sequence 2 expecting 3.
        /// </summary>
        public void AtualizaEliminaContagem(int empresa, int revenda, int? pagina, int contagem)
        {
            // The round is validated before it is spliced into the column names.
            this.ValidarContagem(contagem);

            string vSc_contagem = $"CONTAGEM_{contagem}";
            string vSc_divergencia = $"DIVERGENCIA_{contagem}";

            var sql = $@"   UPDATE
	                                    PEC_ITEM_INVENTARIO
                                    SET
	                                    SEQ_CONTAGEM = :Contagem - 1,
	                                    BRIRAZO_CONTAGEM = :Contagem,
	                                    SITUACAO = 'I',
	                                    {vSc_contagem} = 0,
	                                    {vSc_divergencia} = 0
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda
	                                    AND (:Pagina IS NULL OR PAGINA = :Pagina)";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, Contagem = contagem, Pagina = pagina });
        }

        /// <summary>
        /// Reads one item's typed value for a round. The row must exist, because the result is used
        /// without a null check.
        /// </summary>
        public PecItemInventarioDigitacaoContagemResult ObterItemInventarioDigitacaoContagem(int empresa, int revenda, int itemEstoque, int contagem)
        {
            this.ValidarContagem(contagem);

            string sc_contagem = $"CONTAGEM_{contagem}";

            var result = this.DbContext.Obter<PecItemInventarioDigitacaoContagemResult>(
                this.SqlItemInventarioDigitacaoContagem(" AND PII.ITEM_ESTOQUE = :ItemEstoque", sc_contagem),
                new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    ItemEstoque = itemEstoque
                });

            // Blue marks an item whose sequence already equals this round, red one still to be
            // typed; values below 0 or above 10,000,000 are shown as 0.
            result.CorLinha = result.SeqContagem == contagem ? "blue" : "red";
            result.Contagem = result.Contagem < 0 || result.Contagem > 10000000 ? 0 : result.Contagem;

            return result;
        }

        /// <summary>
        /// Loads the rows for a count-typing screen in report order (page, line, item). When a list
        /// of items is given, it replaces every other filter and the rows are returned without
        /// checks or colours. Otherwise the result must be non-empty, must not already be typed,
        /// and its first and last items must match the report the user holds.
        /// </summary>
        public List<PecItemInventarioDigitacaoContagemResult> ObterItensInventarioDigitacaoContagem(PecDigitacaoContagemParametrosModel parametros)
        {
            bool itensInformados = parametros.ItensContagemAtual.Count > 0;

            var sc_contagem_atual = $"CONTAGEM_{parametros.SeqContagem}";
            var whereItemInventario = string.Empty;

            // Either only rows never counted ('I') or rows at the previous sequence; the page and
            // divergence filters add to that choice.
            if (parametros.ApenasItensSemContagem)
            {
                whereItemInventario += " AND PII.SITUACAO = 'I'";
            }
            else
            {
                whereItemInventario += " AND PII.SEQ_CONTAGEM = :SeqContagem - 1";
            }

            if (parametros.Pagina != null)
            {
                whereItemInventario += " AND PII.PAGINA = :Pagina";
            }

            if (parametros.ApenasItensDivergencia)
            {
                whereItemInventario += " AND PII.SITUACAO = 'D'";
            }
            if (itensInformados)
            {
                // Plain assignment, so the item list replaces the filters built above instead of
                // adding to them.
                whereItemInventario = " AND PII.ITEM_ESTOQUE IN (" + string.Join(',', parametros.ItensContagemAtual.Select(x => $"{x}")) + ")";
            }

            var sqlItemInventario = this.SqlItemInventarioDigitacaoContagem(whereItemInventario, sc_contagem_atual, " ORDER BY PII.PAGINA, PII.LINHA, PII.ITEM_ESTOQUE");

            var result = this.DbContext.ObterLista<PecItemInventarioDigitacaoContagemResult>(sqlItemInventario, parametros, null, true);

            if (itensInformados) return result;

            if (!result.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }

            var primeiroRegistro = result.First();

            // The ordering makes the first row the report's first item; a sequence above the
            // previous round means this round was already typed.
            if (primeiroRegistro.SeqContagem > parametros.SeqContagem - 1)
            {
                throw new BeltaroParametrosRequestInvalidos($"Contagem de seqüência [{parametros.SeqContagem}] já foi informada. Para alterar utilize a opção de 'Alteração de Contagem'.");
            }

            if (parametros.ApenasItensSemContagem)
            {
                var situacoes = new[] { 'D', 'I', 'F' };
                // In the "items without count" mode at least one row in 'D', 'I' or 'F' must have
                // a sequence above 0, otherwise there is nothing pending to type.
                var seqContagem = this.ObterMaxPorSituacaoes<int>(parametros.Empresa, parametros.Revenda, situacoes, "SEQ_CONTAGEM");
                if (seqContagem == 0)
                {
                    throw new BeltaroParametrosRequestInvalidos($"Não existem itens com digitação pendente {parametros.SeqContagem}");
                }
            }
            else
            {
                // The first and last internal item codes the user enters must match the report in
                // the database, so counts typed from an outdated printout are rejected.
                if (parametros.CodigoPrimeiroItem != primeiroRegistro.ItemEstoque)
                {
                    throw new BeltaroParametrosRequestInvalidos(string.Format("Código interno do {0} item informado é diferente do relatório armazenado.", $"primeiro = {primeiroRegistro.ItemEstoque}"));
                }

                var ultimoRegistro = result.Last();
                if (parametros.CodigoUltimoItem != ultimoRegistro.ItemEstoque)
                {
                    throw new BeltaroParametrosRequestInvalidos(string.Format("Código interno do {0} item informado é diferente do relatório armazenado.", $"último = {ultimoRegistro.ItemEstoque}"));
                }
            }

            result.ForEach(x =>
            {
                // Same colour and range rules as the single-item read.
                x.CorLinha = x.SeqContagem == parametros.SeqContagem ? "blue" : "red";
                x.Contagem = x.Contagem < 0 || x.Contagem > 10000000 ? 0 : x.Contagem;
            });

            return result;
        }

        /// <summary>
        /// Only rounds 1 to 4 exist in the table's columns; any other value throws before a column
        /// name is built from it.
        /// </summary>
        private void ValidarContagem(int contagem)
        {
            if (!Enumerable.Range(1, 4).Contains(contagem))
            {
                throw new BeltaroParametrosRequestInvalidos("Contagem inválida.");
            }
        }

        /// <summary>
        /// Removes every inventory row of the branch, without a transaction.
        /// </summary>
        public void DeletaTodosItemInventario(int empresa, int revenda)
        {
            string query = @"DELETE FROM PEC_ITEM_INVENTARIO 
                                             WHERE EMPRESA = :empresa
                                             AND   REVENDA = :revenda ";
            DbContext.Execute(query, new
            {
                empresa = empresa,
                revenda = revenda
            });
        }

        /// <summary>
        /// Inserts one inventory row with all columns taken from the model; the model's property
        /// names must match the placeholders.
        /// </summary>
        public void CriaRegistroPecItemInventario(PecItemInventarioModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO PEC_ITEM_INVENTARIO (
					EMPRESA,
					REVENDA,
					ITEM_ESTOQUE,
					QUANTIDADE,
					CUSTO_MEDIO,
					QTDE_ANTERIOR,
					CMED_ANTERIOR,
					CUSTO_TOT_ANTERIOR,
					SITUACAO,
					SEQ_CONTAGEM,
					CONTAGEM_1,
					DIVERGENCIA_1,
					CONTAGEM_2,
					DIVERGENCIA_2,
					CONTAGEM_3,
					DIVERGENCIA_3,
					CONTAGEM_4,
					DIVERGENCIA_4,
					QTDE_AJUSTE,
					ORDEM_TRANSACAO,
					PAGINA,
					LINHA,
					BRIRAZO_CONTAGEM,
					CONTAGEM_BOUTIQUE_1,
					DIVERGENCIA_BOUTIQUE_1,
					CONTAGEM_BOUTIQUE_2,
					DIVERGENCIA_BOUTIQUE_2,
					CONTAGEM_BOUTIQUE_3,
					DIVERGENCIA_BOUTIQUE_3,
					CONTAGEM_BOUTIQUE_4,
					DIVERGENCIA_BOUTIQUE_4,
					QUANTIDADE_BOUTIQUE,
					QTDE_ANTERIOR_BOUTIQUE,
					QTDE_AJUSTE_BOUTIQUE,
					CUSTO_MEDIO_TERCEIROS,
					CMED_ANTERIOR_TERCEIROS,
					CUSTO_TOT_ANTERIOR_TERCEIROS)
					VALUES (
					:Empresa,
					:Revenda,
					:ItemEstoque,
					:Quantidade,
					:CustoMedio,
					:QtdeAnterior,
					:CmedAnterior,
					:CustoTotAnterior,
					:Situacao,
					:SeqContagem,
					:Contagem1,
					:Divergencia1,
					:Contagem2,
					:Divergencia2,
					:Contagem3,
					:Divergencia3,
					:Contagem4,
					:Divergencia4,
					:QtdeAjuste,
					:OrdemTransacao,
					:Pagina,
					:Linha,
					:BrirazoContagem,
					:ContagemBoutique1,
					:DivergenciaBoutique1,
					:ContagemBoutique2,
					:DivergenciaBoutique2,
					:ContagemBoutique3,
					:DivergenciaBoutique3,
					:ContagemBoutique4,
					:DivergenciaBoutique4,
					:QuantidadeBoutique,
					:QtdeAnteriorBoutique,
					:QtdeAjusteBoutique,
					:CustoMedioTerceiros,
					:CmedAnteriorTerceiros,
					:CustoTotAnteriorTerceiros)";

            DbContext.Execute(query, registro, transaction);
        }

        /// <summary>
        /// Reads one full inventory row by key, optionally inside the caller's transaction.
        /// </summary>
        public PecItemInventarioModel ObterRegistroPecItemInventario(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						CUSTO_MEDIO CustoMedio,
						QTDE_ANTERIOR QtdeAnterior,
						CMED_ANTERIOR CmedAnterior,
						CUSTO_TOT_ANTERIOR CustoTotAnterior,
						SITUACAO Situacao,
						SEQ_CONTAGEM SeqContagem,
						CONTAGEM_1 Contagem1,
						DIVERGENCIA_1 Divergencia1,
						CONTAGEM_2 Contagem2,
						DIVERGENCIA_2 Divergencia2,
						CONTAGEM_3 Contagem3,
						DIVERGENCIA_3 Divergencia3,
						CONTAGEM_4 Contagem4,
						DIVERGENCIA_4 Divergencia4,
						QTDE_AJUSTE QtdeAjuste,
						ORDEM_TRANSACAO OrdemTransacao,
						PAGINA Pagina,
						LINHA Linha,
						BRIRAZO_CONTAGEM BrirazoContagem,
						CONTAGEM_BOUTIQUE_1 ContagemBoutique1,
						DIVERGENCIA_BOUTIQUE_1 DivergenciaBoutique1,
						CONTAGEM_BOUTIQUE_2 ContagemBoutique2,
						DIVERGENCIA_BOUTIQUE_2 DivergenciaBoutique2,
						CONTAGEM_BOUTIQUE_3 ContagemBoutique3,
						DIVERGENCIA_BOUTIQUE_3 DivergenciaBoutique3,
						CONTAGEM_BOUTIQUE_4 ContagemBoutique4,
						DIVERGENCIA_BOUTIQUE_4 DivergenciaBoutique4,
						QUANTIDADE_BOUTIQUE QuantidadeBoutique,
						QTDE_ANTERIOR_BOUTIQUE QtdeAnteriorBoutique,
						QTDE_AJUSTE_BOUTIQUE QtdeAjusteBoutique,
						CUSTO_MEDIO_TERCEIROS CustoMedioTerceiros,
						CMED_ANTERIOR_TERCEIROS CmedAnteriorTerceiros,
						CUSTO_TOT_ANTERIOR_TERCEIROS CustoTotAnteriorTerceiros
					FROM PEC_ITEM_INVENTARIO 
					WHERE 
						EMPRESA = :empresa
					AND REVENDA = :revenda
					AND ITEM_ESTOQUE = :itemEstoque ";
            return DbContext.Obter<PecItemInventarioModel>(query, new
            {
                empresa = empresa,
                revenda = revenda,
                itemEstoque = itemEstoque
            }, transaction);
        }

        /// <summary>
        /// Highest count sequence stored for the branch.
        /// </summary>
        public int ConsultaSeqContagem(int empresa, int revenda)
        {
            string query = @"select MAX(SEQ_CONTAGEM)     
                                               from PEC_ITEM_INVENTARIO   
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda ";
            return DbContext.ExecuteScalar<int>(query, new
            {
                empresa = empresa,
                revenda = revenda
            }
            );
        }
    }
}
