/*
 * Reads and writes FAT_CLIENTE_EVENTOS rows, each linking an event code to a client for one
 * empresa and revenda. Two overloads read either all rows of an empresa/revenda or all rows of one
 * client, the latter with the event description. Insert and update stamp the inclusion date with
 * today's date, without the time. The write methods return nothing and ignore the affected-row
 * count, so a write that matches no row passes silently.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteEventosModulo : BaseModulo
    {
        public FatClienteEventosModulo() : this(null)
        {
        }

        public FatClienteEventosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Lists the events of every client within the given empresa and revenda.
        /// </summary>
        public List<FatClienteEventosModel> ObterEventosCliente(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var query =
               $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						EVENTO Evento,
						CLIENTE Cliente,
						DTA_INCLUSAO DtaInclusao
					FROM FAT_CLIENTE_EVENTOS
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<FatClienteEventosModel>(query, new { empresa = empresa, revenda = revenda}, transaction);
        }

        /// <summary>
        /// The comma join with CLE matched on EMPRESA and EVENTO behaves as an inner join, so an
        /// event code with no row in CAC_LISTA_EVENTOS for that empresa is dropped from the result.
        /// </summary>
        public List<FatClienteEventosDescricaoModel> ObterEventosCliente(int cliente, IDbTransaction transaction = null)
        {
            var query =
               $@"SELECT 
						FCE.EMPRESA Empresa,
						FCE.REVENDA Revenda,
						FCE.EVENTO Evento,
						FCE.CLIENTE Cliente,
						FCE.DTA_INCLUSAO DtaInclusao,
						CLE.DESCRICAO Descricao
					FROM FAT_CLIENTE_EVENTOS FCE, CAC_LISTA_EVENTOS CLE
						 WHERE FCE.CLIENTE = :cliente 
						     and CLE.EMPRESA = FCE.EMPRESA  
							 and CLE.EVENTO = FCE.EVENTO ";

            return DbContext.ObterLista<FatClienteEventosDescricaoModel>(query, new { cliente = cliente }, transaction);
        }


        public void CriaEventoCliente(FatClienteEventosModel registro, IDbTransaction transaction = null)
        {
            // Writes into the caller's object, so after the call registro holds the stored date.
            registro.DtaInclusao = DateTime.Now.Date;
            
            string cmd =
               @"INSERT INTO FAT_CLIENTE_EVENTOS (
					EMPRESA,
					REVENDA,
					EVENTO,
					CLIENTE,
					DTA_INCLUSAO)
					VALUES (
					:Empresa,
					:Revenda,
					:Evento,
					:Cliente,
					:DtaInclusao)";

            DbContext.Execute(cmd, registro, transaction);
        }

        /// <summary>
        /// The row is found by Empresa, Revenda, Cliente and eventoAntigo, and those same three
        /// values are written back. In effect only the event code and the date change, for example
        /// from event 5 to event 7.
        /// </summary>
        public void AlteraEventoCliente(FatClienteEventosModel registro, int eventoAntigo, IDbTransaction transaction = null)
        {

            registro.DtaInclusao = DateTime.Now.Date;
            string cmd =
               @"UPDATE FAT_CLIENTE_EVENTOS SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						EVENTO = :Evento,
						CLIENTE = :Cliente,
						DTA_INCLUSAO = :DtaInclusao
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND EVENTO = :eventoAntigo
					AND CLIENTE = :Cliente ";

                // An anonymous object is needed because eventoAntigo is not a property of
                // FatClienteEventosModel.
                DbContext.Execute(cmd, new { Empresa = registro.Empresa, Revenda = registro.Revenda, Evento = registro.Evento, Cliente = registro.Cliente, DtaInclusao = registro.DtaInclusao, eventoAntigo }, transaction);
            

        }

        public void ExcluiEventoCliente(int empresa, int revenda, int evento, int cliente, IDbTransaction transaction = null)
        {
            string cmd =
               @"DELETE FROM FAT_CLIENTE_EVENTOS WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND EVENTO = :evento
					AND CLIENTE = :cliente";

            DbContext.Execute(cmd, new { empresa = empresa, revenda = revenda, evento = evento, cliente = cliente }, transaction);
        }


    }
}
