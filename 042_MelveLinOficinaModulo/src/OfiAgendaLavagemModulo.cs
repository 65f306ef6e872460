namespace MelveLin.Oficina.Modulo
{
    using System.Collections.Generic;
    using System.Data;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.ExceptionManager;
    using MelveLin.Infra;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;

    /// <summary>
    /// Módulo de ofiAgendaLavagem.
    /// </summary>
    public class OfiAgendaLavagemModulo : BaseModulo
    {
        /// <summary>
        /// Without a context, BaseModulo decides which connection is used.
        /// </summary>
        public OfiAgendaLavagemModulo() : this(null)
        {
        }

        public OfiAgendaLavagemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Obtém uma lista com os registros de ofiAgendaLavagem.
        /// </summary>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <param name="transaction"> defalt null</param>
        /// <returns>A lista de objetos contendo os registros de ofiAgendaLavagem</returns>
        public List<OfiAgendaLavagemModel> ObterListaOfiAgendaLavagem(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Lists all wash appointments of the dealership, in no set order.
            string sql =
                @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   VENDEDOR Vendedor,
                                   DTA_AGENDAMENTO DtaAgendamento,
                                   CHASSI Chassi,
                                   SITUACAO Situacao
                              from OFI_AGENDA_LAVAGEM
						     where EMPRESA = :empresa
                               and REVENDA = :revenda ";

            return this.DbContext.ObterLista<OfiAgendaLavagemModel>(sql, new
            {
                empresa,
                revenda
            }, transaction);
        }

        /// <summary>
        /// Obtém uma lista com os registros de ofiAgendaLavagem.
        /// </summary>
        /// <param name="request">Empresa, revenda, data inicial de agendamento e chassi.</param>
        /// <param name="transaction"> defalt null</param>
        /// <returns>A lista de objetos contendo os registros de ofiAgendaLavagem</returns>
        public List<OfiAgendaLavagemModel> ObterListaOfiAgendaLavagemTorreControle(OfiAgendaLavagemTorreControleRequest request, IDbTransaction transaction = null)
        {
            // Returns only the date and status of appointments for one chassis from the given date
            // onward (inclusive); the other fields are left at their defaults.
            string sql =
                @" select DTA_AGENDAMENTO DtaAgendamento,
                                   SITUACAO Situacao
                              from OFI_AGENDA_LAVAGEM
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and DTA_AGENDAMENTO >= :DtaAgendamento
                               and CHASSI = :Chassi ";

            return this.DbContext.ObterLista<OfiAgendaLavagemModel>(sql, request, transaction);
        }

        /// <summary>
        /// Obtém um registro de ofiAgendaLavagem.
        /// </summary>
        /// <param name="identificadorRegistro">Os paramentros passados pelo Controller são do tipo OfiAgendaLavagemBaseModel</param>
        /// <param name="transaction">A transação passada pelo Controller</param>
        /// <returns>Um objeto do tipo OfiAgendaLavagemModel</returns>
        public OfiAgendaLavagemModel ObterRegistroOfiAgendaLavagem(OfiAgendaLavagemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key is company, dealership, salesperson and appointment date; the chassis is not
            // part of the lookup.
            string sql =
                @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   VENDEDOR Vendedor,
                                   DTA_AGENDAMENTO DtaAgendamento,
                                   CHASSI Chassi,
                                   SITUACAO Situacao
					          from OFI_AGENDA_LAVAGEM 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and VENDEDOR = :Vendedor
                               and DTA_AGENDAMENTO = :DtaAgendamento ";

            return this.DbContext.Obter<OfiAgendaLavagemModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Cria um registro de ofiAgendaLavagem.
        /// </summary>
        /// <param name="registro">Parâmetro do tipo OfiAgendaLavagemModel, respresentando o registro a ser criado</param>
        /// <param name="transaction">Cria uma transação para uso do banco de dados na criação do registro</param>
        /// <returns>"Registro gravado com sucesso"</returns>
        /// <exception cref="BeltaroException">Exceção lançada quando a execução da string SQL altera menos do que 1 linha do banco de dados</exception>
        public string CriarRegistroOfiAgendaLavagem(OfiAgendaLavagemModel registro, IDbTransaction transaction = null)
        {
            string sql =
                @" insert into OFI_AGENDA_LAVAGEM (EMPRESA,
                                                            REVENDA,
                                                            VENDEDOR,
                                                            DTA_AGENDAMENTO,
                                                            CHASSI,
                                                            SITUACAO)
                                                    values (:Empresa,
                                                            :Revenda,
                                                            :Vendedor,
                                                            :DtaAgendamento,
                                                            :Chassi,
                                                            :Situacao) ";

            // Zero affected rows is treated as a failure rather than returned as success.
            int linhasAfetadas = this.DbContext.Execute(sql, registro, transaction);

            if (linhasAfetadas > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                throw new BeltaroException("Nenhum registro foi gravado");
            }
        }

        /// <summary>
        /// Altera um registro de ofiAgendaLavagem.
        /// </summary>
        /// <param name="registro">Parâmetro do tipo OfiAgendaLavagemModel, respresentando o registro a ser alterado</param>
        /// <param name="identificadorRegistro">Parâmetro do tipo OfiAgendaLavagemBaseModel, respresentando o registro a ser utilizado para alterar</param>
        /// <param name="transaction">Cria uma transação para uso do banco de dados na alteração do registro</param>
        /// <returns>"Registro atualizado com sucesso"</returns>
        /// <exception cref="BeltaroException">Não foi possível alterar o registro, tabela em uso ou FK irregular</exception>
        /// <exception cref="BeltaroException">Exceção lançada quando a execução do comando SQL altera menos do que 1 linha no banco</exception>
        public string AlterarRegistroOfiAgendaLavagem(OfiAgendaLavagemModel registro, OfiAgendaLavagemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key columns can themselves be changed, so the row is found by the Original
            // values taken from identificadorRegistro, while the new values come from registro.
            string sql =
                @" update OFI_AGENDA_LAVAGEM
                               set EMPRESA = :Empresa,
                                   REVENDA = :Revenda,
                                   VENDEDOR = :Vendedor,
                                   DTA_AGENDAMENTO = :DtaAgendamento,
                                   CHASSI = :Chassi,
                                   SITUACAO = :Situacao
                             where EMPRESA = :OriginalEmpresa
                               and REVENDA = :OriginalRevenda
                               and VENDEDOR = :OriginalVendedor
                               and DTA_AGENDAMENTO = :OriginalDtaAgendamento ";

            try
            {
                // OfiAgendaLavagemUpdateModel merges both models into one parameter object
                // carrying both the new and the Original names.
                int linhasAfetadas = this.DbContext.Execute(sql, new OfiAgendaLavagemUpdateModel(registro, identificadorRegistro), transaction);

                if (linhasAfetadas > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    // This exception is raised inside the try, so the catch below wraps it again;
                    // callers receive the wrapped error even when no row matched.
                    throw new BeltaroException("Nenhum registro foi atualizado");
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including no row matched, is rethrown with the full text of the
                // inner exception appended to the message.
                throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'OFI_AGENDA_LAVAGEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Exclui um registro de ofiAgendaLavagem.
        /// </summary>
        /// <param name="empresa">Empresas na string SQL a ser executada para remover o registro</param>
        /// <param name="revenda">Revendas na string SQL a ser executada para remover o registro</param>
        /// <param name="vendedor">Vendedores na string SQL a ser executada para remover o registro</param>
        /// <param name="dtaAgendamento">DtaAgendamentos na string SQL a ser executada para remover o registro</param>
        /// <param name="transaction">Cria uma transação para uso do banco de dados na remoção do registro</param>
        /// <returns>Número de linhas apagadas em formato string</returns>
        /// <exception cref="BeltaroException">Exceção lançada quando a execução da string SQL altera menos do que 1 linha do banco de dados</exception>
        public string ExcluirRegistroOfiAgendaLavagem(int empresa, int revenda, int vendedor, System.DateTime dtaAgendamento, IDbTransaction transaction = null)
        {
            string sql =
                @" delete from OFI_AGENDA_LAVAGEM
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and VENDEDOR = :Vendedor
                               and DTA_AGENDAMENTO = :DtaAgendamento ";

            try
            {
                // Only the four key fields are set; CHASSI and SITUACAO are not used by the
                // delete.
                var linhasAfetadas = this.DbContext.Execute(sql, new OfiAgendaLavagemModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Vendedor = vendedor,
                    DtaAgendamento = dtaAgendamento,
                }, transaction);

                if (linhasAfetadas > 0)
                {
                    // The key can match more than one row, so the count is reported. Example: 2
                    // gives "2 registro(s) excluído(s) com sucesso".
                    return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    throw new BeltaroException("Nenhum registro foi excluído.");
                }
            }
            catch (System.Exception ex)
            {
                // As in the update, the "nothing deleted" exception is wrapped here as well.
                throw new BeltaroException(ex, "Erro ao excluir registro na tabela 'OFI_AGENDA_LAVAGEM'." + ex.ToString(), ex.Message, new System.Diagnostics.StackTrace(true));
            }
        }
    }
}
