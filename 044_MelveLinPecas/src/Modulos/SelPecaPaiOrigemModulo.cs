/*
 * Answers origin-dependent questions for the parts-selection flow. A caller wraps an
 * IdentificadorBaseAtendimentoModel with TestaOrigem, and each instance method then branches on
 * DadosOrigem.CodigoOrigem, comparing it with CodigoOperacoesPecas members either one by one or as
 * numeric ranges. The answers come back as flags, one-character codes, exceptions, or SQL text and
 * SQL fragments built by string interpolation, which callers combine into larger statements.
 * Paired members such as CamposReferencia and ValoresParaCamposReferencia must therefore stay
 * aligned column for column. Some methods run queries themselves through Conexao.GetInstance() or
 * DbContext, and several hand checks to a SelPecaPaiSelectionModulo passed in by the caller.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Holds one origin per instance, and the methods that read DadosOrigem need the instance to
	/// come from TestaOrigem, because a plain new leaves DadosOrigem null. Many checks depend on
	/// the numeric order of CodigoOperacoesPecas values, since they test ranges such as "&gt;=
	/// OficinaSolicitacaoPeca and &lt; BalcaoPecasBalcao". Inserting or renumbering enum members
	/// therefore changes which origins those branches match.
	/// </summary>
	public class SelPecaPaiOrigemModulo : BaseModulo
	{
		/// <summary>
		/// Used only by ObtemListaItensRomaneio to attach item images. Each instance creates its
		/// own copy when it is constructed.
		/// </summary>
		private readonly PecFotoImagemModulo pecFotoImagemModulo = new PecFotoImagemModulo();

		/// <summary>
		/// Set by TestaOrigem and read by most instance methods. It supplies CodigoOrigem for
		/// branching, IdentificadorOrigem for error messages, and Empresa, Revenda and Usuario for
		/// much of the SQL built here.
		/// </summary>
		private IdentificadorBaseAtendimentoModel DadosOrigem { get; set; }

		/// <summary>
		/// Status code attached to exceptions for conditions found in the data. Examples are a
		/// missing contact in DepartamentoOrigem, an attendance of the wrong type in
		/// ValidaAtendimentoDoTipoCorreto, and a user without function 51.
		/// </summary>
		public const int CodigoStatusWarning = 412;
		/// <summary>
		/// Status code attached to exceptions raised when the request does not fit the origin.
		/// Examples are a missing required filter field, an origin that does not allow selection,
		/// or a call to a method that this origin must not use.
		/// </summary>
		public const int CodigoErroDoFront = 503;

		/// <summary>
		/// Informar em que aba o usuário está navegando
		/// </summary>
		/// <param name="origem">Originado na propriedade SelecionarPeca de CacAtendimento</param>
		public static SelPecaPaiOrigemModulo TestaOrigem(IdentificadorBaseAtendimentoModel origem)
		{
			// Each call gets its own instance, so callers never see another caller's origin data.
			var modulo = new SelPecaPaiOrigemModulo();

			modulo.DadosOrigem = origem;

			return modulo;
		}

		/// <summary>
		/// Informa o valor de custo que deve ser considerado em um item selecionado, em função da origem ativa
		/// <br/>
		/// Maiores Detalhes: ColocaValorCustoInformadoNItemRequest
		/// </summary>
		public static double CalculaValorDeCusto(IdentificadorBaseAtendimentoModel configuracaoOrigem, int codigoItemEstoque, int codigoDepartamento)
		{
			// The cost is built from two lookups. ObtemInfoCustoItem (static) supplies CustoMedio
			// and CustoReposicao. ObtemDadosGrupoDesconto (instance, department-specific) supplies
			// the group fields that choose between those two costs.
			var pecItemRevendaModulo = new PecItemRevendaModulo();
			var infoCusto = PecItemRevendaModulo.ObtemInfoCustoItem(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, codigoItemEstoque, configuracaoOrigem.Usuario, false);
			var dadosGrupoDesconto = pecItemRevendaModulo.ObtemDadosGrupoDesconto(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, codigoItemEstoque, codigoDepartamento, true);

			// The starting cost is CustoMedio. When no cost info comes back, the cost becomes 0.01
			// rather than 0, so the markup below still yields a positive value.
			var result = infoCusto?.CustoMedio ?? 0.01;

			if (dadosGrupoDesconto != null)
			{
				// Replacement cost takes over in two cases. One is when the group's TipoCusto is
				// "R". The other is when ConsiderarReposicaoQtdeZero is "S" and QuantidadeEstoque
				// is below 0.001, the threshold treated as zero stock. Example: with any TipoCusto
				// other than "R", the flag "S" and stock 0 select replacement cost, while the same
				// flag with stock 2 keeps the average. No discount group means the average is
				// always kept.
				if (dadosGrupoDesconto.TipoCusto == "R" || (dadosGrupoDesconto.ConsiderarReposicaoQtdeZero == "S" && dadosGrupoDesconto.QuantidadeEstoque < 0.001))
				{
					// When infoCusto is null, the cost keeps the value chosen above.
					result = infoCusto?.CustoReposicao ?? result;
				}
			}

			// The profitability percentage is looked up for the current month, formatted yyyyMM
			// from DateTime.Now. The same item can therefore get a different cost on either side
			// of a month boundary.
			double percentualRentabilidade = new Rentabilidade().CalculaCustoRentabilidades(codigoItemEstoque, codigoDepartamento
				, System.DateTime.Now.ToString("yyyyMM"), configuracaoOrigem.Empresa, configuracaoOrigem.Revenda);

			// Applies the percentage as a markup, then calls Trunca(4). Example: cost 10.00 with
			// percentage 5 gives 10 + (10 × 5) / 100 = 10.50. A percentage of 0 returns the cost
			// unchanged, and a negative percentage lowers it.
			return (result + ((result * percentualRentabilidade) / 100)).Trunca(4);
		}

		public bool OrigemUber()
		{
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.Uber)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True only for OficinaDigital. Every other origin returns false, including the other
		/// Oficina codes.
		/// </summary>
		public bool OrigemRestringeConsultaCondicaoPagamento()
		{
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaDigital)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// <para>Verifica se existe alguma associação do contato ao DEPARTAMENTO</para>
		/// Se o mesmo estiver associado o código desse DEPARTAMENTO será retornado, se não, será dado RETURN 0
		/// </summary>
		public int DepartamentoOrigem(long? contato)
		{
			// The branches pick the table that holds the department. Workshop origins read
			// OFI_ATENDIMENTO by contact. Counter origins with a contact read CAC_CONTATO.
			// Everything else reads FAT_VENDEDOR by the origin's user, and that includes counter
			// origins called without a contact.
			string sql = "";

			if (DepartamentoOrigemEstaNaOfiAtendimento())
			{
				// Workshop origins cannot fall back to the salesperson's department. A missing
				// contact throws here instead of reaching the FAT_VENDEDOR query.
				if (!contato.HasValue)
				{
					throw new BeltaroException("Obrigatório informar o contato no atendimento de Oficina", statusCode: CodigoStatusWarning);
				}

				sql = $@"select DEPARTAMENTO FROM OFI_ATENDIMENTO WHERE 
                    EMPRESA = {DadosOrigem.Empresa}
                    AND REVENDA = {DadosOrigem.Revenda}
                    AND CONTATO = {contato.Value}
                ";
			}
			else if (contato.HasValue && VerificaSeAtendimentoBalcao())
			{
				sql = $@"select DEPARTAMENTO FROM CAC_CONTATO WHERE 
                    EMPRESA = {DadosOrigem.Empresa}
                    AND REVENDA = {DadosOrigem.Revenda}
                    AND CONTATO = {contato.Value} ";
			}
			else
			{
				sql = $@"select DEPARTAMENTO FROM FAT_VENDEDOR WHERE 
                    EMPRESA = {DadosOrigem.Empresa}
                    AND REVENDA = {DadosOrigem.Revenda}
                    AND USUARIO = {DadosOrigem.Usuario}
                ";
			}

			// A null scalar becomes 0, so callers read 0 as "no department associated" rather than
			// as an error.
			return Conexao.GetInstance().GetScalar<int?>(sql, typeof(int)) ?? 0;
		}

		/// <summary>
		/// DepartamentoOrigem sem contato (as origens de oficina exigem o contato; as demais usam o departamento do vendedor do usuário).
		/// </summary>
		public int DepartamentoOrigem()
		{
			// For workshop origins this overload always throws, because DepartamentoOrigem(null)
			// reaches the required-contact check.
			return DepartamentoOrigem(null);
		}

		/// <summary>
		/// Este método prepara a SQL que monta a busca dos Bancos que podem ser utilizados por cada
		/// funcionalidade que tem a condição de PayHub
		/// </summary>
		/// <param name="TipoServicoOS">Vem do campo da Oficina de mesmo nome</param>
		internal string FiltraTipoPayhub(string TipoServicoOS)
		{
			// Checks run in this order and the first match wins. Counter origins from
			// BalcaoPecasBalcao up to but excluding BalcaoServicos, and origins from
			// PedCdPecasInternas up to but excluding ProjetoFinanceiroExterno, only see banks of
			// type 'O'.
			if ((DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.BalcaoPecasBalcao && DadosOrigem.CodigoOrigem < (int)CodigoOperacoesPecas.BalcaoServicos) ||
				(DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.PedCdPecasInternas && DadosOrigem.CodigoOrigem < (int)CodigoOperacoesPecas.ProjetoFinanceiroExterno))
			{
				return $"TIPO = 'O'";
			}

			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento)
			{
				// The OS attendance origin filters by the service type passed in. EscapaAspas
				// doubles single quotes so the value stays one SQL literal.
				return $"TIPO = '{EscapaAspas(TipoServicoOS)}' ";
			}

			// The remaining workshop origins, from OficinaSolicitacaoPeca up to but excluding
			// BalcaoPecasBalcao, get every type except 'O'. OficinaOrdemServicoAtendimento is
			// answered above, so it never reaches this branch even if its value lies in this
			// range.
			if (DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca && DadosOrigem.CodigoOrigem < (int)CodigoOperacoesPecas.BalcaoPecasBalcao)
			{
				return $"TIPO <> 'O'";
			}

			// Any other origin has no bank filter and throws. The message carries both the numeric
			// code and the identifier.
			throw new BeltaroException($"Origem não aceita pagamento Payhub: {DadosOrigem.CodigoOrigem} - {DadosOrigem.IdentificadorOrigem}",
				statusCode: CodigoStatusWarning);
		}

		/// <summary>
		/// Returns a situation code, an OS number or 0, depending on the origin. Origins from
		/// OficinaSolicitacaoPeca through OficinaAtendimentoBalcao read SITUACAO of the item's
		/// solicited line. The two OS origins read NRO_OS unless exclusion is requested. Everything
		/// else gets 0.
		/// </summary>
		public int VerificaSituacao(ParametrosSelecaoPecasModel filtro, int codigoItem, bool solicitaExclusao)
		{
			if (DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca && DadosOrigem.CodigoOrigem <= (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao)
			{
				var conexao = Conexao.GetInstance();

				// Contato and Solicitacao are read with .Value, so a filter missing either one
				// throws InvalidOperationException before the query runs. A null SITUACAO becomes
				// 0.
				var situacao = conexao.GetScalar<int?>($@" SELECT SITUACAO FROM OFI_PECA_SOLICITADA
                        WHERE EMPRESA = {filtro.Empresa}
                            AND REVENDA = {filtro.Revenda}
                            AND CONTATO = {filtro.Contato!.Value}
                            AND ITEM_ESTOQUE = {codigoItem}
                            AND NRO_SOLICITACAO = {filtro.Solicitacao!.Value} ", typeof(int));

				return situacao ?? 0;
			}
			else if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento)
			{
				// When exclusion is requested for the OS origins, the OS lookup is skipped and the
				// method falls through to return 0.
				if (!solicitaExclusao)
				{
					var conexao = Conexao.GetInstance();

					return conexao.GetScalar<int?>($@" SELECT NRO_OS FROM OFI_ORDEM_SERVICO
                        WHERE EMPRESA = {filtro.Empresa}
                            AND REVENDA = {filtro.Revenda}
                            AND CONTATO = {filtro.Contato!.Value} ", typeof(int)) ?? 0;
				}
			}

			return 0;
		}

		/// <summary>
		/// Garante que se a origem é uma que NÃO SEJA Oficina, isso indica que no Departamento da OFI_ATENDIMENTO 
		/// não pode ser utilizado NENHUM para filtro de seleção das peças
		/// </summary>
		private bool DepartamentoOrigemEstaNaOfiAtendimento()
		{
			// Workshop origins here are the inclusive range OficinaSolicitacaoPeca through
			// OficinaDepartamento, plus three OrdemServico codes tested one by one.
			// DepartamentoOrigem uses this answer to decide that a contact is mandatory.
			if (DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca && DadosOrigem.CodigoOrigem <= (int)CodigoOperacoesPecas.OficinaDepartamento)
			{
				return true;
			}
			else if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa ||
					DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao ||
					DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Matches the same codes as AtendimentoOficina. It differs from
		/// DepartamentoOrigemEstaNaOfiAtendimento only by leaving out OficinaOrdemServicoCaixa, so
		/// a change to the set of workshop origins may need the same edit in all three.
		/// </summary>
		public bool ConsideraPoliticaDePrecoOficina()
		{
			if ((DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca && DadosOrigem.CodigoOrigem <= (int)CodigoOperacoesPecas.OficinaDepartamento) ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Condition identical to ConsideraPoliticaDePrecoOficina. The two are separate methods, so
		/// edit both together when the set of workshop origins changes.
		/// </summary>
		public bool AtendimentoOficina()
		{
			if ((DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca && DadosOrigem.CodigoOrigem <= (int)CodigoOperacoesPecas.OficinaDepartamento) ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Counter attendance covers BalcaoPecasBalcao up to but excluding BalcaoServicos, plus
		/// BalcaoPecasGarantia checked on its own. DepartamentoOrigem, VerificaOrigemPecas and
		/// AlteraDepartamento branch on this answer.
		/// </summary>
		public bool VerificaSeAtendimentoBalcao()
		{
			if (DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.BalcaoPecasBalcao && DadosOrigem.CodigoOrigem < (int)CodigoOperacoesPecas.BalcaoServicos)
			{
				return true;
			}
			else if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasGarantia)
			{
				return true;
			}
			return false;
		}
		public bool VerificaSeNotasDeEntrada()
		{
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.FaturNotasDeEntrada)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Este método deve chamar a parte de fábrica - Desenvolvido added - "faz seleção de peças para Pedidos de Peças e Recebimento de Veículos"
		/// </summary>
		public bool VerificaSeRecebimentoVeiculo()
		{
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.DesenvolvimentoAdded)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Lists six workshop origins one by one, so new enum values placed between them do not
		/// change the answer. OficinaAtendimentoInterno, OficinaOrdemSolicitacaoPeca and
		/// OficinaOrdemServicoCaixa are not included.
		/// </summary>
		public bool CalcularDisponivelComFormulaOficina()
		{
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaDepartamento ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Valida origem para somar negativo o preço médio no saldo para as operações que não sejam de Venda Balcão, Venda peças ou OS de Oficina.
		/// Retorna <code>TRUE</code>, caso seja uma origem que deve somar o negativo e <code>FALSE</code>, caso tenha que decrementar o estoque
		/// </summary>
		public bool OrigemUsaPrecoMedioContabil()
		{
			// Returns false for BalcaoPecasPeca, BalcaoPecasBalcao and the inclusive range
			// PedCdPecasInternas through BalcaoMais. Any other origin returns true, including
			// codes not known to this class.
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPeca || DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasBalcao
																		|| (DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.PedCdPecasInternas && DadosOrigem.CodigoOrigem <= (int)CodigoOperacoesPecas.BalcaoMais))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// True for the management query and four counter origins: parts query, counter sale,
		/// promotion and kit. Every other origin gives false.
		/// </summary>
		public bool AplicacaoConsultaGerencialPeca()
		{
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.ConsultaGerencialPeca || DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPeca ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasBalcao || DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPromocao ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasKit)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Indica se a etapa atual do processo da OS foi a última.
		/// <br/>
		/// True OS está indo para caixa.
		/// <br/>
		/// False OS está anexando dados ou inserindo as peças
		/// </summary>
		/// <returns>True indica encerramento da OS</returns>
		internal bool VerificaSeEncerramentoOS()
		{
			// Caixa and OS attendance mean the OS is closing. This test runs before the range test
			// below, so these two return true even if a value falls inside that range.
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa
			|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento)
			{
				return true;
			}

			// Earlier stages are the range from OficinaSolicitacaoPeca up to but excluding
			// OficinaOrdemServicoCaixa, plus OficinaOrdemServicoBalcao.
			if ((DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca
				&& DadosOrigem.CodigoOrigem < (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa)
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao)
			{
				return false;
			}

			// Any other origin is not an OS stage. It throws with status 500 rather than returning
			// a default, so only workshop origins should ask this question.
			throw new BeltaroException("Situação não prevista em " + DadosOrigem.IdentificadorOrigem,
				$"Contate o fornecedor e informe o código [Encerramento de OS x {DadosOrigem.CodigoOrigem}] ", new StackTrace(true), statusCode: 500);
		}

		/// <summary>
		/// The listed origins allow multiple selection outright. Any other origin falls to
		/// TestaSePermiteSimulacaoDeItens, which checks the user's function 51 permission.
		/// </summary>
		public bool PermiteSelecaoMultipla()
		{
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasBalcao
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoDigital
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.PillMxIndividual
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.PillPxFaltaPeca
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BackOrder)
			{
				return true;
			}

			// Only a positive result counts. A result of 0 (user lacks the function) and -1
			// (origin not simulable) both give false here instead of throwing.
			if (TestaSePermiteSimulacaoDeItens() > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Testa se em função da origem, pode ser permitido neste ponto registrar uma venda perdida
		/// </summary>
		public bool PermiteRegistroVendaPerdida()
		{
			// Seven origins allow a lost sale. Each of them has a text in DescricaoVendaPerdida;
			// an origin added here must also be added there, or that method throws.
			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.BalcaoPecasPeca:
				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
				case (int)CodigoOperacoesPecas.OficinaDepartamento:
				case (int)CodigoOperacoesPecas.OficinaServicosOrdemServico:
				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Origens que utilizam método específico para exclusão do item
		/// </summary>
		/// <exception cref="BeltaroException">
		///		       Peças Balcão – Venda no Atendimento Balcão, tem rota específica para excluir item
		/// </exception>
		public void VerificaExclusaoComMetodoProprio()
		{
			// The counter-sale origin has its own delete route, so this method throws for it. It
			// returns normally for any other origin.
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasBalcao)
			{
				// The double braces in the interpolated string produce literal {numeroDeOrdem} and
				// {indiceItem} placeholders in the message.
				throw new BeltaroException("Esse método não deve ser utilizado",
					$"Utilize [POST] Pecas/AtendimentoBalcao/Atendimento/ExcluiItemSelecionado/{{numeroDeOrdem}}/{{indiceItem}}",
					httpCode: CodigoErroDoFront);
			}
		}

		/// <summary>
		/// Testa uma condição que pode substituir o cliente do atendimento, caso seja registrado uma venda perdida
		/// </summary>
		/// <returns>True caso encontre uma rota conhecida</returns>
		public bool RegistraVendaPerdidaComClienteDefault()
		{
			// True only for BalcaoPecasPeca. Every other origin, including other counter codes,
			// returns false.
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPeca)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Mantém a compatibilidade com o modo de gravação que antes era de PEC_TRANSACAO e agora PEC_TRANSACAO_DOCTO <br/>
		/// Alterado em 14/03/2022
		/// </summary>
		public char RetornaOrigem()
		{
			// Maps each origin to a one-character code. 'P' covers counter-sale style origins, 'B'
			// covers order solicitation and counter kit, 'O' covers workshop attendance and OS
			// origins, and 'G' covers the department origin.
			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.BalcaoPecasPeca:
				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
				case (int)CodigoOperacoesPecas.BalcaoDigital:
				case (int)CodigoOperacoesPecas.PillMxIndividual:
				case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
				case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
				case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
				case (int)CodigoOperacoesPecas.BalcaoPecasRomaneio:
				case (int)CodigoOperacoesPecas.ProjetoFinanceiroExterno:
				case (int)CodigoOperacoesPecas.BalcaoDesconto:
					return 'P';

				case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
				case (int)CodigoOperacoesPecas.BalcaoPecasKit:
					return 'B';

				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
				case (int)CodigoOperacoesPecas.OficinaServicosBalcao:
				case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
				case (int)CodigoOperacoesPecas.OficinaServicosOrdemServico:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
					return 'O';
				
				case (int)CodigoOperacoesPecas.OficinaDepartamento:
					return 'G';

				// Unlisted origins return a space rather than throwing, so a new origin gets a
				// blank code until it is added to one of the groups.
				default:
					return ' ';
			}
		}

		/// <summary>
		/// Column-name prefix whose non-empty values end with ", " so callers can append further
		/// columns directly. For each origin, the number and order of names here must match the
		/// values produced by ValoresParaCamposReferencia.
		/// </summary>
		public string CamposReferencia
		{
			get
			{
				switch (DadosOrigem.CodigoOrigem)
				{
					case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
					case (int)CodigoOperacoesPecas.BalcaoDigital:
					case (int)CodigoOperacoesPecas.PillMxIndividual:
					case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
					case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
					case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
						return "CONTATO, ";

					case (int)CodigoOperacoesPecas.BalcaoPecasPromocao:
						return "PROMOCAO, ";

					case (int)CodigoOperacoesPecas.BalcaoPecasOrdemCompra:
						return "ORDEM_COMPRA, ";

					case (int)CodigoOperacoesPecas.BalcaoPecasKit:
					case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
						return "KIT, ";

					case (int)CodigoOperacoesPecas.BalcaoPecasCotacao:
						return "COTACAO, ";

					case (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca:
						return "PEDIDO, ";

					case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
						return "CONTATO, NRO_SOLICITACAO, ";

					case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
						return "CONTATO, NRO_SOLICITACAO, ";

					case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
						return "CONTATO, NRO_SOLICITACAO, ";

					case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
						return "CONTATO, NRO_SOLICITACAO, ";

					case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
						return "CONTATO, NRO_SOLICITACAO, ";

					case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
					case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
						return "CONTATO, NRO_SOLICITACAO, ";

					// These three columns match the three values from ValoresParaCamposReferencia:
					// contact, solicitation (1 when absent) and OS number.
					case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
						return "CONTATO, NRO_SOLICITACAO, NRO_OS, ";

					// NRO_OS comes before NRO_SOLICITACAO, the same order in which
					// ValoresParaCamposReferencia writes the values.
					case (int)CodigoOperacoesPecas.OficinaDepartamento:
						return "NRO_OS, NRO_SOLICITACAO, ";

					case (int)CodigoOperacoesPecas.OficinaServicosBalcao:
						return "SERVICO, ";

					// These named cases share the default, so these origins add no reference
					// columns.
					case (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop:
					case (int)CodigoOperacoesPecas.OficinaAtendimentoPillMk:
					case (int)CodigoOperacoesPecas.OficinaAtendimentoNotaFatura:
					default:
						return "";
				}
			}
		}

		/// <summary>
		/// Retorna os valores dos campos auxiliares em formatação pronta para enviar ao SQL, com separador (vírgula) ao final
		/// </summary>
		public string ValoresParaCamposReferencia(ParametrosSelecaoPecasModel filtro)
		{
			// Nullable filter fields are read with !.Value, so a missing required value throws
			// InvalidOperationException. VerificaValoresValidosNosParametros checks these fields
			// per origin and raises a clearer message first.
			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
					return $"{filtro.Contato!.Value}, ";

				case (int)CodigoOperacoesPecas.BalcaoPecasPromocao:
					return $"{filtro.Promocao!.Value}, ";

				case (int)CodigoOperacoesPecas.BalcaoPecasOrdemCompra:
					return $"{filtro.OrdemCompra!.Value}, ";

				case (int)CodigoOperacoesPecas.BalcaoPecasKit:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
					return $"{filtro.CodigoKit!.Value}, ";

				case (int)CodigoOperacoesPecas.BalcaoPecasCotacao:
					return $"{filtro.Cotacao!.Value}, ";

				case (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca:
					// The order number is a string, so it is quoted, with single quotes doubled by
					// EscapaAspas.
					return $"'{EscapaAspas(filtro.Pedido)}', ";

				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
					// A missing solicitation number is written as 1, and the int? concatenates
					// with ", " as text. Example: contact 250 with no solicitation gives "250, 1,
					// ", and with solicitation 3 it gives "250, 3, ".
					return $"{filtro.Contato!.Value}, {(filtro.Solicitacao.HasValue ? filtro.Solicitacao + ", " : "1, ")}";

				case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
					return $"{filtro.Contato!.Value}, {(filtro.Solicitacao.HasValue ? filtro.Solicitacao + ", " : "1, ")}";

				case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
					return $"{filtro.Contato!.Value}, {(filtro.Solicitacao.HasValue ? filtro.Solicitacao + ", " : "1, ")}";

				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
					return $"{filtro.Contato!.Value}, {(filtro.Solicitacao.HasValue ? filtro.Solicitacao + ", " : "1, ")}";

				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
					return $"{filtro.Contato!.Value}, {(filtro.Solicitacao.HasValue ? filtro.Solicitacao + ", " : "1, ")}";

				case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
					// The OS number follows the solicitation. Example: contact 250, no
					// solicitation and OS 77 give "250, 1, 77, ".
					return $"{filtro.Contato!.Value}, {(filtro.Solicitacao.HasValue ? filtro.Solicitacao + ", " : "1, ")}{filtro.OrdemServico!.Value}, ";

				// Both OS and solicitation are required here, in the same order as the
				// CamposReferencia entry "NRO_OS, NRO_SOLICITACAO, ".
				case (int)CodigoOperacoesPecas.OficinaDepartamento:
					return $"{filtro.OrdemServico!.Value}, {filtro.Solicitacao!.Value}, ";

				case (int)CodigoOperacoesPecas.OficinaServicosBalcao:
					return $"{filtro.CodigoServico!.Value}, ";

				case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
					return $"{filtro.Contato!.Value}, {(filtro.Solicitacao.HasValue ? filtro.Solicitacao + ", " : "1, ")}";

				case (int)CodigoOperacoesPecas.BalcaoDigital:
				case (int)CodigoOperacoesPecas.PillMxIndividual:
				case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
				case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
				case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
					return $"{filtro.Contato!.Value}, ";

				case (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoPillMk:
				default:
					return "";
			}
		}

		/// <summary>
		/// Returns the description text for a lost sale. An origin with no text throws with status
		/// 500, so this list must cover every origin that PermiteRegistroVendaPerdida accepts.
		/// </summary>
		internal string DescricaoVendaPerdida()
		{
			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.BalcaoPecasPeca:
					return "VENDA PERDIDA CONSULTA PEÇA";

				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
				case (int)CodigoOperacoesPecas.OficinaDepartamento:
				case (int)CodigoOperacoesPecas.OficinaServicosOrdemServico:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
					return "VENDA PERDIDA OFICINA";

				case (int)CodigoOperacoesPecas.BalcaoPecasGarantia:
				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
				case (int)CodigoOperacoesPecas.BalcaoDigital:
				case (int)CodigoOperacoesPecas.PillMxIndividual:
				case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
				case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
				case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
					return "VENDA PERDIDA BALCAO";

				default:
					throw new BeltaroException("Situação não prevista em " + DadosOrigem.IdentificadorOrigem,
						$"Contate o fornecedor e informe o código {DadosOrigem.CodigoOrigem} ", new StackTrace(true), statusCode: 500);
			}
		}

		/// <summary>
		/// Este método calcula o IPI dos itens do balcão retornando um ModeloDeImposto
		/// </summary>
		internal ModeloDeImposto ValorIpiCalculado(int codigoItem, long? contato)
		{
			// Only the counter-sale origin reads IPI. Every other origin returns null, so callers
			// must handle a null model.
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasBalcao)
			{
				// A null contact becomes ATENDE_BALCAO = 0. Value, base and rate are aliased to
				// the ModeloDeImposto property names.
				var sql = $"SELECT VAL_IPI Valor, BASE_IPI Base, ALIQUOTA_IPI Aliquota FROM PEC_PECA_BALCAO WHERE " +
					$"EMPRESA = {DadosOrigem.Empresa} AND REVENDA = {DadosOrigem.Revenda} " +
					$"AND ITEM_ESTOQUE = {codigoItem} AND ATENDE_BALCAO = {contato.GetValueOrDefault(0)}";

				return Conexao.GetInstance().Obter<ModeloDeImposto>(sql, true);
			}
			return null;
		}

		/// <summary>
		/// Checks per origin that the filter carries the fields which the SQL builders in this
		/// class read for that origin. It returns true whenever it does not throw, so false never
		/// comes back.
		/// </summary>
		public bool VerificaValoresValidosNosParametros(ParametrosSelecaoPecasModel filtro)
		{
			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
				case (int)CodigoOperacoesPecas.BalcaoDigital:
					VerificaValorValido(filtro.Contato, nameof(filtro.Contato));
					break;

				case (int)CodigoOperacoesPecas.BalcaoPecasPromocao:
					VerificaValorValido(filtro.Promocao, nameof(filtro.Promocao));
					break;

				case (int)CodigoOperacoesPecas.BalcaoPecasOrdemCompra:
					VerificaValorValido(filtro.OrdemCompra, nameof(filtro.OrdemCompra));
					break;

				case (int)CodigoOperacoesPecas.BalcaoPecasKit:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
					VerificaValorValido(filtro.CodigoKit, nameof(filtro.CodigoKit));
					break;

				case (int)CodigoOperacoesPecas.BalcaoPecasCotacao:
					VerificaValorValido(filtro.Cotacao, nameof(filtro.Cotacao));
					break;

				// A nota fatura needs both number and series. The series goes through the string
				// overload, which also rejects an empty string.
				case (int)CodigoOperacoesPecas.BalcaoPecasNotaFatura:
					VerificaValorValido(filtro.NumeroNotaFiscal, nameof(filtro.NumeroNotaFiscal));
					VerificaValorValido(filtro.SerieNotaFiscal, nameof(filtro.SerieNotaFiscal));
					break;

				case (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca:
					VerificaValorValido(filtro.Pedido, nameof(filtro.Pedido));
					break;

				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
				case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
					VerificaValorValido(filtro.Contato, nameof(filtro.Contato));
					VerificaValorValido(filtro.Solicitacao, nameof(filtro.Solicitacao));
					break;

				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
				case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
					VerificaValorValido(filtro.Contato, nameof(filtro.Contato));
					break;

				case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
					VerificaValorValido(filtro.Contato, nameof(filtro.Contato));
					VerificaValorValido(filtro.OrdemServico, nameof(filtro.OrdemServico));
					break;

				case (int)CodigoOperacoesPecas.OficinaDepartamento:
					VerificaValorValido(filtro.OrdemServico, nameof(filtro.OrdemServico));
					VerificaValorValido(filtro.Solicitacao, nameof(filtro.Solicitacao));
					break;

				case (int)CodigoOperacoesPecas.OficinaServicosBalcao:
					VerificaValorValido(filtro.CodigoServico, nameof(filtro.CodigoServico));
					break;

				case (int)CodigoOperacoesPecas.PillMxIndividual:
				case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
				case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
					VerificaValorValido(filtro.Contato, nameof(filtro.Contato));
					break;

				// These origins, and any unlisted one, require no fields.
				case (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoPillMk:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa:
				default:
					break;
			}
			return true;
		}

		/// <summary>
		/// The three overloads differ only in the test. The int? and long? versions check HasValue,
		/// and the string version checks IsNullOrEmpty, so a whitespace-only string passes.
		/// </summary>
		private void VerificaValorValido(int? valor, string campo)
		{
			if (!valor.HasValue)
			{
				throw new BeltaroException("Verifique o código de origem ou a estrutura de dados enviada no corpo da requisição",
					$"Valor obrigatorio para o {campo} na origem do chamado ({DadosOrigem.IdentificadorOrigem})", new StackTrace(true), statusCode: CodigoErroDoFront);
			}
		}

		private void VerificaValorValido(long? valor, string campo)
		{
			if (!valor.HasValue)
			{
				throw new BeltaroException("Verifique o código de origem ou a estrutura de dados enviada no corpo da requisição",
					$"Valor obrigatorio para o {campo} na origem do chamado ({DadosOrigem.IdentificadorOrigem})", new StackTrace(true), statusCode: CodigoErroDoFront);
			}
		}

		private void VerificaValorValido(string valor, string campo)
		{
			if (string.IsNullOrEmpty(valor))
			{
				throw new BeltaroException("Verifique o código de origem ou a estrutura de dados enviada no corpo da requisição",
					$"Valor obrigatorio para o {campo} na origem do chamado ({DadosOrigem.IdentificadorOrigem})", new StackTrace(true), statusCode: CodigoErroDoFront);
			}
		}

		/// <summary>
		/// True for the two OS origins and OficinaAtendimentoAutoshop. OficinaOrdemServicoCaixa is
		/// not included.
		/// </summary>
		public bool AtendimentoAutoshop()
		{
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Este método verifica qual origem utilizada não utiliza os conceito de Atendimento que o Framework de Peças possui, pois o novo Framework está muito amarrado a ele, deve ser evitado esse tipo de origem, pois na prática não deveria ser criado um novo D.ActionOriginalOrigem, para os novos Processos! 
		/// </summary>
		public bool ProcessoSemContato()
		{
			// The promotion, quote and parts-order origins are keyed by their own document numbers
			// rather than by a contact. This is the case in both ValoresParaCamposReferencia and
			// CondicaoParaRegistroDeSelecao.
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasCotacao ||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPromocao)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Obtém o tipo de transação que pode ser utilizado no atendimento conforme a origem
		/// </summary>
		internal string PreparaPesquisaTipoTransacao(int codigoCliente, ParametrosSelecaoPecasModel filtro)
		{
			// Shared WHERE clause built from the origin's company and dealer, not from the
			// filter's.
			var sqlWhereEmpresaRevenda = $"WHERE " +
				$"EMPRESA = {DadosOrigem.Empresa} " +
				$"AND REVENDA = {DadosOrigem.Revenda}";

			// Origin-specific queries apply only when codigoCliente is positive. With 0 or less,
			// or for cases that break, the generic query at the end is returned.
			if (codigoCliente > 0)
			{
				switch (DadosOrigem.CodigoOrigem)
				{
					case (int)CodigoOperacoesPecas.BalcaoPecasCotacao:
						return $"SELECT TIPO_TRANSACAO FROM PEC_PARAMETRO {sqlWhereEmpresaRevenda} ";

					case (int)CodigoOperacoesPecas.BalcaoPecasSugestaoCompra:
					case (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca:
						return $"SELECT TIPO_TRANSACAO FROM PEC_PARAMETRO {sqlWhereEmpresaRevenda} ";

					case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
					case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
					case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
					case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
					case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
					case (int)CodigoOperacoesPecas.OficinaDepartamento:
					case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
						// Workshop attendance origins pick the transaction from the solicitation's
						// service type. Contato and Solicitacao must both be set, or .Value
						// throws.
						return RetornaBuscaTransacaoOficinaPorTipoServicoSQL(DadosOrigem.Empresa, DadosOrigem.Revenda, filtro.Contato!.Value, filtro.Solicitacao!.Value);

					// Internal service takes the internal type, warranty takes the warranty type,
					// and anything else takes the external type. The inner joins need the
					// department, OFI_PARAMETRO and all three transaction types to resolve,
					// otherwise no row comes back.
					case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
						return $@"select case when ATE.SERVICO_INTERNO = 'S' 
                                            then FATI.TIPO_TRANSACAO
                                         when ATE.SERVICO_GARANTIA = 'S'
                                            then FATG.TIPO_TRANSACAO 
                                         else FATE.TIPO_TRANSACAO
                                    end AS TIPO_TRANSACAO
                               from OFI_ATENDIMENTO ATE
                              inner join OFI_PARAMETRO OP on (OP.EMPRESA = ATE.EMPRESA and OP.REVENDA = ATE.REVENDA)
                              inner join GER_DEPARTAMENTO DEP on (DEP.EMPRESA = ATE.EMPRESA and DEP.REVENDA = ATE.REVENDA and DEP.DEPARTAMENTO = ATE.DEPARTAMENTO)
                              inner join FAT_TIPO_TRANSACAO FATE on (FATE.TIPO_TRANSACAO = coalesce(ATE.TIPO_TRANSACAO_EXT, coalesce(OP.TIPO_TRANSACAO_EXT, DEP.TIPO_TRANSACAO)))
                              inner join FAT_TIPO_TRANSACAO FATI on (FATI.TIPO_TRANSACAO = coalesce(ATE.TIPO_TRANSACAO_INT, OP.TIPO_TRANSACAO_INT))
                              inner join FAT_TIPO_TRANSACAO FATG on (FATG.TIPO_TRANSACAO = coalesce(ATE.TIPO_TRANSACAO_GAR, OP.TIPO_TRANSACAO_GAR))
                              where ATE.EMPRESA = {DadosOrigem.Empresa}
                                and ATE.REVENDA = {DadosOrigem.Revenda}
                                and ATE.CONTATO = {filtro.Contato!.Value} ";

					// Same decision as the OS counter case, but the overrides come from
					// OFI_ORDEM_SERVICO. The left joins keep the row when a transaction type is
					// missing, returning NULL for that branch.
					case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
						return $@"select case when ATE.SERVICO_INTERNO = 'S' 
                                            then FATI.TIPO_TRANSACAO
                                         when ATE.SERVICO_GARANTIA = 'S'
                                            then FATG.TIPO_TRANSACAO 
                                         else FATE.TIPO_TRANSACAO
                                    end AS TIPO_TRANSACAO
                               from OFI_ORDEM_SERVICO OOS
                              inner join OFI_ATENDIMENTO ATE on (OOS.EMPRESA = ATE.EMPRESA and OOS.REVENDA = ATE.REVENDA and OOS.CONTATO = ATE.CONTATO)
                              inner join GER_DEPARTAMENTO DEP on (DEP.EMPRESA = ATE.EMPRESA and DEP.REVENDA = ATE.REVENDA and DEP.DEPARTAMENTO = ATE.DEPARTAMENTO)
                              inner join OFI_PARAMETRO OP on (OP.EMPRESA = OOS.EMPRESA and OP.REVENDA = OOS.REVENDA)
                              left join FAT_TIPO_TRANSACAO FATE on (FATE.TIPO_TRANSACAO = coalesce(OOS.TRANSACAO_EXTERNA, coalesce(OP.TIPO_TRANSACAO_EXT, DEP.TIPO_TRANSACAO)))
                              left join FAT_TIPO_TRANSACAO FATI on (FATI.TIPO_TRANSACAO = coalesce(OOS.TRANSACAO_INTERNA, OP.TIPO_TRANSACAO_INT))
                              left join FAT_TIPO_TRANSACAO FATG on (FATG.TIPO_TRANSACAO = coalesce(OOS.TRANSACAO_GARANTIA, OP.TIPO_TRANSACAO_GAR))
                              where OOS.EMPRESA = {DadosOrigem.Empresa}
                                and OOS.REVENDA = {DadosOrigem.Revenda}
                                and OOS.CONTATO = {filtro.Contato!.Value} ";

					// Autoshop always uses the workshop parameter's external transaction type.
					case (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop:
						return $"Select TIPO_TRANSACAO_EXT as TIPO_TRANSACAO from OFI_PARAMETRO {sqlWhereEmpresaRevenda} ";

					case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
					case (int)CodigoOperacoesPecas.BalcaoDigital:
					case (int)CodigoOperacoesPecas.PillMxIndividual:
					case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
					case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
					case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
						// Counter-style origins read the TIPO_TRANSACAO stored on PEC_PECA_BALCAO
						// for the contact's attendance.
						return $"SELECT TIPO_TRANSACAO FROM PEC_PECA_BALCAO {sqlWhereEmpresaRevenda} AND ATENDE_BALCAO = {filtro.Contato!.Value}";

					// These cases break out of the switch and fall to the generic query below, as
					// does any unlisted origin.
					case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
					case (int)CodigoOperacoesPecas.OficinaServicosOrdemServico:
					case (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa:
					case (int)CodigoOperacoesPecas.OficinaAtendimentoPillMk:
					case (int)CodigoOperacoesPecas.OficinaAtendimentoNotaFatura:
					case (int)CodigoOperacoesPecas.BalcaoPecasKit:
					default:
						break;
				}
			}

			string sql = "";

			// With a contact, the contact's transaction type wins and PEC_PARAMETRO's is the
			// fallback through coalesce. Without a contact, only PEC_PARAMETRO is read.
			if (filtro.Contato.HasValue)
			{
				sql = $@"select coalesce(CC.TIPO_TRANSACAO, PP.TIPO_TRANSACAO) as TIPO_TRANSACAO
                           from PEC_PARAMETRO PP
                          inner join CAC_CONTATO CC on (PP.EMPRESA = CC.EMPRESA and
                                                        PP.REVENDA = CC.REVENDA) 
                          where CC.EMPRESA = {DadosOrigem.Empresa}
                            and CC.REVENDA = {DadosOrigem.Revenda}
                            and CC.CONTATO = {filtro.Contato.Value}";
			}
			else
			{
				sql = $"SELECT TIPO_TRANSACAO FROM PEC_PARAMETRO " +
					$"{sqlWhereEmpresaRevenda} ";
			}

			return sql;
		}

		private string RetornaBuscaTransacaoOficinaPorTipoServicoSQL(int empresa, int revenda, long contato, int nroSolicitacao)
		{
			// For every service type, the department's transaction has priority, then the
			// attendance's override, then the workshop parameter. 'E' and 'R' use the external
			// pair, 'G' the warranty pair and 'I' the internal pair. Any other TIPO_SERVICO_OS
			// makes the CASE yield NULL, since it has no ELSE.
			return $@"  select case
                                 when OS.TIPO_SERVICO_OS = 'E' then
                                  coalesce(DEP.TIPO_TRANSACAO,
                                           coalesce(ATE.TIPO_TRANSACAO_EXT, OP.TIPO_TRANSACAO_EXT))
                                 when OS.TIPO_SERVICO_OS = 'R' then
                                  coalesce(DEP.TIPO_TRANSACAO,
                                           coalesce(ATE.TIPO_TRANSACAO_EXT, OP.TIPO_TRANSACAO_EXT))
                                 when OS.TIPO_SERVICO_OS = 'G' then
                                  coalesce(DEP.TIPO_TRANSACAO,
                                           coalesce(ATE.TIPO_TRANSACAO_GAR, OP.TIPO_TRANSACAO_GAR))
                                 when OS.TIPO_SERVICO_OS = 'I' then
                                  coalesce(DEP.TIPO_TRANSACAO,
                                           coalesce(ATE.TIPO_TRANSACAO_INT, OP.TIPO_TRANSACAO_INT))
                               end TIPO_TRANSACAO
                          from OFI_ATENDIMENTO ATE
                         inner join GER_DEPARTAMENTO DEP on (DEP.EMPRESA = ATE.EMPRESA and
                                                            DEP.REVENDA = ATE.REVENDA and
                                                            DEP.DEPARTAMENTO = ATE.DEPARTAMENTO)
                         inner join OFI_PARAMETRO OP on (OP.EMPRESA = ATE.EMPRESA and
                                                        OP.REVENDA = ATE.REVENDA)
                         inner join OFI_SOLICITACAO OS on (OS.EMPRESA = ATE.EMPRESA and
                                                          OS.REVENDA = ATE.REVENDA and
                                                          OS.CONTATO = ATE.CONTATO)
                         where ATE.EMPRESA = {empresa}
                           and ATE.REVENDA = {revenda}
                           and ATE.CONTATO = {contato}
                           and OS.NRO_SOLICITACAO = {nroSolicitacao} ";
		}

		/// <summary>
		/// Testa a origem do atendimento para verificar se a origem é uma que pode gerar o link de pagamento
		/// </summary>
		/// <param name="modulo">O modulo pois estava sendo chamado em quanse todos os métodos, por isso estou utilizando a instancia da origem</param>
		public bool VerificaSePermiteGerarLinkDePagamento(SelPecaPaiSelectionModulo modulo, DadosIdentificacaoAtendimentoModel filtro)
		{
			// Returns true whenever no check throws; the origin decides which
			// SelPecaPaiSelectionModulo checks run. Workshop origins go through
			// VerificaSeOrdemServicoEstaFechada. Counter-sale origins must not already be sent to
			// expedition or cancelled. Unlisted origins pass without checks.
			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
				case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
				case (int)CodigoOperacoesPecas.OficinaDepartamento:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
				case (int)CodigoOperacoesPecas.OficinaServicosBalcao:
				case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
				case (int)CodigoOperacoesPecas.OficinaServicosOrdemServico:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa:
					modulo.VerificaSeOrdemServicoEstaFechada(filtro.Empresa, filtro.Revenda, filtro.Contato);
					break;
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
					// The OS counter origin has no OS, so it always throws here.
					throw new BeltaroException("Atendimento sem O.S.", statusCode: CodigoStatusWarning);
				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
				case (int)CodigoOperacoesPecas.BalcaoDigital:
				case (int)CodigoOperacoesPecas.PillMxIndividual:
				case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
				case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
				case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
					modulo.VerificaSeJaFoiEnviadoParaExpedicao(filtro.Empresa, filtro.Revenda, filtro.Contato, false);
					modulo.VerificaSeAtendimentoFoiCancelado(filtro.Empresa, filtro.Revenda, filtro.Contato, true);
					break;
				default:
					break;
			}
			return true;
		}

		/// <summary>
		/// Verifica em vista da origem ativa, se pode haver solicitação de aprovação de desconto
		/// </summary>
		public bool SolicitarAprovacaoDesconto()
		{
			// Lists the OS, autoshop and workshop attendance origins one by one.
			// OficinaOrdemServicoCaixa, OficinaAtendimentoKit and the Servicos origins are not
			// included.
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop
				||
				DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaAtendimentoInterno
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaDepartamento
			)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Verifica se os filtros que foram informados na chamada do controller, devem permitir selecionar itens no a tual estado
		/// </summary>
		public string VerificaSePermiteEditarSelecao(SelPecaPaiSelectionModulo modulo, ParametrosSelecaoPecasModel filtro, bool atendimentoSimulado, int? usuarioAprovador, int? numeroOrdemSimulacao)
		{
			// Simulated attendance is decided first, and it returns or throws before the
			// per-origin switch below is reached.
			if (atendimentoSimulado)
			{
				// The result has three states: positive allows simulation, negative means the
				// origin does not allow it, and 0 means the user lacks function 51.
				var verificaSimulacao = TestaSePermiteSimulacaoDeItens();
				if (verificaSimulacao > 0)
				{
					// Without a simulation number, existing simulations for this origin and user
					// raise a confirmation with three choices, sent with status 208. If none
					// exist, the method goes on to the ready message.
					if (numeroOrdemSimulacao == null)
					{
						if (SimulacaoEmAndamento())
						{
							throw new BeltaroException("Operação necessita de confirmação",
								statusCode: 208, dadosDialogConfirmation: ConfiguracoesComunsDeDialogo.PerguntaSelecionarIncluirExcluir(
									"Você já possui simulações de atendimento abertas. Deseja continuar uma simulação ou criar uma simulação nova?",
									"Selecionar simulação",
									"Inserir nova (mantendo antigas)",
									"Excluir antigas e criar nova"));
						}					
					}
					else if (numeroOrdemSimulacao >= 0 && !SimulacaoEmAndamento(numeroOrdemSimulacao))
					{
						// A non-negative simulation number must match a PEC_PECA_SELECAO row for
						// this user and origin. A negative number skips the check and goes
						// straight to the ready message.
						throw new BeltaroException($"Verifique os dados informados: a simulação {numeroOrdemSimulacao.Value} não está associada ao usuário {DadosOrigem.Usuario} na origem do chamado ({DadosOrigem.IdentificadorOrigem})",
							new StackTrace(true), CodigoErroDoFront);
					}
					return "Pronto para selecionar itens para a simulação de atendimento";
				}
				else if (verificaSimulacao < 0)
				{
					throw new BeltaroException("Verifique o código de origem ou o serviço solicitado",
					"Origem do chamado (" + DadosOrigem.IdentificadorOrigem + ") não permite seleção de peças para simulação de atendimento",
					new StackTrace(true), statusCode: CodigoErroDoFront);
				}
				else
				{
					// A result of 0 from the simulation test means the user lacks function 51.
					throw new BeltaroException("Usuário não possui a função 51 para fazer simulação de atendimento", statusCode: CodigoStatusWarning);
				}
			}

			// Default message for origins that need no further checks. The counter-sale origins
			// replace it with VerificaSelecaoPecas' result, which may be a credit message instead.
			var msgRetorno = "Pronto para seleção de itens em " + DadosOrigem.IdentificadorOrigem;
			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
					msgRetorno = VerificaSelecaoPecas(modulo, filtro, usuarioAprovador);
					break;

				case (int)CodigoOperacoesPecas.AvulsoInsercaoItem:
				case (int)CodigoOperacoesPecas.ConsultaGerencialPeca:
				case (int)CodigoOperacoesPecas.BalcaoPecasPromocao:
				case (int)CodigoOperacoesPecas.BalcaoPecasOrdemCompra:
				case (int)CodigoOperacoesPecas.BalcaoPecasKit:
				case (int)CodigoOperacoesPecas.BalcaoPecasCotacao:
				case (int)CodigoOperacoesPecas.BalcaoPecasSugestaoCompra:
					break;

				case (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca:
					// The parts-order origin opens the order for selection through
					// ManutencaoPedidoModulo and then returns the default message.
					new ManutencaoPedidoModulo().AbreSelecionarPecaPedido(new AbreSelecionarPecaPedidoRequest
					{
						Empresa = DadosOrigem.Empresa,
						Revenda = DadosOrigem.Revenda,
						Usuario = DadosOrigem.Usuario,
						Pedido = filtro.Pedido
					});
					break;

				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
					// Workshop origins require the contact's OFI_ATENDIMENTO ORIGEM to be 'O'.
					// That check also runs the interstate ICMS validation first.
					ValidaAtendimentoDoTipoCorreto(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, 'O');
					break;

				case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
					ValidaAtendimentoDoTipoCorreto(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, 'O');
					break;

				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
					ValidaAtendimentoDoTipoCorreto(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, 'O');
					break;

				case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
					ValidaAtendimentoDoTipoCorreto(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, 'O');
					break;

				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
				case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
					ValidaAtendimentoDoTipoCorreto(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, 'O');
					break;

				case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
					break;

				case (int)CodigoOperacoesPecas.OficinaServicosBalcao:
					break;

				case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
					ValidaAtendimentoDoTipoCorreto(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, 'O');
					break;

				case (int)CodigoOperacoesPecas.BalcaoDigital:
				case (int)CodigoOperacoesPecas.PillMxIndividual:
				case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
				case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
					// Digital and related counter origins run the same checks as
					// BalcaoPecasBalcao. PillPxFaltaPeca is not in this group and falls to the
					// error below.
					msgRetorno = VerificaSelecaoPecas(modulo, filtro, usuarioAprovador);
					break;

				case (int)CodigoOperacoesPecas.GestaoPedidoReposicao:
				case (int)CodigoOperacoesPecas.BalcaoPecasGarantia:
				case (int)CodigoOperacoesPecas.BalcaoPecasPeca:
				case (int)CodigoOperacoesPecas.FaturNotasDeEntrada:
				case (int)CodigoOperacoesPecas.Uber:
				case (int)CodigoOperacoesPecas.OficinaDepartamento:
				case (int)CodigoOperacoesPecas.OficinaServicosOrdemServico:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoPillMk:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoNotaFatura:
				case (int)CodigoOperacoesPecas.BalcaoPecasNotaFatura:
				case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
				case (int)CodigoOperacoesPecas.BackOrder:
				case (int)CodigoOperacoesPecas.BalcaoMais:
				case (int)CodigoOperacoesPecas.OficinaDigital:
				// The listed origins and any unknown code cannot select parts through this path,
				// so they throw.
				default:
					throw new BeltaroException("Verifique o código de origem ou o serviço solicitado", "Origem do chamado (" + DadosOrigem.IdentificadorOrigem + ") não permite seleção de peças",
						new StackTrace(true), statusCode: CodigoErroDoFront);
			}

			return msgRetorno;
		}

		/// <summary>
		/// Verifica se o contato informado tem o conteúdo esperado para a origem
		/// </summary>
		private string VerificaSelecaoPecas(SelPecaPaiSelectionModulo modulo, ParametrosSelecaoPecasModel filtro, int? usuarioAprovador)
		{
			// Checks run in this order and stop at the first exception. The attendance must have
			// ORIGEM 'P', and the later checks reject attendances already printed, sent to the
			// cashier, expedition or order, or cancelled.
			ValidaAtendimentoDoTipoCorreto(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, 'P');
			modulo.VerificaDavImpressoPeloEcf(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, false);
			modulo.VerificaAtendimentoJaEnviadoAoCaixa(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, false);
			modulo.VerificaSeJaFoiEnviadoParaExpedicao(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, false);
			modulo.VerificaSeJaFoiEnviadoParaOrdem(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value);
			modulo.VerificaSeAtendimentoFoiCancelado(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, true);
			// The credit check may return a message instead of throwing.
			// AtualizaIcmsComoDescontoSuframa still runs before that message is returned in place
			// of the ready text.
			var msgCredito = modulo.VerificaCreditoDoCliente(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value, DadosOrigem.Usuario, usuarioAprovador);
			modulo.AtualizaIcmsComoDescontoSuframa(filtro.Empresa, filtro.Revenda, filtro.Contato!.Value);

			if (!string.IsNullOrEmpty(msgCredito))
			{
				return msgCredito;
			}

			return "Pronto para seleção de itens em " + DadosOrigem.IdentificadorOrigem;
		}

		/// <summary>
		/// Counts PEC_PECA_SELECAO rows for the origin's company, dealer, origin code and user.
		/// With numeroOrdem, the count is narrowed to that ORDEM, and any count above zero means
		/// true.
		/// </summary>
		private bool SimulacaoEmAndamento(int? numeroOrdem = null)
		{
			var sql = $"SELECT COUNT(*) FROM PEC_PECA_SELECAO WHERE " +
					$"EMPRESA = {DadosOrigem.Empresa} " +
					$"AND REVENDA = {DadosOrigem.Revenda} " +
					$"AND ORIGEM = {DadosOrigem.CodigoOrigem} " +
					$"AND USUARIO = {DadosOrigem.Usuario}";

			if (numeroOrdem != null)
			{
				sql += $" AND ORDEM = {numeroOrdem.Value}";
			}

			return Conexao.GetInstance().GetScalar<int>(sql) > 0;
		}

		/// <summary>
		/// Returns true or throws, never false. The ICMS check runs before the attendance lookup,
		/// so a configuration problem is reported even when the contact has no attendance row.
		/// </summary>
		private bool ValidaAtendimentoDoTipoCorreto(int empresa, int revenda, long contato, char origem)
		{
			ValidaConfiguracaoIcmsInterestadualParaOpcaoTributacaoCargaMedia(empresa, revenda, contato);

			var sql = $"SELECT ORIGEM FROM OFI_ATENDIMENTO WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND CONTATO = {contato}";
			var retornoOrigem = Conexao.GetInstance().GetScalar<char?>(sql, typeof(char));
			// No attendance row throws the "not registered" message. A row with a different ORIGEM
			// throws a message naming both values, for example found 'O' when 'P' was expected.
			if (retornoOrigem != null)
			{
				if (origem == retornoOrigem)
				{
					return true;
				}
				else
				{
					throw new BeltaroException($"Contato selecionado ({contato}) não é da origem esperada (origem é {retornoOrigem} ao invés de {origem})",
						statusCode: CodigoStatusWarning);
				}
			}

			throw new BeltaroException($"Contato selecionado ({contato}) não está cadastrado na OFI_ATENDIMENTO",
				statusCode: CodigoStatusWarning);
		}

		/// <summary>
		/// Throws only when all of these hold: the contact's client is a legal entity ('J'), its
		/// state-registration indicator is 1, its average tax load is above zero, and the dealer's
		/// interstate ICMS rate is zero.
		/// </summary>
		private void ValidaConfiguracaoIcmsInterestadualParaOpcaoTributacaoCargaMedia(int empresa, int revenda, long contato)
		{
			// The bind parameters :empresa, :revenda and :contato are filled by name from the
			// anonymous object. A client with no FAT_PESSOA_JURIDICA row gets indicator 3 and so
			// never meets the indicator-1 condition.
			const string sql = @"select 
	                        FC.FISJUR FisJur,
	                        COALESCE(FC.UF_ENTREGA, FC.UF_COBRANCA) UfCliente,
	                        FC.PCT_CARGA_TRIB_MEDIA CargaTribMedia,
	                        coalesce(FPJ.INDICADOR_INSCRICAO_ESTADUAL, 3) IndicadorInscricaoEstadual
                        from FAT_CLIENTE FC
                        left outer join FAT_PESSOA_JURIDICA   FPJ on (FPJ.CLIENTE = FC.CLIENTE) 
                        where FC.CLIENTE = (select CC.CLIENTE from CAC_CONTATO CC where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato)";

			var dadosCliente = DbContext.Obter<ConfiguracaoIcmsInterestadualModel>(sql, new { empresa, revenda, contato });

			// A null result skips the validation through ?., and a null CargaTribMedia does not
			// compare as greater than zero.
			if (dadosCliente?.FisJur == 'J' && dadosCliente.IndicadorInscricaoEstadual == 1)
			{
				if (dadosCliente.CargaTribMedia > 0m && this.AliquotaIcmsInterestadual(empresa, revenda) == 0m)
				{
					throw new BeltaroParametrosRequestInvalidos(
						$"É necessário informar o <ICMS Interestadual (%)>, na aba <Parâmetros>, sub aba <Geral> na Manutenção de Empresas e Revendas.");
				}
			}
		}

		private decimal AliquotaIcmsInterestadual(int empresa, int revenda)
		{
			const string sql = @"select ICMS_INTERESTADUAL
                           from GER_REVENDA
                          where EMPRESA = :empresa
                            and REVENDA = :revenda";

			// A missing or NULL rate becomes 0m, which the caller treats as not configured.
			var icmsInterestadualGerRevenda = DbContext.ObterScalar<decimal?>(sql, new { empresa, revenda });

			return icmsInterestadualGerRevenda.GetValueOrDefault();
		}
		/// <summary>
		/// Row shape for the ICMS query. The property names match the column aliases, so renaming
		/// either side breaks the mapping.
		/// </summary>
		public class ConfiguracaoIcmsInterestadualModel
		{
			public char FisJur { get; set; }

			public string UfCliente { get; set; }

			public decimal? CargaTribMedia { get; set; }

			public int? IndicadorInscricaoEstadual { get; set; }
		}

		/// <summary>
		/// Returns true or throws, never false. Ordinary selection is checked first. If it fails
		/// and simulation is allowed, a positive simulation result allows selection and 0 gives the
		/// function-51 warning. A -1 result, or permiteSimulacao false, ends in the generic origin
		/// error.
		/// </summary>
		public bool VerificaSePermiteSelecaoDeItens(bool permiteSimulacao = true)
		{
			if (TestaSePermiteSelecaoDeItens())
			{
				return true;
			}
			else if (permiteSimulacao)
			{
				var verificaSimulacao = TestaSePermiteSimulacaoDeItens();
				if (verificaSimulacao > 0)
				{
					return true;
				}
				else if (verificaSimulacao == 0)
				{
					throw new BeltaroException("Usuário não possui a função 51 para fazer simulação de atendimento", statusCode: CodigoStatusWarning);
				}

			}
			throw new BeltaroException("Verifique o código de origem ou o serviço solicitado",
						"Origem do chamado (" + DadosOrigem.IdentificadorOrigem + ") não permite seleção de peças",
						new StackTrace(true), statusCode: CodigoErroDoFront);
		}

		public bool TestaSelFornecedoresDshVisivel()
		{
			// The dealer lookup runs before the origin test because && evaluates left to right, so
			// it happens for every origin. Only the parts-order origin with the matching Marca
			// value returns true.
			return new GerRevendaModulo(DadosOrigem.Empresa, DadosOrigem.Revenda).Marca == "FORD"
				&& DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca;
		}

		/// <summary>
		/// Testa em dado ponto do método, se pode ser iniciada ou encerrada a seleção de item
		/// </summary>
		/// <param name="usaValidacaoAba">Como os métodos que determinam a origem estão porem a <b>origem</b>, este parâmetro foi inserido para indicar quando o método está sendo utilizado por uma origem, pois muitas das origens passaram a permitir a rota sem consultar a aba que estava querendo ser utilizada.</param>
		public bool TestaSePermiteSelecaoDeItens(bool usaValidacaoAba = true)
		{
			// Two broad ranges come first: OficinaSolicitacaoPeca up to but excluding
			// BalcaoServicos, and PedCdPecasInternas through BackOrder inclusive. Individual codes
			// follow. usaValidacaoAba only affects ConsultaGerencialPeca and AvulsoInsercaoItem,
			// which return false when it is false.
			if ((DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca &&
					DadosOrigem.CodigoOrigem < (int)CodigoOperacoesPecas.BalcaoServicos) ||
				(DadosOrigem.CodigoOrigem >= (int)CodigoOperacoesPecas.PedCdPecasInternas &&
					DadosOrigem.CodigoOrigem <= (int)CodigoOperacoesPecas.BackOrder)
			)
			{
				return true;
			}
			else if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao
						 || DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento
						 || DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasSugestaoCompra)
			{
				return true;
			}
			else if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasKit)
			{
				return true;
			}
			else if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPromocao)
			{
				return true;
			}
			else if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.ConsultaGerencialPeca && usaValidacaoAba)
			{
				return true;
			}
			else if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.AvulsoInsercaoItem && usaValidacaoAba)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Converts the three-state result into true or an exception: -1 gives the origin error and
		/// 0 gives the function-51 warning.
		/// </summary>
		public bool VerificaSePermiteSimulacaoDeItens()
		{
			var verificaSimulacao = TestaSePermiteSimulacaoDeItens();
			if (verificaSimulacao > 0)
			{
				return true;
			}
			else if (verificaSimulacao < 0)
			{
				throw new BeltaroException("Verifique o código de origem ou o serviço solicitado",
					"Origem do chamado (" + DadosOrigem.IdentificadorOrigem + ") não permite seleção de peças para simulação de atendimento",
					new StackTrace(true), statusCode: CodigoErroDoFront);
			}

			throw new BeltaroException("Usuário não possui a função 51 para fazer simulação de atendimento", statusCode: CodigoStatusWarning);
		}

		public int TestaSePermiteSimulacaoDeItens()
		{
			// The permission is checked before the origin, so a user without function 51 gets 0
			// even on an origin that would otherwise return -1.
			if (UsuariosModulo.VerificaFuncao(DadosOrigem.Usuario, 51).UsuarioPossuiFuncao != "S")
			{
				return 0;
			}

			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.AvulsoInsercaoItem
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.GestaoPedidoReposicao
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.ConsultaGerencialPeca
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasGarantia
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasPeca
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoMais
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasBalcao
				|| DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasSugestaoCompra
			)
			{
				return 1;
			}

			// -1 means the user has the function but the origin is not one of the eight listed
			// above.
			return -1;
		}

		/// <summary>
		/// Esse método prepara a consulta no banco de dados, com os dados para resgate dos que devem ser inseridos ou alterados em PEC_PECA_BALCAO
		/// Se for retornado vazio ele não será carregado.
		/// </summary>
		public string OrigemDadosSelecionados(ParametrosSelecaoPecasModel filtro)
		{
			// Shared SELECT for tables joined to the promotion table aliased LPP. Desconto is the
			// item's discount minus the promotion's, and the promotion's part is returned in its
			// own column. Example: VAL_DESCONTO 15 with a promotion discount of 5 gives Desconto
			// 10 and 5 in the promotion column, and with no promotion row it gives 15 and 0.
			const string camposValores = $"SELECT " +
				$"ITEM.ITEM_ESTOQUE ItemEstoque,\n" +
				$"ITEM.QUANTIDADE Quantidade,\n" +
				$"ITEM.VAL_UNITARIO ValorUnitario,\n" +
				$"(ITEM.VAL_DESCONTO - COALESCE(LPP.VAL_DESCONTO,0)) Desconto,\n" +
				$"COALESCE(LPP.VAL_DESCONTO,0) DescontoBeltaroPromo ";

			// The kit and zeroed variants cast value and discount to 0, so their rows keep the
			// same value columns as the priced queries. The kit variant also returns KIT.
			const string camposValoresKit = $"SELECT " +
				$"ITEM_ESTOQUE ItemEstoque,\n" +
				$"KIT Kit,\n" +
				$"QUANTIDADE Quantidade,\n" +
				$"CAST( 0 as numeric (17,4) ) ValorUnitario,\n" +
				$"CAST( 0 as numeric (17,4) ) Desconto ";

			const string camposValoresZerados = $"SELECT " +
				$"ITEM_ESTOQUE ItemEstoque,\n" +
				$"QUANTIDADE Quantidade,\n" +
				$"CAST( 0 as numeric (17,4) ) ValorUnitario,\n" +
				$"CAST( 0 as numeric (17,4) ) Desconto ";

			// Every branch that uses this WHERE clause must alias its table as ITEM.
			var comum = $"WHERE \n" +
				$"ITEM.EMPRESA = {filtro.Empresa}\n" +
				$"AND ITEM.REVENDA = {filtro.Revenda}";

			string retorno;

			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.BalcaoPecasPromocao:
					// Promotion rows carry the promotional price and rebuild the discount from the
					// percentage. Example: PRECO_PROMOCAO 90 at PCT_PROMOCAO 10 gives 90 × 10 /
					// (100 − 10) = 10, so price plus discount returns to 100. At 100 percent or
					// above, the price itself is used as the discount, so the formula never
					// divides by zero.
					return $"SELECT " +
						$"ITEM_ESTOQUE ItemEstoque,\n" +
						$"QTD_VENDIDA Quantidade,\n" +
						$"PRECO_PROMOCAO ValorUnitario,\n" +
						$"CASE WHEN PCT_PROMOCAO < 100 \n" +
							$"THEN\n" +
								$"CAST( (PRECO_PROMOCAO * PCT_PROMOCAO)/(100 - PCT_PROMOCAO) as numeric (17,4) ) \n" +
							$"ELSE\n" +
								$"CAST( PRECO_PROMOCAO as numeric (17,4) ) \n" +
							$"END Desconto\n" +
						$"FROM PEC_ITEM_PROMOCAO ITEM\n " +
						$"{comum}\n" +
							$"AND PROMOCAO = {filtro.Promocao!.Value}\n ";

				case (int)CodigoOperacoesPecas.BalcaoPecasOrdemCompra:
					return $"{camposValoresZerados}\n " +
						$"FROM PEC_PECA_ORDEM_COMPRA ITEM\n " +
						$"{comum}\n" +
							$"AND ORDEM_COMPRA = {filtro.OrdemCompra!.Value}\n ";

				case (int)CodigoOperacoesPecas.BalcaoPecasKit:
					return $"{camposValoresKit}\n" +
						$"FROM PEC_PECAS_KIT\n" +
						$"WHERE \n" +
							$"EMPRESA = {filtro.Empresa}\n" +
							$"AND KIT = {filtro.CodigoKit!.Value}\n ";

				case (int)CodigoOperacoesPecas.BalcaoPecasCotacao:
					// Quote rows return only item and quantity. The value and discount columns are
					// absent for this origin.
					return $"SELECT \n" +
						$"ITEM_ESTOQUE ItemEstoque,\n" +
						$"QUANTIDADE Quantidade\n" +
						$"FROM PEC_COTACAO_ITEM ITEM\n" +
						$"{comum}\n" +
							$"AND COTACAO = {filtro.Cotacao!.Value}\n ";

				case (int)CodigoOperacoesPecas.BalcaoPecasNotaFatura:
					retorno = $"{camposValoresZerados}\n" +
						$"FROM FAT_MOVIMENTO_ITEM ITEM\n" +
						$"{comum}\n" +
							$"AND NUMERO_NOTA_FISCAL = {filtro.NumeroNotaFiscal!.Value}\n" +
							$"AND SERIE_NOTA_FISCAL = '{EscapaAspas(filtro.SerieNotaFiscal)}' ";
					// The type and counter filters are optional. A TipoTransacao that is empty
					// after Trim adds nothing, and a null Contador adds nothing. TipoTransacao
					// itself must not be null here, since Trim is called on it.
					if (filtro.TipoTransacao.Trim().Length > 0)
					{
						retorno += $" AND TIPO_TRANSACAO = '{EscapaAspas(filtro.TipoTransacao)}' ";
					}
					if (filtro.Contador != null)
					{
						retorno += $" AND CONTADOR = {filtro.Contador} ";
					}
					return retorno;

				case (int)CodigoOperacoesPecas.BalcaoPecasSugestaoCompra:
					return $"SELECT \n" +
						$"ITEM_ESTOQUE ItemEstoque,\n" +
						$"QTD_SUGERIDA Quantidade,\n" +
						$"PRECO_PUBLICO_ATUAL ValorUnitario,\n" +
						$"CAST( 0 as numeric (17,4) ) Desconto\n" +
						$"FROM PEC_PRE_ORDEM_COMPRA ITEM\n" +
						$"{comum}\n ";

				case (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca:
					return $"SELECT \n" +
						$"ITEM_ESTOQUE ItemEstoque,\n" +
						$"QTDE_PEDIDA Quantidade,\n" +
						$"PRECO_UNITARIO ValorUnitario,\n" +
						$"CAST( 0 as numeric (17,4) ) Desconto\n" +
						$"FROM PEC_ITEM_PEDIDO ITEM\n" +
						$"{comum}\n" +
							$"AND PEDIDO = '{EscapaAspas(filtro.Pedido)}'\n ";

				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
					// The workshop solicitation origins share RetornaPecaSelecionaOficinaSQL. A
					// null Solicitacao drops the NRO_SOLICITACAO filter, so lines from every
					// solicitation of the contact are returned.
					return RetornaPecaSelecionaOficinaSQL(camposValores, comum, filtro.Contato!.Value, filtro.Solicitacao);

				case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
					return RetornaPecaSelecionaOficinaSQL(camposValores, comum, filtro.Contato!.Value, filtro.Solicitacao);

				case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
					return RetornaPecaSelecionaOficinaSQL(camposValores, comum, filtro.Contato!.Value, filtro.Solicitacao);

				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
					return RetornaPecaSelecionaOficinaSQL(camposValores, comum, filtro.Contato!.Value, filtro.Solicitacao);

				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
				case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
					// Here Solicitacao is required through .Value, unlike in the shared workshop
					// query used above.
					return $@"{camposValores},
                            ITEM.NRO_LANCAMENTO ContadorItem
                        FROM OFI_PECA_SOLICITADA ITEM
                        LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = ITEM.EMPRESA AND LPP.REVENDA = ITEM.REVENDA AND LPP.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND LPP.CONTATO = ITEM.CONTATO AND LPP.NRO_SOLICITACAO = ITEM.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = ITEM.NRO_LANCAMENTO)
                        {comum}
                            AND ITEM.CONTATO = {filtro.Contato!.Value}
                            AND ITEM.NRO_SOLICITACAO = {filtro.Solicitacao!.Value}
                        ";

				case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
					// Adds solicitation, kit, wildcard and approval data, and the solicitation
					// filter is optional. Without PermissaoFuncao 894 for the origin's user, lines
					// that belong to a kit are excluded through ITEM.KIT IS NULL.
					return $@"{camposValores},
                            ITEM.NRO_LANCAMENTO ContadorItem,
                            ITEM.NRO_SOLICITACAO NroSolicitacao,
                            ITEM.KIT Kit,
                            ITEM.DESCRICAO ItemCoringa,
                            ( SELECT COUNT(*) FROM PEC_ITEM_ESTOQUE ie WHERE ie.EMPRESA = ITEM.EMPRESA AND ie.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND ie.ITEM_CORINGA = 'S' )  PermitirItemCoringa,
                            ITEM.APROVACAO Aprovacao
                        FROM OFI_PECA_SOLICITADA ITEM
                        LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = ITEM.EMPRESA AND LPP.REVENDA = ITEM.REVENDA AND LPP.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND LPP.CONTATO = ITEM.CONTATO AND LPP.NRO_SOLICITACAO = ITEM.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = ITEM.NRO_LANCAMENTO)
                        {comum}
                            AND ITEM.CONTATO = {filtro.Contato!.Value}
                            {(filtro.Solicitacao.HasValue ? $" AND ITEM.NRO_SOLICITACAO = {filtro.Solicitacao.Value}" : "")}
                            {(new FuncoesGerais().PermissaoFuncao(DadosOrigem.Usuario, 894) ? "" : " AND ITEM.KIT IS NULL ")}
                        ";

				case (int)CodigoOperacoesPecas.OficinaDepartamento:
					// OFI_PECA_CAUSADORA rows come back with value and discount set to zero. Both
					// the OS number and the solicitation number are required.
					return $"{camposValoresZerados}\n" +
						$"FROM OFI_PECA_CAUSADORA ITEM\n" +
						$"{comum}\n" +
							$"AND NRO_OS = {filtro.OrdemServico!.Value}\n" +
							$"AND NRO_SOLICITACAO = {filtro.Solicitacao!.Value}\n ";

				case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
					return $"{camposValoresZerados}\n" +
						$"FROM PEC_PECAS_KIT\n" +
						$"WHERE \n" +
							$"EMPRESA = {filtro.Empresa}\n" +
							$"AND KIT = {filtro.CodigoKit!.Value}\n ";

				case (int)CodigoOperacoesPecas.OficinaServicosBalcao:
					return $"{camposValoresZerados}\n" +
						$"FROM OFI_PECA_SERVICO\n" +
						$"WHERE \n" +
							$"EMPRESA = {filtro.Empresa}\n" +
							$"AND SERVICO = {filtro.CodigoServico!.Value}\n ";

				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
				case (int)CodigoOperacoesPecas.BalcaoDigital:
				case (int)CodigoOperacoesPecas.PillMxIndividual:
				case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
				case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
				case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
					// Counter-style origins read PEC_PECA_BALCAO by ATENDE_BALCAO. IndTot is the
					// text 'TRUE' only when INDTOT is 0; a NULL INDTOT counts as 1 and gives
					// 'FALSE'. PermitirItemCoringa counts matching PEC_ITEM_ESTOQUE rows flagged
					// 'S'.
					return $@"{camposValores}, 
                            ITEM.ORDEM ContadorItem,
                            ITEM.DESCRICAO ItemCoringa,
                            CASE 
                                WHEN COALESCE(ITEM.INDTOT, 1) = 0 THEN 'TRUE' 
                                ELSE 'FALSE' 
                            END AS IndTot,
                            ( SELECT COUNT(*) FROM PEC_ITEM_ESTOQUE ie WHERE ie.EMPRESA = ITEM.EMPRESA AND ie.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND ie.ITEM_CORINGA = 'S' )  PermitirItemCoringa
                        FROM PEC_PECA_BALCAO ITEM
                        LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = ITEM.EMPRESA AND LPP.REVENDA = ITEM.REVENDA AND LPP.ORDEM = ITEM.ORDEM AND LPP.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND LPP.CONTATO = ITEM.ATENDE_BALCAO)
                        {comum}
                            AND ITEM.ATENDE_BALCAO = {filtro.Contato!.Value}
                        ";

				case (int)CodigoOperacoesPecas.OficinaDigital:
				case (int)CodigoOperacoesPecas.OficinaServicosOrdemServico:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoPillMk:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoNotaFatura:
				case (int)CodigoOperacoesPecas.BalcaoMais:
				case (int)CodigoOperacoesPecas.BalcaoPecasPeca:
				case (int)CodigoOperacoesPecas.GestaoPedidoReposicao:
				case (int)CodigoOperacoesPecas.FaturNotasDeEntrada:
				case (int)CodigoOperacoesPecas.DesenvolvimentoAdded:
				case (int)CodigoOperacoesPecas.Uber:
				case (int)CodigoOperacoesPecas.BackOrder:
				// Unlisted origins get a SELECT of the four base columns cast to 0, filtered on
				// GER_DBVERSAO.VERSAO is null, which keeps the column shape that callers map.
				default:
					//Apenas o retorno sem valor do Select - Permitido se nunca afeta/altera algo, apenas tem parametro de entrada da tela que quer esse método
					return @"SELECT
                            CAST( 0 as numeric (7,0) )  ItemEstoque,
                            CAST( 0 as numeric (10,3) ) Quantidade,
                            CAST( 0 as numeric (17,4) ) ValorUnitario,
                            CAST( 0 as numeric (17,4) ) Desconto
                        FROM GER_DBVERSAO
                        WHERE 
                            VERSAO is null
                        ";
			}
		}

		/// <summary>
		/// Shared query for the workshop solicitation origins. sqlSelectValores must be the
		/// promotion-aware column list, because it refers to the LPP alias joined here.
		/// </summary>
		private string RetornaPecaSelecionaOficinaSQL(string sqlSelectValores, string sqlWhereEmpresaRevenda, long contato, long? solicitacao)
		{
			return $@"  {sqlSelectValores},
                            ITEM.NRO_LANCAMENTO ContadorItem,
                            ITEM.NRO_SOLICITACAO NroSolicitacao,
                            ITEM.KIT Kit,
                            ITEM.DESCRICAO ItemCoringa,
                            ( SELECT COUNT(*) FROM PEC_ITEM_ESTOQUE ie WHERE ie.EMPRESA = ITEM.EMPRESA AND ie.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND ie.ITEM_CORINGA = 'S' )  PermitirItemCoringa
                        FROM OFI_PECA_SOLICITADA ITEM
                        LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = ITEM.EMPRESA AND LPP.REVENDA = ITEM.REVENDA AND LPP.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND LPP.CONTATO = ITEM.CONTATO AND LPP.NRO_SOLICITACAO = ITEM.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = ITEM.NRO_LANCAMENTO)
                        {sqlWhereEmpresaRevenda}
                            AND ITEM.CONTATO = {contato}
                            {(solicitacao.HasValue ? $" AND ITEM.NRO_SOLICITACAO = {solicitacao.Value}" : "")} ";
		}

		/// <summary>
		/// Returns a WHERE fragment starting with AND for selection rows. Counter-style origins
		/// break out of the switch and get the contact filter after it.
		/// </summary>
		internal string CondicaoParaRegistroDeSelecao(ParametrosSelecaoPecasModel parametrosSelecao)
		{
			switch (DadosOrigem.CodigoOrigem)
			{
				case (int)CodigoOperacoesPecas.BalcaoPecasBalcao:
				case (int)CodigoOperacoesPecas.BalcaoDigital:
				case (int)CodigoOperacoesPecas.PillMxIndividual:
				case (int)CodigoOperacoesPecas.PillPxCancelamentoAPedidoPecaMassa:
				case (int)CodigoOperacoesPecas.PillPxFaltaPeca:
				case (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault:
					break;

				case (int)CodigoOperacoesPecas.BalcaoPecasPromocao:
					return $" AND PROMOCAO = {parametrosSelecao.Promocao!.Value} ";

				case (int)CodigoOperacoesPecas.BalcaoPecasOrdemCompra:
					return $" AND ORDEM_COMPRA = {parametrosSelecao.OrdemCompra!.Value} ";

				case (int)CodigoOperacoesPecas.BalcaoPecasKit:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoKit:
					return $" AND KIT = {parametrosSelecao.CodigoKit!.Value} ";

				case (int)CodigoOperacoesPecas.BalcaoPecasCotacao:
					return $" AND COTACAO = {parametrosSelecao.Cotacao!.Value} ";

				case (int)CodigoOperacoesPecas.BalcaoPecasNotaFatura:
				case (int)CodigoOperacoesPecas.BalcaoPecasSugestaoCompra:
					return "";

				case (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca:
					return $" AND PEDIDO = '{EscapaAspas(parametrosSelecao.Pedido)}' ";

				case (int)CodigoOperacoesPecas.OficinaSolicitacaoPeca:
					return $" AND CONTATO = {parametrosSelecao.Contato!.Value} AND NRO_SOLICITACAO = {parametrosSelecao.Solicitacao!.Value} ";

				case (int)CodigoOperacoesPecas.OficinaOrdemSolicitacaoPeca:
					return $" AND CONTATO = {parametrosSelecao.Contato!.Value} AND NRO_SOLICITACAO = {parametrosSelecao.Solicitacao!.Value} ";

				case (int)CodigoOperacoesPecas.OficinaAtendimentoInterno:
					return $" AND CONTATO = {parametrosSelecao.Contato!.Value} AND NRO_SOLICITACAO = {parametrosSelecao.Solicitacao!.Value} ";

				case (int)CodigoOperacoesPecas.OficinaAtendimentoGarantia:
					return $" AND CONTATO = {parametrosSelecao.Contato!.Value} AND NRO_SOLICITACAO = {parametrosSelecao.Solicitacao!.Value} ";

				case (int)CodigoOperacoesPecas.OficinaAtendimentoBalcao:
				case (int)CodigoOperacoesPecas.OficinaServicosAtendimentoInterno:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoBalcao:
					return $" AND CONTATO = {parametrosSelecao.Contato!.Value} " +
						(parametrosSelecao.Solicitacao.HasValue ? $" AND NRO_SOLICITACAO = {parametrosSelecao.Solicitacao.Value}" : "") + " ";

				case (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento:
					return $" AND CONTATO = {parametrosSelecao.Contato!.Value} " +
						(parametrosSelecao.Solicitacao.HasValue ? $" AND NRO_SOLICITACAO = {parametrosSelecao.Solicitacao.Value}" : "")
						+ $" AND NRO_OS = {parametrosSelecao.OrdemServico!.Value} ";

				case (int)CodigoOperacoesPecas.OficinaDepartamento:
					return $" AND NRO_OS = {parametrosSelecao.OrdemServico!.Value} AND NRO_SOLICITACAO = {parametrosSelecao.Solicitacao!.Value} ";

				case (int)CodigoOperacoesPecas.OficinaServicosBalcao:
					return $" AND SERVICO = {parametrosSelecao.CodigoServico!.Value} ";

				case (int)CodigoOperacoesPecas.GestaoPedidoReposicao:
				case (int)CodigoOperacoesPecas.BalcaoPecasGarantia:
				case (int)CodigoOperacoesPecas.BalcaoPecasPeca:
					// These origins filter by user on the alias GU, so the caller's query must
					// expose a table aliased GU.
					return $" AND GU.USUARIO = {DadosOrigem.Usuario} ";

				case (int)CodigoOperacoesPecas.OficinaDigital:
				case (int)CodigoOperacoesPecas.Uber:
				case (int)CodigoOperacoesPecas.ConsultaGerencialPeca:
				case (int)CodigoOperacoesPecas.FaturNotasDeEntrada:
				case (int)CodigoOperacoesPecas.OficinaServicosOrdemServico:
				case (int)CodigoOperacoesPecas.OficinaOrdemServicoCaixa:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoAutoshop:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoPillMk:
				case (int)CodigoOperacoesPecas.OficinaAtendimentoNotaFatura:
				case (int)CodigoOperacoesPecas.BackOrder:
				case (int)CodigoOperacoesPecas.BalcaoMais:
				default:
					// An empty string adds no filter, so the remaining and unknown origins are not
					// narrowed.
					return "";
			}
			// Reached only by the counter-style cases that break above, which narrow by contact.
			return $" AND CONTATO = {parametrosSelecao.Contato!.Value} ";
		}

		/// <summary>
		/// Resgata a quantidade que está comprometida para o item em questão
		/// </summary>
		internal double QuantidadeComprometida(ParametrosSelecaoPecasModel parametros, int codigoItem)
		{
			// Only the counter-sale origin and codes strictly between PedCdPecasInternas and
			// BackOrder read a committed quantity; both bounds are excluded. Any other origin
			// returns 0.
			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasBalcao
				|| (DadosOrigem.CodigoOrigem > (int)CodigoOperacoesPecas.PedCdPecasInternas
						 && DadosOrigem.CodigoOrigem < (int)CodigoOperacoesPecas.BackOrder))
			{
				// A null contact becomes ATENDE_BALCAO = 0, and a null scalar also gives 0.
				var sql = $"SELECT QTDE_COMPROMETIDA FROM PEC_PECA_BALCAO WHERE " +
					$"EMPRESA = {DadosOrigem.Empresa} AND REVENDA = {DadosOrigem.Revenda} " +
					$"AND ITEM_ESTOQUE = {codigoItem} AND ATENDE_BALCAO = {parametros.Contato.GetValueOrDefault(0)}";

				var retorno = Conexao.GetInstance().GetScalar<double?>(sql, typeof(double));
				return retorno ?? 0;
			}

			return 0;
		}

		/// <summary>
		/// Testa em dado ponto do método, se pode ser iniciada ou encerrada a seleção de item.
		/// <br/>
		/// Nesse caso deve somente identificar se o ponto foi correto, isso que deve resolver FAAtendimento.Abrir que estava lá no primeiro momento da Origem SimulacaoAtendimento
		/// </summary>
		public bool ValidaFluxoInicioAtendimento(int codigoOrigem)
		{
			// Tests the code passed in rather than DadosOrigem, so the answer does not depend on
			// the instance's origin.
			if ((codigoOrigem == (int)CodigoOperacoesPecas.BalcaoDigital
				|| codigoOrigem == (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Testa em dado ponto do método, se pode ser iniciada ou encerrada a seleção de item.
		/// </summary>
		public bool ValidaFluxoAbrirAtendimentos(int codigoOrigem)
		{
			// Same test as ValidaFluxoInicioAtendimento plus BalcaoPecasBalcao. It also ignores
			// DadosOrigem.
			if (codigoOrigem == (int)CodigoOperacoesPecas.BalcaoDigital
				|| codigoOrigem == (int)CodigoOperacoesPecas.GestaoPedidoReparacaoAutoRenault
				|| codigoOrigem == (int)CodigoOperacoesPecas.BalcaoPecasBalcao)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Este método verifica se é Balcão Venda no atendimento balcão ou Origem de Simulação, ou Gestão de Pedido PAi, ou OS de Oficina
		/// <br/>
		/// Hora em que é necessário informar ao texto da O.S. as pessoas específicas que devem ser chamadas de acordo com o DEPARTAMENTO de entrega
		/// </summary>
		public bool VerificaOrigemPecas()
		{
			// True for counter attendance as defined by VerificaSeAtendimentoBalcao, or for codes
			// strictly between PedCdPecasInternas and BalcaoMais.
			if (this.VerificaSeAtendimentoBalcao() ||
				(DadosOrigem.CodigoOrigem > (int)CodigoOperacoesPecas.PedCdPecasInternas &&
					DadosOrigem.CodigoOrigem < (int)CodigoOperacoesPecas.BalcaoMais
				))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Itens de um romaneio de saída (não de devolução).
		/// </summary>
		public List<PecItensQuantidadeRomaneioModel> ObtemListaItensRomaneio(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao, List<BuscaQuantidadesRomaneioRequest> itensRomaneio)
		{
			return ObtemListaItensRomaneio(dadosIdentificacao, itensRomaneio, false);
		}

		/// <summary>
		/// There are two data paths. The OS attendance origin builds lines from OFI_PECA_SOLICITADA
		/// and merges quantities from itensRomaneio. Every other origin reads quantities directly
		/// from PEC_PECA_BALCAO. Both paths then reject wildcard items and optionally attach
		/// images.
		/// </summary>
		public List<PecItensQuantidadeRomaneioModel> ObtemListaItensRomaneio(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao, List<BuscaQuantidadesRomaneioRequest> itensRomaneio, bool romaneioDevolucao)
		{
			List<PecItensQuantidadeRomaneioModel> itens;

			var complemento = "";
			var executando = "";

			if (DadosOrigem.CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento)
			{
				// An OS for the contact with SITUACAO_OS below 7 or equal to 8 must exist; a
				// scalar of 0 throws before any line is read. :Empresa, :Revenda and :Contato are
				// bound from dadosIdentificacao.
				if (DbContext.ObterScalar<long>(@"
SELECT NRO_OS 
FROM OFI_ORDEM_SERVICO 
WHERE 
    EMPRESA = :Empresa 
    and REVENDA = :Revenda 
    and CONTATO = :Contato 
    and (SITUACAO_OS < 7 or SITUACAO_OS = 8) order by DTA_EMISSAO desc", dadosIdentificacao) == 0)
				{
					throw new BeltaroException("Para imprimir romaneio é necessário abrir uma Ordem de Serviço",
						statusCode: CodigoStatusWarning);
				}

				// String concatenation syntax differs between the two databases, so
				// SQLConcatCampos receives the engine name.
				executando = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

				// Kit lines get the description prefixed with "KIT <kit> - ". Grouping by item,
				// kit and description merges repeated launches, keeping the highest NRO_LANCAMENTO
				// and VAL_UNITARIO. Lines with SITUACAO 4 are excluded when the identification's
				// own CodigoOrigem is the OS attendance origin.
				complemento = @"SELECT PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                        PIE.ITEM_ESTOQUE CodigoItemEstoque,
                        " +
					CNPUtils.SQLConcatCampos(executando, new[]
					{
						"(CASE WHEN OPS.KIT IS NOT NULL THEN " + CNPUtils.SQLConcatCampos(executando, new[] { "'KIT '", "CAST(OPS.KIT as VARCHAR(5))", "' - '" }) + " ELSE '' END) ",
						"PIE.DES_ITEM_ESTOQUE"
					}) +
					@" as DescricaoItemEstoque,
                        max(OPS.NRO_LANCAMENTO) Ordem,
                        max(OPS.VAL_UNITARIO) ValUnitario,
                        OPS.KIT Kit,
                        OPS.DESCRICAO ItemCoringa,
                        ( CASE WHEN PIE.ITEM_CORINGA = 'S' AND PIE.DES_ITEM_ESTOQUE != OPS.DESCRICAO THEN 1 ELSE 0 END ) PossuiItemCoringa
                FROM OFI_PECA_SOLICITADA OPS
                INNER JOIN PEC_ITEM_ESTOQUE PIE 
                    ON OPS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                    AND OPS.EMPRESA = PIE.EMPRESA 
                WHERE OPS.EMPRESA = :Empresa
                    AND OPS.REVENDA = :Revenda
                    AND OPS.QUANTIDADE > 0
                    AND OPS.CONTATO = :Contato" +
					(((IdentificadorBaseAtendimentoModel)dadosIdentificacao).CodigoOrigem == (int)CodigoOperacoesPecas.OficinaOrdemServicoAtendimento
						? " AND OPS.SITUACAO != 4"
						: "") +
					@"
                GROUP BY PIE.ITEM_ESTOQUE_PUB, PIE.ITEM_ESTOQUE, PIE.DES_ITEM_ESTOQUE, OPS.KIT, OPS.DESCRICAO, PIE.ITEM_CORINGA";

				// This query supplies identity, price and wildcard data only. The quantity fields
				// are filled from itensRomaneio in the loop below.
				itens = DbContext.ObterLista<PecItensQuantidadeRomaneioModel>(complemento, dadosIdentificacao);

				//Loop para calcular a diferença de quantidade para impressão
				new SelPecaPaiSelectionModulo();
				foreach (var item in itens)
				{
					// Request entries are matched by item and kit, and a line with no match ends
					// up with zero quantities.
					var itemBuscaRomaneio = itensRomaneio.Find(x => x.ItemEstoque == item.CodigoItemEstoque && x.Kit == item.Kit);

					var qtdeSolicitada = itemBuscaRomaneio?.QuantidadeSolicitada;
					var qtdeJaImpressa = itemBuscaRomaneio?.QuantidadeRomaneio;
					// The subtraction binds before ??, so a missing entry makes the difference
					// null and then 0. Example: QuantidadeSolicitada 5 and QuantidadeRomaneio 2
					// give 3 remaining.
					var qtdeRestante = qtdeSolicitada - qtdeJaImpressa ?? 0;

					item.QuantidadeRomaneio = itemBuscaRomaneio?.QuantidadeRomaneio ?? 0;
					// For a return romaneio, the balance is what was already printed and nothing
					// is set to print. Continuing the example, a return gives saldo 2 and imprimir
					// 0, while an outbound romaneio gives saldo 3 and imprimir 3.
					item.QuantidadeSaldo = romaneioDevolucao ? itemBuscaRomaneio?.QuantidadeRomaneio ?? 0 : qtdeRestante;
					item.QuantidadeParaImprimir = romaneioDevolucao ? 0 : qtdeRestante;
					item.QuantidadeRequisitada = itemBuscaRomaneio?.Quantidade ?? 0;
				}
			}
			else
			{
				// The outbound balance is QTDE_COMPROMETIDA − QTDE_ROMANEIO, so 5 − 2 = 3, and the
				// return balance is QTDE_ROMANEIO, 2. Both QuantidadeSaldo and
				// QuantidadeParaImprimir receive that same expression.
				string qtdeSaldo = romaneioDevolucao ? "PPB.QTDE_ROMANEIO" : "(PPB.QTDE_COMPROMETIDA - PPB.QTDE_ROMANEIO)";

				complemento = $@"SELECT PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
							PPB.QTDE_COMPROMETIDA QuantidadeRequisitada,
							PPB.QTDE_ROMANEIO QuantidadeRomaneio,
							{qtdeSaldo} QuantidadeSaldo,
							{qtdeSaldo} QuantidadeParaImprimir,
							PIE.ITEM_ESTOQUE CodigoItemEstoque,
							PPB.ORDEM Ordem,
							PPB.VAL_UNITARIO ValUnitario,
                            PPB.DESCRICAO ItemCoringa,
                            ( CASE WHEN PIE.ITEM_CORINGA = 'S' AND PIE.DES_ITEM_ESTOQUE != PPB.DESCRICAO THEN 1 ELSE 0 END ) PossuiItemCoringa
						FROM PEC_PECA_BALCAO PPB
						INNER JOIN PEC_ITEM_ESTOQUE PIE 
							ON PPB.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
							AND PPB.EMPRESA = PIE.EMPRESA 
						WHERE PPB.EMPRESA = :Empresa
							AND PPB.REVENDA = :Revenda
							AND PPB.QTDE_COMPROMETIDA > 0
							AND PPB.ATENDE_BALCAO = :Contato ";

				// Narrows to one item when CodigoItemEstoque is set. A null Ordem then selects
				// only rows whose ORDEM is NULL, not every order.
				if (dadosIdentificacao.CodigoItemEstoque != null)
				{
					complemento += " AND PPB.ITEM_ESTOQUE = :CodigoItemEstoque ";

					if (dadosIdentificacao.Ordem != null)
					{
						complemento += " AND PPB.ORDEM = :Ordem ";
					}
					else
					{
						complemento += " AND PPB.ORDEM is NULL ";
					}
				}

				itens = DbContext.ObterLista<PecItensQuantidadeRomaneioModel>(complemento, dadosIdentificacao);
			}

			// A wildcard item blocks the whole list. An item counts as one when PIE.ITEM_CORINGA
			// is 'S' and its stored description differs from the catalogue's. The message lists
			// each one as "description (code)", joined by "; ".
			if (itens != null)
			{
				if (itens.Any(x => x.PossuiItemCoringa))
				{
					var detalheMensagemCoringa = string.Join("; ", itens.Where(x => x.PossuiItemCoringa).Select(x => $"{x.ItemCoringa} ({x.CodigoItemEstoque})"));
					throw new BeltaroException($"Não é permitido a geração do romaneio e nem mesmo o envio de peças ao frente do Caixa com item Coringa: {detalheMensagemCoringa}.", statusCode: CodigoStatusWarning);
				}
			}

			// Images are loaded per item only when RetornaImagem is 'S', at a fixed 87 by 87 size.
			if (dadosIdentificacao.RetornaImagem == 'S')
			{
				if (itens != null)
				{
					foreach (var item in itens)
					{
						item.Imagem = pecFotoImagemModulo.ObterImagem(item.ItemEstoquePub, 87, 87);
					}
				}
			}

			return itens;
		}

		/// <summary>
		/// The department update applies only when codigoOrigem is a counter attendance, and for
		/// other codes the call does nothing. The instance's own DadosOrigem plays no part.
		/// </summary>
		public void AlteraDepartamento(int empresa, int revenda, long contato, int departamento, int codigoOrigem)
		{
			// This builds an origin instance carrying only CodigoOrigem; empresa, revenda and
			// usuario in it are left at their defaults.
			var origemAlteracao = TestaOrigem(new IdentificadorBaseAtendimentoModel { CodigoOrigem = codigoOrigem });
			if (origemAlteracao.VerificaSeAtendimentoBalcao())
			{
				new CacContatoModulo().AlteraDepartamentoContato(empresa, revenda, contato, departamento);
			}
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside one SQL string literal; for example,
		/// a'b becomes a''b. A null input returns null, which interpolates as empty text.
		/// </summary>
		private static string EscapaAspas(string valor)
		{
			return valor?.Replace("'", "''");
		}
	}
}
