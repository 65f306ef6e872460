/*
 * Reads and writes rows of VEI_ATESTADO_AVAL, keyed by EMPRESA and CODIGO, through the DbContext
 * inherited from BaseModulo. The two read methods return DbContext results directly. Create,
 * update and delete each run one SQL statement, accept an optional transaction and return a
 * Portuguese result message. Update and delete first load the current row with GetSelectString
 * plus a key filter, so that row can be passed to GravaLogAlteracao after the change. A log entry
 * is written only when the statement reports at least one affected row.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Veiculos.Modulos
{
    /// <summary>
    /// Classe para manpular os dados da tabela VEI_ATESTADO_AVAL
    /// </summary>
    public class VeiAtestadoAvalModulo : BaseModulo
    {

        /// <summary>
        /// Used only for change-log calls. Every call passes 1 as the second argument, and "I", "A"
        /// or "E" as the third depending on whether the create, update or delete method makes the
        /// call.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public VeiAtestadoAvalModulo() : this(null) { }

        public VeiAtestadoAvalModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary> Select da VeiAtestadoAval montado com campos com tipagem </summary>
        private string GetSelectString()
        {
            // Its column aliases match the VeiAtestadoAvalModel properties. Callers append their
            // own WHERE clause, as the update and delete methods do to fetch the previous row.
            return @"SELECT 
						EMPRESA Empresa,
						CODIGO Codigo,
						ATESTADO Atestado
					FROM VEI_ATESTADO_AVAL ";
        }
        /// <summary> Obtem a Lista de VeiAtestadoAval</summary>
        public List<VeiAtestadoAvalModel> ObterListaVeiAtestadoAval(int empresa, IDbTransaction transaction = null)
        {
            // Filters by company only, so every CODIGO of that company is returned. The anonymous
            // object's empresa property supplies :empresa.
            string commandText = @"SELECT 
						EMPRESA Empresa,
						CODIGO Codigo,
						ATESTADO Atestado
					FROM VEI_ATESTADO_AVAL
						 WHERE EMPRESA = :empresa ";
            object parametros = new
            {
                empresa
            };
            var retorno = DbContext.ObterLista<VeiAtestadoAvalModel>(commandText, parametros, transaction);
            return retorno;
        }


        /// <summary> Obtem um(a) VeiAtestadoAval específico(a)</summary>
        public VeiAtestadoAvalModel ObterRegistroVeiAtestadoAval(VeiAtestadoAvalBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string commandText = @"SELECT 
						EMPRESA Empresa,
						CODIGO Codigo,
						ATESTADO Atestado
					FROM VEI_ATESTADO_AVAL 
					WHERE 
						EMPRESA = :Empresa
					AND CODIGO = :Codigo";
            // identificadorRegistro is itself the parameter object, so its Empresa and Codigo
            // properties fill :Empresa and :Codigo.
            return DbContext.Obter<VeiAtestadoAvalModel>(commandText, identificadorRegistro, transaction);
        }

        /// <summary> Cria um(a) VeiAtestadoAval e retorna a mensagem do resultado</summary>
        public string CriaRegistroVeiAtestadoAval(VeiAtestadoAvalModel registro, IDbTransaction transaction = null)
        {
            string commandText = @"INSERT INTO VEI_ATESTADO_AVAL (
					EMPRESA,
					CODIGO,
					ATESTADO)
					VALUES (
					:Empresa,
					:Codigo,
					:Atestado)";
            var retorno = DbContext.Execute(commandText, registro, transaction);

            if (retorno > 0)
            {
                // The key text joins company and code with a hyphen, so Empresa 3 and Codigo 15
                // give "3-15". The inserted record is passed as both the old and the new state.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_ATESTADO_AVAL", $"{registro.Empresa}-{registro.Codigo}", registro, registro, null);

                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary> Altera um(a) VeiAtestadoAval </summary>
        public string AlteraRegistroVeiAtestadoAval(VeiAtestadoAvalModel registro, VeiAtestadoAvalBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Captures the row as it was before the update, looked up by the original key, for the
            // change log. This read passes no transaction argument.
            VeiAtestadoAvalModel oldObject = DbContext.Obter<VeiAtestadoAvalModel>((GetSelectString() + " where EMPRESA = :Empresa AND CODIGO = :Codigo "), new { identificadorRegistro.Empresa, identificadorRegistro.Codigo });
            string commandText = @"UPDATE VEI_ATESTADO_AVAL SET 
						EMPRESA = :Empresa,
						CODIGO = :Codigo,
						ATESTADO = :Atestado
					WHERE
						EMPRESA = :OriginalEmpresa
					AND CODIGO = :OriginalCodigo";
            try
            {
                // The SET list can rewrite EMPRESA and CODIGO themselves, so the row is matched by
                // :OriginalEmpresa and :OriginalCodigo. The update model built from the new record
                // and the original key must supply both sets of values.
                var retorno = DbContext.Execute(commandText, new VeiAtestadoAvalUpdateModel(registro, identificadorRegistro), transaction);

                if (retorno > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_ATESTADO_AVAL", $"{registro.Empresa}-{registro.Codigo}", oldObject, registro, null);
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any database error here is rethrown as a BeltaroException with status 412, with
                // the full underlying error text appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_ATESTADO_AVAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary> Exclui um(a) VeiAtestadoAval x tabelas FK </summary>
        public string ExcluiRegistroVeiAtestadoAval(int Empresa, int Codigo, IDbTransaction transaction = null)
        {
            VeiAtestadoAvalModel oldObject = DbContext.Obter<VeiAtestadoAvalModel>((GetSelectString() + " where EMPRESA = :Empresa AND CODIGO = :Codigo "), new { Empresa, Codigo });
            string commandText = @"DELETE FROM VEI_ATESTADO_AVAL WHERE EMPRESA = :Empresa
					AND CODIGO = :Codigo";
            try
            {
                var retorno = DbContext.Execute(commandText, new VeiAtestadoAvalModel { Empresa = Empresa, Codigo = Codigo }, transaction);
                if (retorno > 0)
                {
                    // The deleted row's earlier content is passed to the log as both the old and
                    // the new state.
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_ATESTADO_AVAL", $"{Empresa}-{Codigo}", oldObject, oldObject, null);
                    return retorno.ToString() + " registro(s) excluído(s) com sucesso";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_ATESTADO_AVAL'." + e.ToString(), null, 412, "", null);
            }
            // Reached when the delete affected no rows; no log entry is written in that case.
            return "Nenhum registro foi excluído.";
        }
    }
}
