/*
 * Updates service-order data after Cdt entries are recorded, moves stock between item balances,
 * and maintains the continuation flag on contacts. The three Cdt methods take a GravaCdtModel and
 * the caller's transaction, and each skips its work when the order number or the brand check rules
 * it out. TransfereTerceirosAlocado is the only method here that opens, commits and rolls back its
 * own transaction. VerificarOSContinuacao calls BuscaListaOSContinuacao and then
 * AtualizaOSContinuacao, clearing the flag on the first matching contact.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
	public partial class FuncoesGeraisOficinaModulo : BaseModulo
	{
		public void AtualizaServicoFinalCdt(GravaCdtModel filtro, int sequenciaCdt, int nroLancamentoCdt, DateTime dDataUltimoCdt, IDbTransaction transaction)
		{
			// Nothing is updated unless both the order number and nroLancamentoCdt are positive;
			// nroLancamentoCdt is used only in this guard.
			if (filtro.NroOs > 0 && nroLancamentoCdt > 0)
			{
				OfiCdtModulo ofiCdtModulo = new OfiCdtModulo(DbContext);
				OfiServicoOSModulo ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
				// One filter object serves the listing query and every charged-hours query below.
				// With TipoHora "E" the sequence is sent as 0 instead of sequenciaCdt.
				DadosCdtModel filtroDados = new DadosCdtModel()
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					Mecanico = filtro.Mecanico,
					DataInicio = dDataUltimoCdt,
					Sequencia = filtro.TipoHora != "E" ? sequenciaCdt : 0
				};
				// The list is fetched once, before NroOs and NroLancamento are set on the filter,
				// so the listing query sees their initial values. The loop then changes the same
				// filter for each entry.
				foreach (InclusaoCdtModel ofiCdt in ofiCdtModulo.ObterCdtServicoOs(filtroDados, transaction))
				{
					filtroDados.NroOs = filtro.NroOs;
					filtroDados.NroLancamento = ofiCdt.NroLancamento;
					// Each entry updates its own service line. Situacao is "P" when ManterAberto
					// is set and "F" otherwise. The mechanic is kept only if it equals
					// filtro.Mecanico, and 0 is written otherwise. Only sequence 1 carries
					// ValorUnitario, so entries with sequences 1 and 2 write the price once.
					// NroLancamento.Value throws if the entry has no launch number.
					OfiServicoOSModel ofiServicoOS = new OfiServicoOSModel()
					{
						Empresa = filtro.Empresa,
						Revenda = filtro.Revenda,
						NroOS = filtro.NroOs,
						NroLancamento = ofiCdt.NroLancamento.Value,
						Situacao = filtro.ManterAberto ? "P" : "F",
						Mecanico = ofiCdt.Mecanico == filtro.Mecanico ? ofiCdt.Mecanico : 0,
						Quantidade = (decimal)ofiCdtModulo.RetornaHoraCobrada(filtroDados, transaction),
						ValServico = ofiCdt.Sequencia == 1 ? (decimal)filtro.ValorUnitario : 0
					};
					ofiServicoOSModulo.AtualizaSevicoCdt(ofiServicoOS, transaction);
				}
			}
		}

		public void AtualizaDataConclusaoCdt(GravaCdtModel filtro, DateTime data, IDbTransaction transaction) 
		{
			// The brand is looked up through a module built without DbContext or the transaction.
			// The conclusion date is written only when the "GM" check on that brand returns false.
			GerRevendaModulo revendaModulo = new GerRevendaModulo();
			string marca = revendaModulo.ObterMarca(filtro.Empresa, filtro.Revenda);
			if (!CNPMarcas.VerificaMarca(marca, "GM"))
			{
				OfiOrdemServicoModulo ordemServicoModulo = new OfiOrdemServicoModulo(DbContext);
				ordemServicoModulo.AtualizaDataConclusao(filtro.Empresa, filtro.Revenda, filtro.NroOs, data, transaction);
			}
		}

		public void AtualizaDataAlteracaoOsCdt(GravaCdtModel filtro, IDbTransaction transaction)
		{
			// Without a positive order number nothing is touched.
			if (filtro.NroOs > 0)
			{
				OfiOrdemServicoModulo ordemServicoModulo = new OfiOrdemServicoModulo(DbContext);
				ordemServicoModulo.AtualizaDataAlteracaoOs(filtro.Empresa, filtro.Revenda, filtro.NroOs, transaction);
			}
		}

		public void AlteraNroSG(int empresa, int revenda, int nroOs, int nroLancamento, int? nroSg, char origem, int? valorNovo)
		{
			string nomeTabela = "";
			// origem picks the table: 'P' selects OFI_PECA_OS and 'S' selects OFI_SERVICO_OS.
			if (origem == 'P')
				nomeTabela = "OFI_PECA_OS";
			if (origem == 'S')
				nomeTabela = "OFI_SERVICO_OS";
			string strQuery;
			// The update runs only when a new value is given and it differs from nroSg. For
			// example, nroSg 5 with valorNovo 5 does nothing, while nroSg null with valorNovo 5
			// updates, because a null int? compares unequal to 5.
			if (valorNovo.HasValue && nroSg != valorNovo)
			{
				strQuery = $@"update {nomeTabela}
                    set CLAIM_NO_ILS = :valorNovo
                    where EMPRESA = :empresa
                    and   REVENDA = :revenda
                    and   NRO_OS  = :nroOs
                    and   NRO_LANCAMENTO = :nroLancamento ";
				DbContext.Execute(strQuery, new { empresa = empresa, revenda = revenda, nroOs = nroOs, nroLancamento = nroLancamento, origem = origem, valorNovo = valorNovo });
			}
		}

		public bool TransfereTerceirosAlocado(int empresa, int revenda, long contato, int nroOs, int nroSolicitacao, int nroLancamento, int itemEstoque, double quantidade)
		{
			string strQuery;
			DateTime dataLancamento = DateTime.Now.Date;
			bool sucesso = true;
			// This method owns the transaction, so both stock movements and the request update
			// commit together or roll back together.
			IDbTransaction transaction = DbContext.IniciaTransacao();
			MovimentaItemModulo itemModulo = new MovimentaItemModulo(DbContext);
			try
			{
				// The quantity is negated to move it out of TERCEIROS and then added into ALOCADA.
				// A negative return from either call marks failure, but execution continues.
				if (itemModulo.MovimentaItem(empresa, revenda, itemEstoque, "TERCEIROS", "OFICINA", quantidade * -1, dataLancamento, transaction) < 0)
					sucesso = false;
				if (itemModulo.MovimentaItem(empresa, revenda, itemEstoque, "ALOCADA", "OFICINA", quantidade, dataLancamento, transaction) < 0)
					sucesso = false;

				// The request line is found through NRO_LANCAMENTO_SOL on the order's part line.
				// This statement runs even after a failed movement, and the rollback below undoes
				// it.
				strQuery = @"Update OFI_PECA_SOLICITADA set SITUACAO = 9
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao
                            and NRO_LANCAMENTO  = (Select NRO_LANCAMENTO_SOL from OFI_PECA_OS
                                                    where EMPRESA = :empresa
                                                      and REVENDA = :revenda
                                                      and NRO_OS  = :nroOs
                                                      and NRO_LANCAMENTO = :nroLancamento) ";
				DbContext.Execute(strQuery, new { empresa = empresa, revenda = revenda, contato = contato, nroSolicitacao = nroSolicitacao, nroOs = nroOs, nroLancamento = nroLancamento }, transaction);

				// A false return means the whole unit was rolled back. Exceptions also roll back,
				// but they propagate instead of returning false.
				if (sucesso)
					DbContext.CommitTransaction(transaction);
				else
					DbContext.RollbackTransaction(transaction);
			}
			catch
			{
				DbContext.RollbackTransaction(transaction);
				throw;
			}
			return sucesso;
		}

		public void VerificarOSContinuacao(int empresa, int revenda, long contato, IDbTransaction transaction = null)
		{
			List<long> listaOS = BuscaListaOSContinuacao(empresa, revenda, contato, transaction);
			// Only the first contact, the lowest number given the ORDER BY, has its flag set to
			// "N".
			if (listaOS.Count > 0)
				AtualizaOSContinuacao(empresa, revenda, listaOS[0], false, transaction);
		}
		
		public List<long> BuscaListaOSContinuacao(int empresa, int revenda, long contato, IDbTransaction transaction = null)
		{
			StringBuilder strQuery = new StringBuilder();
			// Starting from the given contact, whose flag is 'N' or null, the query finds other
			// attendances with the same EMPRESA, REVENDA, scheduling date and chassis. Each match
			// must have no scheduling situation and a contact flagged 'S'. Because the two flags
			// must differ, the starting contact itself never matches.
			strQuery.Append(@"SELECT A2.CONTATO
                          FROM OFI_ATENDIMENTO A1
                   INNER JOIN CAC_CONTATO C1 ON (C1.EMPRESA = A1.EMPRESA
                                             AND C1.REVENDA = A1.REVENDA
                                             AND C1.CONTATO = A1.CONTATO)
                   INNER JOIN OFI_ATENDIMENTO A2 ON (A2.EMPRESA = A1.EMPRESA
                                                 AND A2.REVENDA = A1.REVENDA
                                                 AND A2.DTA_AGENDAMENTO = A1.DTA_AGENDAMENTO
                                                 AND A2.CHASSI = A1.CHASSI
                                                 AND A2.SITUACAO_AGENDAMENTO IS NULL)
                   INNER JOIN CAC_CONTATO C2 ON (C2.EMPRESA = A2.EMPRESA
                                             AND C2.REVENDA = A2.REVENDA
                                             AND C2.CONTATO = A2.CONTATO
                                             AND COALESCE(C2.OS_CONTINUACAO, 'N') = 'S')
                         WHERE A1.EMPRESA = :empresa
                           AND A1.REVENDA = :revenda
                           AND A1.CONTATO = :contato
                           AND COALESCE(C1.OS_CONTINUACAO, 'N') = 'N'
                      ORDER BY C2.CONTATO;");

			return DbContext.ObterListaScalar<long>(strQuery.ToString(), new { empresa = empresa, revenda = revenda, contato = contato }, transaction);
		}

		public void AtualizaOSContinuacao(int empresa, int revenda, long contato, bool continuacao, IDbTransaction transaction = null)
		{
			// true maps to "S" and false to "N", the same values the lookup query compares
			// against.
			string osContinuacao = continuacao ? "S" : "N";
			string strQuery = @"UPDATE CAC_CONTATO SET OS_CONTINUACAO = :osContinuacao 
                                         WHERE EMPRESA = :empresa 
                                           AND REVENDA = :revenda 
                                           AND CONTATO = :contato";

			DbContext.Execute(strQuery, new {osContinuacao, empresa, revenda, contato}, transaction);
		}
	}
}
