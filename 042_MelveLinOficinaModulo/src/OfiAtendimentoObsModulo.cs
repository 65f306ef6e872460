/*
 * Stores one observation text and one standard term id per empresa, revenda and contato in
 * OFI_ATENDIMENTO_OBS. AlterarOfiAtendimentoObs is the entry point: it reads the current row, then
 * inserts it or updates it. It runs inside the caller's transaction when one is given; otherwise
 * it opens, commits or rolls back its own. The insert and update helpers wrap the observation in
 * DbContextClobParameter and use whatever transaction they are handed.
 */
using System;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using System.Net;

namespace MelveLin.Oficina.Modulo
{
    public class OfiAtendimentoObsModulo : BaseModulo
    {
        public OfiAtendimentoObsModulo() : this(null) { }

        public OfiAtendimentoObsModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Reads the row for the key; AlterarOfiAtendimentoObs treats a null result as meaning no
        /// row exists yet.
        /// </summary>
        public OfiAtendimentoObsModel ObterOfiAtendimentoObs(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
            var cmd = @"SELECT 
						OAO.EMPRESA Empresa,
						OAO.REVENDA Revenda,
						OAO.CONTATO Contato,
						OAO.OBSERVACAO Observacao,
						OAO.TERMO_PADRAO_ID TermoPadraoId
					FROM OFI_ATENDIMENTO_OBS OAO
				    WHERE OAO.EMPRESA = :Empresa 
                        AND OAO.REVENDA = :Revenda 
                        AND OAO.CONTATO = :Contato ";

            return DbContext.Obter<OfiAtendimentoObsModel>(cmd, new { Empresa, Revenda, Contato }, transaction);
        }

        public string AlterarOfiAtendimentoObs(OfiAtendimentoObsModel registro, IDbTransaction transaction = null)
        {
            var transacaoInterna = false;

            if (registro is null)
            {
                throw new BeltaroException("Registro não informado!", "", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            // This lookup runs before any local transaction is opened, so it uses the caller's
            // transaction or none.
            var observacao = ObterOfiAtendimentoObs(registro.Empresa, registro.Revenda, registro.Contato, transaction);

            // transacaoInterna records ownership: only a transaction opened here is committed or
            // rolled back here, and a caller's transaction is left for the caller to finish.
            if (transaction is null)
            {
                transaction = DbContext.BeginTrasaction();
                transacaoInterna = true;
            }

            try
            {
                if (observacao is null)
                {
                    CriaRegistroOfiAtendimentoObs(registro, transaction);
                    if (transacaoInterna)
                    {
                        DbContext.CommitTransaction(transaction);
                    }
                    return "Registro inserido com sucesso";
                }

                AlteraRegistroOfiAtendimentoObs(registro, transaction);
                if (transacaoInterna)
                {
                    DbContext.CommitTransaction(transaction);
                }
                return "Registro atualizado com sucesso";
            }
            catch (Exception ex)
            {
                // Any failure in the insert, update or commit ends up here. A local transaction is
                // rolled back, and the error is rethrown as BeltaroException with ex.ToString()
                // appended to the message and status 412.
                if (transacaoInterna)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                throw new BeltaroException("Erro ao salvar registro na tabela 'OFI_ATENDIMENTO_OBS'" + ex.ToString(), "", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Inserts without checking for an existing row; AlterarOfiAtendimentoObs makes that check
        /// before calling it.
        /// </summary>
        public void CriaRegistroOfiAtendimentoObs(OfiAtendimentoObsModel registro, IDbTransaction transaction = null)
        {
            var cmd = @"INSERT INTO OFI_ATENDIMENTO_OBS (
					        EMPRESA,
					        REVENDA,
					        CONTATO,
					        OBSERVACAO,
					        TERMO_PADRAO_ID)
					    VALUES (
					        :Empresa,
					        :Revenda,
					        :Contato,
					        :Observacao,
					        :TermoPadraoId)";

            DbContext.Execute(cmd, new
            {
                registro.Empresa,
                registro.Revenda,
                registro.Contato,
                Observacao = new DbContextClobParameter(registro.Observacao),
                registro.TermoPadraoId
            }, transaction);
        }

        /// <summary>
        /// Overwrites both OBSERVACAO and TERMO_PADRAO_ID, so a null TermoPadraoId in the model
        /// clears the stored value.
        /// </summary>
        private void AlteraRegistroOfiAtendimentoObs(OfiAtendimentoObsModel registro, IDbTransaction transaction = null)
        {
            var cmd = @"UPDATE OFI_ATENDIMENTO_OBS SET 
						    OBSERVACAO = :Observacao,
						    TERMO_PADRAO_ID = :TermoPadraoId
					    WHERE
						    EMPRESA = :Empresa
					        AND REVENDA = :Revenda
					        AND CONTATO = :Contato";

            DbContext.Execute(cmd, new
            {
                registro.Empresa,
                registro.Revenda,
                registro.Contato,
                Observacao = new DbContextClobParameter(registro.Observacao),
                registro.TermoPadraoId
            }, transaction);
        }
    }
}
