/*
 * Reads and writes rows of OFI_SOLICITACAO, keyed by empresa, revenda, contato and request number:
 * lookups, updates, deletes, counter increments, cancellation and the AutoShop add/edit flow.
 * Cancellation sets SITUACAO to 8, and AutoShop cancellation also sets DTA_EXCLUSAO, so several
 * queries filter on those two columns to hide cancelled rows. Most methods take an optional
 * transaction and pass it to DbContext. CancelaOfiSolicitacao and
 * AlteraRegistroOfiSolicitacaoAutoShop open, commit and roll back their own transaction only when
 * the caller gives none. The AutoShop add validates the description, takes the next number from
 * the OFI_ATENDIMENTO counter, picks a service type from parameters and inserts through
 * CriaRegistroOfiSolicitacao.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using MelveLin.Utils;
using System.Data.Common;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Geral.Modulos;
using Dapper;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.Fabrica.VW;
using MelveLin.DTO.Interfaces.Oficina;

namespace MelveLin.Oficina.Modulo
{
	public partial class OfiSolicitacaoModulo : BaseModulo, IOfiSolicitacaoModulo
	{
		/// <summary>
		/// Runs the shared UPDATE_OFI_SOLICITACAO statement, binding its parameters by name from
		/// the model's properties, so the model's key fields choose the row.
		/// </summary>
		public void AlteraRegistroOfiSolicitacao(OfiSolicitacaoModel registro, System.Data.IDbTransaction transaction = null)
		{
			DbContext.Execute(UPDATE_OFI_SOLICITACAO, registro, transaction);
		}

		public List<IDictionary<string, object>> ListDictionaryOfiSolicitacao(int Empresa, int Revenda, long Contato, System.Data.Common.DbTransaction conexao = null)
		{
			// Returns every column as a name-to-value dictionary, skipping rows in situation 8
			// (the value CancelaOfiSolicitacao writes), ordered by request number.
			string strSQL = @"Select * from OFI_SOLICITACAO 
                            where EMPRESA = :Empresa and 
                                  REVENDA = :Revenda and 
                                  CONTATO = :Contato and 
                                  SITUACAO <> 8 order by NRO_SOLICITACAO";

			return DbContext.ToListDictionary(strSQL, new {
				Empresa = Empresa,
				Revenda = Revenda,
				Contato = Contato,
			}, conexao);
		}

		public SolicitacaoDataResult ObterDadosSolicitacaoOrdemServicoInclusaoServico(int empresa, int revenda, long contato, int? nroSolicitacao, IDbTransaction transaction = null)
		{
			string strSQL = @"SELECT
								EMPRESA Empresa,
								REVENDA Revenda,
								CONTATO Contato,
								NRO_SOLICITACAO NroSolicitacao,
								POLITICA_PRECO_PECA PoliticaPrecoPeca,
								TIPO_SERVICO_OS TipoServicoOs,
								TIPO_SERVICO TipoServico,
								NRO_ORCAMENTO NroOrcamento,
								SITUACAO Situacao,
								PROXIMO_SERVICO ProximoServico
							FROM OFI_SOLICITACAO
							WHERE EMPRESA = :empresa AND
								  REVENDA = :revenda AND
								  CONTATO = :contato ";
			// With a null number the filter covers every request of the contact, so the query can
			// match several rows; pass a number to pin a single row. The null parameter is still
			// sent but unused.
			if(nroSolicitacao != null)
			{
				strSQL += " AND NRO_SOLICITACAO = :nroSolicitacao";
			}

			return DbContext.Obter<SolicitacaoDataResult>(strSQL, new
			{
				empresa = empresa,
				revenda = revenda,
				contato = contato,
				nroSolicitacao = nroSolicitacao
			}, transaction);
		}

		public void AtualizaSituacaoSolicitacao(int Empresa, int Revenda, long Contato, int Situacao, int? nroSolicitacao = null, IDbTransaction transaction = null)
		{
			var strSQL = @"UPDATE OFI_SOLICITACAO
									SET SITUACAO = :Situacao
								WHERE EMPRESA = :Empresa AND
									  REVENDA = :Revenda AND
									  CONTATO = :Contato";
			// Without a number the UPDATE sets the situation on every request of the contact, not
			// just one.
			if(nroSolicitacao != null)
			{
				strSQL += " AND NRO_SOLICITACAO = :NroSolicitacao";
			}
			DbContext.Execute(strSQL, new {
				Empresa = Empresa,
				Revenda = Revenda,
				Contato = Contato,
				Situacao = Situacao,
				NroSolicitacao = nroSolicitacao
			}, transaction);
		}

		/// <summary>
		/// The check runs only when the brand is "VW"; other brands return without any validation.
		/// </summary>
		public void ValidaGravaSolicitacao(int Empresa, int Revenda, long Contato, List<DescricaoCodigoSolicitacaoModel> model)
		{
			string marca = GerMarcaModulo.ObterMarca(Empresa, Revenda);
			if(marca == "VW" && !VerificaDescricaoComboListaVW(Empresa, Revenda, Contato, model))
			{
				throw new BeltaroException("Para tipos de serviços de revisão (GR e CR), não deve ser selecionado a opção Outros.\r\nNestes casos deve ser selecionado uma das opções de revisões (primeira revisão, segunda revisão etc.).");
			}
		}

		/// <summary>
		/// Returns true when no item has service type CR or GR, or when at least one CR/GR item's
		/// description passes PpsVWModulo.VerificaServicoSolicitacao; returns false when CR/GR
		/// items exist but none passes. For example, [CR rejected, GR accepted] gives true, [CR
		/// rejected] gives false, and [only other types] gives true.
		/// </summary>
		public bool VerificaDescricaoComboListaVW(int Empresa, int Revenda, long Contato, List<DescricaoCodigoSolicitacaoModel> model)
		{
			var descricaoComboLista = new List<VerificaDescricaoComboListaVWModel>();

			// An empty model means the rows stored for the contact are checked, cancelled ones
			// included, since this query has no SITUACAO filter. A non-empty model is checked
			// alone, and stored rows are ignored.
			if(model.Count == 0)
			{
				//Obtem descricao de solicitacao da combolisbox no db
				string strSQL = @"select EMPRESA Empresa,
                               REVENDA Revenda,
							   CONTATO Contato,
                               NRO_SOLICITACAO NroSolicitacao,
							   DES_SOLICITACAO DesSolicitacao,
                               SITUACAO Situacao,
                               TIPO_SERVICO TipoServico
							  from OFI_SOLICITACAO
							 where EMPRESA = :Empresa and
							       REVENDA = :Revenda and
							       CONTATO = :Contato";

				descricaoComboLista = DbContext.ObterLista<VerificaDescricaoComboListaVWModel>(strSQL, new {
						Empresa = Empresa,
						Revenda = Revenda,
						Contato = Contato
					}
				);
			}
			else
			{
				//Obtem descricao de solicitacao da combolisbox da interface devido sao registros novos no DataGridView
				descricaoComboLista = new List<VerificaDescricaoComboListaVWModel>();

				foreach(var registro in model)
				{
					var item = new VerificaDescricaoComboListaVWModel {
						Empresa = Empresa,
						Revenda = Revenda,
						Contato = Contato,
						DesSolicitacao = registro.DescricaoSolicitacao,
						TipoServico = registro.CodigoTipoServico
					};

					descricaoComboLista.Add(item);
				}
			}

			var pps = new PpsVWModulo();
			var isEncontrado = false;
			foreach(var ppsListaComboBox in descricaoComboLista)
			{
				if((ppsListaComboBox.TipoServico == "CR") || (ppsListaComboBox.TipoServico == "GR"))
				{
					isEncontrado = true;
				}

				// The first CR/GR item whose description passes ends the loop with true, so later
				// items are not looked at.
				if((ppsListaComboBox.TipoServico == "CR") || (ppsListaComboBox.TipoServico == "GR"))
				{
					if(pps.VerificaServicoSolicitacao(ppsListaComboBox.DesSolicitacao)) { return true; }
				}
			}

			if(isEncontrado) { return false; }

			return true;
		}

		/// <summary>
		/// Deletes one row by its full key, with the key values taken from the model's Empresa,
		/// Revenda, Contato and NroSolicitacao properties.
		/// </summary>
		public void ExcluiOfiSolicitacao(OfiSolicitacaoModel registro, IDbTransaction dbTransaction = null)
		{
			var strSQL = @"DELETE FROM OFI_SOLICITACAO 
						 WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao";

			DbContext.Execute(strSQL, registro, dbTransaction);
		}

		public void ExcluirSolicitacaoPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
		{
			// Physically deletes every request of the contact, cancelled ones included, unlike
			// CancelaOfiSolicitacao, which keeps the row and marks it.
			var strSQL = @"Delete from OFI_SOLICITACAO 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";
			DbContext.Execute(strSQL, new { empresa = empresa, revenda = revenda, contato = contato }, dbTransaction);
		}

		public void AtualizaDescricaoOfiSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, string descricao, IDbTransaction dbTransaction = null)
		{
			var strSQL = @"UPDATE OFI_SOLICITACAO 
						 SET DES_SOLICITACAO = :descricao
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao";

			DbContext.Execute(strSQL, new { empresa = empresa, revenda = revenda, contato = contato, nroSolicitacao = nroSolicitacao, descricao = descricao }, dbTransaction);
		}

		public void AtualizaProximoServicooOfiSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction dbTransaction = null)
		{
			// The increment runs inside the UPDATE, so the database reads and adds in one
			// statement; AutoShop rows start this counter at 1.
			var strSQL = @"UPDATE OFI_SOLICITACAO 
						 SET PROXIMO_SERVICO = PROXIMO_SERVICO + 1 
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao";

			DbContext.Execute(strSQL, new { empresa = empresa, revenda = revenda, contato = contato, nroSolicitacao = nroSolicitacao }, dbTransaction);
		}

		public void AtualizaBrirazoPecaoOfiSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction dbTransaction = null)
		{
			// Same single-statement increment as PROXIMO_SERVICO, applied to the BRIRAZO_PECA
			// counter of one request.
			var strSQL = @"UPDATE OFI_SOLICITACAO 
						 SET BRIRAZO_PECA = BRIRAZO_PECA + 1 
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao";

			DbContext.Execute(strSQL, new { empresa = empresa, revenda = revenda, contato = contato, nroSolicitacao = nroSolicitacao }, dbTransaction);
		}

		#region AutoShop

		/// <summary>
		/// Cancels a request in this order: unlink its parts, then its services, look up the motive
		/// description, then mark the row. Because all steps share one transaction, a failure when
		/// this method owns it rolls back the unlinks as well. A transaction passed in by the
		/// caller is neither committed nor rolled back here.
		/// </summary>
		public void CancelaOfiSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, string motivoCancelamento, IDbTransaction dbTransaction = null)
		{
			var commit = false;
			if(dbTransaction == null)
			{
				dbTransaction = this.DbContext.BeginTrasaction();
				commit = true;
			}

			try
			{
				//Fazer a desvinculação das peças e serviços
				var ofiAtendimentoModulo = new OfiAtendimentoModulo(this.DbContext);

				// Passing nroSolicitacao limits the parts and services to those linked to this
				// request, not the whole contact.
				IList<ManutencaoAtendimentoPecasItem> atendimentoPecas = ofiAtendimentoModulo.ObterManutencaoAtendimentoPecas(empresa, revenda, contato, Transaction: dbTransaction, nroSolicitacao: nroSolicitacao);
				IList<ManutencaoAtendimentoServicosItem> atendimentoServicos = ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(empresa, revenda, contato, Transaction: dbTransaction, nroSolicitacao: nroSolicitacao);

				string strSQl = string.Empty;

				if(atendimentoPecas.Count > 0)
				{
					var listaSolicitacaoItem = new List<OfiSolicitacaoRequestModel>();
					foreach(var item in atendimentoPecas)
					{
						listaSolicitacaoItem.Add(new OfiSolicitacaoRequestModel {
							Contato = item.Contato,
							Empresa = item.Empresa,
							Revenda = item.Revenda,
							Mecanico = item.Mecanico,
							NroLancamento = item.NroLancamento,
							NroSolicitacao = item.NroSolicitacao
						});
					}

					// The explicit cast to DbTransaction throws InvalidCastException if the given
					// transaction object is not a DbTransaction.
					AtualizaSolicitacao(listaSolicitacaoItem, TipoItemSolicitacao.PECA, TipoVinculoSolicitacao.DESVINCULAR, (DbTransaction)dbTransaction);
				}
				if(atendimentoServicos.Count > 0)
				{
					var listaSolicitecaoItem = new List<OfiSolicitacaoRequestModel>();
					foreach(var item in atendimentoServicos)
					{
						listaSolicitecaoItem.Add(new OfiSolicitacaoRequestModel {
							Contato = item.Contato,
							Empresa = item.Empresa,
							Revenda = item.Revenda,
							Mecanico = item.Mecanico,
							NroLancamento = item.NroLancamento,
							NroSolicitacao = item.NroSolicitacao
						});
					}

					AtualizaSolicitacao(listaSolicitecaoItem, TipoItemSolicitacao.SERVICO, TipoVinculoSolicitacao.DESVINCULAR, dbTransaction);
				}

				strSQl = @"SELECT DES_MOTIVO FROM GER_MOTIVO GM WHERE GM.EMPRESA = :empresa AND GM.REVENDA = :revenda AND GM.MOTIVO = :motivoCancelamento";

				string descricaoMotivoCancelamento = DbContext.Obter<string>(strSQl, new { empresa = empresa, revenda = revenda, motivoCancelamento = motivoCancelamento }, dbTransaction);
				// Local time from DateTime.Now is stored as the cancellation date; this date is
				// what separates cancelled rows in RetorarListaAutoShop.
				DateTime dataExclusao = DateTime.Now;
				strSQl = @"UPDATE OFI_SOLICITACAO 
						 SET SITUACAO = 8,
							 MOTIVO_CANCELAMENTO = :motivoCancelamento,
							 DTA_EXCLUSAO = :dataExclusao,
							 DES_CANCELAMENTO = :descricaoMotivoCancelamento
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao";

				DbContext.Execute(strSQl, new { empresa = empresa, revenda = revenda, contato = contato, nroSolicitacao = nroSolicitacao, motivoCancelamento = motivoCancelamento, dataExclusao = dataExclusao, descricaoMotivoCancelamento = descricaoMotivoCancelamento }, dbTransaction);

				// Commits only a transaction this method began; with a caller's transaction the
				// caller decides.
				if(commit)
				{
					this.DbContext.CommitTransaction(null);
				}
			}
			catch (Exception ex)
			{
				if(commit)
				{
					this.DbContext.RollbackTransaction(null);
				}
				// Any failure is rethrown as BeltaroException carrying only the message, so the
				// original exception type and stack trace are not passed on.
				throw new BeltaroException(ex.Message);
			}
		}

		public bool ExisteTipoServico(int empresa, int revenda, long contato, string tipo, bool verificaOrcamento = false, IDbTransaction dbTransaction = null)
		{
			// Reports whether the contact has any non-cancelled request whose TIPO_SERVICO_OS
			// equals tipo. Values are written straight into the SQL text, with single quotes in
			// tipo doubled so it stays one literal.
			var strSQL = $@"
							Select NRO_SOLICITACAO from OFI_SOLICITACAO
							 where EMPRESA = {empresa}
							   and REVENDA = {revenda}
							   and SITUACAO  <> 8 
							   and CONTATO = {contato}
							   and TIPO_SERVICO_OS = '{tipo?.Replace("'", "''")}'
							";

			// With verificaOrcamento, only requests that have no NRO_ORCAMENTO count.
			if(verificaOrcamento)
			{
				strSQL += " and NRO_ORCAMENTO is null";
			}

			// Without a transaction, the query runs through the Conexao singleton and the result
			// is the row count. With one, ObterScalar reads the first row's NRO_SOLICITACAO and
			// compares it with 0, and a null result (no rows) gives false.
			if(dbTransaction == null)
			{
				return Conexao.GetInstance().GetData(strSQL).Tables[0].Rows.Count > 0;
			}
			else
			{
				return DbContext.ObterScalar<int?>(strSQL, transaction: dbTransaction) > 0;
			}
		}

		/// <summary>
		/// Returns an error message, or "" when valid; callers treat any non-empty result as
		/// failure. The duplicate check trims and uppercases both sides, so " troca " matches a
		/// stored "TROCA". It ignores cancelled rows, and when NroSolicitacao &gt; 0 it also
		/// excludes the request being edited.
		/// </summary>
		public string ValidaSolicitacaoAutoShop(SolicitacaoAutoShopModel model, IDbTransaction transaction = null)
		{
			if(string.IsNullOrWhiteSpace(model.DesSolicitacao))
			{
				return "A descrição deve ser preenchida.";
			}

			string strSQL = $@"SELECT COUNT(1)
						   FROM OFI_SOLICITACAO OS
						  WHERE UPPER(TRIM(OS.DES_SOLICITACAO)) = '{model.DesSolicitacao.Trim().ToUpper().Replace("'", "''")}'
						    AND OS.EMPRESA = :Empresa
						    AND OS.REVENDA = :Revenda
						    AND OS.CONTATO = :Contato
							{(model.NroSolicitacao > 0 ? " AND OS.NRO_SOLICITACAO != :NroSolicitacao" : "")}
						    AND OS.SITUACAO <> 8
						    AND OS.DTA_EXCLUSAO IS NULL";

			// Empresa, Revenda, Contato and NroSolicitacao are bound by name from the model's
			// properties.
			if(this.DbContext.ObterScalar<int>(strSQL, model, transaction) > 0)
			{
				return "Já existe uma solicitação cadastrada com essa descrição.";
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Opens no transaction of its own: validation, counter read, counter advance and insert
		/// all run on whatever transaction is given, or on none.
		/// </summary>
		public void AdicionarAtendimentoSolicitacaoAutoShop(SolicitacaoAutoShopModel model, IDbTransaction transaction = null)
		{
			var ofiOrdemServicoModulo = new OfiOrdemServicoModulo(this.DbContext);
			string isValid = this.ValidaSolicitacaoAutoShop(model, transaction);
			if(!string.IsNullOrEmpty(isValid))
			{
				throw new BeltaroException(isValid);
			}
			string strSQl = $@"
                              select BRIRAZO_SOLICITACAO Codigo
                                from OFI_ATENDIMENTO 
                               where EMPRESA = {model.Empresa}
                                 and REVENDA = {model.Revenda}
                                 and CONTATO = {model.Contato}";

			// BRIRAZO_SOLICITACAO is read before it is advanced, so the new request number is the
			// stored value plus one; a stored 4 gives request 5. Read and advance run as separate
			// statements, so the number is only consistent when both run on the same transaction.
			int nroAtendimento = this.DbContext.Obter<TipoGenericoModel>(strSQl, true, transaction).Codigo.ToInt() + 1;

			ofiAtendimentoModulo.AtualizaBrirazoSolicitacao(model.Empresa, model.Revenda, model.Contato, transaction);
			var ofiAutoshopTipoServicoModel = ofiParametroModulo.ObterTipoServicoAutoshop(model.Empresa, model.Revenda, transaction);
			// 'G' picks the warranty service type, 'I' the internal one, and any other value, null
			// included, picks CodigoServicoAutoshop.
			string? tipoServicoAuto = model.TipoServicoOs switch {
				'G' => ofiAutoshopTipoServicoModel.TipoServicoOsGarantia,
				'I' => ofiAutoshopTipoServicoModel.TipoServicoOsInterna,
				_ => ofiAutoshopTipoServicoModel.CodigoServicoAutoshop
			};
			var nroOs = ofiOrdemServicoModulo.ObterNroOs(model.Empresa, model.Revenda, model.Contato, transaction);
			// Situation is 6 when ObterNroOs returns a number and 0 otherwise. Both counters start
			// at 1, and a null TipoServicoOs is stored as 'E'.
			var solicitacaoModel = new OfiSolicitacaoModel {
				Empresa = model.Empresa,
				Revenda = model.Revenda,
				Contato = model.Contato,
				NroSolicitacao = nroAtendimento,
				DesSolicitacao = model.DesSolicitacao,
				Situacao = nroOs != null ? 6 : 0,
				BrirazoPeca = 1,
				ProximoServico = 1,
				TipoServico = tipoServicoAuto,
				TipoServicoOs = model.TipoServicoOs ?? 'E',
				DtaInclusao = DateTime.Now,
				Mecanico = model.Mecanico
			};
			// The model's properties supply the insert, so NroSolicitacao here is the
			// counter-derived number, not any number from the caller.
			this.CriaRegistroOfiSolicitacao(solicitacaoModel, transaction);
		}

		public void AlteraRegistroOfiSolicitacaoAutoShop(SolicitacaoAutoShopModel model, IDbTransaction dbTransaction = null)
		{
			var commit = false;
			if(dbTransaction == null)
			{
				dbTransaction = this.DbContext.BeginTrasaction();
				commit = true;
			}
			try
			{
				// Validation runs inside the try, so a validation failure also rolls back an owned
				// transaction and is rethrown as a new BeltaroException with the same message.
				string isValid = this.ValidaSolicitacaoAutoShop(model, dbTransaction);
				if(!string.IsNullOrEmpty(isValid))
				{
					throw new BeltaroException(isValid);
				}
				// TIPO_SERVICO_OS is written only when the model has a value, so a null keeps the
				// stored type while description and mechanic are always overwritten.
				var strSQL = @"UPDATE OFI_SOLICITACAO 
						 SET DES_SOLICITACAO = :DesSolicitacao,
							 MECANICO = :Mecanico " + (!model.TipoServicoOs.HasValue ? "" : ", TIPO_SERVICO_OS = :TipoServicoOs ") + @"
						 WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao";

				DbContext.Execute(strSQL, model, dbTransaction);
				if(commit)
				{
					this.DbContext.CommitTransaction(null);
				}
			}
			catch (Exception ex)
			{
				if(commit)
				{
					this.DbContext.RollbackTransaction(null);
				}
				throw new BeltaroException(ex.Message);
			}
		}

		public List<OfiSolicitacaoResultModel> RetorarListaSolicitacaoAtivasAtendimentoAutoShop(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
		{
			// Active requests: not in situation 8, no DTA_EXCLUSAO, and number above 1.
			return RetorarListaAutoShop(empresa, revenda, contato, false, dbTransaction);
		}

		public string ConcatenaDesSolicitacaoAuto(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
		{
			// Joins active descriptions with "," and no space, skipping request 1. The SQL has no
			// ORDER BY, so the order of the joined text is not fixed. A null list gives "".
			const string strSQL = @"SELECT DES_SOLICITACAO 
                                  FROM OFI_SOLICITACAO 
                                  WHERE EMPRESA = :empresa 
                                    AND REVENDA = :revenda 
                                    AND CONTATO = :contato 
                                    AND SITUACAO <> 8 
                                    AND DTA_EXCLUSAO IS NULL 
                                    AND NRO_SOLICITACAO > 1";

			var listaDesSolicitacao = DbContext.ObterListaScalar<string>(strSQL, new { 
				empresa = empresa, 
				revenda = revenda, 
				contato = contato 
			}, dbTransaction);
			return string.Join(",", listaDesSolicitacao ?? new List<string>());
		}

		public SelRegistro SelRegistroMotivoCancelamentoAutoShop(OfiSolicitacaoSelRegistro pFiltro)
		{
			// Builds a single-choice picker over GER_MOTIVO rows of TIPO_MOTIVO 'R' for the
			// empresa and revenda, with the caller's earlier selections preset, then calls execute
			// before returning it.
			var motivoCancelamento = new SelRegistro {
				fChaveTipoString = false,
				fCampoChave = "Motivo",		// Key field.
				fSeparadorCampo = ".",		// Character used to separate the fields.
				fSeparadorRegistro = ",",	// The character to separate the records.
				Colunas = new string[] { "Motivo", "Descrição" }
			};
			motivoCancelamento.fCommandText = $"SELECT MOTIVO, DES_MOTIVO FROM GER_MOTIVO GM WHERE GM.EMPRESA = {pFiltro.Empresa} AND GM.REVENDA = {pFiltro.Revenda} AND GM.TIPO_MOTIVO = 'R' ";
			motivoCancelamento.fIndice = 0;
			motivoCancelamento.fMultiplaEscolha = false;
			motivoCancelamento.fSelecionados = pFiltro.Selecionados;
			motivoCancelamento.fCaption = "Selecione o Motivo de Cancelamento";
			motivoCancelamento.execute();
			return motivoCancelamento;
		}

		public List<OfiSolicitacaoResultModel> RetorarListaSolicitacaoCanceladaAtendimentoAutoShop(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
		{
			return RetorarListaAutoShop(empresa, revenda, contato, true, dbTransaction);
		}

		/// <summary>
		/// excluidos true returns rows with SITUACAO 8 and DTA_EXCLUSAO set; false returns rows
		/// with neither. A row in situation 8 with a null date appears in neither list. Both lists
		/// skip request number 1.
		/// </summary>
		private List<OfiSolicitacaoResultModel> RetorarListaAutoShop(int empresa, int revenda, long contato, bool excluidos, IDbTransaction dbTransaction = null)
		{
			var filtro = new StringBuilder();
			
			filtro.Append(" WHERE os.EMPRESA = :empresa");
			filtro.Append(" AND os.REVENDA = :revenda");
			filtro.Append(" AND os.CONTATO = :contato ");

			if(excluidos)
			{
				filtro.Append(" AND os.SITUACAO = 8");
				filtro.Append(" AND os.DTA_EXCLUSAO IS NOT NULL");
			}
			else
			{
				filtro.Append(" AND os.SITUACAO <> 8");
				filtro.Append(" AND os.DTA_EXCLUSAO IS NULL");
			}
			filtro.Append(" AND os.NRO_SOLICITACAO > 1");

			// SELECT_FROM_OFI_SOLICITACAO must end where a WHERE clause can follow and must alias
			// the table as os, because the filter refers to os.
			string strSQl = $"{SELECT_FROM_OFI_SOLICITACAO}{filtro}";

			return this.DbContext.ObterLista<OfiSolicitacaoResultModel>(strSQl, new { empresa = empresa, revenda = revenda, contato = contato }, dbTransaction);
		}

		public char RetornaTipoServicoOsChar(int empresa, int revenda, long contato, int nroSolicitacao)
		{
			// Maps the enum read by ObterTipoServicoOs to a one-character code; any other enum
			// value throws BeltaroException.
			TipoServicoOficinaEnum tipoServicoOsEnum = this.ObterTipoServicoOs(empresa, revenda, contato, nroSolicitacao);

			if(tipoServicoOsEnum == TipoServicoOficinaEnum.Externa)
			{
				return 'E';
			}
			else if(tipoServicoOsEnum == TipoServicoOficinaEnum.Interna)
			{
				return 'I';
			}
			else if(tipoServicoOsEnum == TipoServicoOficinaEnum.Garantia)
			{
				return 'G';
			}
			else if(tipoServicoOsEnum == TipoServicoOficinaEnum.Revisao)
			{
				return 'R';
			}
			else
				throw new BeltaroException("Valor do campo TIPO_SERVICO_OS incorreto.");
		}

		public TipoServicoOficinaEnum ObterTipoServicoOs(int empresa, int revenda, long contato, int nroSolicitacao)
		{
			// Reads through the Conexao singleton with no transaction argument, and the key values
			// are written straight into the SQL text.
			string strSQL = $@"	Select TIPO_SERVICO_OS from OFI_SOLICITACAO
								where EMPRESA = {empresa}
								   and REVENDA = {revenda}
								   and CONTATO = {contato}
								   and NRO_SOLICITACAO = {nroSolicitacao}";

			string tipoServicoOs = Conexao.GetInstance().GetScalar<string>(strSQL);

			// The stored text is compared with each enum value's ObterDescricao result; no match,
			// a null value included, throws BeltaroException.
			if(tipoServicoOs == TipoServicoOficinaEnum.Externa.ObterDescricao())
			{
				return TipoServicoOficinaEnum.Externa;
			}
			else if(tipoServicoOs == TipoServicoOficinaEnum.Interna.ObterDescricao())
			{
				return TipoServicoOficinaEnum.Interna;
			}
			else if(tipoServicoOs == TipoServicoOficinaEnum.Garantia.ObterDescricao())
			{
				return TipoServicoOficinaEnum.Garantia;
			}
			else if(tipoServicoOs == TipoServicoOficinaEnum.Revisao.ObterDescricao())
			{
				return TipoServicoOficinaEnum.Revisao;
			}
			else
				throw new BeltaroException("Valor do campo TIPO_SERVICO_OS incorreto.");
		}
		#endregion
	}
}
