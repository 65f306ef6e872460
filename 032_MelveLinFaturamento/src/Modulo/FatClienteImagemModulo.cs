/*
 * Reads and writes a client's images in FAT_CLIENTE_IMAGEM, where each row is keyed by client and
 * sequence. The list query returns all of a client's rows, and insert, update and delete each run
 * one statement through the inherited DbContext with an optional transaction. Insert and update
 * take the sequence as given, and no change log is written. Writes that touch no row throw
 * BeltaroException, and update and delete wrap any failure in a second BeltaroException that
 * carries the table name.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteImagemModulo : BaseModulo
    {
        public FatClienteImagemModulo() : this(null)
        {

        }

        public FatClienteImagemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Returns every column, including the IMAGEM content, for all of the client's rows in no
        /// stated order.
        /// </summary>
        public List<FatClienteImagemModel> ObterListaFatClienteImagem(int cliente, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						CLIENTE Cliente,
						SEQUENCIA Sequencia,
						IMAGEM Imagem,
						DES_IMAGEM DesImagem,
						DTA_IMAGEM DtaImagem
					FROM FAT_CLIENTE_IMAGEM
                        WHERE CLIENTE = :cliente ";
            return DbContext.ObterLista<FatClienteImagemModel>(sql, new { cliente }, transaction);
        }

        public string CriaRegistroFatClienteImagem(FatClienteImagemModel registro, IDbTransaction transaction = null)
        {
            // The sequence is inserted exactly as supplied; nothing here assigns the next number.
            var sql = @"INSERT INTO FAT_CLIENTE_IMAGEM (
					CLIENTE,
					SEQUENCIA,
					IMAGEM,
					DES_IMAGEM,
					DTA_IMAGEM)
					VALUES (
					:Cliente,
					:Sequencia,
					:Imagem,
					:DesImagem,
					:DtaImagem)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                throw new BeltaroException("Nenhum registro foi gravado");
            }
        }

        public string AlteraRegistroFatClienteImagem(FatClienteImagemModel registro, FatClienteImagemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The new values may move the row to another client or sequence. The WHERE clause
            // finds the row by OriginalCliente and OriginalSequencia, which is why the update
            // model takes both the record and the identifier.
            var sql = @"UPDATE FAT_CLIENTE_IMAGEM SET 
						CLIENTE = :Cliente,
						SEQUENCIA = :Sequencia,
						IMAGEM = :Imagem,
						DES_IMAGEM = :DesImagem,
						DTA_IMAGEM = :DtaImagem
					WHERE
						CLIENTE = :OriginalCliente
					AND SEQUENCIA = :OriginalSequencia";

            try
            {
                if (DbContext.Execute(sql, new FatClienteImagemUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    throw new BeltaroException("Nenhum registro foi atualizado");
                }
            }
            catch (Exception erro)
            {
                // The no-rows exception raised in the try is caught here too and rewrapped with
                // the table name and the inner exception text.
                throw new BeltaroException(erro, "Erro ao atualizar registro na tabela 'FAT_CLIENTE_IMAGEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro.ToString(), erro.Message, new StackTrace(true));
            }
        }

        public string ExcluiRegistroFatClienteImagem(int cliente, int sequencia, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM FAT_CLIENTE_IMAGEM WHERE CLIENTE = :Cliente
					AND SEQUENCIA = :Sequencia";
            try
            {
                // Only the key fields are set; the rest of the model keeps its defaults, and the
                // DELETE does not use them.
                var resultado = DbContext.Execute(sql, new FatClienteImagemModel()
                {
                    Cliente = cliente,
                    Sequencia = sequencia
                }, transaction);

                if (resultado > 0)
                {
                    return resultado + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    throw new BeltaroException("Nenhum registro foi excluído.");
                }
            }
            catch (Exception erro)
            {
                throw new BeltaroException(erro, "Erro ao excluir registro na tabela 'FAT_CLIENTE_IMAGEM'." + erro.ToString(), erro.Message, new StackTrace(true));
            }
        }
    }
}
