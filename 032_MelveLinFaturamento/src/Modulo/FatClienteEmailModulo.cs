/*
 * Reads, inserts, updates and deletes client e-mail rows in FAT_CLIENTE_EMAIL, which is keyed by
 * CLIENTE + SEQUENCIA. Insert and update first pass the address through
 * FuncoesGerais.RemoveCaracterEspecialEmail, which overwrites EMail on the caller's object. The
 * list query adds a filter for each receive flag that the request sets.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteEmailModulo : BaseModulo
    {
        /// <summary>
        /// Filters only by CLIENTE, not SEQUENCIA, and returns a single model for that client.
        /// </summary>
        public FatClienteEmailModel ObterRegistroFatClienteEmailPeloCliente(int cliente, IDbTransaction transaction = null)
        {
            string commandText = @"SELECT 
						CLIENTE Cliente,
						SEQUENCIA Sequencia,
						TIPO Tipo,
						E_MAIL EMail,
						RECEBE_NFE_XML RecebeNfeXml,
						RECEBE_NFSE_RPS RecebeNfseRps,
						RECEBE_EMAIL_TITULOS_RECEBER RecebeEmailTitulosReceber,
						RECEBE_EMAIL_TITULOS_PAGAR RecebeEmailTitulosPagar
					FROM FAT_CLIENTE_EMAIL 
					WHERE 
						CLIENTE = :cliente";

            return DbContext.Obter<FatClienteEmailModel>(commandText, new { cliente = cliente }, transaction);
        }

        /// <summary>
        /// Each nullable flag in the request adds its AND clause only when it has a value. With
        /// only RecebeNfeXml set, the query filters by client and that one flag. The request object
        /// itself is the parameter source, so its property names must match the placeholders.
        /// </summary>
        public List<FatClienteEmailModel> RetornaListaFatClienteEmailPeloCliente(FatClienteEmailRequest request, IDbTransaction transaction = null)
        {
            string commandText = $@"SELECT	CLIENTE Cliente,
									SEQUENCIA Sequencia,
									TIPO Tipo,
									E_MAIL EMail,
									RECEBE_NFE_XML RecebeNfeXml,
									RECEBE_NFSE_RPS RecebeNfseRps,
									RECEBE_EMAIL_TITULOS_RECEBER RecebeEmailTitulosReceber,
									RECEBE_EMAIL_TITULOS_PAGAR RecebeEmailTitulosPagar
							FROM	FAT_CLIENTE_EMAIL 
							WHERE	CLIENTE = :Cliente
							{(request.RecebeNfeXml.HasValue ? "AND	RECEBE_NFE_XML = :RecebeNfeXml" : "")}
							{(request.RecebeNfseRps.HasValue ? "AND	RECEBE_NFSE_RPS = :RecebeNfseRps" : "")}
							{(request.RecebeEmailTitulosReceber.HasValue ? "AND	RECEBE_EMAIL_TITULOS_RECEBER = :RecebeEmailTitulosReceber" : "")}
							{(request.RecebeEmailTitulosPagar.HasValue ? "AND	RECEBE_EMAIL_TITULOS_PAGAR = :RecebeEmailTitulosPagar" : "")}";

            return DbContext.ObterLista<FatClienteEmailModel>(commandText, request, transaction, true);
        }

        public void CriaRegistroFatClienteEmail(FatClienteEmailModel registro, IDbTransaction transaction = null)
        {
            // The cleaned address replaces registro.EMail before the INSERT, so the caller sees
            // the changed value.
            registro.EMail = new FuncoesGerais().RemoveCaracterEspecialEmail(registro.EMail);

            string commandText = @"INSERT INTO FAT_CLIENTE_EMAIL (
					CLIENTE,
					SEQUENCIA,
					TIPO,
					E_MAIL,
					RECEBE_NFE_XML,
					RECEBE_NFSE_RPS,
					RECEBE_EMAIL_TITULOS_RECEBER,
					RECEBE_EMAIL_TITULOS_PAGAR)
					VALUES (
					:Cliente,
					:Sequencia,
					:Tipo,
					:EMail,
					:RecebeNfeXml,
					:RecebeNfseRps,
					:RecebeEmailTitulosReceber,
					:RecebeEmailTitulosPagar)";

            DbContext.Execute(commandText, registro, transaction, true);
        }

        public void AlteraRegistroFatClienteEmail(FatClienteEmailModel registro, FatClienteEmailBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            registro.EMail = new FuncoesGerais().RemoveCaracterEspecialEmail(registro.EMail);

            string commandText = "UPDATE FAT_CLIENTE_EMAIL SET " +
					@"		CLIENTE = :Cliente,
						SEQUENCIA = :Sequencia,
						TIPO = :Tipo,
						E_MAIL = :EMail,
						RECEBE_NFE_XML = :RecebeNfeXml,
						RECEBE_NFSE_RPS = :RecebeNfseRps,
						RECEBE_EMAIL_TITULOS_RECEBER = :RecebeEmailTitulosReceber,
						RECEBE_EMAIL_TITULOS_PAGAR = :RecebeEmailTitulosPagar
					WHERE
						CLIENTE = :OriginalCliente
					AND SEQUENCIA = :OriginalSequencia";

            // Pairs the new values with the original key, letting CLIENTE and SEQUENCIA themselves
            // be changed by the UPDATE.
            var registroUpdate = new FatClienteEmailUpdateModel(registro, identificadorRegistro);

            DbContext.Execute(commandText, registroUpdate, transaction, true);
        }

        /// <summary>
        /// Deletes by CLIENTE + SEQUENCIA. It neither returns nor checks the affected row count.
        /// </summary>
        public void ExcluiRegistroFatClienteEmail(int cliente, int sequencia, IDbTransaction transaction = null)
        {
            string commandText = "DELETE FROM FAT_CLIENTE_EMAIL WHERE CLIENTE = :Cliente\r\n"+ 
                "AND SEQUENCIA = :Sequencia";

            DbContext.Execute(commandText, new FatClienteEmailModel() { Cliente = cliente, Sequencia = sequencia }, transaction, true);
        }
    }
}
