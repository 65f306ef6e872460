/*
 * Manages the CAC_LIGACAO_HISTORICO table. Its rows are keyed by the four columns EMPRESA,
 * REVENDA, RAMAL and SEQUENCIA and carry a CENTRAL_TELEFONICA column. Reads are two list
 * overloads, one by EMPRESA and REVENDA and one by central, plus a single-row lookup by the full
 * key. Writes are insert, update and delete, each returning a status message or throwing
 * BeltaroException when no row is affected. CacLigacaoCentralModulo uses the list by central to
 * refuse deleting a central that still has history, and every method takes an optional
 * IDbTransaction that goes straight to DbContext.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace MelveLin.CRM.Modulo
{
    public class CacLigacaoHistoricoModulo : BaseModulo
    {
        public CacLigacaoHistoricoModulo() : this(null) { }

        public CacLigacaoHistoricoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Filters only on EMPRESA and REVENDA, so it returns every RAMAL and SEQUENCIA under that
        /// pair, in no set order.
        /// </summary>
        public List<CacLigacaoHistoricoModel> ObterListaCacLigacaoHistorico(int empresa, int revenda,  IDbTransaction transaction = null)
        {

            var query = @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   RAMAL Ramal,
                                   SEQUENCIA Sequencia,
                                   CONTATO Contato,
                                   DISPOSITIVO_ASSOCIADO DispositivoAssociado,
                                   DISPOSITIVO_ONHOOK DispositivoOnhook,
                                   CAUSA_LIBERACAO CausaLiberacao,
                                   DISPOSITIVO_ACAO DispositivoAcao,
                                   FALHAS_XML FalhasXml,
                                   DTA_HORA_INICIAL DtaHoraInicial,
                                   DTA_HORA_FINAL DtaHoraFinal,
                                   MENSAGEM Mensagem,
                                   ARQUIVO_GRAVACAO ArquivoGravacao,
                                   ID Id,
                                   ENT_SAI EntSai,
                                   CENTRAL_TELEFONICA CentralTelefonica
                              from CAC_LIGACAO_HISTORICO
                             where EMPRESA = :empresa
                               and REVENDA = :revenda ";

            // The anonymous object's property names, empresa and revenda, match the lowercase
            // :empresa and :revenda placeholders.
            return DbContext.ObterLista<CacLigacaoHistoricoModel>(query, new { empresa, revenda }, transaction);
        }
        
        /// <summary>
        /// This overload is chosen when a single int is passed. A call with two ints binds to the
        /// EMPRESA/REVENDA version instead, because the second parameter here is the transaction.
        /// CacLigacaoCentralModulo calls this one and only checks whether the list is empty.
        /// </summary>
        public List<CacLigacaoHistoricoModel> ObterListaCacLigacaoHistorico(int centralTelefonica, IDbTransaction transaction = null)
        {

            var query = @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   RAMAL Ramal,
                                   SEQUENCIA Sequencia,
                                   CONTATO Contato,
                                   DISPOSITIVO_ASSOCIADO DispositivoAssociado,
                                   DISPOSITIVO_ONHOOK DispositivoOnhook,
                                   CAUSA_LIBERACAO CausaLiberacao,
                                   DISPOSITIVO_ACAO DispositivoAcao,
                                   FALHAS_XML FalhasXml,
                                   DTA_HORA_INICIAL DtaHoraInicial,
                                   DTA_HORA_FINAL DtaHoraFinal,
                                   MENSAGEM Mensagem,
                                   ARQUIVO_GRAVACAO ArquivoGravacao,
                                   ID Id,
                                   ENT_SAI EntSai,
                                   CENTRAL_TELEFONICA CentralTelefonica
                              from CAC_LIGACAO_HISTORICO 
                             where CENTRAL_TELEFONICA = :centralTelefonica ";

            // The anonymous property centralTelefonica supplies the lowercase :centralTelefonica
            // placeholder.
            return DbContext.ObterLista<CacLigacaoHistoricoModel>(query, new { centralTelefonica }, transaction);
        }
        
        /// <summary>
        /// Matches on all four key columns, read from identificadorRegistro's Empresa, Revenda,
        /// Ramal and Sequencia, so all four must be set for the intended row to match.
        /// </summary>
        public CacLigacaoHistoricoModel ObterRegistroCacLigacaoHistorico(CacLigacaoHistoricoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {

            var query = @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   RAMAL Ramal,
                                   SEQUENCIA Sequencia,
                                   CONTATO Contato,
                                   DISPOSITIVO_ASSOCIADO DispositivoAssociado,
                                   DISPOSITIVO_ONHOOK DispositivoOnhook,
                                   CAUSA_LIBERACAO CausaLiberacao,
                                   DISPOSITIVO_ACAO DispositivoAcao,
                                   FALHAS_XML FalhasXml,
                                   DTA_HORA_INICIAL DtaHoraInicial,
                                   DTA_HORA_FINAL DtaHoraFinal,
                                   MENSAGEM Mensagem,
                                   ARQUIVO_GRAVACAO ArquivoGravacao,
                                   ID Id,
                                   ENT_SAI EntSai,
                                   CENTRAL_TELEFONICA CentralTelefonica
                              from CAC_LIGACAO_HISTORICO 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and RAMAL = :Ramal
                               and SEQUENCIA = :Sequencia ";

            return DbContext.Obter<CacLigacaoHistoricoModel>(query, identificadorRegistro, transaction);
        }
        
        /// <summary>
        /// Writes all 17 columns from registro, ID and CENTRAL_TELEFONICA included. The caller
        /// supplies every key value, SEQUENCIA among them, because nothing here generates one.
        /// </summary>
        public string CriarRegistroCacLigacaoHistorico(CacLigacaoHistoricoModel registro, IDbTransaction transaction = null)
        {
            var query = @" insert into CAC_LIGACAO_HISTORICO ( EMPRESA,
                                                                REVENDA,
                                                                RAMAL,
                                                                SEQUENCIA,
                                                                CONTATO,
                                                                DISPOSITIVO_ASSOCIADO,
                                                                DISPOSITIVO_ONHOOK,
                                                                CAUSA_LIBERACAO,
                                                                DISPOSITIVO_ACAO,
                                                                FALHAS_XML,
                                                                DTA_HORA_INICIAL,
                                                                DTA_HORA_FINAL,
                                                                MENSAGEM,
                                                                ARQUIVO_GRAVACAO,
                                                                ID,
                                                                ENT_SAI,
                                                                CENTRAL_TELEFONICA)
                                                       values (:Empresa,
                                                               :Revenda,
                                                               :Ramal,
                                                               :Sequencia,
                                                               :Contato,
                                                               :DispositivoAssociado,
                                                               :DispositivoOnhook,
                                                               :CausaLiberacao,
                                                               :DispositivoAcao,
                                                               :FalhasXml,
                                                               :DtaHoraInicial,
                                                               :DtaHoraFinal,
                                                               :Mensagem,
                                                               :ArquivoGravacao,
                                                               :Id,
                                                               :EntSai,
                                                               :CentralTelefonica) ";

            var linhaAfetada = DbContext.Execute(query, registro, transaction);

            // There is no try/catch here, so a key violation or other database error reaches the
            // caller as raised. Only zero affected rows becomes a BeltaroException.
            if (linhaAfetada > 0)
            {
                return "Registro gravado com sucesso";
            }
            throw new BeltaroException("Nenhum registro foi gravado");
        }

        /// <summary>
        /// The SET list rewrites all four key columns, so an update can move a row to a new key.
        /// The WHERE clause finds the row through the Original parameters instead.
        /// </summary>
        public string AlterarRegistroCacLigacaoHistorico(CacLigacaoHistoricoModel registro, CacLigacaoHistoricoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @" update CAC_LIGACAO_HISTORICO
                               set EMPRESA = :Empresa,
                                   REVENDA = :Revenda,
                                   RAMAL = :Ramal,
                                   SEQUENCIA = :Sequencia,
                                   CONTATO = :Contato,
                                   DISPOSITIVO_ASSOCIADO = :DispositivoAssociado,
                                   DISPOSITIVO_ONHOOK = :DispositivoOnhook,
                                   CAUSA_LIBERACAO = :CausaLiberacao,
                                   DISPOSITIVO_ACAO = :DispositivoAcao,
                                   FALHAS_XML = :FalhasXml,
                                   DTA_HORA_INICIAL = :DtaHoraInicial,
                                   DTA_HORA_FINAL = :DtaHoraFinal,
                                   MENSAGEM = :Mensagem,
                                   ARQUIVO_GRAVACAO = :ArquivoGravacao,
                                   ID = :Id,
                                   ENT_SAI = :EntSai,
                                   CENTRAL_TELEFONICA = :CentralTelefonica
                             where EMPRESA = :OriginalEmpresa
                               and REVENDA = :OriginalRevenda
                               and RAMAL = :OriginalRamal
                               and SEQUENCIA = :OriginalSequencia ";

            // CacLigacaoHistoricoUpdateModel combines registro's new values with the old key from
            // identificadorRegistro into one parameter object. Example: old key (1, 2, 300, 10)
            // and registro with Sequencia 11 moves that row to sequence 11, keeping the other key
            // parts if registro carries them unchanged.
            var data = new CacLigacaoHistoricoUpdateModel(registro, identificadorRegistro);

            try
            {
                var linhaAfetada = DbContext.Execute(query, data, transaction);

                if (linhaAfetada > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                // This is thrown inside the try, so the catch below rewraps it as the generic
                // update error.
                throw new BeltaroException("Nenhum registro foi atualizado");
            }
            catch (Exception ex)
            {
                // Every failure, including the zero-row case above, is reported with the same text
                // pointing at table use or a foreign key. ex.ToString() is appended, and
                // ex.Message and a new stack trace are passed on.
                throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'CAC_LIGACAO_HISTORICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex}",
                    ex.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// sequencia is a long, unlike the three int key parts, which matches the Sequencia
        /// property of the model built below.
        /// </summary>
        public string ExcluirRegistroCacLigacaoHistorico(int empresa, int revenda, int ramal, long sequencia, IDbTransaction transaction = null)
        {

            var query = @" delete from CAC_LIGACAO_HISTORICO
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and RAMAL = :Ramal
                                    and SEQUENCIA = :Sequencia ";

            try
            {
                // Only the four key properties are set on the parameter model. The rest keep their
                // defaults, which is harmless because the query references only the key
                // placeholders.
                var linhaAfetada = DbContext.Execute(query, new CacLigacaoHistoricoModel { Empresa = empresa, Revenda = revenda, Ramal = ramal, Sequencia = sequencia }, transaction);

                if (linhaAfetada > 0)
                {
                    // The message reports the count exactly as Execute returned it.
                    return $"{linhaAfetada} registro(s) excluído(s) com sucesso";
                }
                // Zero rows is caught below and rewrapped as the generic delete error.
                throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, $"Erro ao excluir registro na tabela 'CAC_LIGACAO_HISTORICO'.{ex}",
                    ex.Message, new System.Diagnostics.StackTrace(true));
            }
        }
    }
}
