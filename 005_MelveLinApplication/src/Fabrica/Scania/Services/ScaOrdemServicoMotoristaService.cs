/*
 * Exposes listing, lookup, insert, update and delete of driver records for service orders by
 * passing each call to ScaOrdemServicoMotoristaModulo, along with the caller's optional
 * transaction. Both modules are built from the same database context that is given to the base
 * class. Inserts and updates first pass the record to the client module's driver validation and
 * only then hand it to the data module. Reads and deletes skip that check.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
	public class ScaOrdemServicoMotoristaService : BaseModulo
	{
		/// <summary>
		/// Does the reads and writes of the driver records; each public method's result is this
		/// module's result.
		/// </summary>
		private readonly ScaOrdemServicoMotoristaModulo modulo;
		/// <summary>
		/// Used only for the driver check that runs before inserts and updates.
		/// </summary>
		private readonly FatClienteModulo fatClienteModulo;

		/// <summary>
		/// Chains to the context constructor with null, so the base class and both modules receive
		/// that same null context.
		/// </summary>
		public ScaOrdemServicoMotoristaService() : this(null)
		{
		}

		public ScaOrdemServicoMotoristaService(IMelveLinDbContext dbContext) : base(dbContext) 
		{
			modulo = new ScaOrdemServicoMotoristaModulo(dbContext);
			fatClienteModulo = new FatClienteModulo(dbContext);
		}

		public List<ScaOrdemServicoMotoristaModel> ObterListaScaOrdemServicoMotorista(int empresa, int revenda, IDbTransaction transaction = null)
		{
			return modulo.ObterListaScaOrdemServicoMotorista(empresa, revenda, transaction);
		}

	    public ScaOrdemServicoMotoristaModel ObterRegistroScaOrdemServicoMotorista(int empresa, int revenda, int contato, IDbTransaction transaction = null)
		{
			return modulo.ObterRegistroScaOrdemServicoMotorista(empresa, revenda, contato, transaction);
		}

	    public ScaOrdemServicoMotoristaModel ObterRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			return modulo.ObterRegistroScaOrdemServicoMotorista(identificadorRegistro, transaction);
		}

		public string CriaRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaModel registro, IDbTransaction transaction = null)
		{
			// The transaction goes only to the module call below, not to this check.
			fatClienteModulo.ValidaClienteMotorista(registro);
			return modulo.CriaRegistroScaOrdemServicoMotorista(registro, transaction);
		}

		public string AlteraRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaModel registro, IDbTransaction transaction = null)
		{
			fatClienteModulo.ValidaClienteMotorista(registro);
			return modulo.AlteraRegistroScaOrdemServicoMotorista(registro, transaction);
		}

	    /// <summary>
	    /// The record's new values and the key that finds the row to change are passed separately.
	    /// </summary>
	    public string AlteraRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaModel registro, ScaOrdemServicoMotoristaBaseModel identificadorRegistro, IDbTransaction transaction = null)
	    {
	        fatClienteModulo.ValidaClienteMotorista(registro);
	        return modulo.AlteraRegistroScaOrdemServicoMotorista(registro, identificadorRegistro, transaction);
	    }

		/// <summary>
		/// Unlike inserts and updates, deletion runs no driver check.
		/// </summary>
		public string ExcluiRegistroScaOrdemServicoMotorista(int empresa, int revenda, long contato, IDbTransaction transaction = null)
		{
			return modulo.ExcluiRegistroScaOrdemServicoMotorista(empresa, revenda, contato, transaction);
		}
	}
}
