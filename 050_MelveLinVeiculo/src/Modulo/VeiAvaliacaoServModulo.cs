/*
 * Manages the service lines of a vehicle evaluation in VEI_AVALIACAO_SERV, keyed by EMPRESA,
 * AVALIACAO and SEQUENCIA. All statements go through the injected DbContext with named parameters
 * and an optional caller transaction. When a company code of 0 arrives together with a CNPJ, the
 * read, update and delete methods resolve the code through GerRevendaModulo first. Inserts number
 * new lines after the evaluation's current highest sequence.
 */
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using Dapper;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAvaliacaoServModulo : BaseModulo
    {
        public VeiAvaliacaoServModulo() { }
        public VeiAvaliacaoServModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<VeiAvaliacaoServModel> GetVeiAvaliacaoServ(int empresa, int avaliacao, string cnpj)
        {
			// A company of 0 with a non-empty CNPJ is replaced by the Empresa resolved from that
			// CNPJ; a company of 0 without a CNPJ is queried as 0.
			if (empresa == 0 && !string.IsNullOrEmpty(cnpj))
			{
				var revendaModulo = new GerRevendaModulo(cnpj, false);
				empresa = revendaModulo.Empresa;
			}

			string sql = @"SELECT EMPRESA Empresa,
					        AVALIACAO Avaliacao,
					        SEQUENCIA Sequencia,
					        DES_SERVICO DesServico,
					        VAL_SERVICO ValServico,
					        ID_PARTE_VEICULO IdParteVeiculo,
					        ID_FOTO IdFoto 
                    FROM VEI_AVALIACAO_SERV  WHERE EMPRESA = :empresa AND AVALIACAO = :avaliacao ";

			var retorno = DbContext.ObterLista<VeiAvaliacaoServModel>(sql, new { empresa, avaliacao });
			return retorno;
		}

		/// <summary>
		/// Yields the highest SEQUENCIA of the evaluation plus one, e.g. existing 1, 2 and 5 give
		/// 6. With no lines yet MAX is NULL, and PostVeiAvaliacaoServ turns a resulting 0 into 1.
		/// </summary>
		public int ProximoNumeroAvaliacaoServ(int empresa, int avaliacao, IDbTransaction transaction = null)
		{
			string sql = @"select MAX(SEQUENCIA) + 1 Numero from VEI_AVALIACAO_SERV where EMPRESA = :empresa AND AVALIACAO = :avaliacao ";
			var retorno = DbContext.ObterScalar<int>(sql, new { empresa, avaliacao }, transaction);
			return retorno;
		}

		/// <summary>
		/// Mutates dadosOrigem: a missing Sequencia is filled from the next number, read in the
		/// same transaction as the insert, and a 0 becomes 1. The sequence actually inserted is
		/// returned.
		/// </summary>
		public int PostVeiAvaliacaoServ(VeiAvaliacaoServModel dadosOrigem, IDbTransaction transaction = null)
		{
			if (dadosOrigem.Sequencia == null)
				dadosOrigem.Sequencia = ProximoNumeroAvaliacaoServ(dadosOrigem.Empresa, dadosOrigem.Avaliacao, transaction);

			if (dadosOrigem.Sequencia == 0)
				dadosOrigem.Sequencia = 1;

			string sql = @"INSERT INTO VEI_AVALIACAO_SERV (EMPRESA,
					AVALIACAO,
					SEQUENCIA,
					DES_SERVICO,
					VAL_SERVICO,
					ID_PARTE_VEICULO,
					ID_FOTO) VALUES (:Empresa,
					:Avaliacao,
					:Sequencia,
					:DesServico,
					:ValServico,
					:IdParteVeiculo,
					:IdFoto)";
			
			DbContext.Execute(sql, dadosOrigem, transaction);
			return (int)dadosOrigem.Sequencia;
		}

		/// <summary>
		/// The SET list may change key columns, while the WHERE uses the original keys, so a line
		/// can be moved to another evaluation or sequence. Anonymous member names must match the
		/// :placeholders.
		/// </summary>
		public void PutVeiAvaliacaoServ(VeiAvaliacaoServModel dadosOrigem, int originalEmpresa, int originalAvaliacao, int originalSequencia, string originalCNPJ, IDbTransaction transaction = null)
		{
			if (originalEmpresa == 0 && !string.IsNullOrEmpty(originalCNPJ))
			{
				var revendaModulo = new GerRevendaModulo(originalCNPJ, false);
				originalEmpresa = revendaModulo.Empresa;
			}

			string sql = @"UPDATE VEI_AVALIACAO_SERV SET EMPRESA = :Empresa,
					AVALIACAO = :Avaliacao,
					SEQUENCIA = :Sequencia,
					DES_SERVICO = :DesServico,
					VAL_SERVICO = :ValServico,
					ID_PARTE_VEICULO = :IdParteVeiculo,
					ID_FOTO = :IdFoto WHERE EMPRESA = :originalEmpresa
					AND AVALIACAO = :originalAvaliacao
					AND SEQUENCIA = :originalSequencia";

			DbContext.Execute(sql, new
			{
				dadosOrigem.Empresa,
				dadosOrigem.Avaliacao,
				dadosOrigem.Sequencia,
				dadosOrigem.DesServico,
				dadosOrigem.ValServico,
				dadosOrigem.IdParteVeiculo,
				dadosOrigem.IdFoto,
				originalAvaliacao,
				originalEmpresa,
				originalSequencia
			}, transaction);
		}

		/// <summary>
		/// Resolves the company from the CNPJ the same way as the update, then removes the one line
		/// addressed by the original keys.
		/// </summary>
		public void DeleteVeiAvaliacaoServ(int originalEmpresa, int originalAvaliacao, int originalSequencia, string originalCNPJ, IDbTransaction transaction = null)
		{
			if (originalEmpresa == 0 && !string.IsNullOrEmpty(originalCNPJ))
			{
				var revendaModulo = new GerRevendaModulo(originalCNPJ, false);
				originalEmpresa = revendaModulo.Empresa;
			}

			string sql = @"DELETE FROM VEI_AVALIACAO_SERV 
                        WHERE EMPRESA = :originalEmpresa
					    AND AVALIACAO = :originalAvaliacao
					    AND SEQUENCIA = :originalSequencia";

			DbContext.Execute(sql, new
			{
				originalEmpresa,
				originalAvaliacao,
				originalSequencia
			}, transaction);
		}

		/// <summary>
		/// Delegates to the inherited ExisteRegistro overload, passing the table name and a WHERE
		/// clause whose parameters bind from registro.
		/// </summary>
		public bool ExisteRegistro(VeiAvaliacaoServBaseModel registro, IDbTransaction transaction = null)
		{
			string whereConsulta = @"EMPRESA = :Empresa
			    and AVALIACAO = :Avaliacao
				and SEQUENCIA = :Sequencia";

			return ExisteRegistro("VEI_AVALIACAO_SERV", whereConsulta, registro, transaction);
		}

		/// <summary>
		/// The scalar is read as long and lifted to long?, so this method hands back a value rather
		/// than null whenever ObterScalar returns.
		/// </summary>
		public long? ObterIdFoto(VeiAvaliacaoServBaseModel registro, IDbTransaction transaction = null)
		{
			string sql = @"Select ID_FOTO 
                            From VEI_AVALIACAO_SERV 
                            Where EMPRESA = :Empresa
			                    and AVALIACAO = :Avaliacao
				                and SEQUENCIA = :Sequencia";

			return DbContext.ObterScalar<long>(sql, registro, transaction);
		}
    }
}
