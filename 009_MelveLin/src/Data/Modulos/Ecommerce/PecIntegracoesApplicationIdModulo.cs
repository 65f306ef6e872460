using MelveLin.DTO.Models.Ecommerce;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Data.Modulos.Ecommerce
{
    /// <summary>
    /// Data access for PEC_INTEGRACOES_APPLICATION_ID, which links application and source ids to an
    /// integration queue, keyed by ID_APPLIC_ID.
    /// </summary>
    public class PecIntegracoesApplicationIdModulo : BaseModulo
    {
        #region Construtores
        /// <summary>
        /// Passes a null context to the base, which is then responsible for providing DbContext.
        /// </summary>
        public PecIntegracoesApplicationIdModulo() : this(null) { }
        public PecIntegracoesApplicationIdModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion

        #region Buscas
        /// <summary>
        /// Busca a lista de todos os registros da tabela 'PEC_INTEGRACOES_APPLICATION_ID'
        /// </summary>
        /// <param name="transaction">Transação para executar os métodos com o mesmo controle de transação</param>
        /// <returns>Retorna a lista de todos os registros da tabela 'PEC_INTEGRACOES_APPLICATION_ID'</returns>
        public List<PecIntegracoesApplicationIdModel> ObterListaPecIntegracoesApplicationId(IDbTransaction? transaction = null)
        {
            // Column aliases use the model's property names so the mapper can fill the model by
            // name; renaming a property renames the alias too.
            string sql = $@"SELECT 
						ID_APPLIC_ID {(nameof(PecIntegracoesApplicationIdModel.IdApplicId))},
						ID_FILA {(nameof(PecIntegracoesApplicationIdModel.IdFila))},
						APPLICATION_ID {(nameof(PecIntegracoesApplicationIdModel.ApplicationId))},
						SOURCE_ID {(nameof(PecIntegracoesApplicationIdModel.SourceId))}
					FROM PEC_INTEGRACOES_APPLICATION_ID";

            return DbContext.ObterLista<PecIntegracoesApplicationIdModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Busca um registro da tabela 'PEC_INTEGRACOES_APPLICATION_ID'
        /// </summary>
        /// <param name="identificadorRegistro">Informações do registro para a busca</param>
        /// <param name="transaction">Transação para executar os métodos com o mesmo controle de transação</param>
        /// <returns>Retorna um registro da tabela 'PEC_INTEGRACOES_APPLICATION_ID' para a busca efetuada</returns>
        public PecIntegracoesApplicationIdModel ObterRegistroPecIntegracoesApplicationId(PecIntegracoesApplicationIdBaseModel identificadorRegistro, IDbTransaction? transaction = null)
        {
            // The parameter name must match a property on the identifier model passed in, since
            // that object is bound directly as the parameter source.
            string sql = $@"SELECT 
						ID_APPLIC_ID {(nameof(PecIntegracoesApplicationIdModel.IdApplicId))},
						ID_FILA {(nameof(PecIntegracoesApplicationIdModel.IdFila))},
						APPLICATION_ID {(nameof(PecIntegracoesApplicationIdModel.ApplicationId))},
						SOURCE_ID {(nameof(PecIntegracoesApplicationIdModel.SourceId))}
					FROM PEC_INTEGRACOES_APPLICATION_ID 
					WHERE 
						ID_APPLIC_ID = :{(nameof(PecIntegracoesApplicationIdModel.IdApplicId))}";

            return DbContext.Obter<PecIntegracoesApplicationIdModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Busca todos o registros da tabela 'PEC_INTEGRACOES_APPLICATION_ID' da Fila
        /// </summary>
        /// <param name="idFila">Código da Fila</param>
        /// <param name="transaction">Transação para executar os métodos com o mesmo controle de transação</param>
        /// <returns>Retorna todos os registro da tabela 'PEC_INTEGRACOES_APPLICATION_ID' da Fila</returns>
        public List<PecIntegracoesApplicationIdModel> ObterRegistrosPecIntegracoesApplicationIdPorFila(int idFila, IDbTransaction? transaction = null)
        {
            // Returns an empty list when the queue has no records.
            string sql = $@"SELECT 
						ID_APPLIC_ID {(nameof(PecIntegracoesApplicationIdModel.IdApplicId))},
						ID_FILA {(nameof(PecIntegracoesApplicationIdModel.IdFila))},
						APPLICATION_ID {(nameof(PecIntegracoesApplicationIdModel.ApplicationId))},
						SOURCE_ID {(nameof(PecIntegracoesApplicationIdModel.SourceId))}
					FROM PEC_INTEGRACOES_APPLICATION_ID 
					WHERE 
						ID_FILA = :idFila";

            return DbContext.ObterLista<PecIntegracoesApplicationIdModel>(sql, new { idFila }, transaction);
        }
        #endregion

        #region Criações
        /// <summary>
        /// Cria o registro na tabela 'PEC_INTEGRACOES_APPLICATION_ID'
        /// </summary>
        /// <param name="registro">Informações do registro para a criação</param>
        /// <param name="transaction">Transação para executar os métodos com o mesmo controle de transação</param>
        /// <returns>Retorno da execução da criação</returns>
        public string CriaRegistroPecIntegracoesApplicationId(PecIntegracoesApplicationIdModel registro, IDbTransaction? transaction = null)
        {
            // ID_APPLIC_ID is supplied by the caller rather than generated here, so the caller
            // must ensure it is unique.
            string sql = $@"INSERT INTO PEC_INTEGRACOES_APPLICATION_ID (
					ID_APPLIC_ID,
					ID_FILA,
					APPLICATION_ID,
					SOURCE_ID)
					VALUES (
					:{(nameof(PecIntegracoesApplicationIdModel.IdApplicId))},
					:{(nameof(PecIntegracoesApplicationIdModel.IdFila))},
					:{(nameof(PecIntegracoesApplicationIdModel.ApplicationId))},
					:{(nameof(PecIntegracoesApplicationIdModel.SourceId))})";

            var qtdRegistros = DbContext.Execute(sql, registro, transaction);

            // The outcome is reported as text, not as a count or an exception, so callers must
            // check the message to tell whether anything was written.
            return qtdRegistros > 0 ? $"Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }
        #endregion

        #region Atualizações
        /// <summary>
        /// Altera o registro na tabela 'PEC_INTEGRACOES_APPLICATION_ID'
        /// </summary>
        /// <param name="registro">Informações do registro para a criação</param>
        /// <param name="identificadorRegistro">Informações para identificar o registro que deverá ser atualizado</param>
        /// <param name="transaction">Transação para executar os métodos com o mesmo controle de transação</param>
        /// <returns>Retorno da execução da atualização</returns>
        public string AlteraRegistroPecIntegracoesApplicationId(PecIntegracoesApplicationIdModel registro, PecIntegracoesApplicationIdBaseModel identificadorRegistro, IDbTransaction? transaction = null)
        {
            // The key itself can change: the new ID_APPLIC_ID is set from the record, while the
            // row is located by OriginalIdApplicId taken from the identifier, both merged into the
            // update model.
            string sql = $@"UPDATE PEC_INTEGRACOES_APPLICATION_ID SET 
						ID_APPLIC_ID = :{(nameof(PecIntegracoesApplicationIdUpdateModel.IdApplicId))},
						ID_FILA = :{(nameof(PecIntegracoesApplicationIdUpdateModel.IdFila))},
						APPLICATION_ID = :{(nameof(PecIntegracoesApplicationIdUpdateModel.ApplicationId))},
						SOURCE_ID = :{(nameof(PecIntegracoesApplicationIdUpdateModel.SourceId))}
					WHERE
						ID_APPLIC_ID = :{(nameof(PecIntegracoesApplicationIdUpdateModel.OriginalIdApplicId))}";

            // Any database error, such as a foreign key or lock conflict, is rethrown as
            // BeltaroException 412 with the full original exception text appended to the message.
            try
            {
                var qtdRegistros = DbContext.Execute(sql, new PecIntegracoesApplicationIdUpdateModel(registro, identificadorRegistro), transaction);

                // Zero rows means no row had the original id; this is not treated as an error.
                return qtdRegistros > 0 ? $"Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'PEC_INTEGRACOES_APPLICATION_ID'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{e.ToString()}", statusCode: 412);
            }
        }
        #endregion

        #region Deletes
        /// <summary>
        /// Exclui o registro na tabela 'PEC_INTEGRACOES_APPLICATION_ID'
        /// </summary>
        /// <param name="IdApplicId">Registro para ser excluído</param>
        /// <param name="transaction">Transação para executar os métodos com o mesmo controle de transação</param>
        /// <returns>Retorno da execução da exclusão</returns>
        /// <exception cref="BeltaroException"></exception>
        public string ExcluiRegistroPecIntegracoesApplicationId(int IdApplicId, IDbTransaction? transaction = null)
        {
            string sql = $@"DELETE FROM PEC_INTEGRACOES_APPLICATION_ID WHERE ID_APPLIC_ID = :{(nameof(PecIntegracoesApplicationIdModel.IdApplicId))}";

            try
            {
                // A model holding only the id is used so that the parameter name matches the
                // placeholder in the SQL.
                var qtdRegistros = DbContext.Execute(sql, new PecIntegracoesApplicationIdModel() { IdApplicId = IdApplicId }, transaction);

                // The count is included in the message; matching on the key normally removes at
                // most one row.
                return qtdRegistros > 0 ? $"{qtdRegistros} registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela 'PEC_INTEGRACOES_APPLICATION_ID'.{e.ToString()}", statusCode: 412);
            }
        }
        #endregion
    }
}
