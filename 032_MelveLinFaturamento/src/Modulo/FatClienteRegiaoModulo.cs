/*
 * Manages FAT_CLIENTE_REGIAO, the rows linking a client to regions, through the inherited
 * DbContext with an optional transaction. The list method joins FAT_REGIAO to add the region
 * description. The insert, update and delete methods return nothing and do not check how many rows
 * were affected.
 */
using System.Data;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClienteRegiaoModulo : MelveLin.Infra.Modulos.BaseModulo
	{
		public FatClienteRegiaoModulo(): this(null)
		{
		}
			
		public FatClienteRegiaoModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<ObterClienteRegiaoDescricaoModel> ObterClienteRegiaoDescricao(int cliente, IDbTransaction transaction = null)
		{
			// The join is an inner join, so a region code with no row in FAT_REGIAO is left out.
			// Results are sorted by the region description.
			string sql = @"SELECT 
						FCR.CLIENTE Cliente,
						FCR.REGIAO Regiao, 
                        FRE.DES_REGIAO DesRegiao
					FROM FAT_CLIENTE_REGIAO FCR,
                         FAT_REGIAO FRE
					WHERE 
						FCR.CLIENTE = :cliente
                        and FRE.REGIAO = FCR.REGIAO
                        order by FRE.DES_REGIAO";
			return base.DbContext.ObterLista<ObterClienteRegiaoDescricaoModel>(sql, new { cliente = cliente }, transaction);
		}

        public void CriaRegistroFatClienteRegiao(FatClienteRegiaoModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO FAT_CLIENTE_REGIAO (
					CLIENTE,
					REGIAO)
					VALUES (
					:Cliente,
					:Regiao)";
			base.DbContext.Execute(sql, registro, transaction);
		}
		
		/// <summary>
		/// Both columns form the key, so this update replaces the client and region of the row
		/// found by OriginalCliente and OriginalRegiao.
		/// </summary>
		public void AlteraRegistroFatClienteRegiao(FatClienteRegiaoModel registro, FatClienteRegiaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"UPDATE FAT_CLIENTE_REGIAO SET 
						CLIENTE = :Cliente,
						REGIAO = :Regiao
					WHERE
						CLIENTE = :OriginalCliente
					AND REGIAO = :OriginalRegiao";
			base.DbContext.Execute(sql, new FatClienteRegiaoUpdateModel(registro, identificadorRegistro), transaction);
		}
		
		public void ExcluiRegistroFatClienteRegiao(int Cliente, int Regiao, IDbTransaction transaction = null) 
        {
			string sql = @"DELETE FROM FAT_CLIENTE_REGIAO WHERE CLIENTE = :Cliente
					AND REGIAO = :Regiao";
			// The capitalized parameters are copied into a model so that :Cliente and :Regiao bind
			// by property name.
			base.DbContext.Execute(sql, new FatClienteRegiaoModel(){Cliente = Cliente, Regiao = Regiao}, transaction);
		}
	}
}
