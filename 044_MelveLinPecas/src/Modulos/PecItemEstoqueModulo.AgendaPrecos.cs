/*
 * Handles stock-item work for parts. It creates a branch-level stock row with the branch's default
 * location and zeroed counters. It reads and saves price-schedule jobs filed under menu 89110 and
 * button "btnGeraAgen". It updates and queries PEC_ITEM_ESTOQUE and checks whether part reports
 * must be blocked for companies lacking classification. It also matches item codes against
 * barcodes and marks conference items. Instance methods run parameterized SQL through the
 * inherited DbContext, and optional transactions are passed on so callers can group writes. The
 * static schedule methods build their own GerAgendamentoBaseModulo with a null context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.IdentityModel.Tokens;



namespace MelveLin.Pecas.Modulos;

public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
{
	/// <summary>
	/// Builds a PecItemRevendaModel for one stock item at one branch and inserts it. Location comes
	/// from the branch default, ABC/XYZ class is 'N', status is 'A', and every quantity, cost and
	/// demand counter is zero. Date fields not yet reached get a fixed 1900-01-01 UTC value, while
	/// DtaUltAlteracao takes the local DateTime.Now.
	/// </summary>
	public void IncluirItemNaPecRevenda(int itemEstoque, int empresa, int revenda, IDbTransaction transaction = null)
	{
		// The five location fields below are read from this result, so the branch must have
		// default location parameters for the object initializer to succeed.
		PecParametroLocacaoDefault locacaoRevendaDefault = pecParametroModulo.ObterLocacaoDefault(empresa, revenda);
		PecItemRevendaModel item = new PecItemRevendaModel
		{
			ItemEstoque = itemEstoque,
			Empresa = empresa,
			Revenda = revenda,
			ClassAbc = 'N',
			ClassXyz = 'N',
			LocacaoZona = locacaoRevendaDefault.LocacaoZonaDefault,
			LocacaoRua = locacaoRevendaDefault.LocacaoRuaDefault,
			LocacaoEstante = locacaoRevendaDefault.LocacaoEstanteDefault,
			LocacaoPrateleira = locacaoRevendaDefault.LocacaoPrateleiraDefault,
			LocacaoNumero = locacaoRevendaDefault.LocacaoNumeroDefault,
			DtaSaida = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc),
			DtaUltEntrada = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc),
			QtdUltEntrada = 0,
			CusUltEntrada = 0.0m,
			DtaUltCompra = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc),
			QtdUltCompra = 0,
			CusUltCompra = 0.0m,
			DemandaMes = 0,
			DemandaMedia = 0,
			DemandaAjustada = 0,
			DemandaBalcao = 0,
			DemandaOficina = 0,
			DemandaTelemark = 0,
			OcorrenciaVendas = 0,
			ValEstoque = 0.0m,
			QtdContabil = 0.0,
			QtdPedida = 0.0,
			QtdResOficina = 0.0,
			QtdNegociacao = 0.0,
			QtdAlocada = 0.0,
			QtdOrcada = 0.0,
			QtdLitigio = 0.0,
			QtdTransito = 0.0,
			QtdTerceiros = 0.0,
			QtdConferencia = 0.0,
			QtdFabricacao = 0.0,
			QtdComprometida = 0.0,
			QtdBoutique = 0.0,
			QtdNegociacaoBoutique = 0.0,
			QtdOrdem = 0,
			ValEstMoeda1 = 0,
			ValEstMoeda2 = 0,
			ValEstMoeda3 = 0,
			BaseIcmsRetido = 0,
			SituacaoItem = 'A',
			TipoBloqueio = 'N',
			TipoPrimEntrada = 'N',
			TipoFabricacao = 'N',
			OrdemTransacao = 1,
			DtaUltAlteracao = DateTime.Now,
			DtaPrimEntrada = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)
		};
		// The insert module is built on this module's DbContext, and the caller's transaction is
		// passed through, so the new row commits or rolls back with the caller's other writes.
		PecItemRevendaModulo pecModulo = new PecItemRevendaModulo(base.DbContext);
		pecModulo.CriaRegistroPecItemRevenda(item, null, transaction);
	}

	/// <summary>
	/// Loads the schedules registered under menu 89110 and button "btnGeraAgen", the same pair that
	/// GravarAgendaProcesso stamps on saved schedules. Each one is wrapped in a
	/// PecAgendaPrecosModel, keeping the order returned.
	/// </summary>
	public static List<PecAgendaPrecosModel> ObterListaAgendaProcessos()
	{
		List<GerAgendamentoModel> lstProcessos = new GerAgendamentoBaseModulo(null).ObterAgendamentos(89110, null, "btnGeraAgen");
		List<PecAgendaPrecosModel> agendasPecas = new List<PecAgendaPrecosModel>();
		foreach (GerAgendamentoModel processo in lstProcessos)
		{
			PecAgendaPrecosModel ageFatura = new PecAgendaPrecosModel(processo);
			agendasPecas.Add(ageFatura);
		}
		return agendasPecas;
	}

	/// <summary>
	/// Saves a price schedule with menu, button, panel and form fixed, so it shows up again in
	/// ObterListaAgendaProcessos. The filter parameters are stored as JSON configuration, along
	/// with the message body text.
	/// </summary>
	public static string GravarAgendaProcesso(PecAgendaPrecosModel parametros, bool forcarAlteracaoDoMetodo)
	{
		GerAgendamentoBaseModulo modulo = new GerAgendamentoBaseModulo(null);
		GerAgendamentoModel agendamento = new GerAgendamentoModel(parametros);
		agendamento.Menu = 89110;
		agendamento.Botao = "btnGeraAgen";
		agendamento.Panel = "tabFiltro";
		agendamento.Formulario = "MelveLin.Pecas.Modulos.PecItemEstoqueModulo";
		GerAgendamentoModel agendamentoModel = agendamento;
		agendamentoModel.SetConfiguracaoJson(parametros.ParametrosFiltro);
		agendamentoModel.SetCorpoMensagem(parametros.TextoParaCorpoDaMensagem);
		// Passing forcarAlteracaoDoMetodo = true skips the check below, so a caller can resend the
		// same request after the user confirms.
		if (!forcarAlteracaoDoMetodo)
		{
			// A schedule with no Contador is new and has no stored button to compare against.
			int? contador = parametros.Contador;
			if (contador.HasValue)
			{
				string botao = modulo.ObterBotao(89110, parametros.Contador.Value);
				// Only a stored, non-empty button that differs from "btnGeraAgen" triggers the
				// question. An empty result lets the save go ahead.
				if (!botao.IsNullOrEmpty() && botao != "btnGeraAgen")
				{
					BeltaroDialogConfirmationModel complemento = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?", null, null, null, null, null, null);
					// The exception carries code 208 and a yes/no dialog model instead of saving,
					// so nothing is written until the call is repeated with the force flag.
					throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", complemento);
				}
			}
		}
		return modulo.GravaAgendamento(agendamentoModel);
	}

	/// <summary>
	/// Sets three code columns on the item matched by company and public item code. It runs inside
	/// the given transaction when one is passed. The affected-row count is not checked, so a code
	/// with no match updates nothing without an error.
	/// </summary>
	public void AtualizarItemEstoque(int empresa, string itemEstoquePub, string sistCodificacaoMb, string codReferenciaRennotia, string itemDeFabrica, IDbTransaction transaction = null)
	{
		string sql = @"UPDATE PEC_ITEM_ESTOQUE 
                             SET SIST_CODIFICACAO_MB = :sistCodificacaoMb
                               , ITEM_DE_FABRICA = :itemDeFabrica
                               , COD_REFERENCIA_RENNOTIA = :codReferenciaRennotia
                          WHERE EMPRESA = :empresa
                            AND ITEM_ESTOQUE_PUB = :itemEstoquePub";
		base.DbContext.Execute(sql, new
		{
			empresa = empresa,
			itemEstoquePub = itemEstoquePub,
			sistCodificacaoMb = sistCodificacaoMb,
			itemDeFabrica = itemDeFabrica,
			codReferenciaRennotia = codReferenciaRennotia
		}, transaction);
	}

	/// <summary>
	/// Same as AtualizarItemEstoque but leaves COD_REFERENCIA_RENNOTIA untouched.
	/// </summary>
	public void AtualizarItemEstoqueAlternativo(int empresa, string itemEstoquePub, string sistCodificacaoMb, string itemDeFabrica, IDbTransaction transaction = null)
	{
		// The WHERE clause matches on the public code, so every row of the company carrying that
		// code gets the two new values.
		string sql = @"UPDATE PEC_ITEM_ESTOQUE 
                              SET SIST_CODIFICACAO_MB = :sistCodificacaoMb
								, ITEM_DE_FABRICA = :itemDeFabrica
                            WHERE EMPRESA = :empresa
							  AND ITEM_ESTOQUE_PUB = :itemEstoquePub";
		base.DbContext.Execute(sql, new
		{
			empresa = empresa,
			itemEstoquePub = itemEstoquePub,
			sistCodificacaoMb = sistCodificacaoMb,
			itemDeFabrica = itemDeFabrica
		}, transaction);
	}

	/// <summary>
	/// Throws a BeltaroException when any selected company/branch lacks classification up to
	/// dataFim. Otherwise it returns without side effects.
	/// </summary>
	public void BloqueiaRelPecas(int empresa, DateTime dataFim, string revendaRel, string tipoRel)
	{
		string erroBloqueioPecas = "";
		// For report type "B" the cutoff moves one month ahead. For example, 31 January becomes 28
		// or 29 February, since AddMonths clamps to the month's last day.
		if (tipoRel == "B")
		{
			dataFim = dataFim.AddMonths(1);
		}
		StringBuilder revConsulta = ConstroiConsultaRelacaoRevendas(revendaRel, empresa);
		List<PecParametroModel> pecParametros = RetornaConsultaRelacaoPecas(tipoRel, empresa, revConsulta);
		string erroBloqueioPorEmpresasSemClassificacao = pecItemEstoqueFuncoes.VerificarEmpresasSemClassificacao(dataFim, pecParametros);
		erroBloqueioPecas = pecItemEstoqueFuncoes.ConcatenaMensagemErroBloqueioPecas(erroBloqueioPecas, erroBloqueioPorEmpresasSemClassificacao, dataFim, tipoRel);
		// The throw depends on the classification check alone, while the message thrown is the
		// concatenated text built just above.
		if (!erroBloqueioPorEmpresasSemClassificacao.IsNullOrEmpty())
		{
			throw new BeltaroException(erroBloqueioPecas);
		}
	}

	/// <summary>
	/// Turns a branch list into "empresa.revenda" pairs for the IN-clause helper. Input that
	/// already contains a '.' is taken as pairs and copied as is. Otherwise, for empresa 3, "1,,2"
	/// becomes "3.1,3.2". Spaces are kept, so "1, 2" gives "3.1,3. 2". A null revendaRel throws on
	/// Contains, and an empty one yields an empty builder.
	/// </summary>
	private StringBuilder ConstroiConsultaRelacaoRevendas(string revendaRel, int empresa)
	{
		StringBuilder revConsulta = new StringBuilder();
		if (!revendaRel.Contains('.'))
		{
			StringBuilder numeroDaRevenda = new StringBuilder();
			string virgula = "";
			foreach (char item in revendaRel)
			{
				switch (item)
				{
				case ',':
					// Empty pieces from leading or doubled commas are skipped, so no "empresa."
					// pair without a branch is produced.
					if (numeroDaRevenda.Length > 0)
					{
						revConsulta.Append(virgula);
						revConsulta.Append($"{empresa}.{numeroDaRevenda}");
						numeroDaRevenda.Clear();
						// The separator is set only after the first pair is written, which keeps
						// the list free of a leading comma.
						virgula = ",";
					}
					break;
				default:
					numeroDaRevenda.Append(item);
					break;
				}
			}
			// Flushes the last number, which has no comma after it.
			if (numeroDaRevenda.Length > 0)
			{
				revConsulta.Append(virgula);
				revConsulta.Append($"{empresa}.{numeroDaRevenda}");
			}
		}
		else
		{
			revConsulta.Append(revendaRel);
		}
		return revConsulta;
	}

	private List<PecParametroModel> RetornaConsultaRelacaoPecas(string tipoRel, int empresa, StringBuilder revConsulta)
	{
		// The text ends in "WHERE ", so each branch below must append a complete condition.
		string sql = "SELECT  EMPRESA Empresa,\r\n                                    REVENDA Revenda,\r\n                                    DATA_ENCERRAMENTO DataEncerramento\r\n                            FROM    PEC_PARAMETRO WHERE ";
		// Type "A" reads every branch of the company and ignores revConsulta.
		if (tipoRel == "A")
		{
			return base.DbContext.ObterLista<PecParametroModel>(sql + "EMPRESA = :Empresa", new
			{
				Empresa = empresa
			}, null);
		}
		// Other types filter by the explicit company/branch pairs, with the helper supplying both
		// the SQL fragment and its parameters.
		SqlEmpresaRevendaResult sqlIn = CNPUtils.GetSqlInClauseEmpresaRevenda(revConsulta.ToString(), "EMPRESA", "REVENDA");
		return base.DbContext.ObterLista<PecParametroModel>(sql + sqlIn.Command, sqlIn.Parameter, null);
	}

	/// <summary>
	/// Normalizes a scanned code. Null or empty input returns "", and codes of 20 characters or
	/// fewer come back unchanged. A longer code loses up to three leading letters or spaces, then a
	/// trailing five digits, comma and digits, and then all spaces. For example, "AB
	/// 1234567890123456 12345,67" becomes "1234567890123456".
	/// </summary>
	private static string SubstringCodBarras(string codigo)
	{
		if (codigo.IsNullOrEmpty())
		{
			return "";
		}
		if (codigo.Length > 20)
		{
			// Each Regex.Replace has a 100 ms timeout and throws RegexMatchTimeoutException if it
			// is exceeded.
			codigo = Regex.Replace(codigo, "^[A-Z ]{1,3}", "", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100.0)).Trim();
			codigo = Regex.Replace(codigo, "\\d{5},\\d*$", "", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100.0)).Replace(" ", "").Trim();
		}
		return codigo;
	}

	/// <summary>
	/// Returns true or throws; it never returns false. An exact match succeeds at once. Otherwise
	/// both codes are normalized by SubstringCodBarras and compared. codEntrada must not be null,
	/// since Equals is called on it.
	/// </summary>
	public static bool ComparaCodItemCodBarraSemLetra(string codEntrada, string codBarra)
	{
		if (codEntrada.Equals(codBarra))
		{
			return true;
		}
		// A null barcode is replaced by the item code, so both normalize to the same text and the
		// check passes.
		codBarra = codBarra ?? codEntrada;
		string codigoItemSubstringTratada = SubstringCodBarras(codEntrada);
		string codigoBarraSubstringTratada = SubstringCodBarras(codBarra);
		if (codigoItemSubstringTratada.Equals(codigoBarraSubstringTratada))
		{
			return true;
		}
		throw new BeltaroException("Item/Código de Barras não encontrado!");
	}

	/// <summary>
	/// Loads one invoice movement line with its stock item, public-item relation and branch
	/// location/ABC data. The filter values come from the matching properties of registro: Empresa,
	/// Revenda, NotaFiscal, Serie, TipoTransacao, Contador and Ordem. The inner joins mean a line
	/// missing any related row returns no record.
	/// </summary>
	public RegistroCompletoModel ObterRegistroCompleto(ItenConferidoModel registro)
	{
		string sql = " SELECT  FMI.EMPRESA Empresa,\r\n                            FMI.REVENDA Revenda,\r\n                            FMI.CONTADOR Contador,\r\n                            FMI.ORDEM Ordem,\r\n                            TBR.ITEM_PUBLICO,\r\n                            FMI.CAIXA_ENTREGA caixa,\r\n                            FMI.VAL_IPI ValIPI,\r\n                            FMI.VAL_TOTAL_REAL_ITEM ValorMercadorias,\r\n                            FMI.VAL_TOTAL_NOTA_ITEM ValorTotal,\r\n                            FMI.SERIE_NOTA_FISCAL Serie,\r\n                            FMI.NUMERO_NOTA_FISCAL NotaFiscal,\r\n                            IE.ITEM_ESTOQUE_PUB CodigoItem,\r\n                            IE.ITEM_EDICAO EdicaoItem,\r\n                            FMI.QTD_CONFERIDA QtdConferida,\r\n                            FMI.TIPO_TRANSACAO TipoTransacao,\r\n                            FMI.CAIXA_ENTREGA Caixa,\r\n                            FMI.CONFERENCIA Conferencia,\r\n                            FMI.ID_EVENTO_HYU IdEventoHyu,\r\n                            FMI.DOCUMENT_ID_HYU DocumentIdHyu,\r\n                            FMI.PEDIDO Pedido,\r\n                            FMI.QUANTIDADE Quantidade,\r\n                            IE.DES_ITEM_ESTOQUE DescricaoItem,\r\n                            IE.ITEM_ESTOQUE ItemEstoque,\r\n                            IE.ITEM_ESTOQUE_PUB ItemEstoquePub,\r\n                            IR.LOCACAO_ZONA LocacaoZona,\r\n                            IR.LOCACAO_RUA LocacaoRua,\r\n                            IR.LOCACAO_ESTANTE LocacaoEstante,\r\n                            IR.LOCACAO_PRATELEIRA LocacaoPrateleira,\r\n                            IR.LOCACAO_NUMERO LocacaoNumero,\r\n                            IR.LOCACAO_ZONA_A LocacaoZonaA,\r\n                            IR.LOCACAO_RUA_A LocacaoRuaA,\r\n                            IR.LOCACAO_ESTANTE_A LocacaoEstanteA,\r\n                            IR.LOCACAO_PRATELEIRA_A LocacaoPrateleiraA,\r\n                            IR.LOCACAO_NUMERO_A LocacaoNumeroA,\r\n                            IR.CLASS_ABC ClassAbc\r\n                    FROM    FAT_MOVIMENTO_ITEM FMI\r\n                    INNER   JOIN PEC_ITEM_RELACAO TBR\r\n                    ON      FMI.EMPRESA = TBR.EMPRESA\r\n                    AND     FMI.ITEM_ESTOQUE = TBR.ITEM_PUBLICO\r\n                    AND     FMI.EMPRESA = TBR.EMPRESA\r\n                    INNER   JOIN PEC_ITEM_ESTOQUE IE\r\n                    ON      TBR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE\r\n                    AND     TBR.EMPRESA = IE.EMPRESA\r\n                    INNER   JOIN PEC_ITEM_REVENDA IR\r\n                    ON      IR.EMPRESA = FMI.EMPRESA\r\n                    AND     IR.REVENDA = FMI.REVENDA\r\n                    AND     IR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE\r\n                    WHERE   FMI.EMPRESA =:Empresa\r\n                    AND     FMI.REVENDA =:Revenda\r\n                    AND     FMI.NUMERO_NOTA_FISCAL = :NotaFiscal\r\n                    AND     FMI.SERIE_NOTA_FISCAL =:Serie\r\n                    AND     FMI.TIPO_TRANSACAO = :TipoTransacao\r\n                    AND     FMI.CONTADOR =:Contador\r\n                    AND     FMI.ORDEM =:Ordem";
		return base.DbContext.Obter<RegistroCompletoModel>(sql, registro);
	}

	/// <summary>
	/// Marks every item flagged Conferencia = "S" as conferred, with QtdConferida set from
	/// QuantidadeNf. The same model is mutated and returned.
	/// </summary>
	public ConfereItensModel ConfereItens(ConfereItensModel itens)
	{
		if (itens.ItensEmConferencia.IsNullOrEmpty())
		{
			throw new BeltaroException("Não há itens para conferir.");
		}
		List<ItemEmConferenciaModel> itensEmConferencia = itens.ItensEmConferencia.FindAll((ItemEmConferenciaModel x) => !x.Conferencia.IsNullOrEmpty() && x.Conferencia.Equals("S"));
		if (itensEmConferencia.IsNullOrEmpty())
		{
			// With exactly one item, the message names its public code. With several, a generic
			// message is used.
			if (itens.ItensEmConferencia.Count == 1)
			{
				throw new BeltaroException($"[Erro 2294] Item [{itens.ItensEmConferencia[0].ItemEstoquePub}] não está em conferência.");
			}
			throw new BeltaroException("Não há itens em conferência.");
		}
		foreach (ItemEmConferenciaModel itemEmConferencia in itensEmConferencia)
		{
			itemEmConferencia.QtdConferida = itemEmConferencia.QuantidadeNf;
			itemEmConferencia.Conferido = "S";
		}
		// The list is replaced by the filtered subset, so items not in conference are dropped from
		// the returned model.
		itens.ItensEmConferencia = itensEmConferencia;
		return itens;
	}

	/// <summary>
	/// A null maximum-discount percentage becomes 0.0.
	/// </summary>
	public double BuscaPercentualDescontoMaximoPermitido(int empresa, int codigoEstoque)
	{
		string sql = "SELECT PER_DESCONTO_MAXIMO_PERMITIDO FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :empresa AND ITEM_ESTOQUE = :codigoEstoque ";
		return base.DbContext.ObterScalar<double?>(sql, new
		{
			empresa = empresa,
			codigoEstoque = codigoEstoque
		}, null).GetValueOrDefault(0.0);
	}

	public RetornaDesItemEstoque RetornaItemEstoqueDescricao(int empresa, int? itemEstoque, IDbTransaction transaction = null)
	{
		// itemEstoque is nullable and is bound as is.
		return base.DbContext.Obter<RetornaDesItemEstoque>("select ITEM_ESTOQUE as ItemEstoque,\r\n                                               DES_ITEM_ESTOQUE as DesItemEstoque\r\n                                          from Pec_Item_Estoque \r\n                                         where EMPRESA = :empresa\r\n                                           and ITEM_ESTOQUE = :itemEstoque", new
		{
			empresa = empresa,
			itemEstoque = itemEstoque
		}, transaction);
	}

	public RetornaCategoriaTipo IdentificaCategoriaTipo(int empresa, int itemEstoque)
	{
		// The inner join on category means an item without a matching category returns no row. The
		// left join leaves TipoCategoria null when no fiscal class matches both position and NCM
		// segment.
		return base.DbContext.Obter<RetornaCategoriaTipo>("select PEC.IDENTIFICACAO as Identificacao,\r\n                                PCF.TIPO_CATEGORIA as TipoCategoria\r\n                           from PEC_ITEM_ESTOQUE PIE\r\n                          inner join PEC_CATEGORIA PEC on (PEC.EMPRESA = PIE.EMPRESA and PIE.CATEGORIA = PEC.CATEGORIA)\r\n                           left outer join PEC_CLASS_FISCAL PCF on (PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL and PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM)\r\n                          where PIE.EMPRESA = :empresa\r\n                            and PIE.ITEM_ESTOQUE = :itemEstoque", new
		{
			empresa = empresa,
			itemEstoque = itemEstoque
		});
	}

	public ObterDadosAtualizacaoValorOriginalResponseModel ObterDadosAtualizacaoValorOriginal(ObterDadosAtualizacaoValorOriginalRequestModel pFiltro, DbTransaction transaction = null)
	{
		string sql = "SELECT ITEM_ESTOQUE ItemEstoque, \r\n                                DES_ITEM_ESTOQUE DesItemEstoque, \r\n                                PRECO_PUBLICO_ATUAL PrecoPublicoAtual, \r\n                                PRECO_A_VISTA PrecoAVista, \r\n                                PRECO_GARANTIA PrecoGarantia\r\n                            FROM PEC_ITEM_ESTOQUE\r\n                            WHERE EMPRESA = :Empresa\r\n\t\t\t\t\t\t\t  AND ITEM_ESTOQUE_PUB = :ItemEstoquePub";
		return base.DbContext.Obter<ObterDadosAtualizacaoValorOriginalResponseModel>(sql, pFiltro, transaction);
	}

	public RetornaTributacaoPecaModel RetornaTributacaoPeca(int empresa, int itemEstoque)
	{
		// coalesce makes CodigoTributacaoBonif fall back to CODIGO_TRIBUTACAO_S when the bonus tax
		// code is null.
		string sql = "select CODIGO_TRIBUTACAO_S CodigoTributacaoS, \r\n                               POSICAO_FISCAL PosicaoFiscal,  \r\n                               coalesce(CODIGO_TRIBUTACAO_BONIF, CODIGO_TRIBUTACAO_S) CodigoTributacaoBonif\r\n                          from PEC_ITEM_ESTOQUE \r\n                         where EMPRESA = :empresa\r\n                           and ITEM_ESTOQUE = :itemEstoque ";
		return base.DbContext.Obter<RetornaTributacaoPecaModel>(sql, new
		{
			empresa = empresa,
			itemEstoque = itemEstoque
		});
	}

	public RetornaIdentificacaoTipoCategoriaModel RetornaIdentificacaoTipoCategoria(int empresa, int itemEstoque)
	{
		// Same joins as IdentificaCategoriaTipo, mapped to a different result model.
		string sql = @"select PEC.IDENTIFICACAO Identificacao, PCF.TIPO_CATEGORIA TipoCategoria 
                                            from PEC_ITEM_ESTOQUE PIE 
                                                 inner join  PEC_CATEGORIA PEC 
                                                          on (PEC.EMPRESA  = PIE.EMPRESA 
                                                          and PIE.CATEGORIA = PEC.CATEGORIA )
                                                 left outer join PEC_CLASS_FISCAL PCF 
                                                               on (PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL 
                                                               and PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM) 
                                           where PIE.EMPRESA = :empresa
                                             and PIE.ITEM_ESTOQUE = :itemEstoque ";
		return base.DbContext.Obter<RetornaIdentificacaoTipoCategoriaModel>(sql, new
		{
			empresa = empresa,
			itemEstoque = itemEstoque
		});
	}

	public List<RetornaPecasCadastradasNoServico> RetornaPecasCadastradasNoServico(int empresa, int servico)
	{
		// Lists the parts registered for a service, joined to stock for code, description and
		// unit. ValUnitario is a constant 0 in every row.
		string sql = @"SELECT 
                                            OPS.EMPRESA Empresa, 
                                            OPS.SERVICO Servico, 
                                            OPS.ITEM_ESTOQUE ItemEstoque, 
                                            OPS.QUANTIDADE Quantidade, 
                                            PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                                            PIE.DES_ITEM_ESTOQUE DesItemEstoque, 
                                            PIE.UNIDADE_MEDIDA UnidadeMedida, 
                                            CAST('0' AS INTEGER) AS ValUnitario
                                        FROM 
                                            OFI_PECA_SERVICO OPS,
                                            PEC_ITEM_ESTOQUE PIE
                                        WHERE 
                                            OPS.EMPRESA = :empresa 
                                            AND OPS.SERVICO = :servico 
                                            AND PIE.EMPRESA = OPS.EMPRESA 
                                            AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE";
		return base.DbContext.ObterLista<RetornaPecasCadastradasNoServico>(sql, new
		{
			empresa = empresa,
			servico = servico
		});
	}

	public List<PecItemEstoqueEstoquePecasModel> ObterListaItemEstoqueEstoquePecas(int empresa, int revenda)
	{
		// The implicit inner joins return only items that have a row at the branch, a discount
		// group in the company and a known unit of measure. Disponivel is the branch's accounting
		// quantity.
		string sql = "SELECT\r\n\t                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,\r\n\t                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,\r\n\t                                PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,\r\n\t                                REV.QTD_CONTABIL Disponivel,\r\n\t                                MED.DES_UNIDADE_MEDIDA UnidadeMedida,\r\n\t                                GRP.PCT_DESCONTO PctDesconto\r\n                                FROM\r\n\t                                PEC_ITEM_ESTOQUE PIE,\r\n\t                                PEC_ITEM_REVENDA REV,\r\n\t                                PEC_GRUPO_DESCONTO GRP,\r\n\t                                PEC_UNIDADE_MEDIDA MED\r\n                                WHERE\r\n\t                                PIE.EMPRESA = :Empresa\r\n\t                                AND REV.REVENDA = :Revenda\r\n\t                                AND REV.EMPRESA = PIE.EMPRESA\r\n\t                                AND GRP.EMPRESA = PIE.EMPRESA\r\n\t                                AND MED.UNIDADE_MEDIDA = PIE.UNIDADE_MEDIDA\r\n\t                                AND GRP.GRUPO_DESCONTO = PIE.GRUPO_DESCONTO\r\n\t                                AND REV.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE";
		return base.DbContext.ObterLista<PecItemEstoqueEstoquePecasModel>(sql, new
		{
			Empresa = empresa,
			Revenda = revenda
		});
	}

	public int ObterCategoriaPeca(int Empresa, int ItemEstoque, DbTransaction transaction)
	{
		// Reads the item's category number as a scalar int.
		StringBuilder sSQL = new StringBuilder();
		sSQL.Append(" select CATEGORIA Categoria");
		sSQL.Append(" from PEC_ITEM_ESTOQUE ");
		sSQL.Append(" where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque");
		return base.DbContext.ObterScalar<int>(sSQL.ToString(), new
		{
			Empresa = Empresa,
			ItemEstoque = ItemEstoque
		});
	}

	public string ObterSistCodificaoRennotia(int empresa, string itemEstoquePub)
	{
		// Returns only SIST_CODIFICACAO_MB for the item matched by company and public code.
		string sql = @"Select SIST_CODIFICACAO_MB
                          from PEC_ITEM_ESTOQUE
                         where EMPRESA = :empresa
                           and ITEM_ESTOQUE_PUB = :itemEstoquePub";
		return base.DbContext.Obter<string>(sql, new
		{
			empresa = empresa,
			itemEstoquePub = itemEstoquePub
		});
	}

	/// <summary>
	/// The concatenated prefix is used only for branch brand "RENNOTIA" with considerarPrefixoItem set.
	/// Otherwise only ITEM_EDICAO is returned.
	/// </summary>
	public string ObterSistCodificaoRennotia(int empresa, int itemEstoque, string marcaRevenda, bool considerarPrefixoItem)
	{
		string sql = "Select ";
		// The brand is compared exactly, including case. With the prefix, a codification "AB" and
		// an edition "123" give "AB123".
		if (marcaRevenda == "RENNOTIA" && considerarPrefixoItem)
		{
			sql += "concat(SIST_CODIFICACAO_MB,ITEM_EDICAO)";
		}
		else
		{
			sql += "ITEM_EDICAO";
		}
		sql += " from PEC_ITEM_ESTOQUE\r\n                     where EMPRESA = :empresa\r\n                       and ITEM_ESTOQUE = :itemEstoque";
		return base.DbContext.Obter<string>(sql, new
		{
			empresa = empresa,
			itemEstoque = itemEstoque
		});
	}
}
