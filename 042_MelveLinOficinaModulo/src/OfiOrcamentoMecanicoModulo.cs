using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
	/// <summary>
	/// Keeps the links between an estimate, identified by company, dealer, customer and estimate
	/// number, and its mechanics.
	/// </summary>
	public class OfiOrcamentoMecanicoModulo : BaseModulo
	{
		/// <summary>
		/// Método construtor
		/// </summary>
		public OfiOrcamentoMecanicoModulo() : base()
		{
		}

		/// <summary>
		/// Método construtor
		/// </summary>
		public OfiOrcamentoMecanicoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
		{
		}

		/// <summary>
		/// Método usado para obter uma lista de mecânicos.
		/// </summary>
		/// <param name="pEmpresa">Codigo da Empresa</param>
		/// <param name="pRevenda">Codigo da Revenda</param>
		/// <param name="pContato">Codigo do Contato</param>
		/// <param name="pOrcamento">Numero do Orçamento</param>
		/// <returns>Retorna Lista de Mecânico</returns>
		public List<OfiMecanicoModel> ObterLista(int pEmpresa, int pRevenda, long pContato, int pOrcamento)
		{
			string lSql = @" Select	MECANICO
									From OFI_ORCAMENTO_MECANICO
									Where EMPRESA = :empresa
										and REVENDA = :revenda
										and CONTATO = :contato
										and NRO_ORCAMENTO = :orcamento";

			List<int> listaMecanico = DbContext.ObterListaScalar<int>(lSql, new { empresa = pEmpresa, revenda = pRevenda, contato = pContato, orcamento = pOrcamento });

			// Returns an empty list, never null, and skips the mechanic lookup when the estimate
			// has no links.
			if (listaMecanico == null || (listaMecanico != null && listaMecanico.Count == 0))
			{
				return new List<OfiMecanicoModel>();
			}

			return new OfiMecanicoModulo().ObtemMecanico(pEmpresa, pRevenda, false, listaMecanico, null);
		}

		/// <summary>
		/// Método usado para inserir o vínculo entre o mecânico e o nro_orçamento.
		/// </summary>
		/// <param name="pEmpresa">Codigo da Empresa</param>
		/// <param name="pRevenda">Codigo da Revenda</param>
		/// <param name="pContato">Codigo do Contato</param>
		/// <param name="pOrcamento">Numero do Orçamento</param>
		/// <param name="pMecanico">Codigo do Mecanico</param>
		public void Insere(int pEmpresa, int pRevenda, long pContato, int pOrcamento, int pMecanico)
		{
			string lSql = @"Insert into OFI_ORCAMENTO_MECANICO 
									(EMPRESA,
									REVENDA,
									CONTATO,
									NRO_ORCAMENTO,
									MECANICO)
									VALUES
									(:empresa,
									:revenda,
									:contato,
									:orcamento,
									:mecanico)";

			DbContext.Execute(lSql, new { empresa = pEmpresa, revenda = pRevenda, contato = pContato, orcamento = pOrcamento, mecanico = pMecanico });
		}

		/// <summary>
		/// Método usado para excluir o vínculo entre o mecânico e o nro_orçamento.
		/// </summary>
		/// <param name="pEmpresa">Codigo da Empresa</param>
		/// <param name="pRevenda">Codigo da Revenda</param>
		/// <param name="pContato">Codigo do Contato</param>
		/// <param name="pOrcamento">Numero do Orçamento</param>
		/// <param name="pMecanico">Codigo do Mecanico</param>
		public void Deleta(int pEmpresa, int pRevenda, long pContato, int pOrcamento, int? pMecanico = null)
		{
			string lSql = @" Delete from OFI_ORCAMENTO_MECANICO 
									Where EMPRESA = :empresa
										and REVENDA = :revenda
										and CONTATO = :contato
										and NRO_ORCAMENTO = :orcamento";

			// With a null code the filter is left off and every mechanic of the estimate is
			// removed. The :mecanico parameter is still sent but only referenced when appended.
			if (pMecanico.HasValue)
			{
				lSql += " and MECANICO = :mecanico";
			}

			DbContext.Execute(lSql, new { empresa = pEmpresa, revenda = pRevenda, contato = pContato, orcamento = pOrcamento, mecanico = pMecanico });
		}

		/// <summary>
		/// Método usado para inserir o vínculo entre os mecânicos e o nro_orçamento.
		/// </summary>
		/// <param name="pEmpresa">Codigo da Empresa</param>
		/// <param name="pRevenda">Codigo da Revenda</param>
		/// <param name="pContato">Codigo do Contato</param>
		/// <param name="pOrcamento">Numero do Orçamento</param>
		/// <param name="pMecanico">Codigo do Mecanico</param>
		public void Insere(int pEmpresa, int pRevenda, long pContato, int pOrcamento, int[] pMecanico)
		{
			// Each code is a separate insert, in array order; a repeated code is inserted again,
			// an empty array inserts nothing, and a null array throws on enumeration.
			foreach (int item in pMecanico)
			{
				Insere(pEmpresa, pRevenda, pContato, pOrcamento, item);
			}
		}

		/// <summary>
		/// Método usado para substituir os vínculos entre os mecânicos e o nro_orçamento.
		/// </summary>
		/// <param name="pEmpresa">Codigo da Empresa</param>
		/// <param name="pRevenda">Codigo da Revenda</param>
		/// <param name="pContato">Codigo do Contato</param>
		/// <param name="pOrcamento">Numero do Orçamento</param>
		/// <param name="pMecanico">Codigo do Mecanico</param>
		public void AtualizaListaMecanico(int pEmpresa, int pRevenda, long pContato, int pOrcamento, int[] pMecanico)
		{
			// Deleting without a mechanic code removes every link for this estimate first, so the
			// array becomes the whole set; an empty array leaves the estimate with no mechanics.
			Deleta(pEmpresa, pRevenda, pContato, pOrcamento);
			Insere(pEmpresa, pRevenda, pContato, pOrcamento, pMecanico);
		}

		/// <summary>
		/// Método utilizado para excluir todos mecanicos do orçamento do contato informado. 
		/// </summary>
		/// <param name="empresa"> Empresa do contato </param>
		/// <param name="revenda"> Revenda do contato </param>
		/// <param name="contato"> Código do contato </param>
		/// <param name="dbTransaction"> Transação opcional </param>
		public void ExcluirOrcamentoMecanicoPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
		{
			// Filters only by company, dealer and customer, so the links of all that customer's
			// estimates go at once. This is the only method here that accepts a transaction.
			string lSql = @"Delete from OFI_ORCAMENTO_MECANICO 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";

			this.DbContext.Execute(lSql, new { empresa, revenda, contato }, dbTransaction);
		}
	}
}
