/*
 * Reads and writes GER_PROJETOS rows through the DbContext inherited from BaseModulo, and decides
 * whether a project entry applies to a given user, company, brand and brand type. The list,
 * single-row, update and delete queries each pick one of three EMPRESA_REVENDA clauses: an
 * empty-string match, a bound parameter, or IS NULL. Validation goes from ProjetoAtivoGerProjetos
 * to ValidaGerProjeto, which loads the active row through RetornaGerProjeto and then compares the
 * row's comma-separated restriction fields with the caller's model. UtilizaServiceBoxPsa and
 * UtilizaLeadsNok each test one fixed project code with a single scalar query.
 */
using MelveLin.DTO.Models;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Geral;

namespace MelveLin.Utils.Geral
{
    public class GerProjetosModulo : BaseModulo
    {
        public GerProjetosModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext)
        {
        }

        public List<GerProjetosModel> ObterListaGerProjetos(string empresaRevenda, bool usaEmpresaRevenda, IDbTransaction transaction = null)
        {
            // WHERE 1 = 1 lets the company clause appended below always begin with AND.
            var sql = @"SELECT EMPRESA_REVENDA EmpresaRevenda,
    				                   ISSUE Issue,
					                   PROJETO Projeto,
							           DESCRICAO Descricao,
							           MARCA Marca,
							           TIPO_MARCA TipoMarca,
							           TIPO Tipo,
							           ATIVO Ativo,
							           SITUACAO Situacao
					                FROM GER_PROJETOS
                                    WHERE 1 = 1";

            // With usaEmpresaRevenda true and an empty value, the query matches EMPRESA_REVENDA =
            // ''. With true and a value such as 1.2, that value is bound. With false, only rows
            // whose company IS NULL are returned, whatever empresaRevenda holds.
            if (usaEmpresaRevenda && string.IsNullOrEmpty(empresaRevenda))
                sql += " AND EMPRESA_REVENDA = ''";
            else if (usaEmpresaRevenda)
                sql += " AND EMPRESA_REVENDA = :empresaRevenda";
            else
                sql += " AND EMPRESA_REVENDA is null";

            // The SELECT aliases name each column after a model property such as EmpresaRevenda or
            // TipoMarca.
            return DbContext.ObterLista<GerProjetosModel>(sql, new { empresaRevenda }, transaction);
        }

        /// <summary>
        /// ISSUE always filters, and the company clause follows the same three cases as the list
        /// query. ValidaGerProjeto treats a null from Obter as "no matching row" when it comes
        /// through RetornaGerProjeto.
        /// </summary>
        public GerProjetosModel ObterRegistroGerProjetos(string empresaRevenda, string issue, bool usaEmpresaRevenda, IDbTransaction transaction = null)
        {
            var sql = @"SELECT EMPRESA_REVENDA EmpresaRevenda,
    				                   ISSUE Issue,
					                   PROJETO Projeto,
							           DESCRICAO Descricao,
							           MARCA Marca,
							           TIPO_MARCA TipoMarca,
							           TIPO Tipo,
							           ATIVO Ativo,
							           SITUACAO Situacao
					                FROM GER_PROJETOS 
                                    WHERE ISSUE = :issue";
            if (usaEmpresaRevenda && string.IsNullOrEmpty(empresaRevenda))
                sql += " AND EMPRESA_REVENDA = ''";
            else if (usaEmpresaRevenda)
                sql += " AND EMPRESA_REVENDA = :empresaRevenda";
            else
                sql += " AND EMPRESA_REVENDA is null";

            return DbContext.Obter<GerProjetosModel>(sql, new { empresaRevenda, issue }, transaction);
        }

