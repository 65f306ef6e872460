/*
 * Manages FAT_CLIENTE_VENDEDOR, which links a client to a seller per EMPRESA and REVENDA, and
 * inserts, updates and deletes those rows by client, EMPRESA, REVENDA and seller. Reads join the
 * link to FAT_VENDEDOR, GER_DEPARTAMENTO and GER_USUARIO to add names, the department
 * identification or the seller's user. Most methods pass an optional transaction on to the
 * inherited DbContext. Both AtualizaClienteVendedor overloads and ObterUsuarioClienteVendedor run
 * without one.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClienteVendedorModulo : BaseModulo
	{
		public FatClienteVendedorModulo() : this(null)
		{
		}

		public FatClienteVendedorModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// The joins to FAT_VENDEDOR and GER_DEPARTAMENTO are inner joins, so a link whose seller
		/// or department row is missing is left out. The list is empty when the client has no
		/// links.
		/// </summary>
		public List<FatClienteVendedorDescricaoModel> ObterRegistroFatClienteVendedor(int cliente, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						FCV.CLIENTE Cliente,
						FCV.EMPRESA Empresa,
						FCV.REVENDA Revenda,
						FCV.VENDEDOR Vendedor,
						FCV.DEPARTAMENTO Departamento,
						FCV.DTA_INCLUSAO DtaInclusao,
						FCV.CARTEIRA_VEP CarteiraVep,
                        FVE.NOME NomeVendedor,
                        GDE.NOME NomeDepartamento
					FROM FAT_CLIENTE_VENDEDOR FCV, FAT_VENDEDOR FVE, GER_DEPARTAMENTO GDE 
                    where FCV.CLIENTE = :cliente 
                    and FVE.EMPRESA = FCV.EMPRESA
                    and FVE.REVENDA = FCV.REVENDA 
                    and FVE.VENDEDOR = FCV.VENDEDOR 
                    and GDE.EMPRESA = FCV.EMPRESA 
                    and  GDE.REVENDA = FCV.REVENDA
                    and GDE.DEPARTAMENTO = FCV.DEPARTAMENTO ";

			return DbContext.ObterLista<FatClienteVendedorDescricaoModel>(sql, new { cliente }, transaction);
		}

		/// <summary>
		/// The model's properties bind by name to the colon parameters, so Cliente, Empresa,
		/// Revenda, Vendedor, Departamento, DtaInclusao and CarteiraVep must all be present on it.
		/// </summary>
		public void PostClienteVendedor(FatClienteVendedorModel ClienteVendedor, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO FAT_CLIENTE_VENDEDOR ( CLIENTE,  EMPRESA,  REVENDA,  VENDEDOR,  DEPARTAMENTO,  DTA_INCLUSAO,  CARTEIRA_VEP)
                                                      VALUES (:Cliente, :Empresa, :Revenda, :Vendedor, :Departamento, :DtaInclusao,  :CarteiraVep)";

			DbContext.Execute(sql, ClienteVendedor, transaction);

		}

		/// <summary>
		/// The WHERE matches the key as it was before the edit, read from the Original parameters
		/// of the combined model over four columns. DEPARTAMENTO is not part of that key and is
		/// overwritten like any other column. If no row has the old key, nothing changes.
		/// </summary>
		public void AlteraRegistroFatClienteVendedor(FatClienteVendedorModel registro, FatClienteVendedorBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"UPDATE FAT_CLIENTE_VENDEDOR SET 
						CLIENTE = :Cliente,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						VENDEDOR = :Vendedor,
						DEPARTAMENTO = :Departamento,
						DTA_INCLUSAO = :DtaInclusao,
						CARTEIRA_VEP = :CarteiraVep
					WHERE
						CLIENTE = :OriginalCliente
					AND EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND VENDEDOR = :OriginalVendedor";

			DbContext.Execute(sql, new FatClienteVendedorUpdateModel(registro, identificadorRegistro), transaction);
		}

		public void ExcluiRegistroFatClienteVendedor(int cliente, int empresa, int revenda, int vendedor, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM FAT_CLIENTE_VENDEDOR WHERE CLIENTE = :Cliente
					AND EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND VENDEDOR = :Vendedor";

			// Only the four key fields are set; the other model fields keep their defaults and the
			// DELETE does not use them.
			DbContext.Execute(sql, new FatClienteVendedorModel { Cliente = cliente, Empresa = empresa, Revenda = revenda, Vendedor = vendedor }, transaction);
		}
		/// <summary>
		/// Existence is read as the scalar result having a value: a matching row yields its
		/// VENDEDOR, and the method relies on ObterScalar&lt;int?&gt; giving no value when no row
		/// matches.
		/// </summary>
		public bool ExisteVendedorParaOCliente(int empresa, int revenda, int cliente, int vendedor, IDbTransaction transaction = null)
		{
			string sqlConsultaVendedor = @" SELECT VENDEDOR from FAT_CLIENTE_VENDEDOR where EMPRESA = :empresa AND REVENDA = :revenda AND CLIENTE = :cliente AND VENDEDOR = :vendedor";

			return DbContext.ObterScalar<int?>(sqlConsultaVendedor, new { empresa, revenda, cliente , vendedor }, transaction).HasValue;
		}
		/// <summary>
		/// Sets CARTEIRA_VEP to 'S' and stamps DTA_INCLUSAO with the current local time of the
		/// process. This overload leaves DEPARTAMENTO unchanged.
		/// </summary>
		public void AtualizaClienteVendedor(int empresa, int revenda, int cliente, int vendedor )
		{
			string sql = @"UPDATE FAT_CLIENTE_VENDEDOR SET CARTEIRA_VEP = 'S', DTA_INCLUSAO = :DataInclusao WHERE EMPRESA = :empresa AND REVENDA = :revenda AND VENDEDOR = :vendedor AND CLIENTE = :cliente ";
			DbContext.Execute(sql, new { DataInclusao = System.DateTime.Now, empresa, revenda, cliente, vendedor } );
		}

		/// <summary>
		/// Changes only DEPARTAMENTO and DTA_INCLUSAO, using the date the caller supplies, and
		/// leaves CARTEIRA_VEP as it is.
		/// </summary>
		public void AtualizaClienteVendedor(int empresa, int revenda, int cliente, int vendedor, int departamento, System.DateTime dtaInclusao)
		{
			string sql = @" UPDATE FAT_CLIENTE_VENDEDOR SET DEPARTAMENTO = :departamento, DTA_INCLUSAO = :dtaInclusao WHERE EMPRESA = :empresa AND REVENDA = :revenda AND VENDEDOR = :vendedor AND CLIENTE = :cliente ";
			DbContext.Execute(sql, new { dtaInclusao, empresa, revenda, cliente, vendedor, departamento });
		}

		/// <summary>
		/// Returns the link only when its department is identified as 'V' in GER_DEPARTAMENTO for
		/// the same EMPRESA and REVENDA; otherwise the list is empty.
		/// </summary>
		public List<FatClienteDepartamentoVendedorModel> ObterListaFatClienteDepartamentoVendedor(int cliente, int empresa, int revenda, int vendedor, IDbTransaction transaction = null)
		{
			string sql = @" select FCV.VENDEDOR, GD.IDENTIFICACAO 
                      from FAT_CLIENTE_VENDEDOR FCV, GER_DEPARTAMENTO GD 
                      where FCV.CLIENTE  = :cliente
                        and FCV.EMPRESA  = :empresa
                        and FCV.REVENDA  = :revenda
                        and FCV.VENDEDOR = :vendedor
                        and GD.DEPARTAMENTO = FCV.DEPARTAMENTO 
                        and GD.EMPRESA = FCV.EMPRESA
                        and GD.REVENDA = FCV.REVENDA
                        and GD.IDENTIFICACAO = 'V'";

			return DbContext.ObterLista<FatClienteDepartamentoVendedorModel>(sql, new { cliente, empresa, revenda, vendedor }, transaction);

		}

		/// <summary>
		/// Uses the same filter as ObterListaFatClienteDepartamentoVendedor but reads the result as
		/// one model through Obter.
		/// </summary>
		public FatClienteDepartamentoVendedorModel ObterRegistroFatClienteDepartamentoVendedor(int cliente, int empresa, int revenda, int vendedor, IDbTransaction transaction = null)
		{
			string sql = @" select FCV.VENDEDOR, GD.IDENTIFICACAO 
                      from FAT_CLIENTE_VENDEDOR FCV, GER_DEPARTAMENTO GD 
                      where FCV.CLIENTE  = :cliente
                        and FCV.EMPRESA  = :empresa
                        and FCV.REVENDA  = :revenda
                        and FCV.VENDEDOR = :vendedor
                        and GD.DEPARTAMENTO = FCV.DEPARTAMENTO 
                        and GD.EMPRESA = FCV.EMPRESA
                        and GD.REVENDA = FCV.REVENDA
                        and GD.IDENTIFICACAO = 'V'";

			return DbContext.Obter<FatClienteDepartamentoVendedorModel>(sql, new { cliente, empresa, revenda, vendedor }, transaction);
		}

		/// <summary>
		/// Finds the users of the sellers linked to the client in that EMPRESA and REVENDA. It
		/// keeps only active users ('S') and sellers whose own department, not the link's
		/// department, is identified as 'V'. DISTINCT collapses sellers that share a user into one
		/// row.
		/// </summary>
		public int? ObterUsuarioClienteVendedor(int empresa, int revenda, int cliente)
		{
			string sql = @"select distinct USU.USUARIO                                                           
                from FAT_CLIENTE_VENDEDOR FCV                                                       
                     inner join FAT_VENDEDOR     VEN on (VEN.EMPRESA       = FCV.EMPRESA            
                                                     and VEN.REVENDA       = FCV.REVENDA            
                                                     and VEN.VENDEDOR      = FCV.VENDEDOR)          
                     inner join GER_USUARIO      USU on (USU.USUARIO       = VEN.USUARIO            
                                                     and USU.ATIVO         = 'S')
                     inner join GER_DEPARTAMENTO DEP on (DEP.EMPRESA       = VEN.EMPRESA            
                                                     and DEP.REVENDA       = VEN.REVENDA            
                                                     and DEP.DEPARTAMENTO  = VEN.DEPARTAMENTO       
                                                     and DEP.IDENTIFICACAO = 'V')
               where FCV.EMPRESA = :empresa                                   
                 and FCV.REVENDA = :revenda                                   
                 and FCV.CLIENTE = :cliente ";

			return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, cliente });

		}
	}
}
