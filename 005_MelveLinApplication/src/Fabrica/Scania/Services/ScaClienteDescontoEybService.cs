/*
 * Forwards reads, inserts, updates and deletes of per-company and per-dealer discount records to
 * ScaClienteDescontoEybModulo, without adding any logic of its own. Each method passes its
 * optional transaction through, so a caller can group several calls in one transaction.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.Application.Fabrica.Scania.Services
{
	public class ScaClienteDescontoEybService : BaseModulo
	{
		/// <summary>
		/// Created with the service and used for every call, so all methods share one module
		/// instance.
		/// </summary>
		private readonly ScaClienteDescontoEybModulo bdModulo = new ScaClienteDescontoEybModulo();

		public List<ScaClienteDescontoEybModel> ObterListaScaClienteDescontoEyb(int empresa, int revenda, IDbTransaction transaction = null)
		{
			return this.bdModulo.ObterListaScaClienteDescontoEyb(empresa, revenda, transaction);
		}

		public ScaClienteDescontoEybModel ObterRegistroScaClienteDescontoEyb(ScaClienteDescontoEybBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			return this.bdModulo.ObterRegistroScaClienteDescontoEyb(identificadorRegistro, transaction);
		}

		public string CriaRegistroScaClienteDescontoEyb(ScaClienteDescontoEybModel registro, IDbTransaction transaction = null)
		{
			return this.bdModulo.CriaRegistroScaClienteDescontoEyb(registro, transaction);
		}

		/// <summary>
		/// identificadorRegistro selects the row to change and registro supplies the new values;
		/// the returned string comes from the module.
		/// </summary>
		public string AlteraRegistroScaClienteDescontoEyb(ScaClienteDescontoEybModel registro, ScaClienteDescontoEybBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			return this.bdModulo.AlteraRegistroScaClienteDescontoEyb(registro, identificadorRegistro, transaction);
		}

		/// <summary>
		/// The delete is keyed by all five values, company, dealer, stock item and both margin
		/// codes, rather than by a base model.
		/// </summary>
		public string ExcluiRegistroScaClienteDescontoEyb(int Empresa, int Revenda, string ItemEstoquePub, int TipoMargemContr, int CodMargemContr, IDbTransaction transaction = null)
		{
			return this.bdModulo.ExcluiRegistroScaClienteDescontoEyb(Empresa, Revenda, ItemEstoquePub, TipoMargemContr, CodMargemContr, transaction);
		}
	}
}