        public string CriaRegistroGerProjetos(GerProjetosModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO GER_PROJETOS (EMPRESA_REVENDA,
					                              ISSUE,
					                              PROJETO,
					                              DESCRICAO,
					                              MARCA,
					                              TIPO_MARCA,
					                              TIPO,
					                              ATIVO,
					                              SITUACAO,
                                                  USUARIO)
		    		                       VALUES(
					                              :EmpresaRevenda,
					                              :Issue,
					                              :Projeto,
					                              :Descricao,
					                              :Marca,
					                              :TipoMarca,
					                              :Tipo,
					                              :Ativo,
					                              :Situacao,
                                                  :Usuario)";

            // Parameters bind by name from registro's properties, including Usuario. Errors from
            // Execute are not wrapped here, unlike in the update and delete methods.
            var registrosAfetados = DbContext.Execute(sql, registro, transaction);

            // Callers get a message rather than a count, so they can only tell whether at least
            // one row was written.
            if (registrosAfetados > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The WHERE clause uses IssueOriginal, so a row can change its own key. For example,
        /// IssueOriginal X1 with Issue X2 renames X1 to X2, and the new values bind from the same
        /// model.
        /// </summary>
        public string AlteraRegistroGerProjetos(GerProjetosUpdateModel registro, bool usaEmpresaRevenda, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE GER_PROJETOS SET EMPRESA_REVENDA = :EmpresaRevenda,
						                        ISSUE = :Issue,
						                        PROJETO = :Projeto,
						                        DESCRICAO = :Descricao,
						                        MARCA = :Marca,
						                        TIPO_MARCA = :TipoMarca,
						                        TIPO = :Tipo,
						                        ATIVO = :Ativo,
						                        SITUACAO = :Situacao,
                                                USUARIO = :Usuario
                                          WHERE ISSUE = :IssueOriginal";

            // The company clause is chosen from EmpresaRevendaOriginal, not from the new
            // EmpresaRevenda being written.
            if (usaEmpresaRevenda && string.IsNullOrEmpty(registro.EmpresaRevendaOriginal))
                sql += " AND EMPRESA_REVENDA = ''";
            else if (usaEmpresaRevenda)
                sql += " AND EMPRESA_REVENDA = :EmpresaRevendaOriginal";
            else
                sql += " AND EMPRESA_REVENDA is null";
            try
            {
                var registrosAfetados = DbContext.Execute(sql, registro, transaction);

                if (registrosAfetados > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";

            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as BeltaroException with code 412, and the inner
                // exception's full ToString text is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'GER_PROJETOS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Unlike the other methods, usaEmpresaRevenda defaults to true here. The success message
        /// reports the row count, so two rows sharing the issue and company give "2 registro(s)".
        /// </summary>
        public string ExcluiRegistroGerProjetos(string empresaRevenda, string issue, bool usaEmpresaRevenda = true, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM GER_PROJETOS
                         WHERE ISSUE = :issue";

            if (usaEmpresaRevenda && string.IsNullOrEmpty(empresaRevenda))
                sql += " AND EMPRESA_REVENDA = ''";
            else if (usaEmpresaRevenda)
                sql += " AND EMPRESA_REVENDA = :empresaRevenda";
            else
                sql += " AND EMPRESA_REVENDA is null";

            try
            {
                var registrosAfetados = DbContext.Execute(sql, new { empresaRevenda, issue }, transaction);

                if (registrosAfetados > 0)
                    return registrosAfetados + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'GER_PROJETOS'." + ex.ToString(), null, 412);
            }
        }


        public GerProjetosModel RetornaGerProjeto(string projeto, IDbTransaction transaction = null)
        {

            // Because forcaValidacao is true, the tipo, marca and situacao filters are skipped.
            // Only PROJETO and ATIVO = 'S' apply, so the other arguments have no effect.
            return RetornaGerProjetosValidacoes(projeto, "P", "", true, false, false, transaction);
        }

        //retorna se projeto está ou não ativo?
        public bool ProjetoAtivoGerProjetos(GerProjetosModel projetos, IDbTransaction transaction = null)
        {
            bool retorno = false;

            // A blank Descricao on the caller's model returns false without any query. Otherwise
            // the result is whatever ValidaGerProjeto decides.
            if (string.IsNullOrWhiteSpace(projetos.Descricao))
                return retorno;

            retorno = ValidaGerProjeto(projetos, transaction);

            return retorno;
        }

        //metodo que retorna ger projetos para validações de tipo, empresa, usuario, marca (marca obrigatoria)
        //Se forcaValidacao = false -> é verificado o tipo de marca
        //Se liberado = false -> ele valida se estar em homologação e liberado
        public GerProjetosModel RetornaGerProjetosValidacoes(string projeto, string tipo = "P", string marca = "",
                                            bool forcaValidacao = false, bool consideraTodasMarcas = false, bool liberado = false, IDbTransaction transaction = null)
        {
            // Every path returns only active rows. This is the only SELECT in the class that reads
            // USUARIO, which ValidaGerProjeto compares.
            var sql = @"SELECT EMPRESA_REVENDA EmpresaRevenda,
    				               ISSUE Issue,
					               PROJETO Projeto,
							       DESCRICAO Descricao,
							       MARCA Marca,
							       TIPO_MARCA TipoMarca,
							       TIPO Tipo,
							       ATIVO Ativo,
							       SITUACAO Situacao,
							       USUARIO Usuario
					              FROM GER_PROJETOS
                                 WHERE PROJETO = :projeto
                                   AND ATIVO = 'S' ";

            // When forcaValidacao is false, TIPO must match and SITUACAO is limited. MARCA is also
            // tested unless consideraTodasMarcas is set.
            if (!forcaValidacao)
            {
                sql += " AND TIPO = :tipo ";

                if (!consideraTodasMarcas)
                {
                    // INSTR on Oracle and CHARINDEX otherwise both return the 1-based position of
                    // marca within MARCA, so > 0 means "contained". For example, MARCA 'FIAT,JEEP'
                    // matches marca 'JEEP'.
                    if (DbContext.IsOracle())
                        sql += " AND (INSTR(MARCA, :marca) > 0) ";
                    else
                        sql += " and (CHARINDEX(:marca, MARCA, 0) > 0) "; //usar charindex no sql server!
                }

                // Quando precisar validar o liberado,
                // validar através do comando 'in' para o campo situacao,
                // assim  dá para validar tanto o L quanto o H, dependendo da configuração
                if (!liberado)
                    sql += " AND SITUACAO IN ('H', 'L') ";
                else
                    sql += " and SITUACAO in ('L') ";
            }

            // marca is trimmed before binding, so it must not be null; its default is an empty
            // string. tipo is bound even when forcaValidacao leaves no placeholder for it.
            return DbContext.Obter<GerProjetosModel>(sql, new { projeto, tipo, marca = marca.Trim() }, transaction);
        }

        /// <summary>
        /// Loads the active project row by code, then requires it to admit the caller's user,
        /// company, brand type and brand in that order, stopping at the first refusal. A missing
        /// row or any exception, including a database error, gives false.
        /// </summary>
        public bool ValidaGerProjeto(GerProjetosModel projetos, IDbTransaction transaction = null)
        {
            try
            {
                var proj = RetornaGerProjeto(projetos.Projeto, transaction);

                if (proj == null)
                    return false;

                // For example, a stored Usuario of '12','15' becomes 12 and 15 after the quotes
                // are removed and the value is split. A caller with 15 then passes and one with 7
                // fails.
                bool valida = ValidaParametro(proj.Usuario, projetos.Usuario);

                if (valida) valida = ValidaParametro(proj.EmpresaRevenda, projetos.EmpresaRevenda);

                if (valida) valida = ValidaTipoMarca(proj.TipoMarca, projetos.TipoMarca);

                if (valida) valida = ValidaParametro(proj.Marca, projetos.Marca);

                return valida;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A blank stored value means "no restriction" and passes. Otherwise the caller's value
        /// must be non-blank and equal, after trimming, to one comma-separated entry. The match is
        /// exact and case-sensitive.
        /// </summary>
        private bool ValidaParametro(string gerProjetoParam, string param)
        {
            if (string.IsNullOrWhiteSpace(gerProjetoParam))
                return true;

            if (string.IsNullOrWhiteSpace(param))
                return false;

            var listaVerif = gerProjetoParam.Trim().Replace("'", "").Split(',');

            foreach (string s in listaVerif)
            {
                if (s.Trim() == param.Trim())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A null stored brand type means "no restriction". A stored 'X' accepts any non-null
        /// caller type; otherwise the two characters must be equal.
        /// </summary>
        private bool ValidaTipoMarca(char? gerProjetosTipoMarca, char? tipoMarcaProjeto)
        {
            if (gerProjetosTipoMarca == null)
                return true;

            if (tipoMarcaProjeto == null)
                return false;

            return gerProjetosTipoMarca == tipoMarcaProjeto || gerProjetosTipoMarca == 'X';
        }

        public bool UtilizaServiceBoxPsa(int empresa, int revenda, int usuario, string marca, char? tipoMarca,
            bool somenteLiberado = false, IDbTransaction transaction = null)
        {
            // The status list always has 'L', and 'H' is added unless somenteLiberado, giving IN
            // (L) or IN (L, H).
            List<char> situacoes = new List<char> { 'L' };

            if (!somenteLiberado)
                situacoes.Add('H');

            // A null USUARIO or EMPRESA_REVENDA on the row admits anyone. Otherwise USUARIO must
            // equal the caller, and EMPRESA_REVENDA must contain empresa.revenda: empresa 1 and
            // revenda 3 search for 1.3. MARCA must match exactly here, unlike the substring test
            // in RetornaGerProjetosValidacoes.
            var sql = @"SELECT 1
                             FROM GER_PROJETOS 
                            WHERE PROJETO = 'P027' 
                              AND ATIVO = 'S'
                              AND TIPO = 'P' 
                              AND MARCA = :marca 
                              AND SITUACAO IN :situacoes
                              AND ((USUARIO IS NOT NULL AND USUARIO = :usuario) OR (USUARIO IS NULL))
                              AND ((EMPRESA_REVENDA IS NOT NULL AND " + (DbContext.IsOracle() ? "INSTR(EMPRESA_REVENDA, :empresaRevenda)" : "CHARINDEX(:empresaRevenda, EMPRESA_REVENDA)") + " > 0) OR (EMPRESA_REVENDA IS NULL)) " +
                              @"AND (TIPO_MARCA IS NULL OR TIPO_MARCA = '' OR TIPO_MARCA = 'X' OR TIPO_MARCA = :tipoMarca)";
            // SELECT 1 yields 1 when a row matches. With no row the scalar is null, and null
            // compared with 1 gives false.
            return DbContext.ObterScalar<int?>(
                sql, new
                {
                    marca,
                    usuario,
                    tipoMarca,
                    empresaRevenda = $"{empresa}.{revenda}",
                    situacoes = situacoes.ToArray(),
                }, transaction) == 1;
        }

        /// <summary>
        /// Runs the same query and rules as UtilizaServiceBoxPsa; only the fixed project code in
        /// the SQL differs.
        /// </summary>
        public bool UtilizaLeadsNok(int empresa, int revenda, int usuario, string marca, char? tipoMarca,
                                    bool somenteLiberado = false, IDbTransaction transaction = null)
        {
            List<char> situacoes = new List<char> { 'L' };

            if (!somenteLiberado)
                situacoes.Add('H');

            var sql = @"SELECT 1
                             FROM GER_PROJETOS 
                            WHERE PROJETO = 'P521' 
                              AND ATIVO = 'S'
                              AND TIPO = 'P' 
                              AND MARCA = :marca 
                              AND SITUACAO IN :situacoes
                              AND ((USUARIO IS NOT NULL AND USUARIO = :usuario) OR (USUARIO IS NULL))
                              AND ((EMPRESA_REVENDA IS NOT NULL AND " + (DbContext.IsOracle() ? "INSTR(EMPRESA_REVENDA, :empresaRevenda)" : "CHARINDEX(:empresaRevenda, EMPRESA_REVENDA)") + " > 0) OR (EMPRESA_REVENDA IS NULL)) " +
                                 @"AND (TIPO_MARCA IS NULL OR TIPO_MARCA = '' OR TIPO_MARCA = 'X' OR TIPO_MARCA = :tipoMarca)";
            return DbContext.ObterScalar<int?>(
                sql, new
                {
                    marca,
                    usuario,
                    tipoMarca,
                    empresaRevenda = $"{empresa}.{revenda}",
                    situacoes = situacoes.ToArray(),
                }, transaction) == 1;
        }
    }
}
