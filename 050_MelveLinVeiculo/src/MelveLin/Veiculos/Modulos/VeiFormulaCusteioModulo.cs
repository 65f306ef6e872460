/*
 * Reads and writes costing formulas, their lines, the ranges of each line and the bonus table. All
 * access goes through the inherited DbContext, with named :parameters bound from the request
 * objects by property name. Each write validates first where a validator exists, then runs either
 * one statement or a child-first transaction, and records a change log through _funcoesGerais only
 * after a positive row count. Updates find the row by its original key, so key values can change.
 * The other methods configure and run SelRegistro lookups or return fixed code lists.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Veiculos.Modulos
{
    /// <summary>
    /// Costing formulas (VEI_FORMULA_CUSTEIO), their lines (VEI_FORMULA_LINHA), the ranges of a
    /// line (VEI_FORMULA_LINHA_PER) and the bonus table the lines point to (VEI_TABELA_BONUS).
    /// </summary>
    public class VeiFormulaCusteioModulo : BaseModulo
    {
        FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Passes a null context to BaseModulo. The other constructor lets a caller hand in its own
        /// IMelveLinDbContext.
        /// </summary>
        public VeiFormulaCusteioModulo() : this(null) { }

        public VeiFormulaCusteioModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #region Fórmula de custeio

        /// <summary>
        /// The column aliases match the property names of the mapped types. The text ends with a
        /// space, and callers append their own WHERE and ORDER BY; the other SELECT_ constants
        /// follow the same pattern.
        /// </summary>
        private const string SELECT_FORMULA_CUSTEIO = @"SELECT EMPRESA Empresa,
                                                               FORMULA Formula,
                                                               DES_FORMULA DesFormula,
                                                               INATIVO_CONSULTAS InativoConsultas
                                                          FROM VEI_FORMULA_CUSTEIO ";

        public List<RetornoFormulaCusteio> GetVeiFormulaCusteio(int empresa)
        {
            // Returns all formulas of the company, including those flagged inactive for
            // consultation, ordered by code.
            return DbContext.ObterLista<RetornoFormulaCusteio>(SELECT_FORMULA_CUSTEIO + " WHERE EMPRESA = :empresa ORDER BY FORMULA", new { empresa });
        }

        /// <summary>
        /// Code and description of the company's formulas that are not marked inactive for
        /// consultation, to fill a combo.
        /// </summary>
        public List<ComboFormulaCusteioModel> RetornaComboFormulaCusteio(int empresa)
        {
            // COALESCE reads a null INATIVO_CONSULTAS as 'N', so a formula that was never flagged
            // counts as active; only an explicit non-'N' value hides it.
            const string sql = @"SELECT FORMULA Formula,
                                        DES_FORMULA DesFormula
                                   FROM VEI_FORMULA_CUSTEIO
                                  WHERE EMPRESA = :empresa
                                    AND COALESCE(INATIVO_CONSULTAS, 'N') = 'N'
                                  ORDER BY DES_FORMULA";

            return DbContext.ObterLista<ComboFormulaCusteioModel>(sql, new { empresa });
        }

        public string InsertVeiFormulaCusteio(RequestFormulaCusteio request)
        {
            // Validation runs before any database access, so a blank code or description fails
            // with code 412 and nothing is read or written.
            ValidaFormulaCusteio(request);

            // Company plus code must be unique. An existing pair is refused with code 412 before
            // the insert runs.
            if (DbContext.ObterScalar<int>("SELECT COUNT(*) FROM VEI_FORMULA_CUSTEIO WHERE EMPRESA = :Empresa AND FORMULA = :Formula", new { request.Empresa, request.Formula }) > 0)
                throw new BeltaroException($"Já existe a fórmula de custeio [{request.Formula}] nesta empresa.", new StackTrace(true), 412);

            const string sql = @"INSERT INTO VEI_FORMULA_CUSTEIO (EMPRESA, FORMULA, DES_FORMULA, INATIVO_CONSULTAS)
                                 VALUES (:Empresa, :Formula, :DesFormula, :InativoConsultas)";

            // Execute returns the affected row count. The log is written only when a row went in,
            // and it gets the request as both old and new value because there is no previous
            // state.
            if (DbContext.Execute(sql, request) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "I", "VEI_FORMULA_CUSTEIO", $"{request.Empresa}-{request.Formula}", request, request);
                return "Registro gravado com sucesso";
            }

            // The result is text in every case, so callers tell a no-op apart from a success by
            // the message.
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The record is found by its original key, so the body may carry a new formula code.
        /// </summary>
        public string UpdateVeiFormulaCusteio(string originalFormula, RequestFormulaCusteio request)
        {
            // The new values are validated before the old row is read.
            ValidaFormulaCusteio(request);

            // The old row is read first, for the log. If the original key does not exist this is
            // null, the update touches no row, and the method returns the "nothing updated"
            // message without logging.
            var antigo = DbContext.Obter<RetornoFormulaCusteio>(SELECT_FORMULA_CUSTEIO + " WHERE EMPRESA = :Empresa AND FORMULA = :OriginalFormula", new { request.Empresa, OriginalFormula = originalFormula });

            const string sql = @"UPDATE VEI_FORMULA_CUSTEIO
                                    SET FORMULA = :Formula,
                                        DES_FORMULA = :DesFormula,
                                        INATIVO_CONSULTAS = :InativoConsultas
                                  WHERE EMPRESA = :Empresa
                                    AND FORMULA = :OriginalFormula";

            try
            {
                // The parameters come from an anonymous object because OriginalFormula is not a
                // request property. Setting FORMULA to a new code renames the formula in this
                // table only; rows in the line and range tables keep the old code.
                if (DbContext.Execute(sql, new { request.Empresa, request.Formula, request.DesFormula, request.InativoConsultas, OriginalFormula = originalFormula }) > 0)
                {
                    // The log key uses the new code, so after a rename it differs from the key of
                    // this formula's earlier entries.
                    _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "A", "VEI_FORMULA_CUSTEIO", $"{request.Empresa}-{request.Formula}", antigo, request);
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any exception from the update is wrapped with code 500, and the original
                // exception text is kept as the second argument.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_FORMULA_CUSTEIO'. Verifique se a fórmula está em uso, ou se há alguma FK vinculada.", ex.ToString(), new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Deletes the formula together with its lines and their ranges, in one transaction.
        /// </summary>
        public string DeleteVeiFormulaCusteio(ObjetoDeleteCusteio request)
        {
            // A missing formula returns the "nothing deleted" message without opening a
            // transaction. An existing one becomes the old value for the log.
            var antigo = DbContext.Obter<RetornoFormulaCusteio>(SELECT_FORMULA_CUSTEIO + " WHERE EMPRESA = :Empresa AND FORMULA = :Formula", new { request.Empresa, request.Formula });
            if (antigo == null)
                return "Nenhum registro foi excluído.";

            var parametros = new { request.Empresa, request.Formula };
            // The deletes run children first (ranges, then lines, then the formula) inside one
            // transaction. Rows that refer to the formula are therefore gone before it is removed,
            // and a failure at any step rolls back all three.
            var transaction = DbContext.IniciaTransacao();
            try
            {
                DbContext.Execute("DELETE FROM VEI_FORMULA_LINHA_PER WHERE EMPRESA = :Empresa AND FORMULA = :Formula", parametros, transaction);
                DbContext.Execute("DELETE FROM VEI_FORMULA_LINHA WHERE EMPRESA = :Empresa AND FORMULA = :Formula", parametros, transaction);
                // Only this count reaches the message, so deleting a formula with five lines still
                // reports "1 registro(s) excluído(s) com sucesso".
                var result = DbContext.Execute("DELETE FROM VEI_FORMULA_CUSTEIO WHERE EMPRESA = :Empresa AND FORMULA = :Formula", parametros, transaction);
                DbContext.FazCommit(transaction);

                // The log is written after the commit, with the row read before the delete as both
                // values.
                _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "E", "VEI_FORMULA_CUSTEIO", $"{request.Empresa}-{request.Formula}", antigo, antigo);
                return result.ToString() + " registro(s) excluído(s) com sucesso";
            }
            catch (Exception ex)
            {
                // The rollback undoes whichever of the three deletes had already run; the wrapper
                // keeps the exception text and uses code 500.
                DbContext.FazRollback(transaction);
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_FORMULA_CUSTEIO'. Verifique se a fórmula está em uso por modelos ou veículos.", ex.ToString(), new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Copies a formula of the vehicle model's company into the company of the appointment,
        /// when it is not there yet.
        /// </summary>
        public void InsereFormulaCusteioAgendamento(int empresa, int empresaModeloVeiculo, string formula, IDbTransaction transaction = null)
        {
            // INSERT ... SELECT copies only the formula row, re-keyed to the target company; its
            // lines and ranges are not copied. Because of NOT EXISTS, a second call inserts
            // nothing, and a missing source formula also inserts nothing; neither case raises an
            // error.
            const string sql = @"INSERT INTO VEI_FORMULA_CUSTEIO (EMPRESA, FORMULA, DES_FORMULA, INATIVO_CONSULTAS)
                                 SELECT :empresa, FORMULA, DES_FORMULA, INATIVO_CONSULTAS
                                   FROM VEI_FORMULA_CUSTEIO VFC
                                  WHERE VFC.EMPRESA = :empresaModeloVeiculo
                                    AND VFC.FORMULA = :formula
                                    AND NOT EXISTS (SELECT 1
                                                      FROM VEI_FORMULA_CUSTEIO VFC2
                                                     WHERE VFC2.EMPRESA = :empresa
                                                       AND VFC2.FORMULA = VFC.FORMULA)";

            // The optional transaction lets the copy run inside a caller's unit of work.
            DbContext.Execute(sql, new { empresa, empresaModeloVeiculo, formula }, transaction);
        }

        public SelRegistro SelRegistroFormulaCusteio(SelRegistroFormulaCusteioRequest pFiltro, bool multiplaEscolha)
        {
            // Searches all of the company's formulas; whether several can be picked is left to the
            // caller.
            return MontaSelRegistroFormulaCusteio(pFiltro, multiplaEscolha, false);
        }

        /// <summary>
        /// Same search, without the formulas marked inactive for consultation.
        /// </summary>
        public SelRegistro SelRegistroFormulaCusteioAtivos(SelRegistroFormulaCusteioRequest pFiltro)
        {
            // Always single choice, and only formulas not flagged inactive.
            return MontaSelRegistroFormulaCusteio(pFiltro, false, true);
        }

        private static SelRegistro MontaSelRegistroFormulaCusteio(SelRegistroFormulaCusteioRequest pFiltro, bool multiplaEscolha, bool somenteAtivos)
        {
            // The key is a string code, so fChaveTipoString is true. Fields within a record are
            // separated by '.', and records by ','.
            var sel = new SelRegistro();
            sel.fChaveTipoString = true;
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.fCampoChave = "Fórmula";
            sel.fCampoDescricao = "Descrição";
            sel.Colunas = new string[] { "Fórmula", "Descrição" };
            // The inactive filter goes in before ORDER BY. Both pieces are constants, so no
            // request text enters the SQL; with somenteAtivos false the query ends in "WHERE
            // EMPRESA = :Empresa  ORDER BY FORMULA".
            sel.fCommandText = @"SELECT FORMULA, DES_FORMULA
                                   FROM VEI_FORMULA_CUSTEIO
                                  WHERE EMPRESA = :Empresa "
                               + (somenteAtivos ? " AND COALESCE(INATIVO_CONSULTAS, 'N') = 'N' " : "")
                               + " ORDER BY FORMULA";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = multiplaEscolha;
            sel.fSelecionados = pFiltro.Selecionados;
            // pFiltro supplies both the preselected keys and the bind object that fills :Empresa.
            sel.Parameters = pFiltro;
            // execute() runs only after every setting is in place, and the filled object is
            // returned.
            sel.execute();
            return sel;
        }

        private static void ValidaFormulaCusteio(RequestFormulaCusteio request)
        {
            // The null test comes first, so the description check that follows cannot fail on a
            // null request. Both failures use code 412.
            if (request == null || string.IsNullOrWhiteSpace(request.Formula))
                throw new BeltaroException("A fórmula deve ser informada.", new StackTrace(true), 412);
            if (string.IsNullOrWhiteSpace(request.DesFormula))
                throw new BeltaroException("A descrição da fórmula deve ser informada.", new StackTrace(true), 412);
        }

        #endregion

        #region Linhas da fórmula

        /// <summary>
        /// Lists every line column under its RequestFormula property name. A new column has to be
        /// added here, in COLUNAS_FORMULA_LINHA and in both lists of the insert; otherwise reads,
        /// updates and inserts will disagree.
        /// </summary>
        private const string SELECT_FORMULA_LINHA = @"SELECT EMPRESA Empresa,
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
                                                        FROM VEI_FORMULA_LINHA ";

        /// <summary>
        /// A SET fragment for the non-key columns, spliced into the line update after the FORMULA
        /// and LINHA_FORMULA assignments. Each :Name must match a RequestFormula property, because
        /// the parameters are built from the request.
        /// </summary>
        private const string COLUNAS_FORMULA_LINHA = @"DES_LINHA_FORMULA = :DesLinhaFormula,
                                                       REFERENCIA = :Referencia,
                                                       INCIDENCIA = :Incidencia,
                                                       STATUS = :Status,
                                                       CUSTO_CONTABIL = :CustoContabil,
                                                       BASE_FINANCEIRO = :BaseFinanceiro,
                                                       PRECO_VISTA = :PrecoVista,
                                                       CUSTO_TOTAL = :CustoTotal,
                                                       MARGEM_CONTRIBUICAO = :MargemContribuicao,
                                                       LUCRO_BRUTO = :LucroBruto,
                                                       COMISSAO = :Comissao,
                                                       DIA = :Dia,
                                                       PERCENTUAL = :Percentual,
                                                       VALOR_FIXO = :ValorFixo,
                                                       INDICE = :Indice,
                                                       TIPO = :Tipo,
                                                       TIPO_VALOR = :TipoValor,
                                                       GERAR_TITULO = :GerarTitulo,
                                                       PREVISAO = :Previsao,
                                                       DIAS_VECTO = :DiasVecto,
                                                       REVENDA_ORIGEM = :RevendaOrigem,
                                                       ORIGEM = :Origem,
                                                       CLIENTE = :Cliente,
                                                       TIPO_RETORNO = :TipoRetorno,
                                                       DIAS_ADICIONAIS_VENDA = :DiasAdicionaisVenda,
                                                       TIPO_VECTO = :TipoVecto,
                                                       TRANS_VENDA_INTERNA = :TransVendaInterna,
                                                       EXCLUI_TITULO_NA_DEVOLUCAO = :ExcluiTituloNaDevolucao,
                                                       GERAR_TITULO_PARA_FI = :GerarTituloParaFi,
                                                       SOMA_SERVICOS_VENDA_INTERNA = :SomaServicosVendaInterna,
                                                       TIPO_TRANSACAO = :TipoTransacao,
                                                       GRUPO_BONUS = :GrupoBonus,
                                                       TITULO_INDIVIDUAL_BONUS = :TituloIndividualBonus,
                                                       GERAR_TITULO_VALOR_NEGATIVO = :GerarTituloValorNegativo,
                                                       CONSIDERAR_DEFLACAO = :ConsiderarDeflacao,
                                                       CALCULA_ISSQN = :CalculaIssqn,
                                                       SOMA_ICMS_PARTILHA = :SomaIcmsPartilha,
                                                       SOMA_OUTRAS_DESPESAS = :SomaOutrasDespesas,
                                                       NAO_CONSIDERAR_ICMS_SEG_CONT = :NaoConsiderarIcmsSegCont,
                                                       COD_BONUS = :CodBonus";

        public List<RequestFormula> GetLinhasFormula(int empresa, string formula)
        {
            // Returns the lines of one formula in line-number order.
            return DbContext.ObterLista<RequestFormula>(SELECT_FORMULA_LINHA + " WHERE EMPRESA = :empresa AND FORMULA = :formula ORDER BY LINHA_FORMULA", new { empresa, formula });
        }

        public string InserirVeiFormulaLinha(RequestFormula request)
        {
            // A blank formula code or line description is refused with 412 before the duplicate
            // check.
            ValidaFormulaLinha(request);

            // A line number is unique within company plus formula; a number already in use is
            // refused with 412.
            if (DbContext.ObterScalar<int>("SELECT COUNT(*) FROM VEI_FORMULA_LINHA WHERE EMPRESA = :Empresa AND FORMULA = :Formula AND LINHA_FORMULA = :LinhaFormula",
                                           new { request.Empresa, request.Formula, request.LinhaFormula }) > 0)
                throw new BeltaroException($"Já existe a linha [{request.LinhaFormula}] na fórmula [{request.Formula}].", new StackTrace(true), 412);

            const string sql = @"INSERT INTO VEI_FORMULA_LINHA (
                                        EMPRESA, FORMULA, LINHA_FORMULA, DES_LINHA_FORMULA, REFERENCIA, INCIDENCIA, STATUS,
                                        CUSTO_CONTABIL, BASE_FINANCEIRO, PRECO_VISTA, CUSTO_TOTAL, MARGEM_CONTRIBUICAO, LUCRO_BRUTO,
                                        COMISSAO, DIA, PERCENTUAL, VALOR_FIXO, INDICE, TIPO, TIPO_VALOR, GERAR_TITULO, PREVISAO,
                                        DIAS_VECTO, REVENDA_ORIGEM, ORIGEM, CLIENTE, TIPO_RETORNO, DIAS_ADICIONAIS_VENDA, TIPO_VECTO,
                                        TRANS_VENDA_INTERNA, EXCLUI_TITULO_NA_DEVOLUCAO, GERAR_TITULO_PARA_FI, SOMA_SERVICOS_VENDA_INTERNA,
                                        TIPO_TRANSACAO, GRUPO_BONUS, TITULO_INDIVIDUAL_BONUS, GERAR_TITULO_VALOR_NEGATIVO,
                                        CONSIDERAR_DEFLACAO, CALCULA_ISSQN, SOMA_ICMS_PARTILHA, SOMA_OUTRAS_DESPESAS,
                                        NAO_CONSIDERAR_ICMS_SEG_CONT, COD_BONUS)
                                 VALUES (
                                        :Empresa, :Formula, :LinhaFormula, :DesLinhaFormula, :Referencia, :Incidencia, :Status,
                                        :CustoContabil, :BaseFinanceiro, :PrecoVista, :CustoTotal, :MargemContribuicao, :LucroBruto,
                                        :Comissao, :Dia, :Percentual, :ValorFixo, :Indice, :Tipo, :TipoValor, :GerarTitulo, :Previsao,
                                        :DiasVecto, :RevendaOrigem, :Origem, :Cliente, :TipoRetorno, :DiasAdicionaisVenda, :TipoVecto,
                                        :TransVendaInterna, :ExcluiTituloNaDevolucao, :GerarTituloParaFi, :SomaServicosVendaInterna,
                                        :TipoTransacao, :GrupoBonus, :TituloIndividualBonus, :GerarTituloValorNegativo,
                                        :ConsiderarDeflacao, :CalculaIssqn, :SomaIcmsPartilha, :SomaOutrasDespesas,
                                        :NaoConsiderarIcmsSegCont, :CodBonus)";

            // The whole request is the bind object, so each :Name in the statement is read from
            // the property of the same name.
            if (DbContext.Execute(sql, request) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "I", "VEI_FORMULA_LINHA", $"{request.Empresa}-{request.Formula}-{request.LinhaFormula}", request, request);
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The line is found by its original formula and line number; the body may carry new ones.
        /// </summary>
        public string UpdateVeiFormulaLinha(string originalFormula, int originalLinha, RequestFormula request)
        {
            // The new values are validated before the old line is read for the log.
            ValidaFormulaLinha(request);

            var antigo = DbContext.Obter<RequestFormula>(SELECT_FORMULA_LINHA + " WHERE EMPRESA = :Empresa AND FORMULA = :OriginalFormula AND LINHA_FORMULA = :OriginalLinha",
                                                         new { request.Empresa, OriginalFormula = originalFormula, OriginalLinha = originalLinha });

            // DynamicParameters takes every request property and then adds the two original-key
            // names, which the request type does not have. An anonymous object would have to list
            // every column again.
            var parametros = new Dapper.DynamicParameters(request);
            parametros.Add("OriginalFormula", originalFormula);
            parametros.Add("OriginalLinha", originalLinha);

            // The interpolation only inserts the constant COLUNAS_FORMULA_LINHA, and values still
            // travel as bind parameters. Because the WHERE uses the original key, moving a line to
            // another number or formula takes a single statement.
            var sql = $@"UPDATE VEI_FORMULA_LINHA
                            SET FORMULA = :Formula,
                                LINHA_FORMULA = :LinhaFormula,
                                {COLUNAS_FORMULA_LINHA}
                          WHERE EMPRESA = :Empresa
                            AND FORMULA = :OriginalFormula
                            AND LINHA_FORMULA = :OriginalLinha";

            try
            {
                // Ranges keep the old formula and line, so the database may refuse a key change
                // while ranges exist. That exception, like any other here, is wrapped with code
                // 500 below.
                if (DbContext.Execute(sql, parametros) > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "A", "VEI_FORMULA_LINHA", $"{request.Empresa}-{request.Formula}-{request.LinhaFormula}", antigo, request);
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_FORMULA_LINHA'. Verifique se a linha possui faixas (VEI_FORMULA_LINHA_PER) vinculadas.", ex.ToString(), new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Deletes the line and its ranges.
        /// </summary>
        public string DeleteVeiFormulaLinha(ObjetoDeleteLinha request)
        {
            // One anonymous object serves the lookup and both deletes.
            var parametros = new { request.Empresa, request.Formula, request.LinhaFormula };
            var antigo = DbContext.Obter<RequestFormula>(SELECT_FORMULA_LINHA + " WHERE EMPRESA = :Empresa AND FORMULA = :Formula AND LINHA_FORMULA = :LinhaFormula", parametros);
            // A missing line returns the "nothing deleted" message before any transaction is
            // opened.
            if (antigo == null)
                return "Nenhum registro foi excluído.";

            var transaction = DbContext.IniciaTransacao();
            try
            {
                // Ranges are removed before the line, in one transaction; the reported count comes
                // from the line delete alone.
                DbContext.Execute("DELETE FROM VEI_FORMULA_LINHA_PER WHERE EMPRESA = :Empresa AND FORMULA = :Formula AND LINHA_FORMULA = :LinhaFormula", parametros, transaction);
                var result = DbContext.Execute("DELETE FROM VEI_FORMULA_LINHA WHERE EMPRESA = :Empresa AND FORMULA = :Formula AND LINHA_FORMULA = :LinhaFormula", parametros, transaction);
                DbContext.FazCommit(transaction);

                _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "E", "VEI_FORMULA_LINHA", $"{request.Empresa}-{request.Formula}-{request.LinhaFormula}", antigo, antigo);
                return result.ToString() + " registro(s) excluído(s) com sucesso";
            }
            catch (Exception ex)
            {
                // The rollback also restores the ranges if the line delete failed.
                DbContext.FazRollback(transaction);
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_FORMULA_LINHA'.", ex.ToString(), new StackTrace(true), 500);
            }
        }

        private static void ValidaFormulaLinha(RequestFormula request)
        {
            // Same rules as the formula: null or a blank code, then a blank description, each
            // refused with 412.
            if (request == null || string.IsNullOrWhiteSpace(request.Formula))
                throw new BeltaroException("A fórmula deve ser informada.", new StackTrace(true), 412);
            if (string.IsNullOrWhiteSpace(request.DesLinhaFormula))
                throw new BeltaroException("A descrição da linha deve ser informada.", new StackTrace(true), 412);
        }

        /// <summary>
        /// Code/description lists of the formula line fields whose codes the costing reads. The
        /// incidence list follows the codes VeiculoCompartilhadoModulo.BuscaIncidencia handles.
        /// </summary>
        public List<RetornaDescricaoEValores> RetornaListaDropDowns(string tipoDropDown)
        {
            // The name is trimmed and upper-cased, so " incidencia " and "Incidencia" both pick
            // the incidence list. Null becomes empty and falls to the default, which throws 412
            // quoting the name as it was received.
            switch ((tipoDropDown ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "INCIDENCIA":
                    // A new list is built on every call, so callers may change it. The second
                    // argument is the stored code and the first is its label, shown in this order;
                    // some codes, such as "BP" and "IFP", have more than one character.
                    return new List<RetornaDescricaoEValores>
                    {
                        new RetornaDescricaoEValores("Valor de venda", "V"),
                        new RetornaDescricaoEValores("Nota de entrada (A)", "A"),
                        new RetornaDescricaoEValores("Nota de entrada (C)", "C"),
                        new RetornaDescricaoEValores("Base financeiro", "B"),
                        new RetornaDescricaoEValores("Plano de capitalização", "P"),
                        new RetornaDescricaoEValores("Bônus da planilha", "BP"),
                        new RetornaDescricaoEValores("Bônus do veículo", "U"),
                        new RetornaDescricaoEValores("Outras despesas", "O"),
                        new RetornaDescricaoEValores("Retorno", "R"),
                        new RetornaDescricaoEValores("Desconto do lote (venda - nota de entrada)", "L"),
                        new RetornaDescricaoEValores("Nota de entrada (S)", "S"),
                        new RetornaDescricaoEValores("Preço público + frete + seguro + opcionais", "T"),
                        new RetornaDescricaoEValores("Nota de entrada (9)", "9"),
                        new RetornaDescricaoEValores("Nota de saída", "I"),
                        new RetornaDescricaoEValores("Nota de entrada (F)", "F"),
                        new RetornaDescricaoEValores("Frete de venda", "E"),
                        new RetornaDescricaoEValores("Valor de revisão", "M"),
                        new RetornaDescricaoEValores("Nota de entrada (1)", "1"),
                        new RetornaDescricaoEValores("Nota de entrada (2)", "2"),
                        new RetornaDescricaoEValores("Nota de entrada (3)", "3"),
                        new RetornaDescricaoEValores("Custo do veículo", "4"),
                        new RetornaDescricaoEValores("Retorno por tipo de retorno", "5"),
                        new RetornaDescricaoEValores("Base financeiro (6)", "6"),
                        new RetornaDescricaoEValores("Venda interna", "7"),
                        new RetornaDescricaoEValores("Rebate", "8"),
                        new RetornaDescricaoEValores("Nota de saída (N)", "N"),
                        new RetornaDescricaoEValores("Nota de saída (D)", "D"),
                        new RetornaDescricaoEValores("Nota de saída (Z)", "Z"),
                        new RetornaDescricaoEValores("Preço à vista", "Y"),
                        new RetornaDescricaoEValores("Nota de entrada (W)", "W"),
                        new RetornaDescricaoEValores("Nota de entrada (&)", "&"),
                        new RetornaDescricaoEValores("Subsídios", "J"),
                        new RetornaDescricaoEValores("Hold back", "H"),
                        new RetornaDescricaoEValores("Contribuição", "G"),
                        new RetornaDescricaoEValores("Floor plan", "Q"),
                        new RetornaDescricaoEValores("Comissão do vendedor", "X"),
                        new RetornaDescricaoEValores("Deflação do pagamento", "-"),
                        new RetornaDescricaoEValores("Bônus", "0"),
                        new RetornaDescricaoEValores("Nota de entrada (?)", "?"),
                        new RetornaDescricaoEValores("Nota de entrada (!)", "!"),
                        new RetornaDescricaoEValores(@"Nota de entrada (\)", @"\"),
                        new RetornaDescricaoEValores("Nota de saída ($)", "$"),
                        new RetornaDescricaoEValores("Nota de entrada (()", "("),
                        new RetornaDescricaoEValores("Nota de entrada ())", ")"),
                        new RetornaDescricaoEValores("Nota de entrada ([)", "["),
                        new RetornaDescricaoEValores("Nota de entrada (IFP)", "IFP"),
                        new RetornaDescricaoEValores("Lucro líquido", "K"),
                    };
                // STATUS and SIMNAO share the same Sim/Não list, with codes S and N.
                case "STATUS":
                case "SIMNAO":
                    return new List<RetornaDescricaoEValores>
                    {
                        new RetornaDescricaoEValores("Sim", "S"),
                        new RetornaDescricaoEValores("Não", "N"),
                    };
                default:
                    throw new BeltaroException($"Lista [{tipoDropDown}] não disponível.", new StackTrace(true), 412);
            }
        }

        #endregion

        #region Faixas da linha (VEI_FORMULA_LINHA_PER)

        /// <summary>
        /// A range row is keyed by company, formula, line and CONTADOR; the aliases match
        /// VeiFormulaLinhaPer.
        /// </summary>
        private const string SELECT_FORMULA_LINHA_PER = @"SELECT EMPRESA Empresa,
                                                                 FORMULA Formula,
                                                                 LINHA_FORMULA LinhaFormula,
                                                                 CONTADOR Contador,
                                                                 LIMITE_INICIAL LimiteInicial,
                                                                 LIMITE_FINAL LimiteFinal,
                                                                 BASE_REFERENCIA BaseReferencia,
                                                                 HISTORICO_PRESENTE HistoricoPresente,
                                                                 PERCENTUAL_FORMULA PercentualFormula,
                                                                 VAL_FORMULA ValFormula
                                                            FROM VEI_FORMULA_LINHA_PER ";

        public List<VeiFormulaLinhaPer> GetVeiFormulaLinhaPer(int empresa, string formula, int linhaFormula)
        {
            // Returns the ranges of one line in counter order.
            return DbContext.ObterLista<VeiFormulaLinhaPer>(SELECT_FORMULA_LINHA_PER + " WHERE EMPRESA = :empresa AND FORMULA = :formula AND LINHA_FORMULA = :linhaFormula ORDER BY CONTADOR",
                                                            new { empresa, formula, linhaFormula });
        }

        /// <summary>
        /// Next free range counter of a line: the highest one plus one, 1 for a line without ranges.
        /// </summary>
        public int RetornaProximoContador(int empresa, string formula, int linhaFormula)
        {
            // MAX over no rows gives NULL, which arrives as null through int?, so a line without
            // ranges yields 1. A line whose highest counter is 3 yields 4. Gaps are not reused:
            // with counters 1 and 3 the result is still 4.
            var maximo = DbContext.ObterScalar<int?>("SELECT MAX(CONTADOR) FROM VEI_FORMULA_LINHA_PER WHERE EMPRESA = :empresa AND FORMULA = :formula AND LINHA_FORMULA = :linhaFormula",
                                                     new { empresa, formula, linhaFormula });
            return (maximo ?? 0) + 1;
        }

        public string InsertVeiFormulaLinhaPer(VeiFormulaLinhaPer request)
        {
            // The limits are validated before the insert.
            ValidaFormulaLinhaPer(request);

            // The counter is inserted exactly as the request carries it; RetornaProximoContador
            // gives the next free value.
            const string sql = @"INSERT INTO VEI_FORMULA_LINHA_PER (
                                        EMPRESA, FORMULA, LINHA_FORMULA, CONTADOR, LIMITE_INICIAL, LIMITE_FINAL,
                                        BASE_REFERENCIA, HISTORICO_PRESENTE, PERCENTUAL_FORMULA, VAL_FORMULA)
                                 VALUES (
                                        :Empresa, :Formula, :LinhaFormula, :Contador, :LimiteInicial, :LimiteFinal,
                                        :BaseReferencia, :HistoricoPresente, :PercentualFormula, :ValFormula)";

            if (DbContext.Execute(sql, request) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "I", "VEI_FORMULA_LINHA_PER", $"{request.Empresa}-{request.Formula}-{request.LinhaFormula}-{request.Contador}", request, request);
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        public string UpdateVeiFormulaLinhaPer(string originalFormula, int originalLinha, int originalContador, VeiFormulaLinhaPer request)
        {
            ValidaFormulaLinhaPer(request);

            // The old range is read by its original key, for the log. If the key is missing this
            // is null, no row is updated, and no log is written.
            var antigo = DbContext.Obter<VeiFormulaLinhaPer>(SELECT_FORMULA_LINHA_PER + " WHERE EMPRESA = :Empresa AND FORMULA = :OriginalFormula AND LINHA_FORMULA = :OriginalLinha AND CONTADOR = :OriginalContador",
                                                             new { request.Empresa, OriginalFormula = originalFormula, OriginalLinha = originalLinha, OriginalContador = originalContador });

            // All four key columns may change. The row is matched by the three original values
            // plus the company.
            const string sql = @"UPDATE VEI_FORMULA_LINHA_PER
                                    SET FORMULA = :Formula,
                                        LINHA_FORMULA = :LinhaFormula,
                                        CONTADOR = :Contador,
                                        LIMITE_INICIAL = :LimiteInicial,
                                        LIMITE_FINAL = :LimiteFinal,
                                        BASE_REFERENCIA = :BaseReferencia,
                                        HISTORICO_PRESENTE = :HistoricoPresente,
                                        PERCENTUAL_FORMULA = :PercentualFormula,
                                        VAL_FORMULA = :ValFormula
                                  WHERE EMPRESA = :Empresa
                                    AND FORMULA = :OriginalFormula
                                    AND LINHA_FORMULA = :OriginalLinha
                                    AND CONTADOR = :OriginalContador";

            // Same DynamicParameters pattern as the line update, with the original counter as a
            // third extra name.
            var parametros = new Dapper.DynamicParameters(request);
            parametros.Add("OriginalFormula", originalFormula);
            parametros.Add("OriginalLinha", originalLinha);
            parametros.Add("OriginalContador", originalContador);

            // There is no try/catch here, so a database error reaches the caller unwrapped.
            if (DbContext.Execute(sql, parametros) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "A", "VEI_FORMULA_LINHA_PER", $"{request.Empresa}-{request.Formula}-{request.LinhaFormula}-{request.Contador}", antigo, request);
                return "Registro atualizado com sucesso";
            }

            return "Nenhum registro foi atualizado";
        }

        public string DeleteVeiFormulaLinhaPer(ObjetoDeleteLinhaPer request)
        {
            var parametros = new { request.Empresa, request.Formula, request.LinhaFormula, request.Contador };
            // The row is read before the delete so the log still has its values. If it is missing,
            // the delete affects 0 rows and the "nothing deleted" message is returned.
            var antigo = DbContext.Obter<VeiFormulaLinhaPer>(SELECT_FORMULA_LINHA_PER + " WHERE EMPRESA = :Empresa AND FORMULA = :Formula AND LINHA_FORMULA = :LinhaFormula AND CONTADOR = :Contador", parametros);

            // A single statement, so no transaction is opened.
            var result = DbContext.Execute("DELETE FROM VEI_FORMULA_LINHA_PER WHERE EMPRESA = :Empresa AND FORMULA = :Formula AND LINHA_FORMULA = :LinhaFormula AND CONTADOR = :Contador", parametros);
            if (result > 0)
            {
                _funcoesGerais.GravaLogAlteracao(request.Empresa, 1, "E", "VEI_FORMULA_LINHA_PER", $"{request.Empresa}-{request.Formula}-{request.LinhaFormula}-{request.Contador}", antigo, antigo);
                return result.ToString() + " registro(s) excluído(s) com sucesso";
            }

            return "Nenhum registro foi excluído.";
        }

        /// <summary>
        /// A range must start at or below where it ends.
        /// </summary>
        public static void ValidaFormulaLinhaPer(VeiFormulaLinhaPer request)
        {
            if (request == null)
                throw new BeltaroException("A faixa da linha deve ser informada.", new StackTrace(true), 412);
            // Equal limits are allowed: 100 to 100 passes, while 200 to 100 is refused with 412.
            if (request.LimiteInicial > request.LimiteFinal)
                throw new BeltaroException("O limite inicial da faixa deve ser menor ou igual ao limite final.", new StackTrace(true), 412);
        }

        #endregion

        #region Consultas de apoio

        public List<RetoraVeiTipoRetorno> GetVeiTipoRetorno(int empresa)
        {
            // Returns the company's return types in code order.
            const string sql = @"SELECT EMPRESA Empresa,
                                        TIPO_RETORNO TipoRetorno,
                                        DES_TIPO_RETORNO DesTipoRetorno,
                                        OBRIGATORIO Obrigatorio,
                                        INATIVO_CONSULTAS InativoConsultas,
                                        CONTROLA_EMPENHO ControlaEmpenho
                                   FROM VEI_TIPO_RETORNO
                                  WHERE EMPRESA = :empresa
                                  ORDER BY TIPO_RETORNO";

            return DbContext.ObterLista<RetoraVeiTipoRetorno>(sql, new { empresa });
        }

        public List<RetornaFinIndiceFinanceiro> GetFinIndiceFinanceiro(int empresa)
        {
            // Returns the company's financial indices in code order.
            const string sql = @"SELECT EMPRESA Empresa,
                                        INDICE Indice,
                                        DES_INDICE DesIndice,
                                        PERIODO Periodo,
                                        INDEXADOR_FORD IndexadorFord,
                                        SIMULACAO_PECAS SimulacaoPecas
                                   FROM FIN_INDICE_FINANCEIRO
                                  WHERE EMPRESA = :empresa
                                  ORDER BY INDICE";

            return DbContext.ObterLista<RetornaFinIndiceFinanceiro>(sql, new { empresa });
        }

        public List<RetornaRevendasOrigens> GetRevendaOrigem(int empresa)
        {
            // Returns the resale codes and trade names of the company; the aliases IdRevenda and
            // NomeFantasiaRevenda match RetornaRevendasOrigens.
            const string sql = @"SELECT REVENDA IdRevenda,
                                        NOME_FANTASIA NomeFantasiaRevenda
                                   FROM GER_REVENDA
                                  WHERE EMPRESA = :empresa
                                  ORDER BY REVENDA";

            return DbContext.ObterLista<RetornaRevendasOrigens>(sql, new { empresa });
        }

        public List<FinOrigemModel> GetFinOrigem(int empresa, int revenda)
        {
            // Delegates to a new FinOrigemModulo and copies its result into a list.
            return new FinOrigemModulo().GetFinOrigem(empresa, revenda).ToList();
        }

        /// <summary>
        /// Sale transactions (FAT_TIPO_TRANSACAO of type 'S') a line can count as internal sale.
        /// </summary>
        public SelRegistro SelRegistroTransVendaInterna(SelRegistroTransVendaInterna filtro)
        {
            var sel = new SelRegistro();
            // The key is not a string, so fChaveTipoString is false. Multiple choice is on, so
            // several transactions can be picked at once.
            sel.fChaveTipoString = false;
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.fCampoChave = "Transação";
            sel.fCampoDescricao = "Descrição";
            sel.Colunas = new string[] { "Transação", "Descrição" };
            // The query has no bind variables and no company filter, and Parameters is not set.
            sel.fCommandText = @"SELECT TIPO_TRANSACAO, DES_TIPO_TRANSACAO
                                   FROM FAT_TIPO_TRANSACAO
                                  WHERE TIPO = 'S'
                                  ORDER BY TIPO_TRANSACAO";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = true;
            sel.fSelecionados = filtro.Selecionados;
            sel.execute();
            return sel;
        }

        public SelRegistro SelRegistroGrupoBonus(SelRegistroGrupoBonus filtro)
        {
            var sel = new SelRegistro();
            // Only a key column is shown, so no description field is configured. DISTINCT returns
            // each group once, null groups are left out, and filtro supplies :Empresa.
            sel.fChaveTipoString = true;
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.fCampoChave = "Grupo";
            sel.Colunas = new string[] { "Grupo" };
            sel.fCommandText = @"SELECT DISTINCT GRUPO_BONUS
                                   FROM VEI_BONUS
                                  WHERE EMPRESA = :Empresa
                                    AND GRUPO_BONUS IS NOT NULL
                                  ORDER BY GRUPO_BONUS";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = false;
            sel.fSelecionados = filtro.Selecionados;
            sel.Parameters = filtro;
            sel.execute();
            return sel;
        }

        public SelRegistro SelRegistroIndice(int empresa)
        {
            var sel = new SelRegistro();
            sel.fChaveTipoString = false;
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.fCampoChave = "Índice";
            sel.fCampoDescricao = "Descrição";
            sel.Colunas = new string[] { "Índice", "Descrição" };
            sel.fCommandText = @"SELECT INDICE, DES_INDICE
                                   FROM FIN_INDICE_FINANCEIRO
                                  WHERE EMPRESA = :Empresa
                                  ORDER BY INDICE";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = false;
            // An anonymous object supplies :Empresa because the method receives a plain int.
            sel.Parameters = new { Empresa = empresa };
            sel.execute();
            return sel;
        }

        public SelRegistro SelRegistroOrigemBonus(int empresa, int revenda)
        {
            var sel = new SelRegistro();
            sel.fChaveTipoString = false;
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.fCampoChave = "Origem";
            sel.fCampoDescricao = "Descrição";
            sel.Colunas = new string[] { "Origem", "Descrição" };
            sel.fCommandText = @"SELECT ORIGEM, DES_ORIGEM
                                   FROM FIN_ORIGEM
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                  ORDER BY ORIGEM";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = false;
            // Origins are filtered by both company and resale.
            sel.Parameters = new { Empresa = empresa, Revenda = revenda };
            sel.execute();
            return sel;
        }

        #endregion

        #region Tabela de bônus

        /// <summary>
        /// The aliases match the TabelaBonus properties; callers append the WHERE and ORDER BY.
        /// </summary>
        private const string SELECT_TABELA_BONUS = @"SELECT EMPRESA Empresa,
                                                            COD_BONUS CodBonus,
                                                            DESC_BONUS DescBonus,
                                                            ORIGEM_VEIC_ESTOQUE OrigemVeicEstoque,
                                                            ORIGEM_VEIC_VENDIDO OrigemVeicVendido
                                                       FROM VEI_TABELA_BONUS ";

        public List<TabelaBonus> RetornaMenuBonus(int empresa)
        {
            // Returns the company's bonus entries in code order.
            return DbContext.ObterLista<TabelaBonus>(SELECT_TABELA_BONUS + " WHERE EMPRESA = :empresa ORDER BY COD_BONUS", new { empresa });
        }

        public string InsereMenuBonus(TabelaBonus dados)
        {
            // The code is the only field checked here; a null object or a blank code is refused
            // with 412.
            if (dados == null || string.IsNullOrWhiteSpace(dados.CodBonus))
                throw new BeltaroException("O código do bônus deve ser informado.", new StackTrace(true), 412);

            const string sql = @"INSERT INTO VEI_TABELA_BONUS (EMPRESA, COD_BONUS, DESC_BONUS, ORIGEM_VEIC_ESTOQUE, ORIGEM_VEIC_VENDIDO)
                                 VALUES (:Empresa, :CodBonus, :DescBonus, :OrigemVeicEstoque, :OrigemVeicVendido)";

            if (DbContext.Execute(sql, dados) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(dados.Empresa, 1, "I", "VEI_TABELA_BONUS", $"{dados.Empresa}-{dados.CodBonus}", dados, dados);
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        public string UpdateMenuBonus(TabelaBonus dados)
        {
            // COD_BONUS appears only in the WHERE, so the code itself cannot change. A code that
            // does not exist updates nothing and leaves no log, with antigo null.
            var antigo = DbContext.Obter<TabelaBonus>(SELECT_TABELA_BONUS + " WHERE EMPRESA = :Empresa AND COD_BONUS = :CodBonus", new { dados.Empresa, dados.CodBonus });

            const string sql = @"UPDATE VEI_TABELA_BONUS
                                    SET DESC_BONUS = :DescBonus,
                                        ORIGEM_VEIC_ESTOQUE = :OrigemVeicEstoque,
                                        ORIGEM_VEIC_VENDIDO = :OrigemVeicVendido
                                  WHERE EMPRESA = :Empresa
                                    AND COD_BONUS = :CodBonus";

            if (DbContext.Execute(sql, dados) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(dados.Empresa, 1, "A", "VEI_TABELA_BONUS", $"{dados.Empresa}-{dados.CodBonus}", antigo, dados);
                return "Registro atualizado com sucesso";
            }

            return "Nenhum registro foi atualizado";
        }

        public string DeleteMenuBonus(TabelaBonus dados)
        {
            // The old row is read before the delete so the log keeps its values.
            var antigo = DbContext.Obter<TabelaBonus>(SELECT_TABELA_BONUS + " WHERE EMPRESA = :Empresa AND COD_BONUS = :CodBonus", new { dados.Empresa, dados.CodBonus });

            try
            {
                // A failing delete, for instance while a formula line still holds this code in
                // COD_BONUS, is wrapped with code 500. A delete of 0 rows returns the "nothing
                // deleted" message instead.
                var result = DbContext.Execute("DELETE FROM VEI_TABELA_BONUS WHERE EMPRESA = :Empresa AND COD_BONUS = :CodBonus", new { dados.Empresa, dados.CodBonus });
                if (result > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(dados.Empresa, 1, "E", "VEI_TABELA_BONUS", $"{dados.Empresa}-{dados.CodBonus}", antigo, antigo);
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_TABELA_BONUS'. Verifique se o bônus está em uso em alguma linha de fórmula.", ex.ToString(), new StackTrace(true), 500);
            }
        }

        #endregion
    }
}
