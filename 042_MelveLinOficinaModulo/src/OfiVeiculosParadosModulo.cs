/*
 * Keeps the list of stopped vehicles in OFI_VEICULOS_PARADOS, with one row per company, dealership
 * and plate. The lower-level methods read, insert, update and delete rows, and report the outcome
 * as a message built from the affected row count. The update and delete wrap database errors in a
 * BeltaroException with status 412. AdicionaParadaVeiculoRENNOTIA and RemoverParadaVeiculoRENNOTIA
 * sit on top: the first refuses a plate that is already stopped before inserting, and the second
 * deletes and returns a fixed message.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public class OfiVeiculosParadosModulo : BaseModulo
    {
        public OfiVeiculosParadosModulo() : this(null) { }
        public OfiVeiculosParadosModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<OfiVeiculosParadosModel> ObterListaOfiVeiculosParados(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PLACA Placa,
						CONTATO Contato,
						NRO_OS NroOs,
						DTA_PARADA DtaParada,
						MOTIVO Motivo
					FROM OFI_VEICULOS_PARADOS
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The query has no ORDER BY, so rows come back in no set order.
            return DbContext.ObterLista<OfiVeiculosParadosModel>(sql, new { empresa, revenda }, transaction);
	    }

	    /// <summary>
	    /// Returns null when no row matches, which AdicionaParadaVeiculoRENNOTIA relies on to tell that
	    /// a vehicle is not yet stopped.
	    /// </summary>
	    public OfiVeiculosParadosModel ObterRegistroOfiVeiculosParados(OfiVeiculosParadosBaseModel identificadorRegistro, IDbTransaction transaction = null)
	    {
		    var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PLACA Placa,
						CONTATO Contato,
						NRO_OS NroOs,
						DTA_PARADA DtaParada,
						MOTIVO Motivo
					FROM OFI_VEICULOS_PARADOS 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PLACA = :Placa";

		    return DbContext.Obter<OfiVeiculosParadosModel>(sql, identificadorRegistro, transaction);
	    }

	    public string CriaRegistroOfiVeiculosParados(OfiVeiculosParadosModel registro, IDbTransaction transaction = null)
	    {
		    var sql = @"INSERT INTO OFI_VEICULOS_PARADOS (
					EMPRESA,
					REVENDA,
					PLACA,
					CONTATO,
					NRO_OS,
					DTA_PARADA,
					MOTIVO)
					VALUES (
					:Empresa,
					:Revenda,
					:Placa,
					:Contato,
					:NroOs,
					:DtaParada,
					:Motivo)";

		    // A count of zero yields the not-saved message rather than an exception.
		    return DbContext.Execute(sql, registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado" ;
	    }

	    public string AlteraRegistroOfiVeiculosParados(OfiVeiculosParadosModel registro, OfiVeiculosParadosBaseModel identificadorRegistro,
		    IDbTransaction transaction = null)
	    {
		    var sql = @"UPDATE OFI_VEICULOS_PARADOS SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						PLACA = :Placa,
						CONTATO = :Contato,
						NRO_OS = :NroOs,
						DTA_PARADA = :DtaParada,
						MOTIVO = :Motivo
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PLACA = :OriginalPlaca";

		    try
		    {
			    // OfiVeiculosParadosUpdateModel combines the new values with the identifier, which
			    // feeds the Original parameters of the WHERE. Because the key columns are also
			    // set, a row can be moved to another plate, for example from ABC to XYZ.
			    return DbContext.Execute(sql, new OfiVeiculosParadosUpdateModel(registro, identificadorRegistro), transaction) > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
		    }
		    catch (Exception ex)
		    {
			    // Any failure is rethrown as a 412 whose message carries the full text of the
			    // original exception.
			    throw new BeltaroException(
				    $"Erro ao atualizar registro na tabela 'OFI_VEICULOS_PARADOS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." +
				    ex.ToString(),
				    "", null,
				    StatusCodes.Status412PreconditionFailed);
		    }
	    }

	    public string ExcluiRegistroOfiVeiculosParados(int Empresa, int Revenda, string Placa, IDbTransaction transaction = null)
	    {
		    var sql = @"DELETE FROM OFI_VEICULOS_PARADOS WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PLACA = :Placa";
		    try
		    {
				// Only the key fields are filled, since the statement references no other model
				// properties.
				int count = DbContext.Execute(sql, new OfiVeiculosParadosModel { Empresa = Empresa, 
														Revenda = Revenda, 
														Placa = Placa
													}, transaction);
				// For example, one deleted row gives 1 registro(s) excluído(s) com sucesso.
				if(count > 0)
				{
					return count.ToString() + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}    
			    
		    }
		    catch (Exception ex)
		    {
			    throw new BeltaroException(
				    $"Erro ao excluir registro na tabela 'OFI_VEICULOS_PARADOS'." +
				    ex.ToString(), null, StatusCodes.Status412PreconditionFailed);
		    }
	    }
        
		public string AdicionaParadaVeiculoRENNOTIA(OfiVeiculosParadosModel request, IDbTransaction transaction = null)
	    {
			OfiVeiculosParadosModel veiculoExistenteParados = ObterRegistroOfiVeiculosParados(new OfiVeiculosParadosBaseModel {	Empresa = request.Empresa, 
																															Revenda = request.Revenda, 
																															Placa = request.Placa}
																																);
			// The stop date always comes from the server clock and overwrites any value the caller
			// sent. It is set before the check so that the insert below receives it.
			request.DtaParada = DateTime.Now;
			if (veiculoExistenteParados != null)
			{
				throw(new BeltaroException("Veículo já encontra-se parado!", null, StatusCodes.Status412PreconditionFailed));
			}
			CriaRegistroOfiVeiculosParados(request, transaction);
	    	return "Veículo adicionado na lista de paradas com sucesso!";
	    }

		public string RemoverParadaVeiculoRENNOTIA(int Empresa, int Revenda, string Placa)
	    {
	    	// The deletion message is discarded, so this returns the same text whether or not a
	    	// row was removed; errors from the delete still propagate.
	    	ExcluiRegistroOfiVeiculosParados(Empresa, Revenda, Placa);
	    	return "Veículo removido da lista de paradas com sucesso!";
	    }
    }
}
