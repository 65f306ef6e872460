/*
 * Reads and maintains SCA_SERVICO_ESPECIFICACAO rows, keyed by company and service. Each row
 * stores skill codes and an application group as internal ids, while callers work with the
 * readable codes. The read queries join the lookup tables to turn ids back into codes. The create
 * and update paths resolve codes to ids through ScaCadSkillcodeModulo and
 * ScaCadGrupoAplicacaoModulo before writing. Every method takes an optional transaction, so
 * several calls can share one unit of work. Write methods report their outcome as a Portuguese
 * status message rather than a count or boolean.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Fabrica.Ixrano.Modulos
{

    /// <summary>
    /// Módulo com comandos de manipulação de registros DMS de referencias Ixrano - Beltaro
    /// </summary>
    public class ScaServicoEspecificacaoModulo : BaseModulo
    {
        /// <summary>
        /// Used only for CopiaSuperficial, which maps the code-based model onto the id-based
        /// parameter model.
        /// </summary>
        private FuncoesGerais funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Turns skill code strings into ID_SKILLCODE values for both the factory and local
        /// columns.
        /// </summary>
        private ScaCadSkillcodeModulo moduloCadSkillcode = new ScaCadSkillcodeModulo();
        /// <summary>
        /// Turns application group codes into ID_GRUPO_APLICACAO values.
        /// </summary>
        private ScaCadGrupoAplicacaoModulo moduloCadGrupoAplicacao = new ScaCadGrupoAplicacaoModulo();

        /// <summary>
        /// The parameterless form passes null to the base constructor, so what context is then used
        /// depends on BaseModulo.
        /// </summary>
        public ScaServicoEspecificacaoModulo() : this(null) { }
        public ScaServicoEspecificacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Lists every service specification of one company. SCA_CAD_SKILLCODE is joined twice
        /// under different aliases, once for the factory id and once for the local id. LEFT JOINs
        /// keep rows whose ids are unset, returning those codes as null.
        /// </summary>
        public List<ScaServicoEspecificacaoCodModel> ObterListaScaServicoEspecificacao(int empresa, IDbTransaction transaction = null)
        {
            string sql = @"SELECT SSE.EMPRESA Empresa,
                               SSE.SERVICO Servico,
                               SCSF.COD_SKILLCODE CodSkillcodeFabrica,
                               SCSL.COD_SKILLCODE CodSkillcodeLocal,
                               SSE.MARCA Marca,
                               SSE.GRUPO_ITEM GrupoItem,
							   SCGA.COD_GRUPO_APLICACAO CodGrupoAplicacao
                          FROM SCA_SERVICO_ESPECIFICACAO SSE
                          LEFT JOIN SCA_CAD_SKILLCODE SCSF ON (SCSF.ID_SKILLCODE = SSE.ID_SKILLCODE_FABRICA)
                          LEFT JOIN SCA_CAD_SKILLCODE SCSL ON (SCSL.ID_SKILLCODE = SSE.ID_SKILLCODE_LOCAL)
						  LEFT JOIN SCA_CAD_GRUPO_APLICACAO SCGA ON (SCGA.ID_GRUPO_APLICACAO = SSE.ID_GRUPO_APLICACAO)
                         WHERE EMPRESA = :empresa";

            return DbContext.ObterLista<ScaServicoEspecificacaoCodModel>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// Same projection as the list query, narrowed to one company and service. The Empresa and
        /// Servico properties of identificadorRegistro bind to the :Empresa and :Servico parameters
        /// by name.
        /// </summary>
        public ScaServicoEspecificacaoCodModel ObterRegistroScaServicoEspecificacao(ScaServicoEspecificacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT SSE.EMPRESA Empresa,
                               SSE.SERVICO Servico,
                               SCSF.COD_SKILLCODE CodSkillcodeFabrica,
                               SCSL.COD_SKILLCODE CodSkillcodeLocal,
                               SSE.MARCA Marca,
                               SSE.GRUPO_ITEM GrupoItem,
							   SCGA.COD_GRUPO_APLICACAO CodGrupoAplicacao
                          FROM SCA_SERVICO_ESPECIFICACAO SSE
                          LEFT JOIN SCA_CAD_SKILLCODE SCSF ON (SCSF.ID_SKILLCODE = SSE.ID_SKILLCODE_FABRICA)
                          LEFT JOIN SCA_CAD_SKILLCODE SCSL ON (SCSL.ID_SKILLCODE = SSE.ID_SKILLCODE_LOCAL)
						  LEFT JOIN SCA_CAD_GRUPO_APLICACAO SCGA ON (SCGA.ID_GRUPO_APLICACAO = SSE.ID_GRUPO_APLICACAO)
                         WHERE EMPRESA = :Empresa
                           AND SERVICO = :Servico";


            return DbContext.Obter<ScaServicoEspecificacaoCodModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Codes that are null or empty are not looked up, so the matching id keeps whatever value
        /// the shallow copy gave it. There is no catch here, so database or lookup errors reach the
        /// caller unwrapped. The message distinguishes a write of at least one row from a write of
        /// none.
        /// </summary>
        public string CriaRegistroScaServicoEspecificacao(ScaServicoEspecificacaoCodModel registro, IDbTransaction transaction = null)
        {
            var parameters = funcoesGerais.CopiaSuperficial<ScaServicoEspecificacaoIdModel>(registro);

            if (!string.IsNullOrEmpty(registro.CodSkillcodeFabrica))
            {
                parameters.IdSkillcodeFabrica = moduloCadSkillcode.ObterIdSkillcode(registro.CodSkillcodeFabrica);
            }

            if (!string.IsNullOrEmpty(registro.CodSkillcodeLocal))
            {
                parameters.IdSkillcodeLocal = moduloCadSkillcode.ObterIdSkillcode(registro.CodSkillcodeLocal);
            }

            if (!string.IsNullOrEmpty(registro.CodGrupoAplicacao))
            {
                parameters.IdGrupoAplicacao = moduloCadGrupoAplicacao.ObterIdGrupoAplicacao(registro.CodGrupoAplicacao);
            }

            string sql = @"INSERT INTO SCA_SERVICO_ESPECIFICACAO (EMPRESA,
                                                               SERVICO,
                                                               ID_SKILLCODE_FABRICA,
                                                               ID_SKILLCODE_LOCAL,
                                                               MARCA,
                                                               GRUPO_ITEM,
															   ID_GRUPO_APLICACAO)
                                                       VALUES (:Empresa,
                                                               :Servico,
                                                               :IdSkillcodeFabrica,
                                                               :IdSkillcodeLocal,
                                                               :Marca,
                                                               :GrupoItem,
															   :IdGrupoAplicacao)";

            // Execute returns the affected row count, and any positive count is treated as
            // success.
            if (DbContext.Execute(sql, parameters, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";

        }

        /// <summary>
        /// identificadorRegistro holds the row's current key, while registro holds the new values.
        /// This lets EMPRESA and SERVICO themselves be changed, since the WHERE clause uses the
        /// original pair.
        /// </summary>
        public string AlteraRegistroScaServicoEspecificacao(ScaServicoEspecificacaoCodModel registro, ScaServicoEspecificacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Code-to-id resolution runs before the try block, so a failing lookup is not turned
            // into the 412 error below.
            var parameters = funcoesGerais.CopiaSuperficial<ScaServicoEspecificacaoIdModel>(registro);

            if (!string.IsNullOrEmpty(registro.CodSkillcodeFabrica))
            {
                parameters.IdSkillcodeFabrica = moduloCadSkillcode.ObterIdSkillcode(registro.CodSkillcodeFabrica);
            }

            if (!string.IsNullOrEmpty(registro.CodSkillcodeLocal))
            {
                parameters.IdSkillcodeLocal = moduloCadSkillcode.ObterIdSkillcode(registro.CodSkillcodeLocal);
            }

            if (!string.IsNullOrEmpty(registro.CodGrupoAplicacao))
            {
                parameters.IdGrupoAplicacao = moduloCadGrupoAplicacao.ObterIdGrupoAplicacao(registro.CodGrupoAplicacao);
            }

            string sql = @"UPDATE SCA_SERVICO_ESPECIFICACAO SET EMPRESA = :Empresa,
                                                             SERVICO = :Servico,
                                                             ID_SKILLCODE_FABRICA = :IdSkillcodeFabrica,
                                                             ID_SKILLCODE_LOCAL = :IdSkillcodeLocal,
                                                             MARCA = :Marca,
                                                             GRUPO_ITEM = :GrupoItem,
                                                             ID_GRUPO_APLICACAO = :IdGrupoAplicacao
                         WHERE EMPRESA = :OriginalEmpresa
                           AND SERVICO = :OriginalServico";

            try
            {
                // ScaServicoEspecificacaoUpdateModel combines the new values with the original
                // key, exposing the :Original* parameters the statement needs.
                if (DbContext.Execute(sql, new ScaServicoEspecificacaoUpdateModel(parameters, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a BeltaroException with code 412. The message
                // includes the full original exception text, hinting at a locked table or a
                // foreign key.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_SERVICO_ESPECIFICACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", (StackTrace)null, 412, "");
            }

        }

        /// <summary>
        /// Deletes by company and service and reports how many rows went. For example, deleting one
        /// existing row returns "1 registro(s) excluído(s) com sucesso", and a missing key returns
        /// the no-rows message instead of failing.
        /// </summary>
        public string ExcluiRegistroScaServicoEspecificacao(int Empresa, int Servico, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM SCA_SERVICO_ESPECIFICACAO
                         WHERE EMPRESA = :Empresa
                           AND SERVICO = :Servico";
            try
            {
                // ScaServicoEspecificacaoModel is used here only to carry the two key parameters.
                int result = DbContext.Execute(sql, new ScaServicoEspecificacaoModel { Empresa = Empresa, Servico = Servico }, transaction);

                if (result > 0)
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // This overload of BeltaroException takes no second string argument, unlike the
                // one used for the update failure.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_SERVICO_ESPECIFICACAO'." + ex.ToString(), (StackTrace)null, 412, "");
            }
        }
    };

}
