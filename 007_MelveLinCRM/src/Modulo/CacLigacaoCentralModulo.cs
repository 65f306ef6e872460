/*
 * Manages the CAC_LIGACAO_CENTRAL table through the inherited DbContext. It offers two list
 * queries, a lookup by CENTRAL_TELEFONICA, and insert, update and delete methods that return a
 * status message or throw BeltaroException. Insert and update first check TipoCentral with
 * ValidaTipoCentral. Delete first asks CacLigacaoHistoricoModulo and FatVendedorModulo whether any
 * row still refers to the central, and refuses if one does. Every data method except
 * GetListaCentralTelefonicaNome takes an optional IDbTransaction and passes it on, including to
 * the two reference checks, so a caller can run the checks and the write in one transaction.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace MelveLin.CRM.Modulo
{
    public class CacLigacaoCentralModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context-taking constructor with null; BaseModulo decides what DbContext
        /// becomes.
        /// </summary>
        public CacLigacaoCentralModulo() : this(null) { }

        public CacLigacaoCentralModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// A light lookup that returns only code and name, sorted by NOME. Unlike the other reads
        /// it takes no transaction, and the empty anonymous object means the query binds no
        /// parameters.
        /// </summary>
        public List<ListaCentralTelefonicaNome> GetListaCentralTelefonicaNome() 
        {

            var query = @" select CENTRAL_TELEFONICA as CentralTelefonica, 
                                    NOME as Nome
                               from CAC_LIGACAO_CENTRAL
                              order by NOME ";

            return DbContext.ObterLista<ListaCentralTelefonicaNome>(query, new { });
        }

        /// <summary>
        /// Returns every column of every central with no filter and no ORDER BY, so row order is
        /// whatever the database returns.
        /// </summary>
        public List<CacLigacaoCentralModel> ObterListaCacLigacaoCentral(IDbTransaction transaction = null)
        {

            var query = @" select CENTRAL_TELEFONICA CentralTelefonica,
                                   NOME Nome,
                                   CALL_IP CallIp,
                                   CALL_PORTA CallPorta,
                                   CONTA Conta,
                                   ROTA Rota,
                                   RECORD_IP RecordIp,
                                   RECORD_PORTA RecordPorta,
                                   RECORD_DIRETORIO RecordDiretorio,
                                   ATIVO Ativo,
                                   TIPO_CENTRAL TipoCentral
                              from CAC_LIGACAO_CENTRAL ";

            return DbContext.ObterLista<CacLigacaoCentralModel>(query, new { }, transaction);
        }

        /// <summary>
        /// The match uses :CentralTelefonica, filled from identificadorRegistro, so the base model
        /// only needs its key set.
        /// </summary>
        public CacLigacaoCentralModel ObterRegistroCacLigacaoCentral(CacLigacaoCentralBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {

            var query = @" select CENTRAL_TELEFONICA CentralTelefonica,
                                   NOME Nome,
                                   CALL_IP CallIp,
                                   CALL_PORTA CallPorta,
                                   CONTA Conta,
                                   ROTA Rota,
                                   RECORD_IP RecordIp,
                                   RECORD_PORTA RecordPorta,
                                   RECORD_DIRETORIO RecordDiretorio,
                                   ATIVO Ativo,
                                   TIPO_CENTRAL TipoCentral
                              from CAC_LIGACAO_CENTRAL 
                             where CENTRAL_TELEFONICA = :CentralTelefonica ";

            return DbContext.Obter<CacLigacaoCentralModel>(query, identificadorRegistro, transaction);
        }
        
        public string CriarRegistroCacLigacaoCentral(CacLigacaoCentralModel registro, IDbTransaction transaction = null)
        {
            // TipoCentral is a nullable char. Null skips validation and is written as is, while a
            // set value must pass ValidaTipoCentral: 'P' is accepted, and 'p' or 'X' throws before
            // any SQL runs.
            if (registro.TipoCentral.HasValue)
            {
                if (!ValidaTipoCentral(registro.TipoCentral.Value))
                {
                    throw new BeltaroException("Campo 'Tipo da Central' só pode ter os valores F, P ou D!");
                }
            }

            var query = @" insert into CAC_LIGACAO_CENTRAL ( CENTRAL_TELEFONICA,
                                                              NOME,
                                                              CALL_IP,
                                                              CALL_PORTA,
                                                              CONTA,
                                                              ROTA,
                                                              RECORD_IP,
                                                              RECORD_PORTA,
                                                              RECORD_DIRETORIO,
                                                              ATIVO,
                                                              TIPO_CENTRAL)
                                                     values (:CentralTelefonica,
                                                             :Nome,
                                                             :CallIp,
                                                             :CallPorta,
                                                             :Conta,
                                                             :Rota,
                                                             :RecordIp,
                                                             :RecordPorta,
                                                             :RecordDiretorio,
                                                             :Ativo,
                                                             :TipoCentral) ";

            // Parameters are read by name from registro's properties, one for each :placeholder in
            // the statement.
            var linhaAfetada = DbContext.Execute(query, registro, transaction);

            // Zero affected rows counts as failure and is thrown rather than reported. This path
            // has no try/catch, so database errors reach the caller unwrapped.
            if (linhaAfetada > 0)
            {
                return "Registro gravado com sucesso";
            }
            throw new BeltaroException("Nenhum registro foi gravado");
        }

        public string AlterarRegistroCacLigacaoCentral(CacLigacaoCentralModel registro, CacLigacaoCentralBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Same type check as on insert. It sits outside the try below, so its message reaches
            // the caller without the generic update wrapper.
            if (registro.TipoCentral.HasValue)
            {
                if (!ValidaTipoCentral(registro.TipoCentral.Value)) 
                {
                    throw new BeltaroException("Campo 'Tipo da Central' só pode ter os valores F, P ou D!");
                }
            }

            // The SET list includes CENTRAL_TELEFONICA itself, so an update can renumber a
            // central, and the WHERE clause uses :OriginalCentralTelefonica so the old key still
            // finds the row. Example: identificadorRegistro 5 with registro.CentralTelefonica 7
            // moves row 5 to key 7.
            var query = @" update CAC_LIGACAO_CENTRAL
						       set CENTRAL_TELEFONICA = :CentralTelefonica,
						           NOME = :Nome,
						           CALL_IP = :CallIp,
						           CALL_PORTA = :CallPorta,
						           CONTA = :Conta,
						           ROTA = :Rota,
						           RECORD_IP = :RecordIp,
						           RECORD_PORTA = :RecordPorta,
						           RECORD_DIRETORIO = :RecordDiretorio,
						           ATIVO = :Ativo,
						           TIPO_CENTRAL = :TipoCentral
						     where CENTRAL_TELEFONICA = :OriginalCentralTelefonica ";

            // CacLigacaoCentralUpdateModel merges the new values with the identifier, so one
            // object supplies both the new fields and the Original key.
            var data = new CacLigacaoCentralUpdateModel(registro, identificadorRegistro);

            try
            {
                var linhaAfetada = DbContext.Execute(query, data, transaction);

                if (linhaAfetada > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                // This is thrown inside the try, so the catch below rewraps it. A missing row
                // therefore surfaces as the generic update error, with this exception's text
                // appended.
                throw new BeltaroException("Nenhum registro foi atualizado");
            }
            catch (Exception ex)
            {
                // The message appends the full ex.ToString(), and ex.Message plus a freshly
                // captured stack trace are passed separately.
                throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'CAC_LIGACAO_CENTRAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex}",
                    ex.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Both reference checks run first and outside the try, so a blocked delete keeps its
        /// specific message instead of the generic one. History is checked before FAT_VENDEDOR.
        /// </summary>
        public string ExcluirRegistroCacLigacaoCentral(int centralTelefonica, IDbTransaction transaction = null)
        {
            if (CentralTelefonicaPossuiVinculoComLigacaoHistorico(centralTelefonica, transaction))
            {
                throw new BeltaroException("Central Telefonica não pode ser excluída porque possui vínculos com a tabela 'CAC_LIGACAO_HISTORICO'");
            }
            if (CentralTelefonicaPossuiVinculoComFatVendedorModulo(centralTelefonica, transaction))
            {
                throw new BeltaroException("Central Telefonica não pode ser excluída porque possui vínculos com a tabela 'FAT_VENDEDOR'");
            }

            var query = @" delete from CAC_LIGACAO_CENTRAL where CENTRAL_TELEFONICA = :CentralTelefonica ";

            try
            {
                // A CacLigacaoCentralModel with only CentralTelefonica set supplies the single
                // :CentralTelefonica parameter.
                var linhaAfetada = DbContext.Execute(query, new CacLigacaoCentralModel { CentralTelefonica = centralTelefonica }, transaction);

                if (linhaAfetada > 0)
                {
                    return $"{linhaAfetada} registro(s) excluído(s) com sucesso";
                }
                // As in update, this is caught below and rewrapped as the generic delete error.
                throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, $"Erro ao excluir registro na tabela 'CAC_LIGACAO_CENTRAL'.{ex}",
                    ex.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Case-sensitive membership test against the three allowed codes F, P and D: 'D' gives
        /// true, while 'd' or 'X' gives false.
        /// </summary>
        public bool ValidaTipoCentral(char valor) 
        {
            var tipoCentral = new char[] { 'F', 'P', 'D' };
            if (tipoCentral.Contains(valor))
                return true;
            return false;
        }

        /// <summary>
        /// Loads all history rows of the central through the single-int overload of
        /// ObterListaCacLigacaoHistorico and reports whether any exist. The full list is fetched
        /// only to compare its count with zero, and the caller's transaction is passed along.
        /// </summary>
        public bool CentralTelefonicaPossuiVinculoComLigacaoHistorico(int centralTelefonica, IDbTransaction transaction = null) 
        {
            var model = new CacLigacaoHistoricoModulo();
            var lista = model.ObterListaCacLigacaoHistorico(centralTelefonica, transaction);
            return lista.Count > 0;
        }
        
        /// <summary>
        /// Same pattern against FatVendedorModulo: a central that at least one vendor row refers to
        /// returns true, and that blocks deletion.
        /// </summary>
        public bool CentralTelefonicaPossuiVinculoComFatVendedorModulo(int centralTelefonica, IDbTransaction transaction = null) 
        {
            var model = new FatVendedorModulo();
            var lista = model.ObterListaFatVendedorCentralTelefonica(centralTelefonica, transaction);
            return lista.Count > 0;
        }  
    }
}
