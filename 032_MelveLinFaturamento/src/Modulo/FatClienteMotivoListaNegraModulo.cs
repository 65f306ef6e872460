/*
 * Reads one customer's blacklist reasons, each with its date, text, recording user and that user's
 * login. Cliente is bound from the request object, and the query can run inside the caller's
 * transaction.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteMotivoListaNegraModulo : BaseModulo
    {
        public List<MotivoListaNegraClienteUsuarioModel> ConsultaMotivoListaNegraClienteUsuario(ConsultaMotivoListaNegraClienteUsuarioRequest request, IDbTransaction transaction = null)
        {
            // Every blacklist reason for the customer is paired with the login of the user
            // who recorded the reason.
            var SQL = @"SELECT 
						FCMLN.CLIENTE Cliente,
						FCMLN.DTA_MOTIVO DtaMotivo,
						FCMLN.USUARIO Usuario,
						FCMLN.DES_MOTIVO DesMotivo,
						GU.LOGIN Login
					FROM FAT_CLIENTE_MOTIVO_LISTA_NEGRA FCMLN, GER_USUARIO GU
					where FCMLN.CLIENTE = :Cliente
					  and GU.USUARIO = FCMLN.USUARIO ";

            // Reasons whose USUARIO has no GER_USUARIO row drop out because of the join condition.
            return DbContext.ObterLista<MotivoListaNegraClienteUsuarioModel>(SQL, request, transaction);
        }
    }
}
