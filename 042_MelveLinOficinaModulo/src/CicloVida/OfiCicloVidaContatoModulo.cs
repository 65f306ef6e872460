/*
 * Reads and writes rows of the OFI_CICLO_VIDA_CONTATO table through the inherited DbContext. It
 * offers plain insert, read, update and delete methods, a filtered list query, a paged version of
 * that query, and narrower updates that reschedule, cancel, finish or reassign a contact. The
 * filtered and paged queries share one SQL builder, MontarSQLConsulta, which joins each contact
 * row to its cycle, attendance, previous contact, client, tracking sheet and seller rows. Every
 * write method except TranferirContatoVendedor follows one pattern: when no transaction is passed,
 * it opens one, commits on success, and rolls back on zero affected rows or on an exception.
 * Callers that pass their own transaction keep control of commit and rollback.
 */
using MelveLin.DTO.Base;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace MelveLin.Oficina.Modulo.CicloVida
{
    public class OfiCicloVidaContatoModulo : BaseModulo
    {
        /// <summary>
        /// Helper built from the same DbContext in the constructor; in this class it is used only
        /// to obtain the next ID before an insert.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        public OfiCicloVidaContatoModulo() : this(null)
        {
        }

        /// <summary>
        /// The helper is created after base(dbContext) has run, so it receives whatever DbContext
        /// the base class exposes.
        /// </summary>
        public OfiCicloVidaContatoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// Returns every row of the table with no filter; each column is aliased to the model's
        /// property name so rows map straight onto the model. The optional transaction lets the
        /// read run inside a caller's open transaction.
        /// </summary>
        public List<OfiCicloVidaContatoModel> ObterListaOfiCicloVidaContato(IDbTransaction transaction = null)
        {
            string sql = @"SELECT ID Id,
					CICLO_VIDA_ID CicloVidaId,
					CHASSI Chassi,
					KILOMETRAGEM Kilometragem,
					QTD_MESES QtdMeses,
					SITUACAO Situacao,
					EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					USUARIO Usuario,
					DTA_CONTATO_ANTERIOR DtaContatoAnterior,
					KILOMETRAGEM_ANTERIOR KilometragemAnterior,
					CONTATO_ANTERIOR ContatoAnterior,
					DTA_PREVISTA DtaPrevista,
					DTA_ATUALIZACAO DtaAtualizacao,
					DTA_REALIZACAO DtaRealizacao,
                    OBSERVACOES Observacoes FROM OFI_CICLO_VIDA_CONTATO ";
            return DbContext.ObterLista<OfiCicloVidaContatoModel>(sql, new { }, transaction);
        }
        /// <summary>
        /// Binds :Id from the Id property of identificadorRegistro and returns the single matching
        /// row.
        /// </summary>
        public OfiCicloVidaContatoModel ObterRegistroOfiCicloVidaContato(OfiCicloVidaContatoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT ID Id,
					CICLO_VIDA_ID CicloVidaId,
					CHASSI Chassi,
					KILOMETRAGEM Kilometragem,
					QTD_MESES QtdMeses,
					SITUACAO Situacao,
					EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					USUARIO Usuario,
					DTA_CONTATO_ANTERIOR DtaContatoAnterior,
					KILOMETRAGEM_ANTERIOR KilometragemAnterior,
					CONTATO_ANTERIOR ContatoAnterior,
					DTA_PREVISTA DtaPrevista,
					DTA_ATUALIZACAO DtaAtualizacao,
					DTA_REALIZACAO DtaRealizacao,
                    OBSERVACOES Observacoes FROM OFI_CICLO_VIDA_CONTATO WHERE ID = :Id";
            return DbContext.Obter<OfiCicloVidaContatoModel>(sql, identificadorRegistro, transaction);
        }
        public string CriaRegistroOfiCicloVidaContato(OfiCicloVidaContatoModel registro, IDbTransaction transaction = null)
        {
            // Ownership flag: true means the caller opened the transaction and will commit or roll
            // it back; false means this method opened it and must close it on every path below.
            bool inTransaction = transaction != null;

            if (!inTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }

            // The new key comes from the helper, which receives the table name, the ID column and
            // the current transaction, so the number is read inside the same transaction as the
            // insert; any Id already set on registro is overwritten.
            registro.Id = (long)funcoesGerais.BuscaProximoNumeroTran(1, 1, "OFI_CICLO_VIDA_CONTATO", "ID", 1, "", 0, transaction);

            string sql = @"INSERT INTO OFI_CICLO_VIDA_CONTATO (ID,
					CICLO_VIDA_ID,
					CHASSI,
					KILOMETRAGEM,
					QTD_MESES,
					SITUACAO,
					EMPRESA,
					REVENDA,
					CONTATO,
					USUARIO,
					DTA_CONTATO_ANTERIOR,
					KILOMETRAGEM_ANTERIOR,
					CONTATO_ANTERIOR,
					DTA_PREVISTA,
					DTA_ATUALIZACAO,
					DTA_REALIZACAO,
                    OBSERVACOES) VALUES (:Id,
					:CicloVidaId,
					:Chassi,
					:Kilometragem,
					:QtdMeses,
					:Situacao,
					:Empresa,
					:Revenda,
					:Contato,
					:Usuario,
					:DtaContatoAnterior,
					:KilometragemAnterior,
					:ContatoAnterior,
					:DtaPrevista,
					:DtaAtualizacao,
					:DtaRealizacao,
                    :Observacoes)";

            try
            {
                // Execute returns the affected row count; an insert that affects no rows is
                // reported by the returned message, not by an exception.
                if (DbContext.Execute(sql, registro, transaction) > 0)
                {
                    if (!inTransaction)
                    {
                        // CommitTransaction and RollbackTransaction are called on DbContext
                        // without the local variable, so the context itself must be tracking the
                        // transaction begun above.
                        DbContext.CommitTransaction();
                    }
                    return "Registro gravado com sucesso";
                }
                else
                {
                    if (!inTransaction)
                    {
                        DbContext.RollbackTransaction();
                    }
                    return "Nenhum registro foi gravado";
                }
            }
            catch (Exception ex)
            {
                if (!inTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                // The original exception is kept as the inner cause and rethrown with status 500;
                // when the caller owns the transaction, rollback is left to the caller.
                throw new BeltaroException(ex, "Falha ao gravar registro na tabela OFI_CICLO_VIDA_CONTATO", ex.Message, new StackTrace(true), 500);
            }
        }
        /// <summary>
        /// Overwrites every column of the row named by identificadorRegistro with the values in
        /// registro.
        /// </summary>
        public string AlteraRegistroOfiCicloVidaContato(OfiCicloVidaContatoModel registro, OfiCicloVidaContatoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            bool inTransaction = transaction != null;

            if (!inTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }

            // SET ID = :Id can write a new key while WHERE matches :OriginalId, so the combined
            // update model built below must carry both values; when they are equal, the key stays
            // the same.
            string sql = @"UPDATE OFI_CICLO_VIDA_CONTATO SET ID = :Id,
					CICLO_VIDA_ID = :CicloVidaId,
					CHASSI = :Chassi,
					KILOMETRAGEM = :Kilometragem,
					QTD_MESES = :QtdMeses,
					SITUACAO = :Situacao,
					EMPRESA = :Empresa,
					REVENDA = :Revenda,
					CONTATO = :Contato,
					USUARIO = :Usuario,
					DTA_CONTATO_ANTERIOR = :DtaContatoAnterior,
					KILOMETRAGEM_ANTERIOR = :KilometragemAnterior,
					CONTATO_ANTERIOR = :ContatoAnterior,
					DTA_PREVISTA = :DtaPrevista,
					DTA_ATUALIZACAO = :DtaAtualizacao,
					DTA_REALIZACAO = :DtaRealizacao,
                    OBSERVACOES = :Observacoes WHERE ID = :OriginalId";
            try
            {
                if (DbContext.Execute(sql, new OfiCicloVidaContatoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    if (!inTransaction)
                    {
                        DbContext.CommitTransaction();
                    }
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    if (!inTransaction)
                    {
                        DbContext.RollbackTransaction();
                    }
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                if (!inTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                // Unlike the insert, a failure here is rethrown with status 412, and the full text
                // of the original exception is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_CICLO_VIDA_CONTATO'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }
        /// <summary>
        /// Deletes by primary key; the Id is wrapped in a model only so that :Id can be bound by
        /// property name.
        /// </summary>
        public string ExcluiRegistroOfiCicloVidaContato(Int64 Id, IDbTransaction transaction = null)
        {
            bool inTransaction = transaction != null;

            if (!inTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }

            string sql = "DELETE FROM OFI_CICLO_VIDA_CONTATO WHERE ID = :Id";
            try
            {
                int resultado = DbContext.Execute(sql, new OfiCicloVidaContatoModel() { Id = Id }, transaction);
                if (resultado > 0)
                {
                    if (!inTransaction)
                    {
                        DbContext.CommitTransaction();
                    }
                    return resultado + "registro(s) excluído(s) com sucesso";
                }
                else
                {
                    if (!inTransaction)
                    {
                        DbContext.RollbackTransaction();
                    }
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                if (!inTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_CICLO_VIDA_CONTATO'." + ex.ToString(), null, 412);
            }
        }
        /// <summary>
        /// Runs the shared filtered query. Only :Cliente is bound as a parameter; every other
        /// filter value is already written into the SQL text by the builder.
        /// </summary>
        public List<OfiCicloVidaContatoModel> ObterListaOfiCicloVidaContato(FiltroCicloVidaContatoModel filtro, IDbTransaction transaction = null)
        {
            return DbContext.ObterLista<OfiCicloVidaContatoModel>(MontarSQLConsulta(filtro), new { filtro.Cliente }, transaction);
        }

        public SQLPaginacaoResultado<OfiCicloVidaContatoModel> ObterListaOfiCicloVidaContatoPaginado(SQLPaginacaoRequest<FiltroCicloVidaContatoFiltroModel, FiltroCicloVidaContatoModel> request)
        {
            // Replaces any ordering sent in the request, so paged results always come sorted by
            // planned date, earliest first.
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "CVT.DTA_PREVISTA", Ordem = "ASC" };
            // The SQL is built from request.DadosAdicionais and handed to the paging helper, so
            // the filter values come from DadosAdicionais and not from the request's own filter
            // type.
            return new SQLPaginacao().SQLPaginationExecute<FiltroCicloVidaContatoFiltroModel, FiltroCicloVidaContatoModel, OfiCicloVidaContatoModel>(request, MontarSQLConsulta(request.DadosAdicionais), true, "OA.CONTATO");
        }

        /// <summary>
        /// Builds the SELECT used by both list methods: contact columns plus client name and phone,
        /// plate, cycle description, seller and a readable situation label.
        /// </summary>
        private string MontarSQLConsulta(FiltroCicloVidaContatoModel filtro)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT ");
            sql.Append("CVT.ID ID, ");
            sql.Append("CVT.CICLO_VIDA_ID CICLOVIDAID, ");
            sql.Append("CVT.CHASSI CHASSI, ");
            sql.Append("CVT.KILOMETRAGEM KILOMETRAGEM, ");
            sql.Append("CVT.QTD_MESES QTDMESES, ");
            sql.Append("CVT.SITUACAO SITUACAO, ");
            sql.Append("CVT.EMPRESA EMPRESA,");
            sql.Append("CVT.REVENDA REVENDA, ");
            sql.Append("CVT.CONTATO CONTATO, ");
            sql.Append("CVT.USUARIO USUARIO, ");
            sql.Append("CVT.DTA_CONTATO_ANTERIOR DTACONTATOANTERIOR, ");
            sql.Append("CVT.KILOMETRAGEM_ANTERIOR KILOMETRAGEMANTERIOR, ");
            sql.Append("CVT.CONTATO_ANTERIOR CONTATOANTERIOR, ");
            sql.Append("CVT.DTA_PREVISTA DTAPREVISTA, ");
            sql.Append("CVT.DTA_ATUALIZACAO DTAATUALIZACAO, ");
            sql.Append("CVT.DTA_REALIZACAO DTAREALIZACAO, ");
            sql.Append("CVT.OBSERVACOES OBSERVACOES, ");
            sql.Append("FC.NOME CLIENTENOME, ");
            sql.Append("FC.TELEFONE CLIENTETELEFONE, ");
            sql.Append("OFS.PLACA PLACA, ");
            sql.Append("OCV.DESCRICAO CICLODESCRICAO, ");
            sql.Append("FV.NOME VENDEDORNOME, ");
            sql.Append("FV.VENDEDOR VENDEDOR, ");
            // Translates the stored code into a label: P gives Pendente, C gives Cancelado and R
            // gives Realizado; any other code yields NULL.
            sql.Append("CASE  WHEN CVT.SITUACAO = 'P' THEN 'Pendente' WHEN CVT.SITUACAO = 'C' THEN 'Cancelado' WHEN CVT.SITUACAO = 'R' THEN 'Realizado' END AS SITUACAODESCRICAO ");
            sql.Append("FROM OFI_CICLO_VIDA_CONTATO CVT ");
            // The inner joins drop contacts that have no cycle row, or no CAC_CONTATO row matching
            // CONTATO_ANTERIOR. The other joins are left joins, so a missing attendance, client,
            // tracking sheet or seller row only leaves those columns null.
            sql.Append("INNER JOIN OFI_CICLO_VIDA OCV ON (OCV.ID = CVT.CICLO_VIDA_ID) ");
            sql.Append("LEFT JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = CVT.EMPRESA AND OA.REVENDA = CVT.REVENDA AND OA.CONTATO = CVT.CONTATO) ");
            sql.Append("INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = CVT.EMPRESA AND CC.REVENDA = CVT.REVENDA AND CC.CONTATO = CVT.CONTATO_ANTERIOR) ");
            // The client comes from the attendance's invoice client when that attendance row
            // exists and the column is non-null; otherwise it comes from the previous contact's
            // client.
            sql.Append("LEFT JOIN FAT_CLIENTE FC ON (FC.CLIENTE = COALESCE(OA.CLIENTE_EMISSAO_NF, CC.CLIENTE)) ");
            sql.Append("LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = CVT.CHASSI) ");
            sql.Append("LEFT JOIN FAT_VENDEDOR FV ON (FV.EMPRESA = CVT.EMPRESA AND FV.REVENDA = CVT.REVENDA AND FV.USUARIO = CVT.USUARIO) ");
            // Company and dealer are always written into the text as values, so every result is
            // limited to one company and dealer pair.
            sql.Append($"WHERE CVT.EMPRESA = {filtro.Empresa} AND CVT.REVENDA = {filtro.Revenda} ");

            if (!string.IsNullOrEmpty(filtro.Vendedores))
            {
                // The comma list is split and each item is quoted with inner single quotes
                // doubled; for example, ab,c'd becomes FV.USUARIO IN ('ab','c''d').
                sql.Append($"AND  FV.USUARIO IN ({string.Join(',', filtro.Vendedores.Split(',').Select(x => $"'{x.Replace("'", "''")}'"))}) ");
            }
            // T stands for all situations, so no situation condition is added; otherwise P,R, for
            // example, becomes AND CVT.SITUACAO IN ('P','R').
            if (!string.IsNullOrEmpty(filtro.Situacoes) && filtro.Situacoes != "T")
            {
                sql.Append($"AND CVT.SITUACAO IN ({string.Join(',', filtro.Situacoes.Split(',').Select(x => $"'{x.Replace("'", "''")}'"))}) ");
            }
            // A date equal to DateTime.MinValue counts as not set. A set date is rendered as a
            // literal by CNPUtils.DataPSql for the database type reported by Conexao.BancoDados().
            if (filtro?.DataInicial > DateTime.MinValue)
            {
                var dataSql = CNPUtils.DataPSql(Convert.ToDateTime(filtro.DataInicial), Conexao.BancoDados());
                sql.Append($"AND CVT.DTA_PREVISTA >= {dataSql} ");
            }
            // Both bounds are inclusive and compare DTA_PREVISTA against the rendered literal.
            if (filtro?.DataFinal > DateTime.MinValue)
            {
                var dataSql = CNPUtils.DataPSql(Convert.ToDateTime(filtro.DataFinal), Conexao.BancoDados());
                sql.Append($"AND CVT.DTA_PREVISTA <= {dataSql}");
            }

            // Only a positive client adds this condition; the value itself is supplied through
            // :Cliente by whoever executes the built SQL.
            if (filtro?.Cliente > 0)
            {
                sql.Append("AND FC.CLIENTE = :Cliente ");
            }

            return sql.ToString();
        }

        /// <summary>
        /// Moves a contact to a new planned date. The same literal, built from
        /// registro.DtaPrevista, is written to both DTA_PREVISTA and DTA_ATUALIZACAO; Observacoes
        /// is bound as a parameter and Id is written into the text.
        /// </summary>
        public string ReagendarContato(OfiCicloVidaContatoModel registro, IDbTransaction transaction = null)
        {
            bool inTransaction = transaction != null;

            if (!inTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }

            var dataSql = CNPUtils.DataPSql(Convert.ToDateTime(registro.DtaPrevista), Conexao.BancoDados());
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE OFI_CICLO_VIDA_CONTATO SET ");
            sql.Append($"DTA_PREVISTA = {dataSql}, OBSERVACOES = :Observacoes, DTA_ATUALIZACAO = {dataSql} ");
            sql.Append($"WHERE Id = {registro.Id} ");

            try
            {
                if (DbContext.Execute(sql.ToString(), registro, transaction) > 0)
                {
                    if (!inTransaction)
                    {
                        DbContext.CommitTransaction();
                    }
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    if (!inTransaction)
                    {
                        DbContext.RollbackTransaction();
                    }
                    // Zero rows means no contact had that Id; the owned transaction is rolled back
                    // and the message is returned.
                    return "Nenhum registro foi gravado";
                }
            }
            catch (Exception ex)
            {
                if (!inTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex, "Falha ao atualizar registro na tabela OFI_CICLO_VIDA_CONTATO", ex.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Marks the contact as cancelled ('C') and returns the affected row count instead of a
        /// message, so a result of 0 tells the caller that nothing matched.
        /// </summary>
        public int CancelarContato(OfiCicloVidaContatoModel registro, IDbTransaction transaction = null)
        {
            bool inTransaction = transaction != null;

            if (!inTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }

            // DateTime.Now is the application server's clock, not the database's, so
            // DTA_ATUALIZACAO reflects server time.
            var dataSql = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE OFI_CICLO_VIDA_CONTATO SET ");
            sql.Append($"SITUACAO = 'C', OBSERVACOES = :Observacoes, DTA_ATUALIZACAO = {dataSql} ");
            sql.Append($"WHERE Id = {registro.Id} ");

            try
            {
                int result = DbContext.Execute(sql.ToString(), registro, transaction);
                if (result > 0)
                {
                    if (!inTransaction)
                    {
                        DbContext.CommitTransaction();
                    }
                }
                else
                {
                    if (!inTransaction)
                    {
                        DbContext.RollbackTransaction();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                if (!inTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex, "Falha ao atualizar registro na tabela OFI_CICLO_VIDA_CONTATO", ex.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Reassigns the contact to another seller user, matched by company, dealer and contact ID,
        /// all bound from registro. Unlike the other writes, it never opens, commits or rolls back
        /// a transaction and runs with whatever transaction is passed. It returns true when at
        /// least one row changed.
        /// </summary>
        public bool TranferirContatoVendedor(TransferirContatoVendedorModel registro, IDbTransaction transaction = null)
        {
            string sql = "UPDATE OFI_CICLO_VIDA_CONTATO SET USUARIO = :UsuarioId WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ID = :ContatoCicloId ";

            return DbContext.Execute(sql, registro, transaction) > 0;
        }

        /// <summary>
        /// Builds the options for the situation filter. The first entry's value, T, is the one
        /// MontarSQLConsulta treats as no situation filter. The other entries take the enum name as
        /// label and the ObterDescricao result as value, and that value is what ends up in
        /// Situacoes.
        /// </summary>
        public IEnumerable<CicloVidaContatoSituacaoModel> RetornarListaContatoSituacao()
        {
            return new List<CicloVidaContatoSituacaoModel>
            {
                new CicloVidaContatoSituacaoModel{Label = "Todos", Value = "T" },
                new CicloVidaContatoSituacaoModel{Label = CicloVidaContatoSituacaoEnum.Pendente.ToString(), Value = CicloVidaContatoSituacaoEnum.Pendente.ObterDescricao() },
                new CicloVidaContatoSituacaoModel{Label = CicloVidaContatoSituacaoEnum.Cancelado.ToString(), Value = CicloVidaContatoSituacaoEnum.Cancelado.ObterDescricao() },
                new CicloVidaContatoSituacaoModel{Label = CicloVidaContatoSituacaoEnum.Realizado.ToString(), Value = CicloVidaContatoSituacaoEnum.Realizado.ObterDescricao() }
            }.AsEnumerable();
        }

        /// <summary>
        /// Same flow as CancelarContato, but it sets SITUACAO to 'R', the code the query labels
        /// Realizado. Here Id is bound as :Id from registro instead of being written into the text.
        /// </summary>
        public int FinalizarContato(OfiCicloVidaContatoModel registro, IDbTransaction transaction = null)
        {
            bool inTransaction = transaction != null;

            if (!inTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }

            var dataSql = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE OFI_CICLO_VIDA_CONTATO SET ");
            sql.Append($"SITUACAO = 'R', OBSERVACOES = :Observacoes, DTA_ATUALIZACAO = {dataSql} ");
            sql.Append("WHERE Id = :Id ");

            try
            {
                int result = DbContext.Execute(sql.ToString(), registro, transaction);
                if (result > 0)
                {
                    if (!inTransaction)
                    {
                        DbContext.CommitTransaction();
                    }
                }
                else
                {
                    if (!inTransaction)
                    {
                        DbContext.RollbackTransaction();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                if (!inTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex, "Falha ao atualizar registro na tabela OFI_CICLO_VIDA_CONTATO", ex.Message, new StackTrace(true), 500);
            }
        }
    }
}
