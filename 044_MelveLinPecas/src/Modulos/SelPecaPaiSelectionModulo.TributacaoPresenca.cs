/*
 * Works out tax figures for parts and the data they depend on: tax base, rate and value truncated
 * to four decimals, tax-code and transaction-type flags, the presence indicator of a contact, the
 * transaction type and the minimum-price percentages. Most helpers send one scalar query through
 * Conexao.GetInstance() with values placed straight into the SQL text. A few go through DbContext
 * with bound parameters and an optional DbTransaction. AchaIndicadorDePresenca first reads a
 * stored indicator and otherwise derives one with CriaIndicadorDePresenca. That derivation tries
 * the additional-data row, then the contact's contact form, then the department parameter table,
 * and the result is saved by update or insert.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO;
using MelveLin.Infra.Interfaces;
using System.Data.Common;
using MelveLin.DTO.Models.Pecas;
using Newtonsoft.Json;
using System;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Pecas.Modulos {
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo {

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil; a null input gives null back because of the ?. operator.
        /// </summary>
        private static string EscapaSql(string valor) {
            return valor?.Replace("'", "''");
        }

        /// <summary>
        /// Fills the tax only when calculaImposto is true and gratuidade is exactly 1; any other
        /// combination yields an all-zero model. Example: sale 200, base 50 and rate 10 give Base
        /// 100, Aliquota 10 and Valor 10.
        /// </summary>
        private ModeloDeImposto CalculaImposto(
            bool calculaImposto,
            double valorDeVenda,
            double baseImposto,
            double aliquotaImposto,
            int gratuidade
        ) {
            ModeloDeImposto imposto = new ModeloDeImposto();
            if (calculaImposto && gratuidade == 1) {
                imposto.Base = (valorDeVenda * baseImposto / 100.0).Trunca(4);
                imposto.Aliquota = aliquotaImposto.Trunca(4);
                // The value is taken from the already truncated Base, so truncation of the base
                // carries into the value.
                imposto.Valor = (imposto.Base * aliquotaImposto / 100.0).Trunca(4);
            }
            else {
                imposto.Base = 0;
                imposto.Aliquota = 0;
                imposto.Valor = 0;
            }
            return imposto;
        }

        /// <summary>
        /// A missing or blank CALCULA_PIS_COFINS counts as true; otherwise only the exact,
        /// untrimmed text "S" is true, so "s" or " S" give false.
        /// </summary>
        private bool TransacaoIncluiPisCofins(string tipoTransacao) {
            string strRetorno = Conexao.GetInstance().GetScalar<string>(
                $@"SELECT CALCULA_PIS_COFINS
                                FROM FAT_TIPO_TRANSACAO
                                WHERE TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}' ");
            if (strRetorno == null || strRetorno.Trim().Length == 0) {
                return true;
            }
            return strRetorno == "S";
        }

        /// <summary>
        /// Same rule as TransacaoIncluiPisCofins, but the type is bound as the :tipoTransacao
        /// parameter, and the query joins the caller's transaction when one is passed.
        /// </summary>
        private bool TransacaoExcluiICMSBasePisCofins(string tipoTransacao, DbTransaction transaction = null) {
            string strRetorno = DbContext.ObterScalar<string>(
                @"SELECT EXCLUIR_ICMS_BASE_PIS_COFINS
                                FROM FAT_TIPO_TRANSACAO
                                WHERE TIPO_TRANSACAO = :tipoTransacao ", new { tipoTransacao }, transaction: transaction);
            if (strRetorno == null || strRetorno.Trim().Length == 0) {
                return true;
            }
            return strRetorno == "S";
        }

        /// <summary>
        /// Loads the tax parameters for the company and tax code when the caller passes none. ICMS
        /// is charged when OperacaoFiscal is 1, or when it is 3 and lcConsiderarIcmsRent is set;
        /// every other operation gives zeros. Example: sale 1000, BaseIcm 100 and rate 18 give Base
        /// 1000 and Valor 180.
        /// </summary>
        private ModeloDeImposto CalculaIcmsReal(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            double valorDeVenda,
            int codigoTributacao,
            int mcfop,
            bool lcConsiderarIcmsRent,
            ParametrosTributacaoModel parametrosTributacao = null,
            double? aliqIcms = null) {
            ModeloDeImposto imposto = new ModeloDeImposto();

            if (parametrosTributacao == null) {
                parametrosTributacao = this.GetParametrosTributacao(configuracaoOrigem.Empresa, codigoTributacao);
            }

            int oper = parametrosTributacao.OperacaoFiscal;
            if (oper == 1 || (oper == 3 && lcConsiderarIcmsRent)) {
                double lcIcmBase = parametrosTributacao.BaseIcm;
                // Only a null aliqIcms triggers the lookup by CFOP; an explicit 0 is used as given
                // and produces a zero value.
                double lcAliquota = aliqIcms ?? CalculaAliquotaIcms(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, mcfop);
                imposto.Base = (valorDeVenda * lcIcmBase / 100.0).Trunca(4);
                imposto.Aliquota = lcAliquota.Trunca(4);
                imposto.Valor = (imposto.Base * (lcAliquota / 100.0)).Trunca(4);
            }
            else {
                imposto.Base = 0;
                imposto.Aliquota = 0;
                imposto.Valor = 0;
            }
            return imposto;
        }

        /// <summary>
        /// The rate comes from the CFOP row of the company and revenda; a null scalar becomes 0, so
        /// the ICMS value is then 0.
        /// </summary>
        private double CalculaAliquotaIcms(int empresa, int revenda, int mcfop) {
            return Conexao.GetInstance().GetScalar<double?>
                ($@" SELECT ALIQUOTA_ICMS 
                         FROM FAT_CODFISCAL_OPERACAO 
                         WHERE
                             EMPRESA = {empresa}
                             AND REVENDA = {revenda}
                             AND CODFISCAL_OPERACAO = {mcfop} ", typeof(double)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Unlike the neighbouring lookups, no default is applied, so the caller can receive null.
        /// </summary>
        private long? ObtemPosicaoFiscal(int empresa, int codigoItemEstoque) {
            return Conexao.GetInstance().GetScalar<long?>(
                $@"SELECT POSICAO_FISCAL 
                                FROM PEC_ITEM_ESTOQUE
                                WHERE EMPRESA = {empresa} AND ITEM_ESTOQUE = {codigoItemEstoque} ", typeof(long));
        }

        /// <summary>
        /// campo is placed into the SELECT list as a column name of GER_CODIGO_TRIBUTACAO. T is the
        /// returned type and T2 is the type handed on to GetScalar.
        /// </summary>
        private T ObtemCampoCodigoTributacao<T, T2>(string campo, int empresa, int codigoTributacao) {
            return Conexao.GetInstance().GetScalar<T>(
                $@"SELECT {campo} 
                        FROM GER_CODIGO_TRIBUTACAO 
                        WHERE 
                            EMPRESA = {empresa}
                            AND CODIGO_TRIBUTACAO = {codigoTributacao} ", typeof(T2));
        }

        /// <summary>
        /// Returns the raw SUBSTITUICAO text unchanged; callers compare it themselves.
        /// </summary>
        private string UsaSubstituicaoTributaria(int empresa, int codigoTributacao) {
            return Conexao.GetInstance().GetScalar<string>(
                $@"SELECT SUBSTITUICAO 
                        FROM GER_CODIGO_TRIBUTACAO 
                        WHERE 
                            EMPRESA = {empresa}
                            AND CODIGO_TRIBUTACAO = {codigoTributacao} ");
        }

        /// <summary>
        /// Yields 0 when the client does not use a reduced base. Otherwise it yields the revenda's
        /// reduced-base code, which is also 0 when unset, so 0 stands for "no reduced code" in both
        /// cases.
        /// </summary>
        private int ObtemCodigoTributacaoReduzida(int empresa, int revenda, int codigoCliente) {
            if (this.ClienteUsaBaseReduzida(codigoCliente)) {
                return this.ObtemCodigoTributacaoReduzida(empresa, revenda);
            }
            return 0;
        }

        private int ObtemCodigoTributacaoReduzida(int empresa, int revenda) {
            return Conexao.GetInstance().GetScalar<int?>(
                $@"SELECT COD_TRIBUT_BCRED 
                            FROM GER_REVENDA
                            WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ", typeof(int)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Only an exact "S" counts; a missing client row returns a null string and therefore
        /// false.
        /// </summary>
        private bool ClienteUsaBaseReduzida(int codigoCliente) {
            return Conexao.GetInstance().GetScalar<string>(
                $@"SELECT BC_REDUZ 
                                FROM FAT_PESSOA_JURIDICA
                                WHERE CLIENTE = {codigoCliente} ") == "S";
        }

        /// <summary>
        /// A null output tax code is reported as 0.
        /// </summary>
        private int ObtemCodigoTributacaoSaida(int empresa, int codigoItemEstoque) {
            return Conexao.GetInstance().GetScalar<int?>(
                $@"SELECT CODIGO_TRIBUTACAO_S 
                                FROM PEC_ITEM_ESTOQUE
                                WHERE EMPRESA = {empresa} AND ITEM_ESTOQUE = {codigoItemEstoque} ", typeof(int)).GetValueOrDefault(0);
        }

        /// <summary>
        /// coalesce turns a null column into -1 inside the query, so -1 means the item row exists
        /// with no bonus code. The C# default of 0 applies only when the scalar itself comes back
        /// null.
        /// </summary>
        private int ObtemCodigoTributacaoSaidaGratuidade(int empresa, int codigoItemEstoque) {
            return Conexao.GetInstance().GetScalar<int?>(
                $@"SELECT coalesce(CODIGO_TRIBUTACAO_BONIF,-1)
                                FROM PEC_ITEM_ESTOQUE
                                WHERE EMPRESA = {empresa} AND ITEM_ESTOQUE = {codigoItemEstoque} ", typeof(int)).GetValueOrDefault(0);
        }

        /// <summary>
        /// tipo is spliced into the column name, so tipo X reads PIE.BASE_X. The row is reached
        /// through PEC_ITEM_RELACAO where ITEM_PUBLICO equals the given code, so the base is taken
        /// from the related stock item; null becomes 0.
        /// </summary>
        private double CalculaBase(string tipo, int empresa, int codigoItemEstoque) {
            //Nativo PME_PECA_MODULO.Consulta 21:C02
            //qdo o item for alt.aux -> pega aliquota do principal
            string strSQL =
                $@"FROM PEC_ITEM_ESTOQUE PIE 
                            INNER JOIN PEC_ITEM_RELACAO PIR 
                                ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                            WHERE 
                                PIE.EMPRESA = {empresa}
                                AND PIR.ITEM_PUBLICO = {codigoItemEstoque} ";
            return Conexao.GetInstance().GetScalar<double?>(
                $@"SELECT PIE.BASE_{tipo} {strSQL} ", typeof(double)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Picks a rate in this order: the item's PCT_{tipo}_IMPORTA when it is above 0, then the
        /// revenda's PCT_{tipo}. Example: item rate 0, revenda rate 1.65 and valorBase 100 give 0
        /// when aliquotaReal is false and 1.65 when it is true.
        /// </summary>
        private double CalculaAliquota(string tipo, int empresa, int revenda, int codigoItemEstoque, double valorBase, bool aliquotaReal) {
            string strSQL =
                $@"FROM PEC_ITEM_ESTOQUE PIE 
                            INNER JOIN PEC_ITEM_RELACAO PIR 
                                ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                            WHERE 
                                PIE.EMPRESA = {empresa}
                                AND PIR.ITEM_PUBLICO = {codigoItemEstoque} ";
            double? aliquotaImposto = Conexao.GetInstance().GetScalar<double?>(
                $@"SELECT PIE.PCT_{tipo}_IMPORTA {strSQL} ", typeof(double));

            // A null, zero or negative item rate falls through to the revenda rate.
            if (aliquotaImposto.GetValueOrDefault(0) > 0) {
                return (double)aliquotaImposto;
            }
            double? aliquotaImpostoRevenda = Conexao.GetInstance().GetScalar<double?>(
                $@"SELECT PCT_{tipo}
                                FROM GER_REVENDA
                                WHERE
                                    EMPRESA = {empresa}
                                    AND REVENDA = {revenda} ", typeof(double));
            // Without aliquotaReal, any base above 0.001 zeroes the revenda rate; the 0.001
            // threshold treats rounding leftovers as no base.
            if (!aliquotaReal && valorBase > 0.001) {
                return 0;
            }
            return (double)aliquotaImpostoRevenda.GetValueOrDefault(0);
        }

        /// <summary>
        /// The department decides which parameter table supplies the contact form, and that form's
        /// INDICADOR_PRESENCA is used when present and the revenda has no partilha surcharge.
        /// Otherwise the result is 1 for a client in the revenda's UF and 9 for any other client.
        /// </summary>
        public int CalculaIndicadorPresencaSimulacao(int empresa, int revenda, int departamento, bool clienteNaUfDaRevenda) {
            bool acrecPartilha = GerRevendaModulo.GetAcrescimoPartilha(empresa, revenda);
            // The returned fragment carries the alias PAR, which the WHERE clause below depends
            // on.
            string strTabelaDpConsultada = PreparaPesquisaIdentificadorPresencaDepartamentoSimulacao(empresa, revenda, departamento);
            int? identificadorPresenca = Conexao.GetInstance().GetScalar<int?>(
                $@"SELECT CFC.INDICADOR_PRESENCA 
                                    FROM CAC_FORMA_CONTATO CFC, {strTabelaDpConsultada} 
                                    WHERE PAR.EMPRESA = {empresa}
                                        AND PAR.REVENDA = {revenda}
                                        AND PAR.EMPRESA = CFC.EMPRESA
                                        AND CFC.FORMA_CONTATO = PAR.FORMA_CONTATO ", typeof(int));
            if (identificadorPresenca != null && !acrecPartilha) {
                return (int)identificadorPresenca;
            }

            if (clienteNaUfDaRevenda) {
                return 1;
            }
            return 9;
        }

        /// <summary>
        /// For a positive contact, a stored indicator is returned as is. A missing one is derived,
        /// saved to FAT_DADO_ADICIONAL and returned. Each read and write here uses dbTransaction
        /// when one is given and Conexao otherwise.
        /// </summary>
        public int AchaIndicadorDePresenca(int empresa, int revenda, long? contato, DbTransaction dbTransaction = null) {
            if (contato != null && contato > 0) {
                int? indicadorPresenca = null;
                string strSql =
                    $@"SELECT INDICADOR_PRESENCA 
                                    FROM FAT_DADO_ADICIONAL 
                                    WHERE EMPRESA = {empresa}
                                        AND REVENDA = {revenda}
                                        AND CONTATO = {(long)contato} ";
                if (dbTransaction == null) {
                    indicadorPresenca = Conexao.GetInstance().GetScalar<int?>(strSql, typeof(int));
                } else {
                    indicadorPresenca = DbContext.ObterScalar<int?>(strSql, transaction: dbTransaction);
                }
                if (indicadorPresenca != null) {
                    return (int)indicadorPresenca;
                }

                // The first read gives null both when there is no row and when the row's indicator
                // is null, so a COUNT is needed to choose between UPDATE and INSERT.
                indicadorPresenca = CriaIndicadorDePresenca(empresa, revenda, contato);
                strSql =
                    $@"SELECT COUNT(*)
                                    FROM FAT_DADO_ADICIONAL 
                                    WHERE EMPRESA = {empresa}
                                        AND REVENDA = {revenda}
                                        AND CONTATO = {(long)contato} ";
                int? registros = dbTransaction == null ? Conexao.GetInstance().GetScalar<int?>(strSql, typeof(int)) : DbContext.ObterScalar<int?>(strSql, transaction: dbTransaction);
                // A null count compares as false with the lifted > operator, so it takes the
                // INSERT path.
                if (registros > 0) {
                    strSql =
                        $@"UPDATE FAT_DADO_ADICIONAL SET INDICADOR_PRESENCA = {(int)indicadorPresenca}
                            WHERE EMPRESA = {empresa}
                                        AND REVENDA = {revenda}
                                        AND CONTATO = {(long)contato} ";
                } else {
                    // The new row gets ORIGEM 'P' and the consumer-final flag worked out from the
                    // contact's client.
                    char tpConsFin = this.TipoConsumidorFinal(empresa, revenda, (long)contato);
                    strSql =
                        $@"INSERT INTO FAT_DADO_ADICIONAL (EMPRESA, REVENDA, CONTATO, ORIGEM,
                                CONSUMIDOR_FINAL, INDICADOR_PRESENCA ) values (
                                {empresa}, {revenda}, {(long)contato}, 'P', 
                                '{tpConsFin}', {(int)indicadorPresenca})";
                }
                if (dbTransaction == null) {
                    Conexao.GetInstance().ManipulasiData(strSql);
                } else {
                    DbContext.Execute(strSql, transaction: dbTransaction);
                }

                return (int)indicadorPresenca;
            }
            // For a null or non-positive contact, CriaIndicadorDePresenca returns 9 after its
            // revenda lookups, and nothing is stored.
            return CriaIndicadorDePresenca(empresa, revenda, contato);
        }

        /// <summary>
        /// Returns 'S' only when the client is a natural person ('F') and the client category is
        /// marked consumer-final. A missing row gives 'N', and so does a contact whose client or
        /// category is absent, because the inner join drops that row.
        /// </summary>
        private char TipoConsumidorFinal(int empresa, int revenda, long contato) {
            string strSql =
            $@"select FCL.FISJUR as FisicaJuridica, 
                            FCC.CONSUMIDOR_FINAL as ConsumidorFinalCat
                            from CAC_CONTATO CON
                            left outer join FAT_CLIENTE FCL on (CON.CLIENTE = FCL.CLIENTE) 
                            inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA) 
                            where CON.EMPRESA = {empresa}
                            and CON.REVENDA = {revenda}
                            and CON.CONTATO = {contato}";

            IndicadorPresencaAtendimentoBalcao result = Conexao.GetInstance().Obter<IndicadorPresencaAtendimentoBalcao>(strSql, true);
            if (result != null && result.FisicaJuridica == 'F' && result.ConsumidorFinalCat == 'S') {
                return 'S';
            } else {
                return 'N';
            }
        }

        /// <summary>
        /// A non-positive client returns 'O' without querying. Otherwise the client's FISJUR
        /// character is read with a bound parameter, inside the caller's transaction when one is
        /// given.
        /// </summary>
        private char ConsumidorPessoaFisicaJuridica(int cliente, DbTransaction transaction = null) {
            if (cliente <= 0) {
                return 'O';
            }

            return DbContext.ExecuteScalar<char>(
                $"select FCL.FISJUR from FAT_CLIENTE FCL where FCL.CLIENTE = :cliente ",
                new { cliente },
                transaction: transaction
            );
        }

        /// <summary>
        /// Tries three sources in order: the contact's FAT_DADO_ADICIONAL row, then the contact's
        /// CAC_FORMA_CONTATO, then the department parameter read below. It falls back to 9, and the
        /// partilha flag and revenda UF steer each branch. Example: an additional-data row with
        /// indicator 0, no parameter value, partilha on and a different delivery UF give 3.
        /// </summary>
        private int CriaIndicadorDePresenca(int empresa, int revenda, long? contato) {
            int? i = null;
            bool acrecPartilha = GerRevendaModulo.GetAcrescimoPartilha(empresa, revenda);
            string strDestinoRevenda = GerRevendaModulo.GetUF(empresa, revenda);
            if (contato != null && contato > 0) {
                string strTabelaDpConsultada = PreparaPesquisaIdentificadorPresencaDepartamento(empresa, revenda, (long)contato);
                // This is read before the branches because each of them falls back on it when the
                // revenda has no partilha surcharge.
                int? identificadorPresenca = Conexao.GetInstance().GetScalar<int?>(
                    $@"SELECT CFC.INDICADOR_PRESENCA 
                                    FROM CAC_FORMA_CONTATO CFC, {strTabelaDpConsultada} 
                                    WHERE PAR.EMPRESA = {empresa}
                                        AND PAR.REVENDA = {revenda}
                                        AND PAR.EMPRESA = CFC.EMPRESA
                                        AND CFC.FORMA_CONTATO = PAR.FORMA_CONTATO ", typeof(int));
                // null means no additional-data row; 0 means a row exists but its indicator is
                // null.
                i = PesquisaIdentificadorPresencaNaFatDadoAdicional(empresa, revenda, (long)contato);
                if (i != null) {
                    //Nativo PEC_PECA_MODULO.AchaINDICADORDEPRESENCA 153:C04 tabela adicional
                    if (i > 0) {
                        return Convert.ToInt32(i);
                    } else {
                        if (identificadorPresenca != null && !acrecPartilha) return Convert.ToInt32(identificadorPresenca);
                        // A delivery UF equal to the revenda UF gives 1 even when partilha is on.
                        if (strDestinoRevenda == PesquisaUFNaFatDadoAdicional(empresa, revenda, (long)contato)) return 1;
                        if (acrecPartilha) return 3;
                        return 1;
                    }
                }

                // Like the additional-data lookup, null means the contact has no matching form
                // row, and 0 means a row whose indicator is null.
                i = PesquisaIdentificadorPresencaNaCacFormaContato(empresa, revenda, (long)contato);
                if (i != null) {
                    //Nativo PEC_PECA_MODULO.AchaINDICADORDEPRESENCA 174:C04 pmf -PAR-DAD.AD
                    if (identificadorPresenca != null && !acrecPartilha) return (int)identificadorPresenca;
                    // Without partilha, a contact-form row gives 1 whatever its own indicator
                    // holds; only with partilha is that indicator consulted.
                    if (!acrecPartilha) return 1;
                    if (i > 0) {
                        return (int)i;
                    } else {
                        if (strDestinoRevenda == PesquisaUFNaCacFormaContato(empresa, revenda, (long)contato)) return 1;
                        return 3;
                    }
                }

                // When neither table has a row, only the department parameter can give a value
                // other than 9.
                if (identificadorPresenca != null && !acrecPartilha) return (int)identificadorPresenca;
                return 9;
            }

            return 9;
        }
        /// <summary>
        /// Returns the client's delivery UF; the inner joins on contact form and category make it
        /// null when either is missing, and a null never equals the revenda UF.
        /// </summary>
        private string PesquisaUFNaCacFormaContato(int empresa, int revenda, long contato) {
            return Conexao.GetInstance().GetScalar<string>(
                $@"SELECT FCL.UF_ENTREGA 
                    FROM CAC_CONTATO CON
                     inner join CAC_FORMA_CONTATO CFC on (CON.EMPRESA = CFC.EMPRESA
                                                             AND CON.FORMA_CONTATO = CFC.FORMA_CONTATO)
                             left outer join FAT_CLIENTE FCL on (CON.CLIENTE = FCL.CLIENTE)
                     inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA)
                     where CON.EMPRESA = {empresa}
                        and CON.REVENDA = {revenda}
                        and CON.CONTATO = {contato} ");
        }

        /// <summary>
        /// Counts first so that "no row" (null) can be told apart from "row with a null indicator"
        /// (0).
        /// </summary>
        private int? PesquisaIdentificadorPresencaNaCacFormaContato(int empresa, int revenda, long contato) {
            string strSql =
                $@" FROM CAC_CONTATO CON
                     inner join CAC_FORMA_CONTATO CFC on (CON.EMPRESA = CFC.EMPRESA
                                                             AND CON.FORMA_CONTATO = CFC.FORMA_CONTATO)
                             left outer join FAT_CLIENTE FCL on (CON.CLIENTE = FCL.CLIENTE)
                     inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA)
                     where CON.EMPRESA = {empresa}
                        and CON.REVENDA = {revenda}
                        and CON.CONTATO = {contato} ";
            int i = Conexao.GetInstance().GetScalar<int>("SELECT COUNT(*) " + strSql);
            if (i == 0) {
                return null;
            } 
            
            int? indicador = Conexao.GetInstance().GetScalar<int?>("SELECT CFC.INDICADOR_PRESENCA " + strSql, typeof(int));
            return indicador.GetValueOrDefault(0);
        }

        /// <summary>
        /// Delivery UF reached from the additional-data row; the inner join on category drops rows
        /// whose client has none, giving null.
        /// </summary>
        private string PesquisaUFNaFatDadoAdicional(int empresa, int revenda, long contato) {
            return Conexao.GetInstance().GetScalar<string>(
                $@"SELECT FCL.UF_ENTREGA 
                    FROM FAT_DADO_ADICIONAL FDA
                    left outer join CAC_CONTATO CON on (CON.EMPRESA = FDA.EMPRESA
                                                             AND CON.REVENDA = FDA.REVENDA
                                                             AND CON.CONTATO = FDA.CONTATO)
                        left outer join FAT_CLIENTE FCL on (CON.CLIENTE = FCL.CLIENTE)
                    inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA)
                    where FDA.EMPRESA = {empresa}
                        AND FDA.REVENDA = {revenda}
                        AND FDA.CONTATO = {contato} ");
        }

        /// <summary>
        /// Uses the same count-then-read pattern as the contact-form lookup, so null and 0 carry
        /// the same two meanings.
        /// </summary>
        private int? PesquisaIdentificadorPresencaNaFatDadoAdicional(int empresa, int revenda, long contato) {
            string strSql =
                $@" FROM FAT_DADO_ADICIONAL FDA
                     left outer join CAC_CONTATO CON on (CON.EMPRESA = FDA.EMPRESA
                                                             AND CON.REVENDA = FDA.REVENDA
                                                             AND CON.CONTATO = FDA.CONTATO)
                             left outer join FAT_CLIENTE FCL on (CON.CLIENTE = FCL.CLIENTE)
                     inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA)
                     where FDA.EMPRESA = {empresa}
                        and FDA.REVENDA = {revenda}
                        and FDA.CONTATO = {contato} ";
            int i = Conexao.GetInstance().GetScalar<int>("SELECT COUNT(*) " + strSql);
            if (i == 0) {
                return null;
            }
            int? indicador = Conexao.GetInstance().GetScalar<int?>("SELECT FDA.INDICADOR_PRESENCA " + strSql, typeof(int));
            return indicador.GetValueOrDefault(0);
        }

        /// <summary>
        /// Maps the department identification to a parameter table: "V" gives VEI_PARAMETRO, "O"
        /// gives OFI_PARAMETRO, and anything else, null included, gives PEC_PARAMETRO. The spaces
        /// and the alias PAR let the result be placed straight into a FROM list.
        /// </summary>
        public static string PreparaPesquisaIdentificadorPresencaDepartamentoSimulacao(int empresa, int revenda, int departamento) {
            string identificacao = Conexao.GetInstance().GetScalar<string>(
                $@"SELECT GDP.IDENTIFICACAO 
                                    FROM GER_DEPARTAMENTO GDP 
                                    WHERE 
                                        GDP.EMPRESA = {empresa}
                                        AND GDP.REVENDA = {revenda}
                                        AND GDP.DEPARTAMENTO = {departamento}
                                    ");
            if (identificacao == "V") {
                return " VEI_PARAMETRO PAR ";
            }
            if (identificacao == "O") {
                return " OFI_PARAMETRO PAR ";
            } else {
                return " PEC_PARAMETRO PAR ";
            }
        }

        /// <summary>
        /// Same mapping as the simulation variant, but the department is taken from the contact's
        /// CAC_CONTATO row; a contact with no row falls to PEC_PARAMETRO.
        /// </summary>
        public static string PreparaPesquisaIdentificadorPresencaDepartamento(int empresa, int revenda, long contato) {
            string identificacao = Conexao.GetInstance().GetScalar<string>(
                $@"SELECT GDP.IDENTIFICACAO 
                                    FROM CAC_CONTATO CON
                                        INNER JOIN GER_DEPARTAMENTO GDP 
                                        ON (CON.EMPRESA = GDP.EMPRESA 
                                            AND CON.REVENDA = GDP.REVENDA
                                            AND GDP.DEPARTAMENTO = CON.DEPARTAMENTO
                                        )
                                    WHERE 
                                        CON.EMPRESA = {empresa}
                                        AND CON.REVENDA = {revenda}
                                        AND CON.CONTATO = {contato}
                                    ");
            if (identificacao == "V") {
                return " VEI_PARAMETRO PAR ";
            }
            if (identificacao == "O") {
                return " OFI_PARAMETRO PAR ";
            } else {
                return " PEC_PARAMETRO PAR ";
            }
        }

        private string AchaTipoTransacao(string sql) {
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        /// <summary>
        /// A supplied parametrosSelecao keeps its own Contato; the contato argument only fills it
        /// when it is empty. The origin module builds the query for the given client. When that
        /// finds nothing for a positive client, the query is repeated with client 0.
        /// </summary>
        public string PesquisaTipoTransacao(IdentificadorBaseAtendimentoModel configuracaoOrigem, long? contato, int? codigoCliente, ParametrosSelecaoPecasModel parametrosSelecao = null) {
            if (parametrosSelecao == null) {
                parametrosSelecao = new ParametrosSelecaoPecasModel();
                parametrosSelecao.Contato = contato;
            }

            if (contato != null) {
                if (parametrosSelecao.Contato == null) {
                    parametrosSelecao.Contato = contato;
                }
            }

            string strRetorno = this.AchaTipoTransacao(
                SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem)
                    .PreparaPesquisaTipoTransacao(codigoCliente.GetValueOrDefault(0), parametrosSelecao)
            );
            if (strRetorno == null && codigoCliente.GetValueOrDefault(0) > 0) {
                strRetorno = this.AchaTipoTransacao(
                    SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem)
                        .PreparaPesquisaTipoTransacao(0, parametrosSelecao)
                );
            }
            return strRetorno;
        }

        /// <summary>
        /// Rentability type "F" always returns 0 without a query. Otherwise a positive contact
        /// yields its CAC_CONTATO client, with 0 when none is set.
        /// </summary>
        public int AchaClienteAtendimento(int empresa, int revenda, long? contato, string tipoCalculoRentabilidade) {
            if (tipoCalculoRentabilidade == "F") {
                return 0;
            }
            if (contato != null && contato > 0) {
                return this.AchaClienteAtendimento(empresa, revenda, (long)contato);
            }
            return 0;
        }

        private int AchaClienteAtendimento(int empresa, int revenda, long contato) {
            string strSql =
                $@"SELECT CLIENTE 
                        FROM CAC_CONTATO 
                        WHERE
                            EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND CONTATO = {contato} ";
            return Conexao.GetInstance().GetScalar<int?>(strSql, typeof(int)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Looks for minimum-price percentages from most to least specific: a UF-specific row, then
        /// a discount-group row, then the company's default formula, and finally all zeros. Each
        /// miss moves on by calling this method again with less data.
        /// </summary>
        private SelPecaPaiPrecoMinimoPctModel ObtemPercentuaisPrecoMinimo(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            PecItemRevendaDadosGrupoDesconto dadosGrupoDesconto,
            int? codigoCliente,
            int departamento
        ) {
            SelPecaPaiPrecoMinimoPctModel retorno = null;

            var lcWhereEmpRevenda =
                $" WHERE EMPRESA = {configuracaoOrigem.Empresa} AND REVENDA = {configuracaoOrigem.Revenda} ";
            string strSqlPercMinimo =
                $@"SELECT
                        PCT_IMPOSTOS PercentualImpostos,
                        PCT_DESPESAS PercentualDespesas,
                        MARGEM_CONTRIB PercentualMargem ";
            // The group-specific tables are used only with group data, a positive department and
            // non-empty ABC, XYZ and group fields; otherwise the default formula is read.
            if (dadosGrupoDesconto != null && departamento > 0 && dadosGrupoDesconto.Classificacao123 != "" && dadosGrupoDesconto.ClassificacaoABC != "" && dadosGrupoDesconto.GrupoDesconto != "") {

                // DEPARTAMENTO is compared as a quoted literal, while the text fields are escaped
                // with EscapaSql.
                var lcWhereGrupoDesconto =
                    $@" AND GRUPO_DESCONTO = '{EscapaSql(dadosGrupoDesconto.GrupoDesconto)}' 
                                    AND DEPARTAMENTO = '{departamento}'
                                    AND CLASS_ABC = '{EscapaSql(dadosGrupoDesconto.ClassificacaoABC)}'
                                    AND CLASS_XYZ = '{EscapaSql(dadosGrupoDesconto.Classificacao123)}' ";

                string lcUfCliente = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente);
                if (lcUfCliente != "") {
                    strSqlPercMinimo += $" FROM PEC_PRCMINIMO_UF {lcWhereEmpRevenda} {lcWhereGrupoDesconto} AND UF = '{EscapaSql(lcUfCliente)}' ";
                    retorno = Conexao.GetInstance().Obter<SelPecaPaiPrecoMinimoPctModel>(strSqlPercMinimo, true);
                    if (retorno == null) {
                        //PEC_PECA_MODULO.ACHA_FORMULA
                        retorno = this.ObtemPercentuaisPrecoMinimo(
                            configuracaoOrigem,
                            dadosGrupoDesconto,
                            null,
                            departamento
                        );
                    }
                } else {
                    strSqlPercMinimo += $" FROM PEC_PRECO_MINIMO {lcWhereEmpRevenda} {lcWhereGrupoDesconto} ";
                    retorno = Conexao.GetInstance().Obter<SelPecaPaiPrecoMinimoPctModel>(strSqlPercMinimo, true);
                    if (retorno == null) {
                        //PEC_PECA_MODULO.ACHA_FORMULA
                        retorno = this.ObtemPercentuaisPrecoMinimo(
                            configuracaoOrigem,
                            null,
                            null,
                            0
                        );
                    }
                }
            } else {
                strSqlPercMinimo +=
                    $@" FROM PEC_PRECO_MINIMO " + lcWhereEmpRevenda + @" AND FORMULA_PADRAO = 'S' ";
                retorno = Conexao.GetInstance().Obter<SelPecaPaiPrecoMinimoPctModel>(strSqlPercMinimo, true);
                if (retorno == null) {
                    // The zero model means this branch never returns null, and a zero row is what
                    // ends every fallback chain.
                    retorno = new SelPecaPaiPrecoMinimoPctModel {
                        PercentualDespesas = 0,
                        PercentualImpostos = 0,
                        PercentualMargem = 0,
                    };
                }
            }
            return retorno;
        }
    }
}
