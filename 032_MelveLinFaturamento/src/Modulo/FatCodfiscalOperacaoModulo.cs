/*
 * Reads rows and single columns of FAT_CODFISCAL_OPERACAO, always filtered by EMPRESA and REVENDA.
 * Some queries run through DbContext with bound parameters; others run through
 * Conexao.GetInstance() with the values written into the SQL text. GetSelectString supplies the
 * shared column list, aliased to FatCodfiscalOperacaoModel properties, and the
 * GetFatCodfiscalOperacao overloads append only a WHERE clause. The SelRegistro builders configure
 * lookup components over the same table. CalculaImpostoNFAjuste loads one row plus a tax code from
 * GerCodigoTributacaoModulo and writes ICMS, retained ICMS, PIS and COFINS amounts into its ref
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Keeps no fields of its own, so every method depends only on its arguments, the database,
    /// DbContext from BaseModulo or the shared Conexao instance.
    /// </summary>
    public class FatCodfiscalOperacaoModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the base constructor; what DbContext then yields is decided in
        /// BaseModulo.
        /// </summary>
        public FatCodfiscalOperacaoModulo() : this(null) { }

        public FatCodfiscalOperacaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }


        /// <summary>
        /// Lists every row for the EMPRESA/REVENDA pair, ordered by code. The two ints are
        /// formatted straight into the SQL text, and the query runs on Conexao.GetInstance() rather
        /// than DbContext.
        /// </summary>
        public List<FatCodfiscalOperacaoModel> GetFatCodfiscalOperacao(int Empresa, int Revenda)
        {
            var commandText = GetSelectString();
            commandText += $" where EMPRESA = {Empresa} and REVENDA = {Revenda} order by CODFISCAL_OPERACAO";
            var result = Conexao.GetInstance().ObterLista<FatCodfiscalOperacaoModel>(commandText, false);
            return result;
        }

        /// <summary>
        /// Returns the row for the full key. The anonymous object's property names must match the
        /// :empresa, :revenda and :codfiscalOperacao placeholders for binding to work.
        /// </summary>
        public FatCodfiscalOperacaoModel GetFatCodfiscalOperacao(int empresa, int revenda, int codfiscalOperacao)
        {
            var commandText = GetSelectString() + " where EMPRESA = :empresa and REVENDA = :revenda AND CODFISCAL_OPERACAO = :codfiscalOperacao ";
            return DbContext.Obter<FatCodfiscalOperacaoModel>(commandText, new { empresa, revenda, codfiscalOperacao });
        }

        /// <summary>
        /// Each alias must equal a FatCodfiscalOperacaoModel property name for the columns to map.
        /// The trailing space after the table name lets callers append " where ..." directly.
        /// </summary>
        private static string GetSelectString()
        {
            return @"Select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        CODFISCAL_OPERACAO as CodfiscalOperacao,
                        ANTECIPACAO as Antecipacao,
                        DES_CODFISCAL_OPERACAO as DesCodfiscalOperacao,
                        CODFISCAL_SERVICO as CodfiscalServico,
                        CODIGO_LIVROFISCAL as CodigoLivrofiscal,
                        ALIQUOTA_ICMS as AliquotaIcms,
                        ICMS_RETIDO as IcmsRetido,
                        ICMS_RETIDO_SUBST as IcmsRetidoSubst,
                        SOMA_ICMS_RETIDO as SomaIcmsRetido,
                        SOMA_ICMS_RETIDO_NOTA as SomaIcmsRetidoNota,
                        ARREDONDA_ICMS as ArredondaIcms,
                        CODIGO_ECF as CodigoEcf,
                        PAGA_COMISSAO as PagaComissao,
                        ENVIA_GARANTIA as EnviaGarantia,
                        OBS_PADRAO as ObsPadrao,
                        CALCULAICMS_NAOGRAVA_NANF as CalculaicmsNaogravaNanf,
                        FORMA_CALC_ICMSRET_DENTROUF as FormaCalcIcmsretDentrouf,
                        IMP_ICMSRET_CAMPOS_NOTA as ImpIcmsretCamposNota,
                        IMP_ICMSRET_ESPACO_FISCO as ImpIcmsretEspacoFisco,
                        CALC_ICMS_RETIDO_SEM_SOMARNF as CalcIcmsRetidoSemSomarnf,
                        IMP_ICMSNORMAL_DADOS_ADIC as ImpIcmsnormalDadosAdic,
                        SOMA_ICMS_RETIDO_NOTA_DE as SomaIcmsRetidoNotaDe,
                        USO_COMB_LUBRIF as UsoCombLubrif,
                        SOMA_ICMS_RETIDO_NOTA_PF as SomaIcmsRetidoNotaPf,
                        MODAL_BASE_CALC_ICMS_ST as ModalBaseCalcIcmsSt,
                        ICMS_RETIDO_RECOLHER as IcmsRetidoRecolher,
                        CALCULAR_ICMS_ST_BRUTO as CalcularIcmsStBruto,
                        IMPRIME_ICMSST_ULTIMA_COMPRA as ImprimeIcmsstUltimaCompra,
                        CFOP_EXIGE_TRANSPORTADORA as CfopExigeTransportadora,
                        COD_SERVICO_ISSQN as CodServicoIssqn,
                        CALCULA_ICMS_DIFERIDO as CalculaIcmsDiferido,
                        ALIQ_DIFERIMENTO_ICMS as AliqDiferimentoIcms,
                        GRAVAR_ICMS_OPER_PROP as GravarIcmsOperProp,
                        IDENT_DESTINO as IdentDestiono,
                        RETORNO_DEVOLUCAO as RetornoDevolucao,
                        PCT_FECOP as PctFecop,
                        SIMPLES_REMESSA_LANRERIA as SimplesRemessaLanreria,
                        CALC_ICMS_DIFER_NT201305 as CalcIcmsDiferNt201305,
                        GRAVAR_ICMSST_SAIDAS as GravarIcmsstSaidas
                    from FAT_CODFISCAL_OPERACAO ";
        }

        /// <summary>
        /// Reads only code and description into combo items, ordered by code, with the two ints
        /// written into the SQL text.
        /// </summary>
        public List<FatCodfiscalOperacaoCombo> GetCodfiscalOperacao(int empresa, int revenda)
        {
            var commandText = $@"Select CODFISCAL_OPERACAO as CodfiscalOperacao,
                                        DES_CODFISCAL_OPERACAO as DesCodfiscalOperacao
                                from FAT_CODFISCAL_OPERACAO where EMPRESA = {empresa} and REVENDA = {revenda} order by CODFISCAL_OPERACAO";

            return Conexao.GetInstance().ObterLista<FatCodfiscalOperacaoCombo>(commandText, true);
        }

        /// <summary>
        /// Configures the selection component and calls execute() before returning, so callers get
        /// an already-run component. The key is numeric (fChaveTipoString false), and an empty
        /// fSelecionados means nothing starts preselected. Fields are separated by "." and records
        /// by ",".
        /// </summary>
        public SelRegistro SelRegistroCodfiscalOperacao(int empresa, int revenda, bool multiplaEscolha = true)
        {
            var retorno = new SelRegistro();

            retorno.fChaveTipoString = false;
            retorno.fCampoDescricao = "Descrição";
            retorno.fCampoChave = "Código";
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.Colunas = new[] { "Código", "Descrição" };
            retorno.fCommandText = $@"Select CODFISCAL_OPERACAO as CodfiscalOperacao,
                                        DES_CODFISCAL_OPERACAO as DesCodfiscalOperacao
                                from FAT_CODFISCAL_OPERACAO where EMPRESA = {empresa} and REVENDA = {revenda} order by CODFISCAL_OPERACAO";
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = multiplaEscolha;
            retorno.fSelecionados = "";
            retorno.execute();
            return retorno;
        }
        /// <summary>
        /// Builds a three-column lookup with no ORDER BY and preselection taken from
        /// pFiltro.Selecionados. Passing indice 1 switches to a two-column variant; any other value
        /// keeps the default query.
        /// </summary>
        public SelRegistro SelRegistroCodfiscalOperacao(SelRegistroCodfiscalOperacaoRequest pFiltro, bool fMultiplaEscolha = false, int indice = 0)
        {
            string fCommandText = $@" SELECT CODFISCAL_OPERACAO, CODIGO_LIVROFISCAL, DES_CODFISCAL_OPERACAO 
                                         FROM FAT_CODFISCAL_OPERACAO 
                                        WHERE EMPRESA = {pFiltro.Empresa}
                                          AND REVENDA = {pFiltro.Revenda} ";


            #region Atribuição dos valores ao componente

            SelRegistro aux = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = fCommandText,
                Colunas = new string[3] { "Cód.", "CFOP", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // indice only chooses the query and column headers; fIndice stays 0 in both branches.
            switch (indice)
            {
                case 1:
                    // The query and Colunas are replaced together, so the two headers line up with
                    // the two selected columns.
                    aux.fCommandText = $@"SELECT CODFISCAL_OPERACAO, CODIGO_LIVROFISCAL 
                                                     FROM FAT_CODFISCAL_OPERACAO 
                                                    WHERE EMPRESA = {pFiltro.Empresa}
                                                      AND REVENDA = {pFiltro.Revenda}";

                    aux.Colunas = new string[2] { "Cód.", "Descrição" };
                    break;
                default:
                    break;
            }

            #endregion

            aux.execute();

            return aux;
        }

        /// <summary>
        /// Returns the SOMA_ICMS_RETIDO_NOTA flag of one row as a string, using bound parameters.
        /// </summary>
        public string GetSomaIcmsRetidoNota(int empresa, int revenda, int cfop)
        {
            var commandText = @" SELECT SOMA_ICMS_RETIDO_NOTA FROM FAT_CODFISCAL_OPERACAO 
                                            WHERE EMPRESA = :empresa
                                            AND   REVENDA = :revenda
                                            AND   CODFISCAL_OPERACAO = :cfop";

            return DbContext.Obter<string>(commandText, new { empresa, revenda, cfop });
        }

        /// <summary>
        /// Lists codes for the pair that appear in either FAT_REF_CODIGO_FISCAL or
        /// FAT_REF_NCM_COD_TRIB with the same TIPO_TRANSACAO, UF and CATEGORIA. Each named
        /// parameter is bound once and reused in both subqueries. Under SQL rules a null categoria
        /// makes CATEGORIA = :categoria unknown, so neither subquery matches.
        /// </summary>
        public List<FatCodfiscalOperacaoCombo> RetornaListaCodfiscalOperacaoNotaEntrada(int empresa, int revenda, string uf, string transacao, int? categoria)
        {
            var commandText = $@"select 
                          CODFISCAL_OPERACAO CodfiscalOperacao,
                          DES_CODFISCAL_OPERACAO DesCodfiscalOperacao
                        from 
                          FAT_CODFISCAL_OPERACAO 
                        where 
                          EMPRESA = :empresa 
                          and REVENDA = :revenda 
                          and (
                            CODFISCAL_OPERACAO in (
                              select 
                                CODFISCAL_OPERACAO 
                              from 
                                FAT_REF_CODIGO_FISCAL 
                              where 
                                EMPRESA = :empresa
                                and REVENDA = :revenda 
                                and TIPO_TRANSACAO = :transacao 
                                and UF = :uf 
                                and CATEGORIA = :categoria
                            ) 
                            or CODFISCAL_OPERACAO in (
                              select 
                                CODFISCAL_OPERACAO 
                              from 
                                FAT_REF_NCM_COD_TRIB 
                              where 
                                EMPRESA = :empresa
                                and REVENDA = :revenda
                                and TIPO_TRANSACAO = :transacao
                                and UF = :uf 
                                and CATEGORIA = :categoria
                            )
                          )";

            return DbContext.ObterLista<FatCodfiscalOperacaoCombo>(commandText, new { empresa, revenda, uf, transacao, categoria });
        }

        /// <summary>
        /// Reads the ICMS_RETIDO_RECOLHER flag, the same column CalculaImpostoNFAjuste compares
        /// with 'S' through the model.
        /// </summary>
        public char? BuscaIcmsRetidoRecolher(int empresa, int revenda, int codfiscalOperacao)
        {
            var commandText = @"SELECT ICMS_RETIDO_RECOLHER  FROM FAT_CODFISCAL_OPERACAO
                   WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND CODFISCAL_OPERACAO = :codfiscalOperacao ";

            return DbContext.ExecuteScalar<char?>(commandText, new { empresa, revenda, codfiscalOperacao });
        }

        /// <summary>
        /// Reads ICMS_RETIDO, the percentage that CalculaImpostoNFAjuste divides by 100 as
        /// PctIcmsRetido.
        /// </summary>
        public decimal? RetornaIcmsRetido(int empresa, int revenda, int codfiscalOperacao)
        {
            var commandText = @"SELECT ICMS_RETIDO FROM FAT_CODFISCAL_OPERACAO
                   WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND CODFISCAL_OPERACAO = :codfiscalOperacao ";

            return DbContext.ExecuteScalar<decimal?>(commandText, new { empresa, revenda, codfiscalOperacao });
        }


        /// <summary>
        /// Reads ALIQUOTA_ICMS, the rate CalculaImpostoNFAjuste copies into aliqIcms.
        /// </summary>
        public decimal? RetornaALiquotaICMS(int empresa, int revenda, int codfiscalOperacao)
        {
            var commandText = @"SELECT ALIQUOTA_ICMS FROM FAT_CODFISCAL_OPERACAO
                   WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND CODFISCAL_OPERACAO = :codfiscalOperacao ";

            return DbContext.ExecuteScalar<decimal>(commandText, new { empresa, revenda, codfiscalOperacao });
        }


        /// <summary>
        /// The column name cannot be a bind parameter, so it passes through ValidaCampo before
        /// being concatenated into the SELECT list; the key values are still bound.
        /// </summary>
        public string BuscaNoCfop(int empresa, int revenda, int cfop, string campo)
        {
            var commandText = @"SELECT " + ValidaCampo(campo) + @" FROM FAT_CODFISCAL_OPERACAO
                   WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND CODFISCAL_OPERACAO = :cfop ";

            return DbContext.ExecuteScalar<string>(commandText, new { empresa, revenda, cfop });
        }

        /// <summary>
        /// The optional transaction lets this read run inside a caller's open transaction.
        /// </summary>
        public char? ObterCalcBcIcmsCargaTrib(int empresa, int revenda, int codFiscalOperacao, IDbTransaction transaction = null)
        {
            var sqlText = @"SELECT CALC_BC_ICMS_CARGATRIB 
                     FROM FAT_CODFISCAL_OPERACAO 
                     WHERE EMPRESA = :empresa 
                       AND REVENDA = :revenda 
                       AND CODFISCAL_OPERACAO = :codFiscalOperacao";

            return DbContext.ObterScalar<char?>(sqlText, new { empresa, revenda, codFiscalOperacao }, transaction);
        }
        /// <summary>
        /// Same column-by-name lookup as BuscaNoCfop, but it runs through ObterScalar and binds
        /// pCfop by explicit property names.
        /// </summary>
        public string BuscaNoCFOP(int empresa, int revenda, int pCfop, string pCampo)
        {
            string commandText =
                $@"SELECT {ValidaCampo(pCampo)}
                       FROM FAT_CODFISCAL_OPERACAO
                      WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda
                        AND CODFISCAL_OPERACAO = :pCfop";

            return DbContext.ObterScalar<string>(commandText, new { empresa = empresa, revenda = revenda, pCfop = pCfop });
        }

        /// <summary>
        /// Accepts only one identifier: a letter or underscore, then letters, digits or
        /// underscores. For example, "ALIQUOTA_ICMS" passes, while "1CAMPO", "A,B" or "A B" throw
        /// ArgumentException, as does null.
        /// </summary>
        private static string ValidaCampo(string campo)
        {
            if (campo == null || !Regex.IsMatch(campo, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Campo inválido.", nameof(campo));

            return campo;
        }

        /// <summary>     
        /// Rotina de Calculo do Imposto para Nota Fiscal Avulsa de Ajuste
        /// </summary>
        public void CalculaImpostoNFAjuste(int empresa, int revenda, int codTributacao, int codFiscalOperacao, double margemLucro, double valorItem,
            bool estPecasSt, char entradaSaida, char calculaPisCofins, double pctPis, double pctCofins, double percentPis, double percentCofins, ref double baseIcms,
            ref double aliqIcms, ref double valorIcms, ref double isento, ref double outros, ref double baseIcmsRet, ref double valorIcmsRet, ref double baseIcmsOutros,
            ref double aliqIcmsOutros, ref double valorIcmsOutros, ref double basePis, ref double valorPis, ref double baseCofins, ref double valorCofins)
        {
            // Both lookups run first. The row supplies rates and ST flags, and the tax code
            // supplies OperacaoFiscal, BcredIsenOut and the base share BaseIcm.
            var fatCodFiscalOperacao = GetFatCodfiscalOperacao(empresa, revenda, codFiscalOperacao);
            var gerCodigoTributacaoCompletoModel =
                new GerCodigoTributacaoModulo().ObterCodigoTributacao(empresa, codTributacao);

            // aliqIcms is always overwritten from the row, whatever the caller passed in.
            aliqIcms = (double)fatCodFiscalOperacao.AliquotaIcms;

            double PctIcmsRetido = (double)fatCodFiscalOperacao.IcmsRetido;
            bool fICMSRetidoSTRecolher = false;

            // Any one of the three 'S' flags counts as retained ST to collect, which gates the
            // base move and the retained-ICMS step below.
            if (fatCodFiscalOperacao.IcmsRetidoSubst=='S' || fatCodFiscalOperacao.Antecipacao=='S' || fatCodFiscalOperacao.IcmsRetidoRecolher=='S')
                fICMSRetidoSTRecolher = true;

            char? BcredIsenOut = ' ';
            double PctReducaoICMS = 0;
            // Defaults used when no tax code is found: OperacaoFiscal 3, no reduction, and
            // BcredIsenOut ' ', which routes any reduced remainder to isento.
            int OperacaoFiscal = 3;
            double valorBaseIcms = 0;

            if (gerCodigoTributacaoCompletoModel != null)
            {
                // BcredIsenOut is only taken for OperacaoFiscal 1; for other types it stays ' '.
                if (gerCodigoTributacaoCompletoModel.OperacaoFiscal == 1)
                    BcredIsenOut = gerCodigoTributacaoCompletoModel.BcredIsenOut;

                PctReducaoICMS = (double)gerCodigoTributacaoCompletoModel.BaseIcm;
                OperacaoFiscal = gerCodigoTributacaoCompletoModel.OperacaoFiscal;
            };

            // Carga Tributária 
            if (OperacaoFiscal == 1 || (OperacaoFiscal == 3) && ((entradaSaida == 'E') && fICMSRetidoSTRecolher && estPecasSt))
            {
                // Because && binds tighter than ||, this block runs for OperacaoFiscal 1, or for 3
                // only on an entry ('E') with retained ST and estPecasSt.
                baseIcms = valorItem;

                // BaseIcm is the share of the item kept as base, and it applies only when strictly
                // between 0 and 100. Example: item 1000 and BaseIcm 40 give baseIcms 400, and the
                // remaining 600 goes to outros when BcredIsenOut is 'O', otherwise to isento.
                if ((PctReducaoICMS < 100) && (PctReducaoICMS > 0))
                {
                    valorBaseIcms = valorItem;
                    baseIcms = valorBaseIcms * (PctReducaoICMS / 100);
                    baseIcms = CNPUtils.SimpleRoundTo(baseIcms, -2);
                    valorBaseIcms = valorBaseIcms - baseIcms;

                    if (BcredIsenOut == 'O')
                    {
                        outros = valorBaseIcms;
                    }
                    else
                    {
                        isento = valorBaseIcms;
                    }
                }

                // Example: base 400 at aliqIcms 18 gives valorIcms 72. A zero rate leaves
                // valorIcms as the caller passed it.
                if (aliqIcms > 0)
                {
                    valorIcms = (double)baseIcms * (aliqIcms / 100);
                    valorIcms = CNPUtils.SimpleRoundTo(valorIcms, -2);
                }
            }

            // Isenta
            if (OperacaoFiscal == 2)
            {
                // OperacaoFiscal 2 never enters the base block, so the whole item is exempt and
                // baseIcms and valorIcms keep their incoming values.
                isento = valorItem;
            }

            // Outras
            if (OperacaoFiscal == 3)
            {
                // For OperacaoFiscal 3, outros is the full item even when the block above also
                // computed a base, and it overwrites any remainder written to outros there.
                outros = valorItem;
            }

            // Zera o valor do ICMS Normal
            if (fICMSRetidoSTRecolher && estPecasSt)
            {
                if (OperacaoFiscal == 3)
                {
                    // Only an entry of type 3 with retained ST moves the normal ICMS into the
                    // *Outros outputs and zeroes the normal fields. valorIcmsOutros is then
                    // deducted from retained ICMS below. In every other case valorIcmsOutros keeps
                    // the caller's value.
                    if (entradaSaida == 'E')
                    {
                        baseIcmsOutros = baseIcms;
                        aliqIcmsOutros = aliqIcms;
                        valorIcmsOutros = valorIcms;

                        aliqIcms = 0;
                        valorIcms = 0;
                        baseIcms = 0;
                    }
                }
            }

            // Calculo do ICMS Retido
            if (estPecasSt && !Utils.Extensions.DoubleExtensions.IsEqual(PctIcmsRetido, 0.0, 1E-06f) && !Utils.Extensions.DoubleExtensions.IsEqual(margemLucro, 0.0, 1E-06f) && (entradaSaida == 'E') && fICMSRetidoSTRecolher)
            {
                // Both percentages are tested against zero with a 1E-06 tolerance. Example: item
                // 1000 with margin 30 gives baseIcmsRet 1300; at 18 percent that is 234, and after
                // deducting a moved valorIcmsOutros of 180 (base 1000 at 18) valorIcmsRet is 54.
                baseIcmsRet = CNPUtils.SimpleRoundTo(valorItem + (valorItem * (margemLucro / 100)), -2);
                valorIcmsRet = CNPUtils.SimpleRoundTo((baseIcmsRet * PctIcmsRetido / 100) - valorIcmsOutros, -2);
            }

            // The PIS and COFINS outputs are always reset, so any calculaPisCofins other than 'S'
            // returns zeros for all four.
            basePis = 0;
            valorPis = 0;
            baseCofins = 0;
            valorCofins = 0;
            if (calculaPisCofins == 'S')
            {
                // pctPis is the share of the item used as base. Values between 0 and 100 give a
                // proportional base, a value equal to 100 within tolerance gives the full item,
                // and anything else leaves the base 0 so no PIS is charged.
                if (pctPis > 0 & pctPis < 100)
                {
                    // valorBaseIcms is reused as scratch here; its ICMS remainder is no longer
                    // read after this point.
                    valorBaseIcms = valorItem;
                    basePis = valorBaseIcms * (pctPis / 100);
                    basePis = CNPUtils.SimpleRoundTo(basePis, -2);
                }
                else if (Utils.Extensions.DoubleExtensions.IsEqual(pctPis, 100, 1E-06f))
                {
                    basePis = valorItem;
                }

                // Example: basePis 1000 at percentPis 2 gives valorPis 20.
                if (basePis > 0 && percentPis > 0)
                {
                    valorPis = basePis * (percentPis / 100);
                    valorPis = CNPUtils.SimpleRoundTo(valorPis, -2);
                }

                // COFINS follows the same share rules as PIS, independently of it.
                if (pctCofins > 0 && pctCofins < 100)
                {
                    valorBaseIcms = valorItem;
                    baseCofins = valorBaseIcms * (pctCofins / 100);
                    baseCofins = CNPUtils.SimpleRoundTo(baseCofins, -2);
                }
                else if (Utils.Extensions.DoubleExtensions.IsEqual(pctCofins, 100, 1E-06f))
                {
                    baseCofins = valorItem;
                }

                if (baseCofins > 0 && percentCofins > 0)
                {
                    valorCofins = baseCofins * (percentCofins / 100);
                    valorCofins = CNPUtils.SimpleRoundTo(valorCofins, -2);
                }
            }
        }
        public char BuscaRetornoDevolucao(int empresa, int revenda, int codfiscalOperacao)
        {
            // Zero in any key argument raises an exception with code 412 before any query runs.
            if (empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }
            if (revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);

            }
            if (codfiscalOperacao == 0)
            {
                throw new BeltaroException("Nenhum codfiscalOperacao informado!", null, 412);

            }

            var commandText = @"SELECT RETORNO_DEVOLUCAO
                   FROM FAT_CODFISCAL_OPERACAO
                   WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND CODFISCAL_OPERACAO = :codfiscalOperacao ";

            // Returns a non-nullable char holding the RETORNO_DEVOLUCAO flag of the row.
            return DbContext.ExecuteScalar<char>(commandText, new { empresa, revenda, codfiscalOperacao });
        }

        /// <summary>
        /// Loads only the rate and ST-flag columns into the model, leaving its other properties at
        /// their defaults. The optional transaction lets this read share a caller's open
        /// transaction.
        /// </summary>
        public FatCodfiscalOperacaoModel BuscaAliquotasNFAAjuste(int empresa, int revenda, int codfiscalOperacao, IDbTransaction transaction = null)
        {
            var commandText = @"SELECT 
                           ALIQUOTA_ICMS AliquotaIcms, 
                           ICMS_RETIDO IcmsRetido,
                           ICMS_RETIDO_SUBST IcmsRetidoSubst,
                           ICMS_RETIDO_RECOLHER IcmsRetidoRecolher,
                           ANTECIPACAO Antecipacao
                        FROM FAT_CODFISCAL_OPERACAO
                   WHERE EMPRESA = :Empresa
                   AND REVENDA = :Revenda
                   AND CODFISCAL_OPERACAO = :CodfiscalOperacao ";

            return DbContext.Obter<FatCodfiscalOperacaoModel>(commandText, new { Empresa = empresa, Revenda = revenda, CodfiscalOperacao = codfiscalOperacao }, transaction);
        }
    }
}
