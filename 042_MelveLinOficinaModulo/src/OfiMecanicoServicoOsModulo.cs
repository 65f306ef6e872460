/*
 * Reads and writes rows of OFI_MECANICO_SERVICO_OS, each keyed by EMPRESA, REVENDA, NRO_OS,
 * NRO_LANCAMENTO and MECANICO and carrying an EXECUTADO_SECAO value. Every method sends one SQL
 * statement through the inherited DbContext. Each takes an optional IDbTransaction that is passed
 * straight to DbContext, so a caller can group several of these steps in one transaction it opened
 * and later commits or rolls back. Deletes come in two widths: without MECANICO they remove every
 * mechanic row of a launch, and with MECANICO they remove only that one row. Values reach the SQL
 * as named :parameters filled from argument names or model properties.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using Dapper;
using MelveLin.DTO.Models.Oficina;
using System.Data;
using MelveLin.Infra;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Fabrica.Ford;
using System.Net.Http.Json;
using MelveLin.DTO.Models.Pecas;
using Microsoft.IdentityModel.Tokens;
using MelveLin.DTO.Models.Fabrica.RTPT;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Oficina.Modulo
{
	public class OfiMecanicoServicoOsModulo : BaseModulo
	{
		public OfiMecanicoServicoOsModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		public OfiMecanicoServicoOsModulo() : this(null) { }

		/// <summary>
		/// Removes every mechanic row of the launch, because MECANICO is not in the filter. The
		/// four-argument ExcluirMecanicoServicoOs below runs the same statement.
		/// </summary>
		public void ExcluirOfiMecanicoServicoOs(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
		{
			const string sql = "DELETE FROM OFI_MECANICO_SERVICO_OS " +
								"WHERE EMPRESA        = :empresa " +
								"  AND REVENDA        = :revenda  " +
								"  AND NRO_OS         = :nroOs " +
								"  AND NRO_LANCAMENTO = :nroLancamento ";
			DbContext.Execute(sql, new { empresa, revenda, nroOs, nroLancamento }, transaction);
		}

		/// <summary>
		/// Removes a single mechanic's row from the launch. The :placeholders are bound from the
		/// property names of the anonymous object built from these arguments.
		/// </summary>
		public void ExcluirMecanicoServicoOs(int Empresa, int Revenda, int NroOs, int NroLancamento, int Mecanico, IDbTransaction transaction = null)
		{
			const string sql = @" DELETE FROM OFI_MECANICO_SERVICO_OS
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND NRO_OS = :NroOs
                                  AND NRO_LANCAMENTO = :NroLancamento
                                  AND MECANICO = :Mecanico ";
			DbContext.Execute(sql, new { Empresa, Revenda, NroOs, NroLancamento, Mecanico }, transaction);
		}

		/// <summary>
		/// Same launch-wide delete as ExcluirOfiMecanicoServicoOs. It removes all mechanics of the
		/// launch at once.
		/// </summary>
		public void ExcluirMecanicoServicoOs(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
		{
			const string sql = @" DELETE FROM OFI_MECANICO_SERVICO_OS
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND NRO_OS = :nroOs
                                  AND NRO_LANCAMENTO = :nroLancamento ";
			DbContext.Execute(sql, new { empresa, revenda, nroOs, nroLancamento }, transaction);
		}

		/// <summary>
		/// Sets EXECUTADO_SECAO for one mechanic on one launch. If no row matches, nothing signals
		/// it, because the affected-row count from Execute is discarded.
		/// </summary>
		public void AlteraExecutadoSecaoMecanico(int empresa, int revenda, int nroOs, int nroLancamento, int mecanico, int executadoSecao, IDbTransaction transaction = null)
		{
			string query = @"Update OFI_MECANICO_SERVICO_OS set
                                                                EXECUTADO_SECAO = :executadoSecao
                                                          where EMPRESA = :empresa
                                                            and REVENDA = :revenda
                                                            and NRO_OS = :nroOs
                                                            and NRO_LANCAMENTO = :nroLancamento
                                                            and MECANICO = :mecanico";

			DbContext.Execute(query, new { empresa, revenda, nroOs, nroLancamento, mecanico, executadoSecao }, transaction);
		}

		/// <summary>
		/// Same one-mechanic delete as the five-argument ExcluirMecanicoServicoOs. A key that
		/// matches no row passes silently.
		/// </summary>
		public void DeletaOfiMecanicoServicoOs(int empresa, int revenda, int nroOs, int nroLancamento, int mecanico, IDbTransaction transaction = null)
		{
			string query = @"Delete from OFI_MECANICO_SERVICO_OS
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and NRO_OS = :nroOs
                                    and NRO_LANCAMENTO = :nroLancamento
                                    and MECANICO = :mecanico";

			DbContext.Execute(query, new { empresa, revenda, nroOs, nroLancamento, mecanico }, transaction);
		}

		/// <summary>
		/// The identifier model is the parameter object, so it must expose Empresa, Revenda, NroOs,
		/// NroLancamento and Mecanico. The column aliases map the result onto
		/// OfiMecanicoServicoOsModel properties.
		/// </summary>
		public OfiMecanicoServicoOsModel ObterRegistroOfiMecanicoServicoOs(OfiMecanicoServicoOsBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = @"
                    SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						NRO_LANCAMENTO NroLancamento,
						MECANICO Mecanico,
						EXECUTADO_SECAO ExecutadoSecao
					FROM OFI_MECANICO_SERVICO_OS 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND NRO_LANCAMENTO = :NroLancamento
					AND MECANICO = :Mecanico";

			return DbContext.Obter<OfiMecanicoServicoOsModel>(query, identificadorRegistro, transaction);
		}

		public string CriaRegistroOfiMecanicoServicoOs(OfiMecanicoServicoOsModel registro, IDbTransaction transaction = null)
		{
			string mensagem = string.Empty;
			string query = @"INSERT INTO OFI_MECANICO_SERVICO_OS (
					EMPRESA,
					REVENDA,
					NRO_OS,
					NRO_LANCAMENTO,
					MECANICO,
					EXECUTADO_SECAO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:NroLancamento,
					:Mecanico,
					:ExecutadoSecao)";

			// Execute returns the affected-row count. A single-row insert gives 1 and therefore
			// the success text, while 0 gives the "nothing written" message.
			if (DbContext.Execute(query, registro, transaction) > 0)
			{
				mensagem = "Registro gravado com sucesso";
			}
			else
			{
				mensagem = "Nenhum registro foi gravado";
			}

			return mensagem;
		}

		/// <summary>
		/// Model-based counterpart of AlteraExecutadoSecaoMecanico. Both the key and the new
		/// ExecutadoSecao are read from the model's properties.
		/// </summary>
		public void AtualizaSecaoMecanicoServicoOs(OfiMecanicoServicoOsModel MecanicoServico, IDbTransaction transaction = null)
		{
			const string sql = @" UPDATE OFI_MECANICO_SERVICO_OS SET
                                EXECUTADO_SECAO = :ExecutadoSecao
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND NRO_OS = :NroOs
                                  AND NRO_LANCAMENTO = :NroLancamento
                                  AND MECANICO = :Mecanico ";
			DbContext.Execute(sql, MecanicoServico, transaction);
		}
	}
}
