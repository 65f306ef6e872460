using MelveLin.Fabrica.Scania.Model;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Contém os métodos, propriedades e ações relacionadas ao processamento do objeto de persistência SislogModel
    /// </summary>
    public class ScaSislogModulo : BaseModulo
    {
        /// <summary>
        /// Parameterless form passes null to the base, as in ScaServicoModulo.
        /// </summary>
        public ScaSislogModulo() : this(null) { }

        /// <summary>
        /// Construtor padrão
        /// </summary>
        public ScaSislogModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #region CRUD SCA_SISLOG - 29/02/2024 14:13
        /// <summary>
        /// Busca uma lista de registros da tabela SCA_SISLOG.
        /// </summary>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns>Retorna uma lista de registros</returns>
        public List<ScaSislogModel> ObterListaScaSislog(IDbTransaction transaction = null)
        {
            var sql = @"SELECT SEQ_SISLOG SeqSislog,
							DTA_LOG DtaLog,
							MENU Menu,
							CONTADOR Contador,
							ARQUIVO_CORES ArquivoCores 
						FROM SCA_SISLOG ";

            var dados = DbContext.ObterLista<ScaSislogModel>(sql, new { }, transaction);

            return dados;
        }
 
        /// <summary>
        /// Busca um registro específico com chave baseado na tabela SCA_SISLOG.
        /// </summary>
        /// <param name="identificadorRegistro">Chave que representa o identificador do registro a busca</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns></returns>
        public ScaSislogModel ObterRegistroScaSislog(ScaSislogBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"SELECT SEQ_SISLOG SeqSislog,
							DTA_LOG DtaLog,
							MENU Menu,
							CONTADOR Contador,
							ARQUIVO_CORES ArquivoCores 
						FROM SCA_SISLOG 
						WHERE SEQ_SISLOG = :SeqSislog";

            var dados = DbContext.Obter<ScaSislogModel>(sql, identificadorRegistro, transaction);

            return dados;
        }
 
        /// <summary>
        /// Cria registro  na tabela SCA_SISLOG.
        /// </summary>
        /// <param name="registro">Registro a ser criado</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns>string - Descrição da finalização da criação do registro</returns>
        public string CriaRegistroScaSislog(ScaSislogModel registro, IDbTransaction transaction = null)
        {
            // Fills in a missing log time with local server time. This modifies the caller's model
            // before the insert.
            if (registro.DtaLog == null)
            {
                registro.DtaLog = DateTime.Now;
            }

            // SEQ_SISLOG must be supplied by the caller; nothing here generates it.
            var sql = @"INSERT INTO SCA_SISLOG (SEQ_SISLOG,
							DTA_LOG,
							MENU,
							CONTADOR,
							ARQUIVO_CORES) 
							VALUES (:SeqSislog,
							:DtaLog,
							:Menu,
							:Contador,
							:ArquivoCores)";

            var retorno = DbContext.Execute(sql, registro, transaction);
            // Unlike the service-link insert, zero rows is returned as a message, not thrown.
            if (retorno > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Altera registro na tabela SCA_SISLOG.
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string AlteraRegistroScaSislog(ScaSislogModel registro, ScaSislogBaseModel identificadorRegistro , IDbTransaction transaction = null)
        {
            // The key may be rewritten: SEQ_SISLOG takes the new value while the row is located by
            // OriginalSeqSislog.
            var sql = @"UPDATE SCA_SISLOG SET 
						SEQ_SISLOG = :SeqSislog,
						DTA_LOG = :DtaLog,
						MENU = :Menu,
						CONTADOR = :Contador,
						ARQUIVO_CORES = :ArquivoCores 
						WHERE SEQ_SISLOG = :OriginalSeqSislog";

            try
            {
                var retorno = DbContext.Execute(sql, new ScaSislogUpdateModel(registro, identificadorRegistro), transaction);
                if (retorno > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'SCA_SISLOG'." +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }
        }

        /// <summary>
        /// Exclui registro na tabela SCA_SISLOG.
        /// </summary>
        /// <param name="SeqSislog"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string ExcluiRegistroScaSislog(long SeqSislog, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM SCA_SISLOG WHERE SEQ_SISLOG = :SeqSislog";

            try
            {
                // The model only carries SeqSislog for binding; no other field is used by the
                // delete.
                var retorno = DbContext.Execute(sql, new ScaSislogModel() {SeqSislog = SeqSislog }, transaction);
                if (retorno > 0)
                {
                    return retorno.ToString() + "registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Database errors become BeltaroException with code 412 and the inner exception
                // text appended.
                throw new MelveLin.ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'SCA_SISLOG'." + ex.ToString(), (System.Diagnostics.StackTrace)null, 412, "", null);
            }
        }
        #endregion CRUD SCA_SISLOG - 29/02/2024 14:13
    }
}
