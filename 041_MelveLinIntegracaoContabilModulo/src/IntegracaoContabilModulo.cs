/*
 * Writes accounting entries to CTB_LANCAMENTO, each with one split row in CTB_LANCAMENTO_DIVIDIDO
 * whose division columns are filled with default codes chosen by the account's division level. It
 * also resolves the revenda used for accounting integration, the cost centre of a department, the
 * daily-book date and the debit and credit accounts behind financial cross-references, and removes
 * an operation's entries while reversing summarized monthly balances. The fields CodEmpresa,
 * CodRevenda and CodRevendaIntegracao are shared state: IncluiLancamentoContabil and the public
 * PegaCentroCusto set them, and the private lookups read them, so those setters must run first.
 * Failures are reported through CodigoErroIntegracao, which no method here resets. Queries are
 * built as interpolated SQL text, with text values passed through EscapaTexto.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.IntegracaoContabil.Modulo
{
    /// <summary>
    /// Keeps its context in instance fields between calls, so one instance serves one company and
    /// revenda at a time; calling the public methods with different values overwrites that context.
    /// </summary>
    public class IntegracaoContabilModulo : BaseModulo
    {
        /// <summary>
        /// Connection used for the two inserts and for the database name they are built for; all
        /// reads go through Conexao.GetInstance() instead.
        /// </summary>
        private Conexao con;
        /// <summary>
        /// Set by IncluiLancamentoContabil and the public PegaCentroCusto, and read by
        /// BuscaDivisaoPadrao, the private PegaCentroCusto and pegatransacaoLoc.
        /// </summary>
        private int CodEmpresa;
        private int CodRevenda;
        /// <summary>
        /// Assigned only in IncluiLancamentoContabil; the "C" and "S" defaults in
        /// BuscaDivisaoPadrao filter on it, so they depend on that method having run.
        /// </summary>
        private int CodRevendaIntegracao;
        private int Usuario;

        /// <summary>
        /// Last error code set by this class: 9 when the daily book is already issued, 10 for an
        /// account inactive for queries, 6 for a failed insert, and 11 or 5 from ExcluiLancamentos.
        /// It is never cleared, so callers must reset it before relying on it.
        /// </summary>
        public int CodigoErroIntegracao;

        public IntegracaoContabilModulo()
        {
            this.con = new Conexao();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for example
        /// d'agua becomes d''agua. A null input returns null, which string interpolation writes as
        /// empty text.
        /// </summary>
        private static string EscapaTexto(string valor)
        {
            return valor?.Replace("'", "''");
        }

        /// <summary>
        /// Builds the counter key as "LCTO" followed by the four-digit year and the two-digit month
        /// of the date, so entries of different months use different keys, and asks FuncoesGerais
        /// for the next number under that key.
        /// </summary>
        public int BuscaProximoLancamento(int Empresa, int Revenda, DateTime DataLancamento)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // The number is requested for the integration revenda, the same REVENDA that
            // IncluiLancamentoContabil writes in the header row.
            int revendaIntegracao = this.BuscaRevendaIntegracao(Empresa, Revenda);
            string Documento = "LCTO" + DataLancamento.ToString("yyyy") + DataLancamento.ToString("MM");
            int proximoNumero = funcoesGerais.BuscaProximoNumero(Empresa, revendaIntegracao, "CTB_LANCAMENTO", Documento);
            return proximoNumero;
        }

        /// <summary>
        /// Inserts the entry header and then a single split row, with sequence 1, that carries the
        /// whole value. Between the two inserts it reads the account's division level and, for each
        /// division type active at that level, fills a default code. It also stores the company,
        /// revenda and user in the shared fields that BuscaDivisaoPadrao reads.
        /// </summary>
        public void IncluiLancamentoContabil(int xEmpresa, int xRevenda, string xAnoMes, int xLancamento, int xLco_Origem, string xConta, int xDia, int xRevendaOperacao, string xNatureza, int xOperacao, double xValor, string xHistorico, int xDocumento, int xCentroCusto, int xRevendaDivisao, bool xEstornar, int xCliente, int xUsuario, int? xHistoricoPadrao = -1)
        {
            Usuario = xUsuario;
            CodEmpresa = xEmpresa;
            CodRevenda = xRevenda;

            string sql;
            int vNivelDivisao;

            string vCategoria = "", vTipoItem = "", vSecaoOficina = "", vFonte = "", vModalidadeOperacao = "";
            // Must be resolved before any BuscaDivisaoPadrao call, because the cost-centre and
            // workshop-section defaults filter on this field.
            CodRevendaIntegracao = BuscaRevendaIntegracao(xEmpresa, xRevenda);

            // The header is stored under the integration revenda, while REVENDA_OPERACAO keeps the
            // revenda the caller passed.
            Insert lanamento = new Insert("CTB_LANCAMENTO", con.BancoDeDados);
            lanamento.AddCampo("EMPRESA", xEmpresa);
            lanamento.AddCampo("REVENDA", CodRevendaIntegracao);
            lanamento.AddCampo("ANO_MES", xAnoMes.ToInt());
            lanamento.AddCampo("LANCAMENTO", xLancamento);
            // Optional keys such as the origin entry, document and client are written only when
            // positive, so a zero or negative value leaves the column out of the insert.
            if (xLco_Origem > 0)
            {
                lanamento.AddCampo("LCO_ORIGEM", xLco_Origem);
            }
            lanamento.AddCampo("DIA", xDia);
            lanamento.AddCampo("CONTA", xConta);
            // Both null and the default -1 mean "no standard history", and the column is then
            // omitted.
            if (xHistoricoPadrao.HasValue && xHistoricoPadrao != -1)
            {
                lanamento.AddCampo("HISTORICO_PADRAO", xHistoricoPadrao.Value);
            }
            lanamento.AddCampo("USUARIO", Usuario);
            lanamento.AddCampo("REVENDA_OPERACAO", xRevenda);
            lanamento.AddCampo("NATUREZA", xNatureza);
            lanamento.AddCampo("OPERACAO", xOperacao);
            lanamento.AddCampo("VAL_LANCAMENTO", xValor);
            // Every entry inserted here has origin "T" and LCO_OK "N".
            lanamento.AddCampo("ORIGEM", "T");
            lanamento.AddCampo("HIS_COMPLEMENTAR", xHistorico);
            if (xDocumento > 0)
            {
                lanamento.AddCampo("DOCUMENTO", xDocumento);
            }
            lanamento.AddCampo("LCO_OK", "N");
            if (xCliente > 0)
            {
                lanamento.AddCampo("CLIENTE", xCliente);
            }

            // The header is written before the division lookups run, and the split row follows as
            // a separate statement.
            this.con.ManipulasiData(FENLEMEXUtils.MontaSQLInsert(lanamento));

            // buscar o tipo_divisao
            sql =
            $@"select coalesce(NIVEL_DIVISAO,0) NIVEL_DIVISAO 
                              from CTB_CONTA 
                             where EMPRESA = {xEmpresa}
                               and REVENDA = {xRevenda}
                               and CONTA = '{EscapaTexto(xConta)}'";
            // The level is read for the revenda the caller passed, not the integration revenda.
            // The coalesce turns a null level into 0, and retornaSelect also returns 0 when the
            // account has no row. Level 0 skips every default, so the split row gets only its base
            // columns and any cost centre passed in.
            vNivelDivisao = retornaSelect(sql, "NIVEL_DIVISAO");
            if (vNivelDivisao > 0)
            {
                // Every division type whose NIVEL is at or below the account's level is active;
                // each type letter found below triggers its default lookup.
                sql =
                $@"select TIPO_DIVISAO 
                                    from CTB_DIVISAO_CONTABIL
                                    where EMPRESA = {xEmpresa}
                                    and REVENDA = {xRevenda}
                                    and NIVEL <= {vNivelDivisao}";

                DataTable dtDiv = Conexao.GetInstance().GetData(sql).Tables[0];

                if (dtDiv != null && dtDiv.Rows.Count > 0)
                {
                    // A default cost centre is looked up only when the caller passed 0; a cost
                    // centre the caller supplied is kept as is.
                    if (dtDiv.Select("TIPO_DIVISAO = 'C'").Length > 0 && xCentroCusto == 0)
                    {
                        // When the default query returns an empty string, which happens when min()
                        // finds no cost centre, the cost centre stays 0 and is not written.
                        int.TryParse(BuscaDivisaoPadrao("C"), out xCentroCusto);
                    }

                    if (dtDiv.Select("TIPO_DIVISAO = 'T'").Length > 0)
                    {
                        // BuscaDivisaoPadrao is called without the bonus flag here, so the item
                        // type is always "P".
                        vTipoItem = BuscaDivisaoPadrao("T");
                    }

                    // The category default depends on the item type found just above, so the "T"
                    // check has to come before this one. With "P", the category comes from
                    // CTB_CATEGORIA_CONTABIL when the company has any, otherwise from
                    // PEC_CATEGORIA.
                    if (dtDiv.Select("TIPO_DIVISAO = 'G'").Length > 0)
                    {
                        vCategoria = BuscaDivisaoPadrao("G", vTipoItem);
                    }

                    if (dtDiv.Select("TIPO_DIVISAO = 'F'").Length > 0)
                    {
                        vFonte = BuscaDivisaoPadrao("F");
                    }

                    if (dtDiv.Select("TIPO_DIVISAO = 'S'").Length > 0)
                    {
                        vSecaoOficina = BuscaDivisaoPadrao("S");
                    }

                    if (dtDiv.Select("TIPO_DIVISAO = 'M'").Length > 0)
                    {
                        // The operation mode default is the constant "V"; no query is run for it.
                        vModalidadeOperacao = BuscaDivisaoPadrao("M");
                    }
                }
            }

            Insert dividido = new Insert("CTB_LANCAMENTO_DIVIDIDO", con.BancoDeDados);
            dividido.AddCampo("SEQUENCIA", 1);
            dividido.AddCampo("EMPRESA", xEmpresa);
            dividido.AddCampo("REVENDA", CodRevendaIntegracao);
            dividido.AddCampo("ANO_MES", xAnoMes.ToInt());
            dividido.AddCampo("LANCAMENTO", xLancamento);
            dividido.AddCampo("VAL_DIVISAO", xValor);
            dividido.AddCampo("REVENDA_DIVISAO", xRevenda);
            dividido.AddCampo("REVENDA_ORIGEM", xRevenda);
            // Only a positive cost centre is written; a 0 left after the default lookup omits the
            // column.
            if (xCentroCusto > 0)
            {
                dividido.AddCampo("CENTRO_CUSTO", xCentroCusto);
            }
            // Source, category and workshop section are parsed with int.Parse, so an empty value
            // is skipped but a non-numeric value would throw here.
            if (vFonte != "")
            {
                dividido.AddCampo("FONTE", int.Parse(vFonte));
            }
            if (vCategoria != "")
            {
                dividido.AddCampo("CATEGORIA", int.Parse(vCategoria));
            }
            if (vSecaoOficina != "")
            {
                dividido.AddCampo("SECAO_OFICINA", int.Parse(vSecaoOficina));
            }
            // Item type and operation mode are letters and are written as text, not parsed.
            if (vTipoItem != "")
            {
                dividido.AddCampo("TIPO_ITEM", vTipoItem);
            }
            if (vModalidadeOperacao != "")
            {
                dividido.AddCampo("MODALIDADE_OPERACAO", vModalidadeOperacao);
            }
            this.con.ManipulasiData(FENLEMEXUtils.MontaSQLInsert(dividido));
        }

        /// <summary>
        /// Returns the first row's column parsed as an int, or 0 when the query returns no rows. A
        /// null column gives empty text, which int.Parse rejects, which is why callers coalesce
        /// nulls in the SQL.
        /// </summary>
        private int retornaSelect(string pComando, string pColuna)
        {
            DataTable dt = Conexao.GetInstance().GetData(pComando).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                return int.Parse(dt.Rows[0][pColuna].ToString());
            }
            return 0;
        }

        /// <summary>
        /// Returns the default code of one division type as text. "T" and "M" are decided without
        /// the database; the other types run a min() query filtered on the shared company and
        /// integration-revenda fields. The result is empty when the query gives no row or a null
        /// minimum.
        /// </summary>
        private string BuscaDivisaoPadrao(string pDivisao, string pTipoItem = "P", bool pEhBonus = false)
        {
            string sql = "";
            string vRetorno = "";
            switch (pDivisao)
            {
                case "C":
                    // Lowest cost-centre code of the company and the integration revenda.
                    sql = $@"select min(CENTRO_CUSTO) DIVISAO
                                  from CTB_CENTRO_CUSTO
                                 where EMPRESA = {CodEmpresa}
                                   and REVENDA = {CodRevendaIntegracao}";
                    break;
                case "T":
                    // The item type is "V" for a bonus and "P" otherwise.
                    if (pEhBonus)
                    {
                        vRetorno = "V";
                    }
                    else
                    {
                        vRetorno = "P";
                    }
                    break;
                // The category source follows the item type: "P" for parts, "S" for service
                // categories, "V" or a bonus for vehicle categories. The checks are separate ifs,
                // so a bonus call with pTipoItem "P" first builds the parts query and then
                // replaces it with the vehicle query.
                case "G":
                    if (pTipoItem == "P")
                    {
                        // The CASE is evaluated against the company's GER_EMPRESA row; if that row
                        // is missing, no row comes back and the result is empty.
                        sql = $@"select case when (select count(CATEGORIA) 
                                                        from CTB_CATEGORIA_CONTABIL 
                                                       where EMPRESA = {CodEmpresa}) > 0 
                                                then (select min(CATEGORIA)
                                                        from CTB_CATEGORIA_CONTABIL
                                                       where EMPRESA = {CodEmpresa})
                                                else (select min(CATEGORIA)
                                                        from PEC_CATEGORIA
                                                       where EMPRESA = {CodEmpresa})
                                           end DIVISAO  
                                      from GER_EMPRESA 
                                     where EMPRESA = {CodEmpresa}";
                    }
                    if (pTipoItem == "S")
                    {
                        sql = $@"select min(CATEGORIA_SERVICO) DIVISAO
                                      from OFI_CATEGORIA_SERVICO
                                     where EMPRESA = {CodEmpresa}";
                    }
                    if (pTipoItem == "V" || pEhBonus)
                    {
                        sql = $@"select min(CATEGORIA_VEICULO) DIVISAO
                                      from VEI_CATEGORIA_VEICULO
                                     where EMPRESA = {CodEmpresa}";
                        if (pEhBonus)
                        {
                            // The extra condition is appended after the WHERE clause, so a bonus
                            // skips category codes of 0 or below.
                            sql += " and CATEGORIA_VEICULO > 0 ";
                        }
                    }

                    break;
                case "F":
                    // The source table is not filtered by company or revenda.
                    sql = @"select min(FONTE) DIVISAO
                                  from FAT_FONTE";
                    break;
                case "S":
                    sql = $@"select min(SECAO_OFICINA) DIVISAO
                                      from OFI_SECAO
                                     where EMPRESA = {CodEmpresa}
                                       and REVENDA = {CodRevendaIntegracao}";
                    break;
                case "M":
                    vRetorno = "V";
                    break;
            }
            // An empty result at this point means a query branch was taken, so the database is
            // queried only for "C", "G", "F" and "S".
            if (vRetorno == "")
            {
                DataTable dt = Conexao.GetInstance().GetData(sql).Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {
                    // min() over zero matching rows still returns one row holding null, which
                    // ToString turns into an empty string; that is how "no default" reaches the
                    // caller.
                    vRetorno = dt.Rows[0]["DIVISAO"].ToString();
                }
                else
                {
                    vRetorno = "";
                }
            }
            return vRetorno;
        }

        /// <summary>
        /// Overwrites the shared company and revenda fields with the arguments and then delegates.
        /// It returns 0 when the department has no mapped cost centre.
        /// </summary>
        public int PegaCentroCusto(int Empresa, int Revenda, int Departamento)
        {
            int Centro_Custo = 0;
            this.CodEmpresa = Empresa;
            this.CodRevenda = Revenda;
            this.PegaCentroCusto(Departamento, ref Centro_Custo);
            return Centro_Custo;
        }

        /// <summary>
        /// A Revenda of -1 means "use the shared CodRevenda field". When no row matches,
        /// Centro_Custo keeps the value the caller passed in, which acts as the fallback. Only the
        /// first row is used.
        /// </summary>
        private void PegaCentroCusto(int Depto, ref int Centro_Custo, int Revenda = -1)
        {
            string sql = "";

            if (Revenda == -1)
            {
                sql = $@"select CENTRO_CUSTO
                                from ctb_rel_ccusto_depto
                               where empresa = {CodEmpresa}
                                 and revenda = {CodRevenda}
                                 and departamento = {Depto}";
            }
            else
            {
                sql = $@"select CENTRO_CUSTO
                                from ctb_rel_ccusto_depto
                               where empresa = {CodEmpresa}
                                 and revenda = {Revenda}
                                 and departamento = {Depto}";
            }

            DataTable dt = Conexao.GetInstance().GetData(sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                Centro_Custo = int.Parse(dt.Rows[0]["CENTRO_CUSTO"].ToString());
            }
        }

        /// <summary>
        /// True when loc_parametro has a row for the shared company and revenda with this rental
        /// transaction type; it depends on those fields being set earlier.
        /// </summary>
        private bool pegatransacaoLoc(string tipo_transacao)
        {
            string Sql =
                $@"select EMPRESA
                                     from loc_parametro
                                    where  empresa = {CodEmpresa}
                                    and    revenda = {CodRevenda}
                                    and    tipo_transacao_locacao = '{EscapaTexto(tipo_transacao)}'";

            DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the TIPO of a transaction code, or empty text when the code has no row.
        /// Non-numeric input returns empty text without querying: "12" queries code 12, while "12a"
        /// returns "" at once. The lookup is not filtered by company.
        /// </summary>
        private string PegaTipoTransacao(string tipoTransacao)
        {
            string retorno;

            if (!int.TryParse(tipoTransacao, out int codigoTransacao))
            {
                return "";
            }

            string Sql =
                @"select TIPO
                                     from FAT_TIPO_TRANSACAO
                                    where TIPO_TRANSACAO = " + codigoTransacao;

            DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                retorno = dt.Rows[0]["TIPO"].ToString();
            }
            else
            {
                retorno = "";
            }

            return retorno;
        }

        /// <summary>
        /// Reads the date up to which the daily book has been issued for the company and revenda.
        /// The text is parsed with DateTime.Parse under the current culture. A missing row or an
        /// empty value yields a fixed date far in the past, so any later movement date counts as
        /// not issued.
        /// </summary>
        public DateTime DataDiario(int Empresa, int Revenda)
        {
            DateTime dRetorno;
            string Sql =
                $@"select DTA_LIVRO_DIARIO
                                     from FAT_NUMERACAO_LIVROS
                                    where EMPRESA = {Empresa}
                                      and REVENDA = {Revenda}";

            DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["DTA_LIVRO_DIARIO"].ToString() != "")
                {
                    dRetorno = DateTime.Parse(dt.Rows[0]["DTA_LIVRO_DIARIO"].ToString());
                }
                else
                {
                    // The fallback date is built from its parts, so it does not depend on the
                    // thread culture.
                    dRetorno = new DateTime(1899, 12, 30);
                }
            }
            else
            {
                dRetorno = new DateTime(1899, 12, 30);
            }

            return dRetorno;
        }

        /// <summary>
        /// A movement strictly after the daily-book date returns false. A movement on or before
        /// that date returns true and sets error code 9, so a movement on the very day of the
        /// daily-book date counts as issued.
        /// </summary>
        public bool DiarioEmitido(int Empresa, int Revenda, DateTime DataMovimento)
        {
            if (DataMovimento > DataDiario(Empresa, Revenda))
            {
                return false;
            }
            CodigoErroIntegracao = 9;
            return true;
        }

        /// <summary>
        /// Returns REVENDA_INTEGRACAO_CONTABIL for the revenda, falling back to the revenda itself
        /// when that value is 0; for example revenda 3 with a stored 0 gives 3, and with a stored 1
        /// gives 1. It returns 0 when the revenda has no row, and a null column would make
        /// int.Parse throw.
        /// </summary>
        public int BuscaRevendaIntegracao(int Empresa, int Revenda)
        {
            string Sql;
            int iRetorno = 0;
            Sql =
                $@"select REVENDA_INTEGRACAO_CONTABIL 
                              from GER_REVENDA 
                             where EMPRESA = {Empresa} 
                               and REVENDA = {Revenda}";

            DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                iRetorno = int.Parse(dt.Rows[0]["REVENDA_INTEGRACAO_CONTABIL"].ToString());
                if (iRetorno == 0)
                {
                    iRetorno = Revenda;
                }
            }

            return iRetorno;
        }

        /// <summary>
        /// Defaults to "N" only when the revenda has no row; a null column yields empty text.
        /// </summary>
        private string PegaTipointegracao(int Empresa, int Revenda)
        {
            string Sql;
            string sRetorno = "N";

            Sql =
                $@"select INTEGRA_TITULOPGTO_CONT 
                              from GER_REVENDA 
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}";

            DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                sRetorno = dt.Rows[0]["INTEGRA_TITULOPGTO_CONT"].ToString();
            }

            return sRetorno;
        }

        /// <summary>
        /// Looks up the cross-reference that matches the type, operation and collection type. For
        /// caixa, banco and origem, a positive value must match exactly and any other value matches
        /// NULL. When found, the code is stored and its accounting accounts are loaded; otherwise
        /// the model gets code -1, Erro true and a message.
        /// </summary>
        private RefContabilFinanceiroModel BuscaReferenciaFinRefCruzada(int Empresa, int RevendaIntegracao, int Caixa, int Banco, int Origem, string Tipo, string Operacao, string TipoCobranca)
        {
            RefContabilFinanceiroModel refFinanceiro = new RefContabilFinanceiroModel();
            refFinanceiro.Erro = false;
            refFinanceiro.Mensagem = "";
            refFinanceiro.RevendaIntegracao = RevendaIntegracao;

            string Sql =
                $@"select REFCRUZADA 
                              from FIN_REFCRUZADA 
                             where EMPRESA = {Empresa}
                               and REVENDA = {RevendaIntegracao}
                               and TIPO = '{EscapaTexto(Tipo)}'
                               and TIPO_OPERACAO = '{EscapaTexto(Operacao)}'
                               and TIPO_COBRANCA = '{EscapaTexto(TipoCobranca)}'";
            // For example, Caixa 0 or -1 adds "CAIXA IS NULL", so only references without a cash
            // register match.
            if (Caixa > 0)
            {
                Sql += $" and CAIXA = {Caixa}";
            }
            else
            {
                Sql += " and CAIXA IS NULL ";
            }

            if (Banco > 0)
            {
                Sql += $" and BANCO = {Banco}";
            }
            else
            {
                Sql += " and BANCO IS NULL";
            }
            if (Origem > 0)
            {
                Sql += $" and ORIGEM = {Origem}";
            }
            else
            {
                Sql += " and ORIGEM IS NULL";
            }

            DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                refFinanceiro.CodigoReferencia = int.Parse(dt.Rows[0]["REFCRUZADA"].ToString());
                this.MontaRefernciaFinRefCruzada(Empresa, refFinanceiro.RevendaIntegracao, int.Parse(dt.Rows[0]["REFCRUZADA"].ToString()), ref refFinanceiro);
            }
            else
            {
                refFinanceiro.CodigoReferencia = -1;
                refFinanceiro.Erro = true;
                refFinanceiro.Mensagem = "Referência cruzada não encontrada";
            }

            return refFinanceiro;
        }

        /// <summary>
        /// Walks every column of the cross-reference row. Each non-empty column holds an accounting
        /// code, which is resolved to debit and credit accounts. Only codes with at least one
        /// account are appended to ReferenciaContabil, tagged with the column name.
        /// </summary>
        private void MontaRefernciaFinRefCruzada(int Empresa, int RevendaIntegracao, int ReferenciaFinanceiro, ref RefContabilFinanceiroModel refFinanceiro)
        {
            string Sql =
                $@"select CONTABIL_VALOR,
                                   CONTABIL_DESCONTO,
                                   CONTABIL_ACRESCIMO,
                                   CONTABIL_MULTA,
                                   CONTABIL_INSS_RETIDO,
                                   CONTABIL_PIS_RETIDO,
                                   CONTABIL_COFINS_RETIDO,
                                   CONTABIL_CSLL,
                                   CONTABIL_CONTRIBUICAO,
                                   CONTABIL_BONUS,
                                   CONTABIL_FLOOR_PLAN,
                                   CONTABIL_HOLD_BACK,
                                   CONTABIL_PIS,
                                   CONTABIL_COFINS,
                                   CONTABIL_ISSQN_RETIDO,
                                   CONTABIL_ICMSRET_ARESSARCIR,
                                   CONTABIL_DIF_ICMS_REDUZIDO,
                                   CONTABIL_ICMS_RETIDO,
                                   CONTABIL_TAXA_ADM_CARTAO,
                                   CONTABIL_CONTRIB_RETIDAS,
                                   CONTABIL_SOMA_MEI,
                                   CONTABIL_CARTORIO,
                                   CONTABIL_ICMS_RETIDO_RECOLHER,
                                   CONTABIL_INSS_RETIDO_EMPRESA
                              from FIN_REFCRUZADA 
                             where EMPRESA = {Empresa}
                               and REVENDA = {RevendaIntegracao}
                               and REFCRUZADA = {ReferenciaFinanceiro}";

            DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    string nomeCodigo = column.ColumnName;
                    if (dt.Rows[0][nomeCodigo].ToString() != "")
                    {
                        int codigoContabil = int.Parse(dt.Rows[0][nomeCodigo].ToString());
                        LancamentoContabilModel codigo = this.CodigoContabilFinanceiro(Empresa, RevendaIntegracao, codigoContabil, nomeCodigo);

                        if (codigo.Debito != "" || codigo.Credito != "")
                        {
                            refFinanceiro.ReferenciaContabil.Add(codigo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one accounting code for the company and revenda. Name and accounts are filled
        /// only when the code has a row. A null account becomes empty text, and the standard
        /// history is parsed only when it is present.
        /// </summary>
        private LancamentoContabilModel CodigoContabilFinanceiro(int Empresa, int Revenda, int codigoContabil, string NomeCodigo)
        {
            LancamentoContabilModel codigoContabilFinanceiro = new LancamentoContabilModel();
            string Sql =
                $@"select CONTA_DEBITO,
                                   CONTA_CREDITO,
                                   HISTORICO_PADRAO
                              from FAT_CODIGO_CONTABIL
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and CODIGO_CONTABIL = {codigoContabil}";

            DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                codigoContabilFinanceiro.Nome = NomeCodigo;
                codigoContabilFinanceiro.Debito = dt.Rows[0]["CONTA_DEBITO"].ToString();
                codigoContabilFinanceiro.Credito = dt.Rows[0]["CONTA_CREDITO"].ToString();
                if (dt.Rows[0]["HISTORICO_PADRAO"].ToString() != "")
                {
                    codigoContabilFinanceiro.HistoricoPadrao = int.Parse(dt.Rows[0]["HISTORICO_PADRAO"].ToString());
                }
            }

            return codigoContabilFinanceiro;
        }

        /// <summary>
        /// Reads the integration account of the cash register and/or bank, where -1 means that one
        /// was not given. It returns a model with Erro false, an empty message and
        /// RevendaIntegracao set, so BuscaRefCruzada skips the cross-reference lookup whenever this
        /// method runs.
        /// </summary>
        private RefContabilFinanceiroModel BuscaReferenciaFinOrigem(int Empresa, int Revenda, int Caixa, int Banco, int Origem, string Tipo, string Operacao, string TipoCobranca, string PagarReceber, int RevendaIntegracao)
        {
            RefContabilFinanceiroModel refFinanceiroCruzada = new RefContabilFinanceiroModel();

            // Pre-filled with 36 empty strings so that slots can be assigned by index, as slot 0
            // is below.
            List<string> contasContabeis = new List<string>(36);
            for (int i = 0; i < 36; i++)
            {
                contasContabeis.Add("");
            }
            string vContaIntegracao = null;
            refFinanceiroCruzada.Erro = false;
            refFinanceiroCruzada.Mensagem = "";
            refFinanceiroCruzada.RevendaIntegracao = RevendaIntegracao;

            string Sql;
            if (Caixa != -1)
            {
                Sql =
                    $@"select CONTA_INTEGRACAO 
                                    from FIN_CAIXA 
                                    where EMPRESA = {Empresa}
                                    and REVENDA = {Revenda}
                                    and CAIXA = {Caixa}";

                DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {
                    vContaIntegracao = dt.Rows[0]["CONTA_INTEGRACAO"].ToString();
                }
            }

            if (Banco != -1)
            {
                Sql =
                    $@"select CONTA_INTEGRACAO, USAR_VALMULTA_DESCONTO 
                                    from FIN_BANCO 
                                    where EMPRESA = {Empresa}
                                    and REVENDA = {Revenda}
                                    and BANCO = {Banco}";

                DataTable dt = Conexao.GetInstance().GetData(Sql).Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {

                    // For type "CX" with a cash register, the bank account goes to slot 0;
                    // otherwise it replaces the account read from the cash register.
                    if (Tipo == "CX" && (Caixa != -1))
                    {
                        contasContabeis[0] = dt.Rows[0]["CONTA_INTEGRACAO"].ToString();
                    }
                    else
                    {
                        vContaIntegracao = dt.Rows[0]["CONTA_INTEGRACAO"].ToString();
                    }

                    dt.Rows[0]["USAR_VALMULTA_DESCONTO"].ToString();
                }
            }

            return refFinanceiroCruzada;
        }

        /// <summary>
        /// Resolves the integration revenda and maps collection type "V" to "S" before any lookup.
        /// The origin-account lookup runs only for the operation and type combinations below, when
        /// a cash register, a bank or type "ND" is present, an origin is given, and the collection
        /// type is "C" or "S". The cross-reference table is consulted only when the origin result
        /// has Erro set.
        /// </summary>
        public RefContabilFinanceiroModel BuscaRefCruzada(int Empresa, int Revenda, int Caixa, int Banco, int Origem, string Tipo, string Operacao, string TipoCobranca, string PagarReceber)
        {
            RefContabilFinanceiroModel referenciaFin = new RefContabilFinanceiroModel();
            RefContabilFinanceiroModel referenciaFinOrigem = new RefContabilFinanceiroModel();
            RefContabilFinanceiroModel referenciaFinRcruzada = new RefContabilFinanceiroModel();
            int iRevendaIntegracao = this.BuscaRevendaIntegracao(Empresa, Revenda);
            string pegaINTEGRA_TITULOPGTO_CONT = this.PegaTipointegracao(Empresa, Revenda);

            if (TipoCobranca == "V")
            {
                TipoCobranca = "S";
            }

            // && binds tighter than ||, so this reads as PG, or ES, or (DV with CH), or ND, BC or
            // CX. For example, operation "DV" with type "BC" passes because of BC alone.
            if ((Operacao == "PG" || Operacao == "ES" || (Operacao == "DV") && (Tipo == "CH") || Tipo == "ND" || Tipo == "BC" || Tipo == "CX"))
            {
                if (Caixa != -1 || Banco != -1 || Tipo == "ND")
                {
                    if (Origem != -1)
                    {
                        if (TipoCobranca == "C" || TipoCobranca == "S")
                        {
                            referenciaFinOrigem = this.BuscaReferenciaFinOrigem(Empresa, Revenda, Caixa, Banco, Origem, Tipo, Operacao, TipoCobranca, PagarReceber, iRevendaIntegracao);
                        }
                    }
                }
            }

            if (referenciaFinOrigem.Erro)
            {
                referenciaFinRcruzada = this.BuscaReferenciaFinRefCruzada(Empresa, iRevendaIntegracao, Caixa, Banco, Origem, Tipo, Operacao, TipoCobranca);
            }

            // Returns the first model whose Erro is false, checking in this order: the base model
            // created above, the origin result, and finally the cross-reference result, which is
            // returned even when it reports an error.
            if (!referenciaFin.Erro)
            {
                return referenciaFin;
            }
            else
            {
                if (!referenciaFinOrigem.Erro)
                {
                    return referenciaFinOrigem;
                }
                return referenciaFinRcruzada;
            }
        }

        /// <summary>
        /// Maps the origin before inserting: "D" becomes "E"; "V", "L", "F", "P", "R" and "O"
        /// become "T"; any other value is kept, so "X" stays "X". Both the raw and the mapped
        /// origin are passed to InsereCtbLancamento. An account flagged "S" as inactive for queries
        /// makes the method return false with code 10, but the insert is still attempted.
        /// </summary>
        public bool InsereLancamento(int empresa, int revenda, int usuario, int operacao, int revendaIntegracao, string identificador, string conta, string natureza, int original, string historicoComplementar, string historicoPadrao, double valor, string campoContabil, string origem, int documento, int dia, int anoMes, int lancamento, DadosNotaOS dadosNotaOS, IDbTransaction transaction = null, string tipoLancamento = "", string cliente = "null")
        {
            CtbLancamentoModulo ctbLancamento = new CtbLancamentoModulo();
            CTBContaModulo ctbContaModulo = new CTBContaModulo();

            string g_origem = "";
            if (origem == "D")
            {
                g_origem = "E";
            }
            else
            {
                g_origem = origem;
            }
            if (origem == "V")
            {
                g_origem = "T";
            }

            if (origem == "L" || origem == "F" || origem == "P" || origem == "R" || origem == "O")
            {
                g_origem = "T";
            }

            bool retorno = true;
            string ativoInativoConsultas = ctbContaModulo.RetornaInativoConsultas(empresa, revenda, conta);
            if (!string.IsNullOrEmpty(ativoInativoConsultas))
            {
                if (ativoInativoConsultas == "S")
                {
                    retorno = false;
                    CodigoErroIntegracao = 10;
                }
            }

            // When the NFS-e access key contains "NFS-e:", the number taken is the text after the
            // first marker, up to the next one if any.
            string NumeroNotaFiscal = "";
            if (dadosNotaOS != null)
            {
                if (dadosNotaOS.NfseChaveAcesso != null)
                {
                    if (dadosNotaOS.NfseChaveAcesso.Contains("NFS-e:")) 
                    {
                        NumeroNotaFiscal = dadosNotaOS.NfseChaveAcesso.Split("NFS-e:")[1];
                    }

                    if (string.IsNullOrEmpty(NumeroNotaFiscal))
                    {
                        if (NumeroNotaFiscal.ToInt() != 0)
                        {
                            if (historicoComplementar.Contains($" {dadosNotaOS.NumeroNotaFiscal}") && historicoComplementar.Contains("NFS-e:"))
                            {
                                historicoComplementar = historicoComplementar.Replace($" {dadosNotaOS.NumeroNotaFiscal}", $" {dadosNotaOS.NumeroNotaFiscal} / NFS-e: {NumeroNotaFiscal}");
                            }
                        }

                    }
                }
            }
            // Any exception from the insert is swallowed and reported as false with code 6.
            try
            {
                ctbLancamento.InsereCtbLancamento(empresa, revenda, original, origem, tipoLancamento, anoMes, lancamento, usuario, conta,
                            historicoPadrao, dia, natureza, valor, g_origem, historicoComplementar, documento, operacao,
                            identificador, cliente, transaction);
            }
            catch
            {
                retorno = false;
                CodigoErroIntegracao = 6;
            }

            return retorno;
        }

        /// <summary>
        /// Removes the entries of an operation and reverses their summarized monthly balances, but
        /// only while the daily book covering them has not been issued. Failures are reported
        /// through CodigoErroIntegracao rather than thrown: 9, 11 or 5.
        /// </summary>
        public void ExcluiLancamentos(int empresa, int revenda, int operacao, string origem = "N", string tipo = "",
                              IDbTransaction transaction = null)
        {
            DateTime? vMaiorDataDiario = default(DateTime?);
            string sende_origem = "";
            string codigoTipoIntegracao = "";
            string tipoTransacao = "";
            int? revenda_divisao = default(int?);
            int? centro_custo = default(int?);
            int? fonte = default(int?);
            int? categoria = default(int?);
            int? secao_oficina = default(int?);

            CtbLancamentoModulo ctbLancamento = new CtbLancamentoModulo();
            CtbLancamentoDivididoModulo ctbDivididoModulo = new CtbLancamentoDivididoModulo();
            CtbSalantMesModulo ctbSalantMesModulo = new CtbSalantMesModulo();
            // These origin codes are passed to CtbLancamentoModulo as ready-quoted SQL text: types
            // "BL" and "E" use only 'RL', and every other type uses both 'BL' and 'RL'.
            if (tipo == "BL" || tipo == "E")
            {
                sende_origem = "'RL'";
            }
            else
            {
                sende_origem = "'BL', 'RL'";
            }
            string g_RLIA_DOCUMENTO = "";

            // Builds the filter fragment with an :operacao parameter. Origins "I" and "C" select
            // by DOCUMENTO; any other origin selects by OPERACAO and excludes origin 'I'.
            if (origem == "I")
            {
                g_RLIA_DOCUMENTO =
                    @" and ORIGEM = 'I'
                                  and DOCUMENTO = :operacao ";
            }
            else if (origem == "C")
            {
                g_RLIA_DOCUMENTO =
                    @" and ORIGEM = 'C'
                                      and DOCUMENTO = :operacao ";
            }
            else
            {
                g_RLIA_DOCUMENTO =
                    @" and ORIGEM <> 'I'
                                      and OPERACAO = :operacao ";

                // This update runs before the try block, so an exception from it is not turned
                // into code 5.
                ctbLancamento.AlteraCTBLancamento(empresa, revenda, operacao, transaction);
            }

            try
            {
                // data de lançamento no sistema de origem
                vMaiorDataDiario = ctbLancamento.RetornaAnoMesDia(empresa, revenda, sende_origem, operacao, g_RLIA_DOCUMENTO, true)?.ParaData();

                // A date from this first query means code 11 is set and nothing is deleted. Only
                // when it finds nothing is the second query run; if that also finds nothing, the
                // method ends without setting a code.
                if (vMaiorDataDiario == null)
                {
                    vMaiorDataDiario = ctbLancamento.RetornaAnoMesDia(empresa, revenda, sende_origem, operacao, g_RLIA_DOCUMENTO, false)?.ParaData();

                    if (vMaiorDataDiario != null)
                    {
                        // When the daily book covering the date is already issued, DiarioEmitido
                        // sets code 9 and nothing is changed.
                        if (!DiarioEmitido(empresa, revenda, (DateTime)vMaiorDataDiario))
                        {

                            //atualiza CTB_SALANT_MES
                            List<DadosCTBLancamentoAux> lancamentos = ctbLancamento.ObtemListaCtbLancamento(empresa, revenda, sende_origem, operacao, g_RLIA_DOCUMENTO);

                            if (lancamentos != null)
                            {
                                foreach (DadosCTBLancamentoAux itemLancamento in lancamentos)
                                {
                                    //BUSCA LANCAMENTOS DIVISIVEIS (DESPESA/RECEITA)
                                    if (ctbSalantMesModulo.VerificaMesSumarizado(itemLancamento.AnoMes, itemLancamento.Empresa, itemLancamento.Revenda))
                                    {
                                        List<CtbLancamentoDivididoAux> lancamentosDivididos = ctbDivididoModulo.ObtemListaLancamentoDividido(itemLancamento.Empresa, itemLancamento.Revenda, itemLancamento.AnoMes, vMaiorDataDiario);

                                        foreach (CtbLancamentoDivididoAux item in lancamentosDivididos)
                                        {
                                            codigoTipoIntegracao = item.TipoItem.ToString();

                                            if (!string.IsNullOrEmpty(item.ModalidadeOperacao.ToString()))
                                            {
                                                tipoTransacao = item.ModalidadeOperacao.ToString();
                                            }
                                            else
                                            {
                                                tipoTransacao = "";
                                            }

                                            // A null nullable prints as empty text, so each of
                                            // these checks maps a missing division to null and
                                            // keeps a present one.
                                            revenda_divisao = !string.IsNullOrEmpty(item.RevendaDivisao.ToString()) ? item.RevendaDivisao.Value : null;
                                            centro_custo = !string.IsNullOrEmpty(item.CentroCusto.ToString()) ? (int?)item.CentroCusto : null;
                                            fonte = !string.IsNullOrEmpty(item.Fonte.ToString()) ? (int?)item.Fonte : null;
                                            categoria = !string.IsNullOrEmpty(item.Categoria.ToString()) ? (int?)item.Categoria : null;
                                            secao_oficina = !string.IsNullOrEmpty(item.SecaoOficina.ToString()) ? (int?)item.SecaoOficina : null;
                                            // First tries the update without division detail
                                            // ("L"); only if that returns false does it retry with
                                            // the divisions ("D"). When both fail, the exception
                                            // is caught below and becomes code 5, and undoing
                                            // changes already made is left to the caller's
                                            // transaction.
                                            if (!ctbSalantMesModulo.AtualizaSaldoSumarizado("L", "E", "", "", itemLancamento.Conta, itemLancamento.Natureza.ToString(),
                                                item.Empresa, item.Revenda, item.AnoMes, null, null, null, null, null, item.ValDivisao, transaction))
                                            {
                                                if (!ctbSalantMesModulo.AtualizaSaldoSumarizado("D", "E", sende_origem, tipoTransacao, itemLancamento.Conta, itemLancamento.Natureza.ToString(),
                                                    item.Empresa, item.Revenda, item.AnoMes, centro_custo, fonte, categoria, secao_oficina, revenda_divisao, item.ValDivisao, transaction))
                                                {
                                                    throw new BeltaroException("Erro ao atualizar saldo.", null, 412);
                                                }
                                            }
                                        }
                                    }

                                    //DELETA OBJETO AUXILIAR DOS DIVIDIDOS (DESPESA/RECEITA)
                                    ctbDivididoModulo.DeletaLancamentoDividido(itemLancamento.Empresa, itemLancamento.Revenda, itemLancamento.AnoMes, itemLancamento.Lancamento, transaction);
                                }
                            }

                            // The origin entries are updated before the operation's own entries
                            // are deleted, using the same type and filter fragment.
                            ctbLancamento.AlteraCtbLancamentoOrigem(empresa, revenda, tipo, operacao, g_RLIA_DOCUMENTO, transaction);

                            ctbLancamento.DeletaCtbLancamento(empresa, revenda, tipo, operacao, g_RLIA_DOCUMENTO, transaction);
                        }
                    }
                }
                else
                {
                    CodigoErroIntegracao = 11;
                }
            }
            catch
            {
                CodigoErroIntegracao = 5;
            }
        }
    }
}
