/*
 * Reads and writes the lines of a vehicle pricing formula in VEI_FORMULA_LINHA, each line keyed by
 * company, formula and line number. Reads return either a single incidence character, the active
 * cost lines, or every column of every line. Writes either insert one line from a model or copy
 * all lines of a formula from one company to another in a single INSERT ... SELECT. Apart from
 * ObterIncidencia, which goes through Conexao.GetInstance(), every method uses the DbContext
 * supplied to the base class. The insert and copy methods accept an optional transaction so they
 * can join a caller's unit of work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiFormulaLinhaModulo : BaseModulo
    {
        /// <summary>
        /// Construtor da classe VeiFormulaLinhaModulo
        /// </summary>
        public VeiFormulaLinhaModulo() : this(null) { }

        /// <summary>
        /// Construtor da classe VeiFormulaLinhaModulo
        /// </summary>
        /// <param name="dbContext"></param>
        public VeiFormulaLinhaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns the INCIDENCIA of a type 'B' line of the formula, but only when that value is
        /// '(', ')' or '['. It returns null when there is no such line or the value is empty.
        /// </summary>
        public char? ObterIncidencia(int Empresa, string Formula)
        {
            try
            {
                char? retorno = null;

                // Doubles every apostrophe so that the formula text stays inside the quoted
                // literal below. A null Formula stays null and interpolates as nothing, giving
                // FORMULA = ''.
                string formulaSegura = Formula?.Replace("'", "''");

                // Empresa is interpolated as a number and the formula as a quoted string. With no
                // ORDER BY, which of several matching lines is read first is left to the database.
                string sql = $@" select INCIDENCIA 
                                   from VEI_FORMULA_LINHA
                                  where EMPRESA = {Empresa}
                                    and FORMULA = '{formulaSegura}'
                                    and (INCIDENCIA = '(' or INCIDENCIA = ')' or INCIDENCIA = '[')
                                    and TIPO = 'B'";
                var res = Conexao.GetInstance().GetData(sql);

                // The emptiness check prevents converting an empty or DBNull value
                // (DBNull.ToString() gives an empty string), so those cases fall through and
                // return null.
                if (res.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(res.Tables[0].Rows[0]["INCIDENCIA"].ToString()))
                {
                    // Converted with the ToChar extension. Only the first row of the result is
                    // considered.
                    retorno = res.Tables[0].Rows[0]["INCIDENCIA"].ToString().ToChar(); ;
                }

                return retorno;
            }
            catch (Exception ex)
            {
                // The database error is rethrown as a plain Exception, keeping only its message
                // after the table-specific prefix.
                throw new Exception("Falha ao obter incidencia da tabela VEI_FORMULA_LINHA. " + ex.Message);
            }
        }

        /// <summary>
        /// Método responsável por listar a fórmula do veículo
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="formula"></param>
        /// <returns></returns>
        public List<VeiculoFormulaCusteioModel> ListarVeiculoFormulaCusteio(int empresa, string formula)
        {
            string commandSql = $@"SELECT ROW_NUMBER() OVER(ORDER BY DES_LINHA_FORMULA) AS Sequencia,
                                       FL.FORMULA Formula, 
                                       FL.LINHA_FORMULA LinhaFormula,  
                                       FL.DES_LINHA_FORMULA Descricao, 
                                       FL.CUSTO_TOTAL CustoTotal, 
                                       FL.LUCRO_BRUTO LucroBruto, 
                                       FL.MARGEM_CONTRIBUICAO MargemContribuicao, 
                                       FL.PRECO_VISTA PrecoVista, 
					                   FL.PERCENTUAL Percentual, 
					                   FL.VALOR_FIXO ValorFixo, 
					                   FL.REFERENCIA Referencia, 
					                   FL.CONSIDERAR_DEFLACAO ConsiderarDeflacao, 
					                   FL.INCIDENCIA Incidencia, 
					                   FL.CUSTO_CONTABIL CustoContabil, 
					                   FL.BASE_FINANCEIRO BaseFinanceira, 
					                   FL.COMISSAO Comissao, 
					                   FL.INDICE Indice, 
					                   FL.STATUS Status, 
					                   FL.TIPO Tipo, 
					                   FL.DIAS_ADICIONAIS_VENDA DiasAdicionaisVenda 
                                  FROM VEI_FORMULA_LINHA FL
                                 WHERE FL.EMPRESA  = :empresa 
                                   AND FL.FORMULA  = :formula 
                                   AND FL.STATUS = 'A' 
                                   AND ((FL.TIPO = 'N') OR (TIPO = 'E'))
                                   ORDER BY FL.LINHA_FORMULA";

            // The anonymous object's property names empresa and formula bind to :empresa and
            // :formula by name.
            return DbContext.ObterLista<VeiculoFormulaCusteioModel>(commandSql, new { empresa, formula });
        }

        /// <summary>
        /// Método responsável por inserir fórmula linha
        /// </summary>
        /// <param name="formulaLinha"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string InserirVeiFormulaLinha(VeiFormulaLinhaModel formulaLinha, IDbTransaction transaction = null)
        {
            // Column-to-property mapping is not one-to-one by name: DES_LINHA_FORMULA takes
            // Descricao and BASE_FINANCEIRO takes BaseFinanceira. Renaming those properties breaks
            // the binding. Columns not listed here, such as DIA and TIPO_VALOR, are not set by
            // this insert.
            string sql = $@"INSERT INTO VEI_FORMULA_LINHA (
                                            EMPRESA,
                                            FORMULA, 
                                            LINHA_FORMULA,  
                                            DES_LINHA_FORMULA, 
                                            CUSTO_TOTAL, 
                                            LUCRO_BRUTO, 
                                            MARGEM_CONTRIBUICAO,  
					                        PERCENTUAL,
                                            PRECO_VISTA, 
					                        VALOR_FIXO, 
					                        REFERENCIA, 
					                        CONSIDERAR_DEFLACAO, 
					                        INCIDENCIA,
                                            CUSTO_CONTABIL,
                                            BASE_FINANCEIRO,
                                            COMISSAO,
					                        INDICE, 
					                        STATUS, 
					                        TIPO, 
					                        DIAS_ADICIONAIS_VENDA) VALUES (
                                            :Empresa,
                                            :Formula,
                                            :LinhaFormula,
                                            :Descricao,
                                            :CustoTotal,
                                            :LucroBruto,
                                            :MargemContribuicao,
                                            :Percentual,
                                            :PrecoVista,
                                            :ValorFixo,
                                            :Referencia,
                                            :ConsiderarDeflacao,
                                            :Incidencia,
                                            :CustoContabil,
                                            :BaseFinanceira,
                                            :Comissao,
                                            :Indice,
                                            :Status,
                                            :Tipo,
                                            :DiasAdicionaisVenda)";

            // Any failure propagates straight from Execute, so the success text below is returned
            // only after the row has been written.
            DbContext.Execute(sql, formulaLinha, transaction);
            // A fixed confirmation string rather than any generated key. The line number comes
            // from the caller's LinhaFormula.
            return "Fórmula Linha inserida com sucesso.";
        }

        /// <summary>
        /// Método responsável por obter fórmula linha
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="formula"></param>
        /// <param name="dbTransaction"></param>
        /// <returns></returns>
        public List<FormulaLinhaCompartilhado> ObterFormulaLinha(int empresa, string formula, IDbTransaction dbTransaction = null)
        {
            // Unlike ListarVeiculoFormulaCusteio, this returns every line of the formula
            // regardless of STATUS or TIPO, with the full column set, ordered by line number.
            string sql = $@"SELECT 
								EMPRESA Empresa,
								FORMULA Formula,
								LINHA_FORMULA LinhaFormula,
								DES_LINHA_FORMULA DesLinhaFormula,
								REFERENCIA Referencia,
								INCIDENCIA Incidencia,
								STATUS Status,
								CUSTO_CONTABIL CustoContabil,
								BASE_FINANCEIRO BaseFinanceiro,
								PRECO_VISTA PrecoVista,
								CUSTO_TOTAL CustoTotal,
								MARGEM_CONTRIBUICAO MargemContribuicao,
								LUCRO_BRUTO LucroBruto,
								COMISSAO Comissao,
								DIA Dia,
								PERCENTUAL Percentual,
								VALOR_FIXO ValorFixo,
								INDICE Indice,
								TIPO Tipo,
								TIPO_VALOR TipoValor,
								GERAR_TITULO GerarTitulo,
								PREVISAO Previsao,
								DIAS_VECTO DiasVecto,
								REVENDA_ORIGEM RevendaOrigem,
								ORIGEM Origem,
								CLIENTE Cliente,
								TIPO_RETORNO TipoRetorno,
								DIAS_ADICIONAIS_VENDA DiasAdicionaisVenda,
								TIPO_VECTO TipoVecto,
								TRANS_VENDA_INTERNA TransVendaInterna,
								EXCLUI_TITULO_NA_DEVOLUCAO ExcluiTituloNaDevolucao,
								GERAR_TITULO_PARA_FI GerarTituloParaFi,
								SOMA_SERVICOS_VENDA_INTERNA SomaServicosVendaInterna,
								TIPO_TRANSACAO TipoTransacao,
								GRUPO_BONUS GrupoBonus,
								TITULO_INDIVIDUAL_BONUS TituloIndividualBonus,
								GERAR_TITULO_VALOR_NEGATIVO GerarTituloValorNegativo,
								CONSIDERAR_DEFLACAO ConsiderarDeflacao,
								CALCULA_ISSQN CalculaIssqn,
								SOMA_ICMS_PARTILHA SomaIcmsPartilha,
								SOMA_OUTRAS_DESPESAS SomaOutrasDespesas,
								NAO_CONSIDERAR_ICMS_SEG_CONT NaoConsiderarIcmsSegCont,
								COD_BONUS CodBonus
					FROM VEI_FORMULA_LINHA
                    where EMPRESA = :empresa and FORMULA = :formula order by LINHA_FORMULA";

            // Passing dbTransaction lets the read see rows written earlier in the same
            // transaction, for example lines just copied by InsereFormulaLinhaAgendamento.
            return DbContext.ObterLista<FormulaLinhaCompartilhado>(sql, new { empresa, formula }, transaction: dbTransaction);
        }

        /// <summary>
        /// Método responsável por inserir as linhas da fórmula agendamento
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="empresaModeloVeiculo"></param>
        /// <param name="formula"></param>
        public void InsereFormulaLinhaAgendamento(int empresa, int empresaModeloVeiculo, string formula, IDbTransaction transaction = null)
        {
            // Copies every line of the formula from company empresaModeloVeiculo into company
            // empresa, replacing only EMPRESA and keeping the formula code and line numbers. Only
            // the listed columns are copied; others such as TIPO_VALOR or DIAS_ADICIONAIS_VENDA
            // are not set by this insert. If the source company has no lines for the formula,
            // nothing is inserted and no error is raised.
            DbContext.Execute(@"INSERT INTO VEI_FORMULA_LINHA (
                                            EMPRESA,
                                            FORMULA, 
                                            LINHA_FORMULA,  
                                            DES_LINHA_FORMULA, 
                                            REFERENCIA,
                                            INCIDENCIA,
                                            STATUS,
                                            CUSTO_CONTABIL,
                                            BASE_FINANCEIRO,
                                            CUSTO_TOTAL, 
                                            MARGEM_CONTRIBUICAO,  
                                            LUCRO_BRUTO, 
                                            COMISSAO,
                                            DIA,
					                        PERCENTUAL,
                                            VALOR_FIXO, 
                                            INDICE,
                                            TIPO,
                                            GERAR_TITULO,
                                            PREVISAO,
                                            DIAS_VECTO,
                                            CLIENTE,
                                            PRECO_VISTA, 
                                            REVENDA_ORIGEM,
                                            ORIGEM)
					 SELECT :empresa, FORMULA, LINHA_FORMULA, DES_LINHA_FORMULA, REFERENCIA,
                                            INCIDENCIA, STATUS, CUSTO_CONTABIL, BASE_FINANCEIRO, CUSTO_TOTAL,
                                            MARGEM_CONTRIBUICAO, LUCRO_BRUTO, COMISSAO, DIA, PERCENTUAL, VALOR_FIXO,
                                            INDICE, TIPO, GERAR_TITULO, PREVISAO, DIAS_VECTO, CLIENTE, PRECO_VISTA,
                                            REVENDA_ORIGEM, ORIGEM
                                       from VEI_FORMULA_LINHA
                                      where EMPRESA = :empresaModeloVeiculo
                                        and FORMULA = :formula", new { empresa, empresaModeloVeiculo, formula }, transaction);
        }
    }
}
