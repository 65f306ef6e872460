using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Classe de módulo de persistência das informações da tabela SCA_OFI_ATENDIMENTO
    /// </summary>
    public class ScaOfiAtendimentoModulo : BaseModulo
    {
        /// <summary>
        /// Construtor sem parametros, repassa null para mais nova conexão do MelveLinDbContext
        /// </summary>
        public ScaOfiAtendimentoModulo() : this(null) { }

        /// <summary>
        /// Construtor recebendo um MelveLinDbContext como parametro
        /// que vai ser usado para todas as operações, sem criar uma nova conexão
        /// </summary>
        /// <param name="dbContext"></param>
        public ScaOfiAtendimentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Obter lista de ScaOfiAtendimento
        /// </summary>
        /// <param name="transaction">Transação com banco de dados</param>
        /// <returns>Retorna uma lista de ScaOfiAtendimentoModel</returns>
        public List<ScaOfiAtendimentoModel> ObterListaScaOfiAtendimento(IDbTransaction transaction = null)
        {
            // The whole table is read with no filter, so the result grows with every visit across
            // all companies and dealers.
            string sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               EMPRESA Empresa,
                               REVENDA Revenda,
                               CONTATO Contato,
                               NRO_OS NroOs,
                               WORKORDER_ID WorkorderId,
                               TAG_ID TagId
                          FROM SCA_OFI_ATENDIMENTO ";

            // An empty anonymous object is passed because the query has no bind parameters; the
            // transaction, when given, makes the read see uncommitted changes of the same unit of
            // work.
            return this.DbContext.ObterLista<ScaOfiAtendimentoModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Obter registro de ScaOfiAtendimento
        /// </summary>
        /// <param name="identificadorRegistro">Propriedades (chave(s) primário(s)) formadoras do identificador único do registro: SeqAtendimento</param>
        /// <param name="transaction">Transação com banco de dados</param>
        /// <returns>Retorna uma ScaOfiAtendimentoModel</returns>
        public ScaOfiAtendimentoModel ObterRegistroScaOfiAtendimento(ScaOfiAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Only SeqAtendimento is bound from identificadorRegistro, so other properties of the
            // base model are ignored here.
            string sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               EMPRESA Empresa,
                               REVENDA Revenda,
                               CONTATO Contato,
                               NRO_OS NroOs,
                               WORKORDER_ID WorkorderId,
                               TAG_ID TagId
                          FROM SCA_OFI_ATENDIMENTO
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento";

            return this.DbContext.Obter<ScaOfiAtendimentoModel>(sql, identificadorRegistro, transaction);
        }



        /// <summary>
        /// Obter registro de ScaOfiAtendimento
        /// </summary>
        /// <param name="empresa">Empresa do registro</param>
        /// <param name="revenda">Revenda do registro</param>
        /// <param name="workorderId">Identificador da ordem de trabalho</param>
        /// <param name="transaction">Transação com banco de dados</param>
        /// <returns>Retorna uma ScaOfiAtendimentoModel</returns>
        public ScaOfiAtendimentoModel ObterRegistroScaOfiAtendimento(int empresa, int revenda, string workorderId, IDbTransaction transaction = null)
        {
            // This overload finds a visit by work order inside one company and dealer; if several
            // rows share that work order, which one Obter returns depends on the data access
            // layer.
            string sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               EMPRESA Empresa,
                               REVENDA Revenda,
                               CONTATO Contato,
                               NRO_OS NroOs,
                               WORKORDER_ID WorkorderId,
                               TAG_ID TagId
                          FROM SCA_OFI_ATENDIMENTO
                         WHERE EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           AND WORKORDER_ID = :WorkorderId";

            // The anonymous property names must match the :Empresa, :Revenda and :WorkorderId
            // placeholders exactly, since binding is by name.
            return this.DbContext.Obter<ScaOfiAtendimentoModel>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                WorkorderId = workorderId
            }, transaction); ;
        }

        /// <summary>
        /// Criar novo registro na tabela SCA_OFI_ATENDIMENTO
        /// </summary>
        /// <param name="registro">Registro que será gravado</param>
        /// <param name="transaction">Transação com banco de dados que essa operação deve ser executada</param>
        /// <returns>Retorna mensagem de sucesso ou disparar uma exception caso aconteça algum erro</returns>
        public string CriaRegistroScaOfiAtendimento(ScaOfiAtendimentoModel registro, IDbTransaction transaction = null)
        {
            // SEQ_ATENDIMENTO is taken from the caller's model, so the caller must supply a key
            // that does not already exist.
            string sql = @"INSERT INTO SCA_OFI_ATENDIMENTO (SEQ_ATENDIMENTO,
                                                         EMPRESA,
                                                         REVENDA,
                                                         CONTATO,
                                                         NRO_OS,
                                                         WORKORDER_ID,
														 TAG_ID)
                                                 VALUES (:SeqAtendimento,
                                                         :Empresa,
                                                         :Revenda,
                                                         :Contato,
                                                         :NroOs,
                                                         :WorkorderId,
														 :TagId)";

            var result = this.DbContext.Execute(sql, registro, transaction);

            // Zero affected rows is treated as a failure and raised as an exception, unlike the
            // delete, which only reports it.
            if (result > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                throw new BeltaroException("Não gravou registro na SCA_OFI_ATENDIMENTO");
            }
        }

        /// <summary>
        /// Alterar registro na tabela SCA_OFI_ATENDIMENTO
        /// </summary>
        /// <param name="identificadorRegistro">Identificador do registro que será alterado: SeqAtendimento</param>
        /// <param name="transaction">Transação com banco de dados que essa operação deve ser executada</param>
        /// <returns>Retorna mensagem de sucesso ou disparar uma exception caso aconteça algum erro</returns>
        public string AlteraRegistroScaOfiAtendimento(ScaOfiAtendimentoModel registro, ScaOfiAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key column itself is in the SET list, so an update can move a record to a new
            // SeqAtendimento while OriginalSeqAtendimento still locates the old row.
            string sql = @"UPDATE SCA_OFI_ATENDIMENTO SET SEQ_ATENDIMENTO = :SeqAtendimento,
                                                       EMPRESA = :Empresa,
                                                       REVENDA = :Revenda,
                                                       CONTATO = :Contato,
                                                       NRO_OS = :NroOs,
                                                       WORKORDER_ID = :WorkorderId,
													   TAG_ID = :TagId
                         WHERE SEQ_ATENDIMENTO = :OriginalSeqAtendimento";

            // ScaOfiAtendimentoUpdateModel combines the new values and the original key so both
            // :SeqAtendimento and :OriginalSeqAtendimento can be bound from one object.
            var result = this.DbContext.Execute(sql, new ScaOfiAtendimentoUpdateModel(registro, identificadorRegistro), transaction);

            if (result > 0)
            {
                return "Registro atualizado com sucesso";
            }
            else
            {
                throw new BeltaroException("Não atualizou registro na SCA_OFI_ATENDIMENTO");
            }
        }

        /// <summary>
        /// Excluir registro na tabela SCA_OFI_ATENDIMENTO
        /// </summary>
        /// <param name="SeqAtendimento">Identificador do registro que será deletado: SeqAtendimento</param>
        /// <param name="transaction">Transação com banco de dados que essa operação deve ser executada</param>
        /// <returns>Retorna mensagem de sucesso ou disparar uma exception caso aconteça algum erro</returns>
        public string ExcluiRegistroScaOfiAtendimento(long SeqAtendimento, IDbTransaction transaction = null)
        {
            // The delete is by key only; a missing key is not an error and just yields the
            // "nothing deleted" message.
            string sql = @"DELETE FROM SCA_OFI_ATENDIMENTO
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento";

            try
            {
                // A model with only SeqAtendimento set is reused as the parameter object because
                // only that placeholder is bound.
                var RowsAfectados = this.DbContext.Execute(sql, new ScaOfiAtendimentoModel { SeqAtendimento = (int)SeqAtendimento }, transaction);

                if (RowsAfectados > 0)
                {
                    return RowsAfectados.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {

                // Any database error is wrapped, and the full text of the original exception,
                // stack included, is appended to the message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_OFI_ATENDIMENTO'." + e.ToString());
            }
        }
        /// <summary>
        /// Updates every visit of the contact within the company and dealer, not a single row; the
        /// call fails if no row matches.
        /// </summary>
        public string AtualizaTagIdNroOs(int empresa, int revenda, long contato, string tagId,int nroOs, IDbTransaction transaction = null)
        {
            // Only the tag and order number change here; all other columns keep their values.
            string sql = @"UPDATE SCA_OFI_ATENDIMENTO SET TAG_ID = :TagId,
                                                       NRO_OS = :NroOs
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato";

            var result = this.DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                TagId = tagId,
                NroOs = nroOs,
            }, transaction);

            if (result > 0)
            {
                return "Registro atualizado com sucesso";
            }
            else
            {
                throw new BeltaroException("Não atualizou Tag/O.S. na SCA_OFI_ATENDIMENTO");
            }
        }



		/// <summary>
		/// Returns the tag of the contact's visit as a single value; when several rows match the
		/// contact, which tag comes back depends on ObterScalar.
		/// </summary>
		public string ObterTagIdScaOfiAtendimento(int empresa, int revenda, long contato,  IDbTransaction transaction = null)
        {
            string sql = @"SELECT TAG_ID TagId
                          FROM SCA_OFI_ATENDIMENTO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato";

            return this.DbContext.ObterScalar<string>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda, 
                Contato = contato
            }, transaction);
        }
    }
}
