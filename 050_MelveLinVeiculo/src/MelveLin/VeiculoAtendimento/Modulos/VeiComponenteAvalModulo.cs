/*
 * Reads, inserts, updates and deletes rows of VEI_COMPONENTE_AVAL, keyed by EMPRESA and
 * COMPONENTE_AVAL, through the inherited DbContext, and each call can join a caller's transaction.
 * After a write that affects at least one row, _funcoesGerais.GravaLogAlteracao is called with the
 * letter I, A or E, the table name, a key string such as "1-X", and the before and after values.
 * When no row is affected, only a message string is returned. Update and delete read the current
 * row first so that a before value exists for that call.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.VeiculoAtendimento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Financeiro.Compartilhado;

namespace MelveLin.VeiculoAtendimento.Modulos
{
    public class VeiComponenteAvalModulo : BaseModulo
    {
        /// <summary>
        /// Used by the three write methods, and only after Execute reports affected rows.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new();

        public VeiComponenteAvalModulo() : this(null) { }
        public VeiComponenteAvalModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Aliases map columns onto VeiComponenteAvalModel properties; update and delete append
        /// their own WHERE clause, which relies on the trailing space.
        /// </summary>
        private string GetSelectString() => @"SELECT 
						EMPRESA Empresa,
						COMPONENTE_AVAL ComponenteAval
					FROM VEI_COMPONENTE_AVAL ";

        public List<VeiComponenteAvalModel> ObterListaVeiComponenteAval(int empresa, IDbTransaction transaction = null)
        {
            var sqlGetQuery = @"SELECT 
						EMPRESA Empresa,
						COMPONENTE_AVAL ComponenteAval
					FROM VEI_COMPONENTE_AVAL
						 WHERE EMPRESA = :empresa ";

            // The anonymous object's empresa property binds to :empresa, so only that company's
            // rows come back.
            return DbContext.ObterLista<VeiComponenteAvalModel>(sqlGetQuery, new { empresa }, transaction);
        }

        public string CriaRegistroVeiComponenteAval(VeiComponenteAvalModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO VEI_COMPONENTE_AVAL (
					EMPRESA,
					COMPONENTE_AVAL)
					VALUES (
					:Empresa,
					:ComponenteAval)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                // The new record is passed as both before and after values, since no prior row
                // exists for an insert.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_COMPONENTE_AVAL", $"{registro.Empresa}-{registro.ComponenteAval}", registro, registro);
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroVeiComponenteAval(VeiComponenteAvalModel registro, VeiComponenteAvalBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The lookup uses identificadorRegistro rather than registro because the update may
            // change the key itself; renaming component X to Y for company 1 reads the X row as
            // the before value.
            var modeloAntigo = DbContext.Obter<VeiComponenteAvalModel>($"{GetSelectString()} where COMPONENTE_AVAL = :ComponenteAval AND EMPRESA = :Empresa ", new { identificadorRegistro.ComponenteAval, identificadorRegistro.Empresa });
            
            string queryString = @"UPDATE VEI_COMPONENTE_AVAL SET 
						EMPRESA = :Empresa,
						COMPONENTE_AVAL = :ComponenteAval
					WHERE
						EMPRESA = :OriginalEmpresa
					AND COMPONENTE_AVAL = :OriginalComponenteAval";

			try
			{
				// The parameter object is built from both the new values and the original key,
				// which lets the SET values differ from the WHERE key.
				if (DbContext.Execute(queryString, new VeiComponenteAvalUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_COMPONENTE_AVAL", $"{registro.Empresa}-{registro.ComponenteAval}", modeloAntigo, registro);
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (System.Exception ex)
			{
				// Any failure is rethrown as BeltaroException carrying 412, with the original
				// exception text appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_COMPONENTE_AVAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex, "", null, 412, "", null);
			}
        }

        public string ExcluiRegistroVeiComponenteAval(int Empresa, string ComponenteAval, IDbTransaction transaction = null)
        {
            // The row is fetched before the DELETE because it is gone afterwards, and it then
            // serves as both values in the log call.
            var registro = DbContext.Obter<VeiComponenteAvalModel>($"{GetSelectString()} where COMPONENTE_AVAL = :ComponenteAval AND EMPRESA = :Empresa ", new { ComponenteAval, Empresa });

            const string sql = @"DELETE FROM VEI_COMPONENTE_AVAL WHERE EMPRESA = :Empresa
					AND COMPONENTE_AVAL = :ComponenteAval";

            try
            {
                var rows = DbContext.Execute(sql, new VeiComponenteAvalModel() { Empresa = Empresa, ComponenteAval = ComponenteAval }, transaction);

                if (rows > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_COMPONENTE_AVAL", $"{Empresa}-{ComponenteAval}", registro, registro);
                    return $"{rows} registro(s) excluído(s) com sucesso";
                }
                // A key that matches nothing produces this message, not an exception.
                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_COMPONENTE_AVAL'." + ex, null, 412, "", null);
            }
        }
    }
}
