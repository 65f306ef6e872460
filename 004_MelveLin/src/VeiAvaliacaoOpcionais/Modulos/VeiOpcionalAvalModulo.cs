/*
 * Reads and writes rows of VEI_OPCIONAL_AVAL, keyed by EMPRESA and OPCIONAL_AVAL, through the
 * inherited DbContext. Each successful insert, update or delete is recorded with
 * GravaLogAlteracao. Update and delete first load the current row with GetSelectString so it can
 * be logged as the previous state. Writes return a status message when no row matched, and update
 * and delete wrap database failures in a 412 exception.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VeiAvaliacaoOpcionais;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.VeiAvaliacaoOpcionais.Modulos
{
    public class VeiOpcionalAvalModulo : BaseModulo
    {
        /// <summary>
        /// One instance per module, used only for change logging.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public VeiOpcionalAvalModulo() : this(null) { }
        public VeiOpcionalAvalModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Shared column list whose aliases match the model's property names; callers append their
        /// own WHERE clause.
        /// </summary>
        private string GetSelectString() =>
                    @"SELECT 
						EMPRESA Empresa,
						OPCIONAL_AVAL OpcionalAval,
						INATIVO_CONSULTAS InativoConsultas
					FROM VEI_OPCIONAL_AVAL 
                                        ";


        #region Métodos para serem usados de um mesmo projeto/módulo

        public List<VeiOpcionalAvalModel> ObterListaVeiOpcionalAval(int empresa, IDbTransaction transaction = null)
        {
            // The :empresa placeholder is bound from the anonymous object's property of the same
            // name.
            var sql = @"SELECT 
						EMPRESA Empresa,
						OPCIONAL_AVAL OpcionalAval,
						INATIVO_CONSULTAS InativoConsultas
					FROM VEI_OPCIONAL_AVAL
						 WHERE EMPRESA = :empresa ";
            return DbContext.ObterLista<VeiOpcionalAvalModel>(sql, new { empresa }, transaction);
        }

        public string CriaRegistroVeiOpcionalAval(VeiOpcionalAvalModel registro, IDbTransaction transaction = null)
        {
            var sql =
            @"INSERT INTO VEI_OPCIONAL_AVAL (
					EMPRESA,
					OPCIONAL_AVAL,
					INATIVO_CONSULTAS)
					VALUES (
					:Empresa,
					:OpcionalAval,
					:InativoConsultas)";



            // Not wrapped in a try, so a failure here or in the log reaches the caller as the
            // original exception. Example: Empresa 3 with OpcionalAval "AR" is logged under key
            // "3-AR".
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {

                // "I" marks an insert; the new record is passed as both the previous and the
                // current state.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I",
                    "VEI_OPCIONAL_AVAL", $"{registro.Empresa}-{registro.OpcionalAval}", registro, registro);

                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroVeiOpcionalAval(VeiOpcionalAvalModel registro, VeiOpcionalAvalBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Read without the transaction argument. identificadorRegistro holds the key as it is
            // now, while registro may change either key column.
            var original = DbContext.Obter<VeiOpcionalAvalModel>(GetSelectString() + " where OPCIONAL_AVAL = :OpcionalAval AND EMPRESA = :Empresa ", new { identificadorRegistro.OpcionalAval, identificadorRegistro.Empresa });
            // The WHERE clause uses OriginalEmpresa and OriginalOpcionalAval, which the update
            // model built from both arguments must expose; the SET clause takes the new values.
            var sql =
            @"UPDATE VEI_OPCIONAL_AVAL SET 
						EMPRESA = :Empresa,
						OPCIONAL_AVAL = :OpcionalAval,
						INATIVO_CONSULTAS = :InativoConsultas
					WHERE
						EMPRESA = :OriginalEmpresa
					AND OPCIONAL_AVAL = :OriginalOpcionalAval ";


            // The try also covers the log call, so a logging failure is reported as an update
            // error.
            try
            {
                // A result of zero means no row had the original key.
                if (DbContext.Execute(sql, new VeiOpcionalAvalUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {

                    // Logged under the new key, with the loaded row as the previous state.
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A",
                        "VEI_OPCIONAL_AVAL", $"{registro.Empresa}-{registro.OpcionalAval}", original, registro);

                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any failure becomes a BeltaroException with status 412, and the inner exception
                // text is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_OPCIONAL_AVAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", statusCode: 412, source: null);
            }
        }

        public string ExcluiRegistroVeiOpcionalAval(int Empresa, string OpcionalAval, IDbTransaction transaction = null)
        {
            // The row is fetched before deletion so the log can record what was removed.
            var original = DbContext.Obter<VeiOpcionalAvalModel>($"{GetSelectString()} where OPCIONAL_AVAL = :OpcionalAval AND EMPRESA = :Empresa ", new { OpcionalAval, Empresa });

            var sql =
            @"DELETE FROM VEI_OPCIONAL_AVAL WHERE EMPRESA = :Empresa
					AND OPCIONAL_AVAL = :OpcionalAval";


            try
            {
                // This model carries only the two key values bound into the DELETE.
                var linhasAfetadas = DbContext.Execute(sql, new VeiOpcionalAvalModel() { Empresa = Empresa, OpcionalAval = OpcionalAval }, transaction);

                if (linhasAfetadas > 0)
                {

                    // "E" marks a deletion; the fetched row is passed as both the previous and the
                    // current state.
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_OPCIONAL_AVAL", $"{Empresa}-{OpcionalAval}",
                        original, original);

                    // The message includes the affected count, for example "1 registro(s)
                    // excluído(s) com sucesso".
                    return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // ex.ToString() appends the inner exception's full text, including its stack
                // trace, to the message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_OPCIONAL_AVAL'." + ex.ToString(), statusCode: 412);
            }
        }
        #endregion

    }
}
