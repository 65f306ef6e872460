/*
 * Builds an XLS report with one row per CAC_FICHA record that passes the request's filters.
 * GeraPlanilhaExcel first checks the request. Sintetico then loads the rows through
 * SinteticoCarregarDados and has Cabecalho, SinteticoCabecalhoColunas and SinteticoLinhas append
 * positioned cells: the title block from row 1, the column titles on row 9 and the data from row
 * 10. CarregaPlanilhaExcel turns those cells into the file. The summary query and the per-ficha
 * analytic loaders share one WHERE clause from MontaFiltrosSql, built from the branches, family,
 * interest and occurrence in the request. The dialect name read once in the constructor chooses
 * the Oracle or SQL Server forms of date literals, row limits and time differences.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.CRM;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
	/// <summary>
	/// Report module built on BaseModulo, from which it reads ConexaoDat for the dialect; every
	/// query in the class goes through DbContext.ObterLista or DbContext.ObterScalar.
	/// </summary>
	public class AtendimentoAoClienteReport : BaseModulo
	{
		#region Propriedades

		/// <summary>
		/// Dialect name copied from the connection settings. The code compares it with the literals
		/// "ORACLE" and "SQLSERVER" and passes it to DataHoraPSql so date literals match the same
		/// database. The Oracle branches use ROWNUM and EXTRACT where the other dialect gets top 1
		/// and DATEDIFF.
		/// </summary>
		private string BancoDados { get; set; }

		#endregion

		#region Construtores

		/// <summary>
		/// Reads the dialect once, so an instance keeps the value it saw at construction for every
		/// later query it builds.
		/// </summary>
		public AtendimentoAoClienteReport()
		{
			BancoDados = base.ConexaoDat.BancoDados;
		}

		#endregion

		#region Consultas

		/// <summary>
		/// Option list for the occurrence filter. Codes 0 to 4 are the ones ValidarFiltros,
		/// MontaFiltrosSql and Ocorrencia switch on, and the texts match those Ocorrencia returns,
		/// so a new entry here needs a matching case in each of them.
		/// </summary>
		public List<AtendimentoAoClienteOcorrenciaResult> ObterOcorrencias()
		{
			return new List<AtendimentoAoClienteOcorrenciaResult>()
			{
				new AtendimentoAoClienteOcorrenciaResult(0, "ABERTURA DA FICHA"),
				new AtendimentoAoClienteOcorrenciaResult(1, "FLUXO E PASSAGEM"),
				new AtendimentoAoClienteOcorrenciaResult(2, "VENDA PERDIDA"),
				new AtendimentoAoClienteOcorrenciaResult(3, "VENDA REALIZADA"),
				new AtendimentoAoClienteOcorrenciaResult(4, "FICHAS EM ABERTO")
			};
		}

		/// <summary>
		/// Turns an occurrence code into the text Cabecalho prints in the header; a code outside
		/// 0–4 yields an empty string, so the header line then reads only "Ocorrência: ".
		/// </summary>
		private string Ocorrencia(int Ocorrencia)
		{
			string Descricao = "";

			switch (Ocorrencia)
			{
				case 0:
					Descricao = "ABERTURA DA FICHA";
					break;
				case 1:
					Descricao = "FLUXO E PASSAGEM";
					break;
				case 2:
					Descricao = "VENDA PERDIDA";
					break;
				case 3:
					Descricao = "VENDA REALIZADA";
					break;
				// Code 4 is the only occurrence for which ValidarFiltros skips the period checks
				// and Cabecalho leaves out the period line.
				case 4:
					Descricao = "FICHAS EM ABERTO";
					break;
			}

			return Descricao;
		}

		public List<AtendimentoAoClienteInteresseResult> ObterInteresses(string descricaoTodos = "TODOS")
		{
			return new List<AtendimentoAoClienteInteresseResult>()
			{
				new AtendimentoAoClienteInteresseResult(-1, descricaoTodos),
				new AtendimentoAoClienteInteresseResult(0, "NOVO"),
				new AtendimentoAoClienteInteresseResult(1, "USADO"),
				new AtendimentoAoClienteInteresseResult(2, "VENDA DIRETA")
			};
		}

		/// <summary>
		/// Static counterpart used by Cabecalho to print the chosen interest; any code other than
		/// -1, 0, 1 or 2 returns an empty string.
		/// </summary>
		public static string Interesse(int Interesse)
		{
			string Descricao = "";

			switch (Interesse)
			{
				case -1:
					Descricao = "TODOS";
					break;
				case 0:
					Descricao = "NOVO";
					break;
				case 1:
					Descricao = "USADO";
					break;
				// Code 2 is filtered in MontaFiltrosSql as NOVO_USADO = 'C', while the summary
				// query's Interesse column prints "VENDA DIRETA" for every stored value other than
				// 'N' and 'U'.
				case 2:
					Descricao = "VENDA DIRETA";
					break;
			}

			return Descricao;
		}

		#endregion

		#region Operações

		/// <summary>
		/// Returns the company/branch pairs linked to a user. UsuariosModulo only supplies the
		/// query text, and DbContext runs it and maps each row onto EmpresaRevendaResult.
		/// </summary>
		public List<EmpresaRevendaResult> ObterEmpresaRevendaUsuario(int Usuario)
		{
			var usuariosModulo = new UsuariosModulo();
			var Query = usuariosModulo.BuscaEmpresaRevendaUsuario(Usuario, true);

			return DbContext.ObterLista<EmpresaRevendaResult>(Query);
		}

		/// <summary>
		/// Entry point for the spreadsheet download. It checks the filters, builds the cells and
		/// returns what CarregaPlanilhaExcel.GerarArquivo produces, together with a generated file
		/// name. An empty result stops it with a BeltaroException from Sintetico before any file is
		/// built.
		/// </summary>
		public RetornaPlanilhaExcel GeraPlanilhaExcel(AtendimentoAoClienteRequest Filtros)
		{
			var retorno = new RetornaPlanilhaExcel();
			// Must run before Sintetico. For every occurrence except 4 the queries call
			// DataIni.Value and DataFim.Value, and Cabecalho splits EmpresaRevenda on '.' and
			// reads both halves, so both depend on the checks made here.
			ValidarFiltros(Filtros);

			// The timestamp is day, month, year, hour, minute and second with no separators (14
			// digits), so two reports generated within the same second get the same name. The .xls
			// extension matches the XLS format chosen in Sintetico.
			retorno.nomeArquivo = "AtendimentoAoCliente_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".xls";

			#region Montando o Arquivo

			// The summary (sintético) layout is the one written to the file on this path.
			var planilha = Sintetico(Filtros);

			var auxiliar = new CarregaPlanilhaExcel();
			retorno.arquivoExcel = auxiliar.GerarArquivo(planilha, false);

			#endregion

			return retorno;
		}

		/// <summary>
		/// Loads the summary rows, refuses an empty result, then appends three blocks of cells into
		/// one list. Each cell carries its own row and column, set by the block that created it.
		/// The blocks stay apart because the header uses rows 1–7 at most, the titles row 9 and the
		/// data rows 10 onward.
		/// </summary>
		private PlanilhaExcel Sintetico(AtendimentoAoClienteRequest Filtros)
		{
			var dados = SinteticoCarregarDados(Filtros);

			// A null or empty list aborts with HTTP 412 (PreconditionFailed), the status
			// ValidarFiltros also uses, so callers get one kind of error both for bad filters and
			// for no data.
			if (dados.Sintetico is null || dados.Sintetico.Count <= 0)
				throw new BeltaroException("Não foram encontrados registros para esta data!", null, (int)System.Net.HttpStatusCode.PreconditionFailed, "");

			var celulas = new List<InformacaoPlanilha>();

			// The list is passed by ref, but these methods only append to it; the caller's list is
			// the one that gets filled.
			Cabecalho(ref celulas, Filtros);
			SinteticoCabecalhoColunas(ref celulas);
			SinteticoLinhas(ref celulas, dados);

			// The whole report goes onto a single sheet named Plan1 in the XLS format.
			return new PlanilhaExcel(ExcelFileExtension.XLS, new PlanilhaModel("Plan1", celulas));
		}

		private void Analitico(AtendimentoAoClienteRequest Filtros)
		{
			var dados = AnaliticoCarregarDados(Filtros);
		}

		#endregion

		#region Funções

		/// <summary>
		/// Collects every problem into one ExceptionList and raises once at the end with HTTP 412,
		/// so the user sees all messages together instead of only the first.
		/// </summary>
		public void ValidarFiltros(AtendimentoAoClienteRequest Filtros)
		{
			var retorno = new ExceptionList();

			// Occurrence 4 selects fichas by temperature alone and MontaFiltrosSql adds no date
			// condition for it, so the period is optional only there.
			if (Filtros.Ocorrencia != 4)
			{
				// Both ends are required; a missing end is reported even when the checks below
				// also add messages.
				if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
					retorno.AddMessage("Período deve ser informado por completo.");

				// GetValueOrDefault turns a missing date into DateTime.MinValue, so these
				// comparisons never throw. With no start date this test is false and only the
				// completeness message appears. The comparison is by calendar day, so a start date
				// of today passes.
				if (Filtros.DataIni.GetValueOrDefault().Date > DateTime.Now.Date)
					retorno.AddMessage("Data de início não pode ser maior que a data atual.");

				// With a start date but no end date, DataFim becomes DateTime.MinValue, which is
				// earlier than any start, so this message is added alongside the completeness one.
				// Equal days are accepted and give a one-day period.
				if (Filtros.DataFim.GetValueOrDefault().Date < Filtros.DataIni.GetValueOrDefault().Date)
					retorno.AddMessage("Data final não pode ser menor que a data de início.");
			}

			// At least one branch is mandatory. MontaFiltrosSql relies on this to open its WHERE
			// clause with the branch condition.
			if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
				retorno.AddMessage("Ao menos uma filial deve ser selecionada.");
			else
			{
				// Only checks that a '.' occurs somewhere in the text: "1.1,1.2" passes, while
				// "11" fails with the expected-format message.
				if (!Filtros.EmpresaRevenda.Contains('.'))
					retorno.AddMessage("Filtro de Empresa/Revenda informado [" + Filtros.EmpresaRevenda + "], formato esperado [1.1,1.2,1.3]");
			}

			retorno.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed);
		}

		/// <summary>
		/// Runs the summary query, then fills ShowRoomQtdPassagem with one extra scalar query per
		/// row. The main query's column aliases are the property names of
		/// SinteticoAtendimentoClienteModel, so an alias and its property must be renamed together.
		/// </summary>
		public AtendimentoAoClienteModel SinteticoCarregarDados(AtendimentoAoClienteRequest Filtros)
		{
			var dadosRetorno = new AtendimentoAoClienteModel();

			// Dialect-specific predicate for the passage count below. It is true when the gap
			// between an activity and the previous one exceeds 14400 seconds, the 4-hour window
			// named in the loop's comment.
			string clausulaWhereDiferencaTempo = "";
			// Extra period condition for the correlated subqueries that produce DtaHot,
			// DtaNegocioFechado and DtaVendaPerdida. It stays empty unless the occurrence is 2 or
			// 3, so in every other case those dates come from the ficha's whole history.
			string ClausulaAnd = "";
			
			switch (BancoDados)
			{
				// Subtracting two Oracle timestamps gives an interval, so its parts are extracted
				// and combined into seconds as days*86400 + hours*3600 + minutes*60 + seconds. A
				// gap of 1 day, 2 hours and 5 seconds gives 86400 + 7200 + 0 + 5 = 93605, above
				// 14400, so that activity is counted.
				case "ORACLE":
					clausulaWhereDiferencaTempo = " (EXTRACT(DAY FROM (CAST (A.DTA_ATIVIDADE AS TIMESTAMP) - CAST (A.DTA_ATIVIDADE_ANTERIOR AS TIMESTAMP))) * 86400 +\n\t\t\t\t\t\t\t\t          EXTRACT(HOUR FROM (CAST (A.DTA_ATIVIDADE AS TIMESTAMP) - CAST (A.DTA_ATIVIDADE_ANTERIOR AS TIMESTAMP))) * 3600 +\n\t\t\t\t\t\t\t\t          EXTRACT(MINUTE FROM (CAST (A.DTA_ATIVIDADE AS TIMESTAMP) - CAST (A.DTA_ATIVIDADE_ANTERIOR AS TIMESTAMP))) * 60 +\n\t\t\t\t\t\t\t\t          EXTRACT(SECOND FROM (CAST (A.DTA_ATIVIDADE AS TIMESTAMP) - CAST (A.DTA_ATIVIDADE_ANTERIOR AS TIMESTAMP)))\n\t\t\t\t\t\t\t\t         )> 14400 ";
					break;
				// DATEDIFF with SECOND gives the gap directly. A gap of 3 hours 59 minutes is
				// 14340 and is not counted; 4 hours 1 minute is 14460 and is counted.
				case "SQLSERVER":
					clausulaWhereDiferencaTempo = " DATEDIFF(SECOND, A.DTA_ATIVIDADE_ANTERIOR, A.DTA_ATIVIDADE) > 14400 ";
					break;
			}

			// The dates are dereferenced with .Value here only for occurrences 2 and 3, and
			// ValidarFiltros has already required both period ends for those.
			if (Filtros.Ocorrencia == 2 || Filtros.Ocorrencia == 3)
			{
				// Inside each of the three subqueries the alias CA is the activity table being
				// filtered, so the same text can be appended to all of them. BETWEEN includes both
				// bounds. The bounds are PrimeiraHora of the start day and UltimaHora of the end
				// day, rendered as dialect-specific literals by DataHoraPSql.
				ClausulaAnd = $" and CA.DTA_ATIVIDADE between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)} " +
							  $"                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)} ";
			}

			// The returned clause refers to the aliases CF, CAC and MODELO, and its parameter
			// object must travel with it to ObterLista. This query and ObterFichas both define
			// those aliases for that reason.
			var montaClausulaFiltro = MontaFiltrosSql(Filtros);

			// Starts from CAC_FICHA (CF) and inner-joins the ficha's main contact (CAC) and the
			// resolved model (MODELO), so a ficha lacking either is left out; the other joins are
			// left joins and may give null. Each activity family follows one pattern. An *AGE
			// block takes the lowest and highest ID_ATIVIDADE of that code, and P*AGE and U*AGE
			// join back on those IDs for the first and last scheduled date (DTA_CONTATO_AGENDADO,
			// else DTA_ATIVIDADE). A *REA block aggregates only status 'R' rows into the first and
			// last realized date and their count.
			var SelectSinteticoResult = $"select CF.EMPRESA as Empresa,\n" +
										$"                                CF.REVENDA as Revenda,\n" +
										$"                                CF.FICHA as Ficha,\n" +
										$"                                CF.DTA_ABERTURA as DtaAbertura,\n" +
										$"                                CAC.NomeCliente,\n" +
										$"                                CAC.DES_FORMA_CONTATO as TipoAberturaFicha,\n" +
										$"                                CAC.TIPO_MIDIA as TipoMidia,\n" +
										$"                                CAC.SUFIXO_MIDIA as SufixoMidia,\n" +
										$"                                CAC.DES_ORIGEM_TRAFEGO as DesMidia,\n" +
										$"                                CAC.NomeVendedor,\n" +
										$"                                MODELO.DES_FAMILIA as DesFamilia,\n" +
										$"                                MODELO.DES_MODELO as DesModelo,\n" +
										$"                                case CF.TEMPERATURA\n" +
										$"                                    when 'A' then 'HOT'\n" +
										$"                                    when 'B' then 'PROSPECT'\n" +
										$"                                    when 'S' then 'INICIADO ATENDIMENTO'\n" +
										$"                                    when 'D' then 'BUSCA E RESGATE'\n" +
										$"                                    when 'E' then 'ENTREGUE'\n" +
										$"                                    when 'F' then 'FATURADO'\n" +
										$"                                    when 'I' then 'INATIVA'\n" +
										$"                                    when 'K' then 'VENDA PERDIDA'\n" +
										$"                                    when 'P' then 'NEGÓCIO FECHADO'\n" +
										$"                                    when 'U' then 'FIRM ORDER'\n" +
										$"                                    when 'X' then 'VENDA PERDIDA'\n" +
										$"                                end SituacaoAtual,\n" +
										$"								SHOW.PrimeiraRealizacao as ShowRoomDtaPrimeiraPassagem,\n" +
										$"						        SHOW.UltimaRealizacao as ShowRoomDtaUltimaPassagem,\n" +
										$"							    0 as ShowRoomQtdPassagem,\n" +
										$"								PQUAAGE.PrimeiroAgendamento as QuaDtaPrimeiroAgendamento,\n" +
										$"								QUAREA.PrimeiraRealizacao as QuaDtaPrimeiraRealizacao,\n" +
										$"								UQUAAGE.UltimoAgendamento as QuaDtaUltimoAgendamento,\n" +
										$"								QUAREA.UltimaRealizacao as QuaDtaUltimaRealizacao,\n" +
										$"								QUAREA.QtdRealizacoes as QuaQtdRealizada,\n" +
										$"								PAPRAGE.PrimeiroAgendamento as AprDtaPrimeiroAgendamento,\n" +
										$"								APRREA.PrimeiraRealizacao as AprDtaPrimeiraRealizacao,\n" +
										$"								UAPRAGE.UltimoAgendamento as AprDtaUltimoAgendamento,\n" +
										$"								APRREA.UltimaRealizacao as AprDtaUltimaRealizacao,\n" +
										$"								APRREA.QtdRealizacoes as AprQtdRealizada,\n" +
										$"								PTDRAGE.PrimeiroAgendamento as TdrDtaPrimeiroAgendamento,\n" +
										$"								TDRREA.PrimeiraRealizacao as TdrDtaPrimeiraRealizacao,\n" +
										$"								UTDRAGE.UltimoAgendamento as TdrDtaUltimoAgendamento,\n" +
										$"								TDRREA.UltimaRealizacao as TdrDtaUltimaRealizacao,\n" +
										$"								TDRREA.QtdRealizacoes as TdrQtdRealizada,\n" +
										$"								PNEGAGE.PrimeiroAgendamento as NegDtaPrimeiroAgendamento,\n" +
										$"								NEGREA.PrimeiraRealizacao as NegDtaPrimeiraRealizacao,\n" +
										$"								UNEGAGE.UltimoAgendamento as NegDtaUltimoAgendamento,\n" +
										$"								NEGREA.UltimaRealizacao as NegDtaUltimaRealizacao,\n" +
										$"								NEGREA.QtdRealizacoes as NegQtdRealizada,\n" +
										$"                                (select min(CA.DTA_ATIVIDADE)\n" +
										$"								   from CAC_ATIVIDADE CA\n" +
										$"								  where CA.COD_ATIVIDADE = 'NEG'\n" +
										$"								    and CA.STATUS = 'R'\n" +
										$"								    and CA.EMPRESA = CF.EMPRESA\n" +
										$"								    and CA.REVENDA = CF.REVENDA\n" +
										$"								    and CA.FICHA = CF.FICHA {ClausulaAnd}\n" +
										$"                                ) as DtaHot,\n" +
										$"								(select {(BancoDados == "ORACLE" ? "" : "top 1")}\n" +
										$"										'{{ \"DesModelo1\":\"' ||\n" +
										$"										COALESCE(TAM.NOME_MODELO, VM.DES_MODELO) ||\n" +
										$"										'\", \"AnoFab1\":' ||\n" +
										$"										CAST(VA.ANO_FABRICACAO AS VARCHAR(4)) ||\n" +
										$"										', \"AnoMod1\":' ||\n" +
										$"										CAST(VA.ANO_MODELO AS VARCHAR(4)) ||\n" +
										$"										', \"Km1\":' ||\n" +
										$"										CAST(VA.KILOMETRAGEM AS VARCHAR(25)) ||\n" +
										$"										', \"ValAvaliacao1\":\"' ||\n" +
										$"										CAST(VA.VAL_AVALIACAO AS VARCHAR(25)) ||\n" +
										$"										'\", \"DesModelo2\":\"' ||\n" +
										$"										CAST(LEAD(COALESCE(TAM.NOME_MODELO,VM.DES_MODELO), 1, '') OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(80)) ||\n" +
										$"										'\", \"AnoFab2\":' ||\n" +
										$"										CAST(LEAD(VA.ANO_FABRICACAO, 1, 0) OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(4)) ||\n" +
										$"										', \"AnoMod2\":' ||\n" +
										$"										CAST(LEAD(VA.ANO_MODELO, 1, 0) OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(4)) ||\n" +
										$"										', \"Km2\":' ||\n" +
										$"										CAST(LEAD(VA.KILOMETRAGEM, 1, 0) OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(25)) ||\n" +
										$"										', \"ValAvaliacao2\":\"' ||\n" +
										$"										CAST(LEAD(VA.VAL_AVALIACAO, 1, 0) OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(25)) ||\n" +
										$"										'\", \"QtdTotal\":' ||\n" +
										$"										CAST((select count(0) \n" +
										$"												from VEI_AVALIACAO_FICHA VAF1\n" +
										$"											   where VAF1.EMPRESA = VAF.EMPRESA\n" +
										$"												 and VAF1.REVENDA = VAF.REVENDA\n" +
										$"												 and VAF1.FICHA = VAF.FICHA\n" +
										$"												 and VAF1.TIPO in ('A', 'R')\n" +
										$"											 )\n" +
										$"											AS VARCHAR(25)) ||\n" +
										$"										'}}' JsonAvaliacaoFicha\n" +
										$"									 from VEI_AVALIACAO VA\n" +
										$"								  inner join (select VAF.EMPRESA,\n" +
										$"													 VAF.AVALIACAO,\n" +
										$"													 VAF.REVENDA,\n" +
										$"													 VAF.FICHA\n" +
										$"												from VEI_AVALIACAO_FICHA VAF\n" +
										$"											   where VAF.TIPO in ('A', 'R')\n" +
										$"											 ) VAF on (VAF.EMPRESA = VA.EMPRESA and VAF.AVALIACAO = VA.AVALIACAO)\n" +
										$"								   left join (select TAV.EMPRESA,\n" +
										$"													 TAV.REVENDA,\n" +
										$"													 TAV.CODIGO_FIPE_VERSAO,\n" +
										$"													 TAV.CODIGO_MARCA,\n" +
										$"													 TAV.CODIGO_MODELO\n" +
										$"												from TOY_AUTOMAKER_VERSOES TAV\n" +
										$"											 ) TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.REVENDA = VAF.REVENDA and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))\n" +
										$"								   left join (select TAM.EMPRESA,\n" +
										$"													 TAM.REVENDA,\n" +
										$"													 TAM.CODIGO_MARCA,\n" +
										$"													 TAM.CODIGO_MODELO,\n" +
										$"													 TAM.NOME_MODELO\n" +
										$"												from TOY_AUTOMAKER_MODELOS TAM\n" +
										$"											 ) TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)\n" +
										$"								   left join (select VM.EMPRESA,\n" +
										$"													 VM.MODELO,\n" +
										$"													 VM.DES_MODELO\n" +
										$"												from VEI_MODELO VM\n" +
										$"											 ) VM on (VM.EMPRESA = VA.EMPRESA AND VM.MODELO = VA.MODELO)\n" +
										$"								 where VAF.EMPRESA = CF.EMPRESA\n" +
										$"								   and VAF.REVENDA = CF.REVENDA\n" +
										$"								   and VAF.FICHA = CF.FICHA\n" +
										$"							   {(BancoDados == "ORACLE" ? " and ROWNUM = 1" : "")}\n" +
										$"							   ) as JsonAvaliacaoFicha,\n" +
										$"								(select {(BancoDados == "ORACLE" ? "" : "top 1")}\n" +
										$"										'{{ \"DesModelo1\":\"' ||\n" +
										$"										COALESCE(TAM.NOME_MODELO, VM.DES_MODELO) ||\n" +
										$"										'\", \"AnoFab1\":' ||\n" +
										$"										CAST(VA.ANO_FABRICACAO AS VARCHAR(4)) ||\n" +
										$"										', \"AnoMod1\":' ||\n" +
										$"										CAST(VA.ANO_MODELO AS VARCHAR(4)) ||\n" +
										$"										', \"Km1\":' ||\n" +
										$"										CAST(VA.KILOMETRAGEM AS VARCHAR(25)) ||\n" +
										$"										', \"ValAvaliacao1\":\"' ||\n" +
										$"										CAST(VA.VAL_AVALIACAO AS VARCHAR(25)) ||\n" +
										$"										'\", \"DesModelo2\":\"' ||\n" +
										$"										CAST(LEAD(COALESCE(TAM.NOME_MODELO,VM.DES_MODELO), 1, '') OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(80)) ||\n" +
										$"										'\", \"AnoFab2\":' ||\n" +
										$"										CAST(LEAD(VA.ANO_FABRICACAO, 1, 0) OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(4)) ||\n" +
										$"										', \"AnoMod2\":' ||\n" +
										$"										CAST(LEAD(VA.ANO_MODELO, 1, 0) OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(4)) ||\n" +
										$"										', \"Km2\":' ||\n" +
										$"										CAST(LEAD(VA.KILOMETRAGEM, 1, 0) OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(25)) ||\n" +
										$"										', \"ValAvaliacao2\":\"' ||\n" +
										$"										CAST(LEAD(VA.VAL_AVALIACAO, 1, 0) OVER(ORDER BY(VA.DTA_AVALIACAO)) AS VARCHAR(25)) ||\n" +
										$"										'\", \"QtdTotal\":' ||\n" +
										$"										 CAST((select count(0) \n" +
										$"												 from VEI_PAGAMENTO VP1\n" +
										$"												where VP1.EMPRESA = VP.EMPRESA\n" +
										$"												  and VP1.REVENDA = VP.REVENDA\n" +
										$"												  and VP1.PROPOSTA = VP.PROPOSTA\n" +
										$"												  and VP1.AVALIACAO > 0\n" +
										$"											  )\n" +
										$"											AS VARCHAR(25)) ||\n" +
										$"										'}}' JsonAvaliacaoPedido\n" +
										$"								  from VEI_PAGAMENTO VP\n" +
										$"								inner join (select VPR.EMPRESA,\n" +
										$"													VPR.REVENDA,\n" +
										$"													VPR.PROPOSTA,\n" +
										$"													VPR.CONTATO,\n" +
										$"													VPR.SITUACAO\n" +
										$"											   from VEI_PROPOSTA VPR\n" +
										$"											) VPR on (VPR.EMPRESA = VP.EMPRESA and VPR.REVENDA = VP.REVENDA and VPR.PROPOSTA = VP.PROPOSTA)\n" +
										$"								inner join (select VA.EMPRESA,\n" +
										$"													VA.AVALIACAO,\n" +
										$"													VA.COD_FIPE_SELROZO,\n" +
										$"													VA.COD_FIPE,\n" +
										$"													VA.ANO_FABRICACAO,\n" +
										$"													VA.ANO_MODELO,\n" +
										$"													VA.KILOMETRAGEM,\n" +
										$"													VA.VAL_AVALIACAO,\n" +
										$"													VA.DTA_AVALIACAO,\n" +
										$"													VA.MODELO\n" +
										$"											   from VEI_AVALIACAO VA\n" +
										$"											) VA on (VA.EMPRESA = VP.EMPRESA and VA.AVALIACAO = VP.AVALIACAO)\n" +
										$"								   left join (select TAV.EMPRESA,\n" +
										$"													 TAV.REVENDA,\n" +
										$"													 TAV.CODIGO_FIPE_VERSAO,\n" +
										$"													 TAV.CODIGO_MARCA,\n" +
										$"													 TAV.CODIGO_MODELO\n" +
										$"												from TOY_AUTOMAKER_VERSOES TAV\n" +
										$"											 ) TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.REVENDA = VP.REVENDA and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))\n" +
										$"								   left join (select TAM.EMPRESA,\n" +
										$"													 TAM.REVENDA,\n" +
										$"													 TAM.CODIGO_MARCA,\n" +
										$"													 TAM.CODIGO_MODELO,\n" +
										$"													 TAM.NOME_MODELO\n" +
										$"												from TOY_AUTOMAKER_MODELOS TAM\n" +
										$"											 ) TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)\n" +
										$"								   left join (select VM.EMPRESA,\n" +
										$"													 VM.MODELO,\n" +
										$"													 VM.DES_MODELO\n" +
										$"												from VEI_MODELO VM\n" +
										$"											 ) VM on (VM.EMPRESA = VA.EMPRESA AND VM.MODELO = VA.MODELO)\n" +
										$"								 where VPR.EMPRESA = CF.EMPRESA\n" +
										$"								   and VPR.REVENDA = CF.REVENDA\n" +
										$"								   and VPR.CONTATO = CF.CONTATO_PRINCIPAL\n" +
										$"							       {(BancoDados == "ORACLE" ? " and ROWNUM = 1" : "")}\n" +
										$"								) as JsonAvaliacaoPedido,\n" +
										$"                        VFS.VAL_RECURSO_PROPRIO as NegValRecursoProprio,\n" +
										$"								VFS.VAL_FINANCIAMENTO as NegValFinanciamento,\n" +
										$"								VFS.VAL_LEASING as NegValLeasing,\n" +
										$"								VFS.VAL_CONSORSIO as NegValConsorcio,\n" +
										$"								VFS.VAL_USADO_TROCA as NegValUsadoNaTroca,\n" +
										$"								PACOAGE.PrimeiroAgendamento as AcoDtaPrimeiroAgendamento,\n" +
										$"						        PACOREA.PrimeiraRealizacao as AcoDtaPrimeiraRealizacao,\n" +
										$"						        PACOAGE.Status as AcoStatusPrimeiroAgendamento,\n" +
										$"						        PACOREA.DES_FORMA_CONTATO as AcoTipoPrimeiraRealizacao,\n" +
										$"						        UACOAGE.UltimoAgendamento as AcoDtaUltimoAgendamento,\n" +
										$"						        UACOREA.UltimaRealizacao as AcoDtaUltimaRealizacao,\n" +
										$"						        UACOAGE.Status as AcoStatusUltimoAgendamento,\n" +
										$"						        UACOREA.DES_FORMA_CONTATO as AcoTipoUltimaRealizacao,\n" +
										$"						        ACOREAP.QtdRealizacoes as AcoQtdRealizada,\n" +
										$"                                VPR.PROPOSTA,\n" +
										$"                                VPR.DTA_EMISSAO as DtaProposta,\n" +
										$"                                VNEG.PedValLiquido,\n" +
										$"                                null DtaAlocacaoGerente,\n" +
										$"                                (select max(CA.DTA_ATIVIDADE)\n" +
										$"								   from CAC_ATIVIDADE CA\n" +
										$"								  where CA.COD_ATIVIDADE in ('FSP', 'PNF')\n" +
										$"								    and CA.EMPRESA = CF.EMPRESA\n" +
										$"								    and CA.REVENDA = CF.REVENDA\n" +
										$"								    and CA.FICHA = CF.FICHA {ClausulaAnd}\n" +
										$"                                ) as DtaNegocioFechado,\n" +
										$"                                MODELO.DTA_ENTRADA_ESTOQUE as DtaEstoque,\n" +
										$"                                (select max(CA.DTA_ATIVIDADE)\n" +
										$"								   from CAC_ATIVIDADE CA\n" +
										$"								  where CA.COD_ATIVIDADE = 'BFT'\n" +
										$"								    and CA.STATUS = 'R'\n" +
										$"								    and CA.EMPRESA = CF.EMPRESA\n" +
										$"								    and CA.REVENDA = CF.REVENDA\n" +
										$"								    and CA.FICHA = CF.FICHA\n" +
										$"                                ) as DtaFatura,\n" +
										$"                                (select max(CA.DTA_ATIVIDADE)\n" +
										$"								   from CAC_ATIVIDADE CA\n" +
										$"								  where CA.COD_ATIVIDADE = 'ENT'\n" +
										$"								    and CA.STATUS = 'R'\n" +
										$"								    and CA.EMPRESA = CF.EMPRESA\n" +
										$"								    and CA.REVENDA = CF.REVENDA\n" +
										$"								    and CA.FICHA = CF.FICHA\n" +
										$"                                ) as DtaEntrega,\n" +
										$"							    case \n" +
										$"							       when CANFAT.DtaCanFatura is not null and DEVVEI.DtaCanFatura is not null and CANFAT.DtaCanFatura > DEVVEI.DtaCanFatura then CANFAT.DtaCanFatura\n" +
										$"							       when CANFAT.DtaCanFatura is not null and DEVVEI.DtaCanFatura is not null and CANFAT.DtaCanFatura < DEVVEI.DtaCanFatura then DEVVEI.DtaCanFatura\n" +
										$"							       when CANFAT.DtaCanFatura is not null and DEVVEI.DtaCanFatura is null then CANFAT.DtaCanFatura\n" +
										$"							       when CANFAT.DtaCanFatura is null and DEVVEI.DtaCanFatura is not null then DEVVEI.DtaCanFatura\n" +
										$"							    end as DtaCanFatura,\n" +
										$"	                            MODELO.CHASSI,\n" +
										$"						        VNEG.PedValRecursoProprio,\n" +
										$"						        VNEG.PedValFinanciamento,\n" +
										$"						        VNEG.PedValLeasing,\n" +
										$"						        VNEG.PedValConsorcio,\n" +
										$"						        VNEG.PedValUsadoNaTroca,\n" +
										$"								PPBRAGE.PrimeiroAgendamento as PbrDtaPrimeiroAgendamento,\n" +
										$"								PBRREA.PrimeiraRealizacao as PbrDtaPrimeiraRealizacao,\n" +
										$"								UPBRAGE.UltimoAgendamento as PbrDtaUltimoAgendamento,\n" +
										$"								PBRREA.UltimaRealizacao as PbrDtaUltimoAgendamento,\n" +
										$"								PBRREA.QtdRealizacoes as PbrQtdRealizada,\n" +
										$"								null DtaDesativacao,\n" +
										$"                                case when CF.TEMPERATURA = 'K'\n" +
										$"                                    then (select max(CA.DTA_ATIVIDADE)\n" +
										$"								            from CAC_ATIVIDADE CA\n" +
										$"								           where CA.COD_ATIVIDADE in ('DES', 'RVN')\n" +
										$"								             and CA.STATUS = 'R'\n" +
										$"								             and CA.EMPRESA = CF.EMPRESA\n" +
										$"								             and CA.REVENDA = CF.REVENDA\n" +
										$"								             and CA.FICHA = CF.FICHA {ClausulaAnd}\n" +
										$"                                         )\n" +
										$"                                end DtaVendaPerdida,\n" +
										$"								case \n" +
										$"						           when ISC.DtaReaPesquisaISC is not null and ISCC.DtaCanPesquisaISC is not null and ISC.DtaReaPesquisaISC > ISCC.DtaCanPesquisaISC then ISC.DtaReaPesquisaISC\n" +
										$"						           when ISC.DtaReaPesquisaISC is not null and ISCC.DtaCanPesquisaISC is not null and ISC.DtaReaPesquisaISC < ISCC.DtaCanPesquisaISC then ISCC.DtaCanPesquisaISC\n" +
										$"						           when ISC.DtaReaPesquisaISC is not null and ISCC.DtaCanPesquisaISC is null then ISC.DtaReaPesquisaISC\n" +
										$"						           when ISC.DtaReaPesquisaISC is null and ISCC.DtaCanPesquisaISC is not null then ISCC.DtaCanPesquisaISC\n" +
										$"						        end DtaPesquisaISC,\n" +
										$"                                (select max(CA.DTA_ATIVIDADE)\n" +
										$"								   from CAC_ATIVIDADE CA\n" +
										$"								  where CA.COD_ATIVIDADE = 'FWP'\n" +
										$"								    and CA.STATUS in ('R','C')\n" +
										$"								    and CA.EMPRESA = CF.EMPRESA\n" +
										$"								    and CA.REVENDA = CF.REVENDA\n" +
										$"								    and CA.FICHA = CF.FICHA\n" +
										$"                                ) as DtaFollowUp,\n" +
										$"							    null KmFollowUp,\n" +
										$"                                case when CAC.DDD_TELEFONE > 99\n" +
										$"                                        then CAST(CAC.DDD_TELEFONE AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(CAC.TELEFONE AS VARCHAR(10))\n" +
										$"                                        else CAST(CAC.DDD_TELEFONE AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(CAC.TELEFONE AS VARCHAR(10))\n" +
										$"                                end Telefone,\n" +
										$"                                case when CAC.DDD_CELULAR > 99\n" +
										$"                                        then CAST(CAC.DDD_CELULAR AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(CAC.CELULAR AS VARCHAR(10))\n" +
										$"                                        else CAST(CAC.DDD_CELULAR AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(CAC.CELULAR AS VARCHAR(10))\n" +
										$"                                end Celular,\n" +
										$"                                CAC.E_MAIL_CASA as Email,\n" +
										$"								CASE CAC.NOVO_USADO\n" +
										$"								   WHEN 'N' THEN 'NOVO'\n" +
										$"								   WHEN 'U' THEN 'USADO'\n" +
										$"								   ELSE 'VENDA DIRETA'\n" +
										$"								END Interesse,\n" +
										$"                                null NumeroPedVenDireta,\n" +
										$"                                null DtaPedVenDireta,\n" +
										$"                                null DtaCanPedVenDireta\n" +
										$"                           from CAC_FICHA CF\n" +
										$"                          inner join (select CAC.EMPRESA,\n" +
										$"								         CAC.REVENDA,\n" +
										$"								         CAC.CONTATO,\n" +
										$"								         CAC.USUARIO_ENCAMINHADO,\n" +
										$"								         CAC.CLIENTE,\n" +
										$"								         CAC.NOVO_USADO,\n" +
										$"								         CAC.FORMA_CONTATO,\n" +
										$"								         CAC.ORIGEM_TRAFEGO,\n" +
										$"								         CFC.DES_FORMA_CONTATO,\n" +
										$"								         COT.TIPO_MIDIA,\n" +
										$"								         COT.SUFIXO_MIDIA,\n" +
										$"								         COT.DES_ORIGEM_TRAFEGO,\n" +
										$"								         GUR.NOME as NomeVendedor,\n" +
										$"								         CLI.NOME as NomeCliente,\n" +
										$"								         CLI.DDD_TELEFONE,\n" +
										$"								         CLI.TELEFONE,\n" +
										$"								         CLI.DDD_CELULAR,\n" +
										$"								         CLI.CELULAR,\n" +
										$"								         CLI.E_MAIL_PREFERENCIAL,\n" +
										$"								         CLI.E_MAIL_TRABALHO,\n" +
										$"								         CLI.E_MAIL_CASA\n" +
										$"								    from CAC_CONTATO CAC\n" +
										$"								    left join (select CFC.EMPRESA,\n" +
										$"								                      CFC.FORMA_CONTATO,\n" +
										$"								                      CFC.DES_FORMA_CONTATO\n" +
										$"								                 from CAC_FORMA_CONTATO CFC) CFC on (CFC.EMPRESA = CAC.EMPRESA and CFC.FORMA_CONTATO = CAC.FORMA_CONTATO)\n" +
										$"								    left join (select COT.EMPRESA,\n" +
										$"								                      COT.ORIGEM_TRAFEGO,\n" +
										$"								                      COT.TIPO_MIDIA,\n" +
										$"								                      COT.SUFIXO_MIDIA,\n" +
										$"								                      COT.DES_ORIGEM_TRAFEGO\n" +
										$"								                 from CAC_ORIGEM_TRAFEGO COT) COT on (COT.EMPRESA = CAC.EMPRESA and COT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO)\n" +
										$"								    left join (select GUR.USUARIO,\n" +
										$"								                      GUR.NOME\n" +
										$"								                 from GER_USUARIO GUR) GUR on (GUR.USUARIO = CAC.USUARIO_ENCAMINHADO)\n" +
										$"								    left join (select CLI.CLIENTE,\n" +
										$"								                      CLI.NOME,\n" +
										$"								                      CLI.DDD_TELEFONE,\n" +
										$"								                      CLI.TELEFONE,\n" +
										$"								                      CLI.DDD_CELULAR,\n" +
										$"								                      CLI.CELULAR,\n" +
										$"								                      CLI.E_MAIL_PREFERENCIAL,\n" +
										$"								                      CLI.E_MAIL_TRABALHO,\n" +
										$"								                      CLI.E_MAIL_CASA\n" +
										$"								                 from FAT_CLIENTE CLI) CLI on (CLI.CLIENTE = CAC.CLIENTE)\n" +
										$"								 ) CAC on (CAC.EMPRESA = CF.EMPRESA and CAC.REVENDA = CF.REVENDA and CAC.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
										$"	                       left join (select COALESCE(VM.DES_MODELO, VF.DES_FAMILIA) DES_MODELO,\n" +
										$"								         VF.FAMILIA,\n" +
										$"								         VF.DES_FAMILIA,\n" +
										$"								         CF.EMPRESA,\n" +
										$"								         CF.REVENDA,\n" +
										$"								         CF.FICHA,\n" +
										$"								         VV.DTA_ENTRADA_ESTOQUE,\n" +
										$"								         VV.CHASSI\n" +
										$"								    from CAC_FICHA CF\n" +
										$"                                   inner join (select EMPRESA,\n" +
										$"                                                      REVENDA,\n" +
										$"								                      CONTATO,\n" +
										$"								                      FAMILIA,\n" +
										$"								                      MODELO\n" +
										$"								                 from CAC_INTERESSE) CI on(CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)\n\t" +
										$"								    left join (select EMPRESA,\n" +
										$"								                      REVENDA,\n" +
										$"								                      PROPOSTA,\n" +
										$"								                      CONTATO,\n" +
										$"								                      VEICULO,\n" +
										$"								                      PEDIDO\n" +
										$"								                 from VEI_PROPOSTA) VPR on(VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
										$"									 left join (select EMPRESA,\n" +
										$"								                       VEICULO,\n" +
										$"								                       MODELO,\n" +
										$"								                       DTA_ENTRADA_ESTOQUE,\n" +
										$"								                       CHASSI\n" +
										$"								                  from VEI_VEICULO) VV on(VV.EMPRESA = VPR.EMPRESA and VV.VEICULO = VPR.VEICULO)\n" +
										$"									 left join (select EMPRESA,\n" +
										$"								                       PEDIDO,\n" +
										$"								                       MODELO\n" +
										$"								                  from VEI_PEDIDO) VPE on(VPE.EMPRESA = VPR.EMPRESA and VPE.PEDIDO = VPR.PEDIDO)\n" +
										$"									 left join (select EMPRESA,\n" +
										$"								                       FAMILIA,\n" +
										$"								                       MODELO,\n" +
										$"								                       DES_MODELO\n" +
										$"								                  from VEI_MODELO) VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, VPE.MODELO, CI.MODELO))\n" +
										$"								    inner join (select EMPRESA,\n" +
										$"								                       FAMILIA,\n" +
										$"								                       DES_FAMILIA\n" +
										$"								                  from VEI_FAMILIA) VF on(VF.EMPRESA = CF.EMPRESA and VF.FAMILIA = COALESCE(VM.FAMILIA, CI.FAMILIA))\n" +
										$"								 ) MODELO on (MODELO.EMPRESA = CF.EMPRESA and MODELO.REVENDA = CF.REVENDA and MODELO.FICHA = CF.FICHA)\n" +
										$"						   left join (select min(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as PrimeiraRealizacao,\n" +
										$"								         max(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as UltimaRealizacao,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   inner join (select CP.EMPRESA,\n" +
										$"								                      CP.REVENDA,\n" +
										$"								                      CP.CONTATO,\n" +
										$"								                      CP.PROVIDENCIA,\n" +
										$"						                              CP.FORMA_CONTATO\n" +
										$"									       from CAC_PROVIDENCIA CP\n" +
										$"									    ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)\n" +
										$"								   inner join (select CFC.EMPRESA,\n" +
										$"								                      CFC.FORMA_CONTATO\n" +
										$"									         from CAC_FORMA_CONTATO CFC\n" +
										$"									        where CFC.TIPO_CONTATO = 'SHOW'\n" +
										$"									      ) CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)\n" +
										$"								   where CA.STATUS = 'R'\n" +
										$"							       group by CA.EMPRESA,\n" +
										$"							                CA.REVENDA,\n" +
										$"							                CA.FICHA\n" +
										$"							     ) SHOW on (SHOW.EMPRESA = CF.EMPRESA and SHOW.REVENDA = CF.REVENDA and SHOW.FICHA = CF.FICHA)\n" +
										$"						   left join (select min(CA.ID_ATIVIDADE) as PrimeiraAtividade,\n" +
										$"								         max(CA.ID_ATIVIDADE) as UltimaAtividade,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'QUA'\n" +
										$"								   group by CA.EMPRESA,\n" +
										$"								            CA.REVENDA,\n" +
										$"								            CA.FICHA\n" +
										$"							     ) QUAAGE on (QUAAGE.EMPRESA = CF.EMPRESA and QUAAGE.REVENDA = CF.REVENDA and QUAAGE.FICHA = CF.FICHA)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as PrimeiroAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'QUA'\n" +
										$"							     ) PQUAAGE on (PQUAAGE.EMPRESA = CF.EMPRESA and PQUAAGE.REVENDA = CF.REVENDA and PQUAAGE.FICHA = CF.FICHA and PQUAAGE.ID_ATIVIDADE = QUAAGE.PrimeiraAtividade)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as UltimoAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'QUA'\n" +
										$"							     ) UQUAAGE on (UQUAAGE.EMPRESA = CF.EMPRESA and UQUAAGE.REVENDA = CF.REVENDA and UQUAAGE.FICHA = CF.FICHA and UQUAAGE.ID_ATIVIDADE = QUAAGE.UltimaAtividade)\n" +
										$"						   left join (select min(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as PrimeiraRealizacao,\n" +
										$"								         max(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as UltimaRealizacao,\n" +
										$"								         count(0) as QtdRealizacoes,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'QUA'\n" +
										$"								     and CA.STATUS = 'R'\n" +
										$"							       group by CA.EMPRESA,\n" +
										$"							                CA.REVENDA,\n" +
										$"							                CA.FICHA\n" +
										$"							     ) QUAREA on (QUAREA.EMPRESA = CF.EMPRESA and QUAREA.REVENDA = CF.REVENDA and QUAREA.FICHA = CF.FICHA)\n" +
										$"						   left join (select min(CA.ID_ATIVIDADE) as PrimeiraAtividade,\n" +
										$"								         max(CA.ID_ATIVIDADE) as UltimaAtividade,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'APR'\n" +
										$"								   group by CA.EMPRESA,\n" +
										$"								            CA.REVENDA,\n" +
										$"								            CA.FICHA\n" +
										$"							     ) APRAGE on (APRAGE.EMPRESA = CF.EMPRESA and APRAGE.REVENDA = CF.REVENDA and APRAGE.FICHA = CF.FICHA)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as PrimeiroAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'APR'\n" +
										$"							     ) PAPRAGE on (PAPRAGE.EMPRESA = CF.EMPRESA and PAPRAGE.REVENDA = CF.REVENDA and PAPRAGE.FICHA = CF.FICHA and PAPRAGE.ID_ATIVIDADE = APRAGE.PrimeiraAtividade)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as UltimoAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'APR'\n" +
										$"							     ) UAPRAGE on (UAPRAGE.EMPRESA = CF.EMPRESA and UAPRAGE.REVENDA = CF.REVENDA and UAPRAGE.FICHA = CF.FICHA and UAPRAGE.ID_ATIVIDADE = APRAGE.UltimaAtividade)\n" +
										$"						   left join (select min(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as PrimeiraRealizacao,\n" +
										$"								         max(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as UltimaRealizacao,\n" +
										$"								         count(0) as QtdRealizacoes,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'APR'\n" +
										$"								     and CA.STATUS = 'R'\n" +
										$"							       group by CA.EMPRESA,\n" +
										$"							                CA.REVENDA,\n" +
										$"							                CA.FICHA\n" +
										$"							     ) APRREA on (APRREA.EMPRESA = CF.EMPRESA and APRREA.REVENDA = CF.REVENDA and APRREA.FICHA = CF.FICHA)\n" +
										$"						   left join (select min(CA.ID_ATIVIDADE) as PrimeiraAtividade,\n" +
										$"								         max(CA.ID_ATIVIDADE) as UltimaAtividade,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE in('TDR','RTD')\n" +
										$"								   group by CA.EMPRESA,\n" +
										$"								            CA.REVENDA,\n" +
										$"								            CA.FICHA\n" +
										$"							     ) TDRAGE on (TDRAGE.EMPRESA = CF.EMPRESA and TDRAGE.REVENDA = CF.REVENDA and TDRAGE.FICHA = CF.FICHA)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as PrimeiroAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE in('TDR','RTD')\n" +
										$"							     ) PTDRAGE on (PTDRAGE.EMPRESA = CF.EMPRESA and PTDRAGE.REVENDA = CF.REVENDA and PTDRAGE.FICHA = CF.FICHA and PTDRAGE.ID_ATIVIDADE = TDRAGE.PrimeiraAtividade)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as UltimoAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE in('TDR','RTD')\n" +
										$"							     ) UTDRAGE on (UTDRAGE.EMPRESA = CF.EMPRESA and UTDRAGE.REVENDA = CF.REVENDA and UTDRAGE.FICHA = CF.FICHA and UTDRAGE.ID_ATIVIDADE = TDRAGE.UltimaAtividade)\n" +
										$"						   left join (select min(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as PrimeiraRealizacao,\n" +
										$"								         max(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as UltimaRealizacao,\n" +
										$"								         count(0) as QtdRealizacoes,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'TDR'\n" +
										$"								     and CA.STATUS = 'R'\n" +
										$"							       group by CA.EMPRESA,\n" +
										$"							                CA.REVENDA,\n" +
										$"							                CA.FICHA\n" +
										$"							     ) TDRREA on (TDRREA.EMPRESA = CF.EMPRESA and TDRREA.REVENDA = CF.REVENDA and TDRREA.FICHA = CF.FICHA)\n" +
										$"						   left join (select min(CA.ID_ATIVIDADE) as PrimeiraAtividade,\n" +
										$"								         max(CA.ID_ATIVIDADE) as UltimaAtividade,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'NEG'\n" +
										$"								   group by CA.EMPRESA,\n" +
										$"								            CA.REVENDA,\n" +
										$"								            CA.FICHA\n" +
										$"							     ) NEGAGE on (NEGAGE.EMPRESA = CF.EMPRESA and NEGAGE.REVENDA = CF.REVENDA and NEGAGE.FICHA = CF.FICHA)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as PrimeiroAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'NEG'\n" +
										$"							     ) PNEGAGE on (PNEGAGE.EMPRESA = CF.EMPRESA and PNEGAGE.REVENDA = CF.REVENDA and PNEGAGE.FICHA = CF.FICHA and PNEGAGE.ID_ATIVIDADE = NEGAGE.PrimeiraAtividade)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as UltimoAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'NEG'\n" +
										$"							     ) UNEGAGE on (UNEGAGE.EMPRESA = CF.EMPRESA and UNEGAGE.REVENDA = CF.REVENDA and UNEGAGE.FICHA = CF.FICHA and UNEGAGE.ID_ATIVIDADE = NEGAGE.UltimaAtividade)\n" +
										$"						   left join (select min(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as PrimeiraRealizacao,\n" +
										$"								         max(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as UltimaRealizacao,\n" +
										$"								         count(0) as QtdRealizacoes,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"							       where CA.COD_ATIVIDADE = 'NEG'\n" +
										$"								     and CA.STATUS = 'R'\n" +
										$"							       group by CA.EMPRESA,\n" +
										$"							                CA.REVENDA,\n" +
										$"							                CA.FICHA\n" +
										$"							     ) NEGREA on (NEGREA.EMPRESA = CF.EMPRESA and NEGREA.REVENDA = CF.REVENDA and NEGREA.FICHA = CF.FICHA)\n" +
										$"						   left join (select min(CA.ID_ATIVIDADE) as PrimeiraAtividade,\n" +
										$"								         max(CA.ID_ATIVIDADE) as UltimaAtividade,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'TCO'\n" +
										$"								     and CA.COD_TENTATIVA = 'EBR'\n" +
										$"								   group by CA.EMPRESA,\n" +
										$"								            CA.REVENDA,\n" +
										$"								            CA.FICHA\n" +
										$"							     ) PBRAGE on (PBRAGE.EMPRESA = CF.EMPRESA and PBRAGE.REVENDA = CF.REVENDA and PBRAGE.FICHA = CF.FICHA)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as PrimeiroAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'TCO'\n" +
										$"								     and CA.COD_TENTATIVA = 'EBR'\n" +
										$"							     ) PPBRAGE on (PPBRAGE.EMPRESA = CF.EMPRESA and PPBRAGE.REVENDA = CF.REVENDA and PPBRAGE.FICHA = CF.FICHA and PPBRAGE.ID_ATIVIDADE = PBRAGE.PrimeiraAtividade)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as UltimoAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'TCO'\n" +
										$"								     and CA.COD_TENTATIVA = 'EBR'\n" +
										$"							     ) UPBRAGE on (UPBRAGE.EMPRESA = CF.EMPRESA and UPBRAGE.REVENDA = CF.REVENDA and UPBRAGE.FICHA = CF.FICHA and UPBRAGE.ID_ATIVIDADE = PBRAGE.UltimaAtividade)\n" +
										$"						   left join (select min(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as PrimeiraRealizacao,\n" +
										$"								         max(coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE)) as UltimaRealizacao,\n" +
										$"								         count(0) as QtdRealizacoes,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'TCO'\n" +
										$"								     and CA.COD_TENTATIVA = 'EBR'\n" +
										$"								     and CA.STATUS = 'R'\n" +
										$"							       group by CA.EMPRESA,\n" +
										$"							                CA.REVENDA,\n" +
										$"							                CA.FICHA\n" +
										$"							     ) PBRREA on (PBRREA.EMPRESA = CF.EMPRESA and PBRREA.REVENDA = CF.REVENDA and PBRREA.FICHA = CF.FICHA)\n" +
										$"						   left join (select min(CA.ID_ATIVIDADE) as PrimeiraAtividade,\n" +
										$"								         max(CA.ID_ATIVIDADE) as UltimaAtividade,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'ACO'\n" +
										$"								   group by CA.EMPRESA,\n" +
										$"								            CA.REVENDA,\n" +
										$"								            CA.FICHA\n" +
										$"							     ) ACOAGE on (ACOAGE.EMPRESA = CF.EMPRESA and ACOAGE.REVENDA = CF.REVENDA and ACOAGE.FICHA = CF.FICHA)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as PrimeiroAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.ID_ATIVIDADE,\n" +
										$"		                                 case CA.STATUS\n" +
										$"		                                    when 'R' then 'Realizado'\n" +
										$"		                                    when 'P' then 'Pendente'\n" +
										$"		                                    when 'N' then 'Não Realizado'\n" +
										$"		                                    when 'C' then 'Cancelado'\n" +
										$"		                                    when 'A' then 'Reagendado'\n" +
										$"		                                 end Status,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'ACO'\n" +
										$"							     ) PACOAGE on (PACOAGE.EMPRESA = CF.EMPRESA and PACOAGE.REVENDA = CF.REVENDA and PACOAGE.FICHA = CF.FICHA and PACOAGE.ID_ATIVIDADE = ACOAGE.PrimeiraAtividade)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) as UltimoAgendamento,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.ID_ATIVIDADE,\n" +
										$"		                                 case CA.STATUS\n" +
										$"		                                    when 'R' then 'Realizado'\n" +
										$"		                                    when 'P' then 'Pendente'\n" +
										$"		                                    when 'N' then 'Não Realizado'\n" +
										$"		                                    when 'C' then 'Cancelado'\n" +
										$"		                                    when 'A' then 'Reagendado'\n" +
										$"		                                 end Status,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'ACO'\n" +
										$"							     ) UACOAGE on (UACOAGE.EMPRESA = CF.EMPRESA and UACOAGE.REVENDA = CF.REVENDA and UACOAGE.FICHA = CF.FICHA and UACOAGE.ID_ATIVIDADE = ACOAGE.UltimaAtividade)\n" +
										$"						   left join (select min(CA.ID_ATIVIDADE) as PrimeiraAtividade,\n" +
										$"								         count(0) as QtdRealizacoes,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'ACO'\n" +
										$"								     and CA.STATUS = 'R'\n" +
										$"						             group by CA.EMPRESA,\n" +
										$"						                      CA.REVENDA,\n" +
										$"						                      CA.FICHA\n" +
										$"							     ) ACOREAP on (ACOREAP.EMPRESA = CF.EMPRESA and ACOREAP.REVENDA = CF.REVENDA and ACOREAP.FICHA = CF.FICHA)\n" +
										$"						   left join (select max(CA.ID_ATIVIDADE) as UltimaAtividade,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   where CA.COD_ATIVIDADE = 'ACO'\n" +
										$"								     and CA.STATUS in ('R', 'C', 'A')\n" +
										$"							       group by CA.EMPRESA,\n" +
										$"							                CA.REVENDA,\n" +
										$"							                CA.FICHA\n" +
										$"							     ) ACOREAU on (ACOREAU.EMPRESA = CF.EMPRESA and ACOREAU.REVENDA = CF.REVENDA and ACOREAU.FICHA = CF.FICHA)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE) as PrimeiraRealizacao,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE,\n" +
										$"						                 CFC.DES_FORMA_CONTATO\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   inner join (select CP.EMPRESA,\n" +
										$"								                      CP.REVENDA,\n" +
										$"								                      CP.CONTATO,\n" +
										$"								                      CP.PROVIDENCIA,\n" +
										$"						                              CP.FORMA_CONTATO\n" +
										$"									       from CAC_PROVIDENCIA CP\n" +
										$"									    ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)\n" +
										$"								   inner join (select CFC.EMPRESA,\n" +
										$"								                      CFC.FORMA_CONTATO,\n" +
										$"								                      CFC.DES_FORMA_CONTATO\n" +
										$"									         from CAC_FORMA_CONTATO CFC\n" +
										$"									    ) CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)\n" +
										$"								   where CA.COD_ATIVIDADE = 'ACO'\n" +
										$"							     ) PACOREA on (PACOREA.EMPRESA = CF.EMPRESA and PACOREA.REVENDA = CF.REVENDA and PACOREA.FICHA = CF.FICHA and PACOREA.ID_ATIVIDADE = ACOREAP.PrimeiraAtividade)\n" +
										$"						   left join (select coalesce(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE) as UltimaRealizacao,\n" +
										$"								         CA.EMPRESA,\n" +
										$"								         CA.REVENDA,\n" +
										$"								         CA.FICHA,\n" +
										$"								         CA.ID_ATIVIDADE,\n" +
										$"						                 CFC.DES_FORMA_CONTATO\n" +
										$"								    from CAC_ATIVIDADE CA\n" +
										$"								   inner join (select CP.EMPRESA,\n" +
										$"								                      CP.REVENDA,\n" +
										$"								                      CP.CONTATO,\n" +
										$"								                      CP.PROVIDENCIA,\n" +
										$"						                              CP.FORMA_CONTATO\n" +
										$"									       from CAC_PROVIDENCIA CP\n" +
										$"									    ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)\n" +
										$"								   inner join (select CFC.EMPRESA,\n" +
										$"								                      CFC.FORMA_CONTATO,\n" +
										$"								                      CFC.DES_FORMA_CONTATO\n" +
										$"									         from CAC_FORMA_CONTATO CFC\n" +
										$"									    ) CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)\n" +
										$"								   where CA.COD_ATIVIDADE = 'ACO'\n" +
										$"							     ) UACOREA on (UACOREA.EMPRESA = CF.EMPRESA and UACOREA.REVENDA = CF.REVENDA and UACOREA.FICHA = CF.FICHA and UACOREA.ID_ATIVIDADE = ACOREAU.UltimaAtividade)\n" +
										$"						   left join (select VFS.EMPRESA,\n" +
										$"								         VFS.REVENDA,\n" +
										$"								         VFS.CONTATO,\n" +
										$"								         VFS.VAL_RECURSO_PROPRIO,\n" +
										$"								         VFS.VAL_FINANCIAMENTO,\n" +
										$"								         VFS.VAL_LEASING,\n" +
										$"								         VFS.VAL_CONSORSIO,\n" +
										$"								         VFS.VAL_USADO_TROCA\n" +
										$"								    from VEI_FORMACAO_SIMPLIFICADA VFS\n" +
										$"							     ) VFS on (VFS.EMPRESA = CF.EMPRESA and VFS.REVENDA = CF.REVENDA and VFS.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
										$"						   left join (select VP.EMPRESA,\n" +
										$"								         VP.REVENDA,\n" +
										$"								         VP.CONTATO,\n" +
										$"								         VP.PROPOSTA,\n" +
										$"								         coalesce(VP.NEGOCIACAO_FINAL,1) as NEGOCIACAO_FINAL,\n" +
										$"								         VP.DTA_EMISSAO,\n" +
										$"								         VP.SITUACAO,\n" +
										$"								         VP.TIPO_VENDA\n" +
										$"								    from VEI_PROPOSTA VP\n" +
										$"							     ) VPR on (VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
										$"						   left join (select (VN.VAL_VEICULO +\n" +
										$"								              VN.VAL_FRETE +\n" +
										$"								              VN.VAL_SEGURO -\n" +
										$"								              VN.VAL_BONUS -\n" +
										$"								              VN.VAL_DESCONTO\n" +
										$"							             ) as PedValLiquido,\n" +
										$"						                 (VN.VAL_VEICULO +\n" +
										$"								              VN.VAL_FRETE +\n" +
										$"								              VN.VAL_SEGURO -\n" +
										$"								              VN.VAL_BONUS -\n" +
										$"								              VN.VAL_DESCONTO -\n" +
										$"								              coalesce(VN.VAL_FINANCIADO, 0) -\n" +
										$"								              coalesce(VP.PedValUsadoNaTroca,0)\n" +
										$"							             ) as PedValRecursoProprio,\n" +
										$"							             case when ALIENACAO <> 'S' then VN.VAL_FINANCIADO else 0 end as PedValFinanciamento,\n" +
										$"							             case when ALIENACAO = 'S' then VN.VAL_FINANCIADO else 0 end as PedValLeasing,\n" +
										$"							             0 PedValConsorcio,\n" +
										$"							             coalesce(VP.PedValUsadoNaTroca,0) as PedValUsadoNaTroca,\n" +
										$"							             VN.EMPRESA,\n" +
										$"							             VN.REVENDA,\n" +
										$"							             VN.NEGOCIACAO,\n" +
										$"							             VN.PROPOSTA\n" +
										$"							        from VEI_NEGOCIACAO VN\n" +
										$"							       left join (select VP.EMPRESA,\n" +
										$"							                          VP.REVENDA,\n" +
										$"							                          VP.PROPOSTA,\n" +
										$"							                          VP.NEGOCIACAO,\n" +
										$"							                          Sum(VP.VAL_PAGAMENTO) as PedValUsadoNaTroca\n" +
										$"							                     from VEI_PAGAMENTO VP\n" +
										$"							                     where VP.AVALIACAO > 0 or VP.DES_PAGAMENTO like 'AVALIAÇÃO %'\n" +
										$"							                     group by VP.EMPRESA,\n" +
										$"							                              VP.REVENDA,\n" +
										$"							                              VP.PROPOSTA,\n" +
										$"							                              VP.NEGOCIACAO\n" +
										$"							                  ) VP on (VP.EMPRESA = VN.EMPRESA and VP.REVENDA = VN.REVENDA and VP.PROPOSTA = VN.PROPOSTA and VP.NEGOCIACAO = VN.NEGOCIACAO)\n" +
										$"							     ) VNEG on (VNEG.EMPRESA = CF.EMPRESA and VNEG.REVENDA = CF.REVENDA and VNEG.NEGOCIACAO = VPR.NEGOCIACAO_FINAL and VNEG.PROPOSTA = VPR.PROPOSTA)\n" +
										$"						   left join (select ORI.EMPRESA,\n" +
										$"							                 ORI.REVENDA,\n" +
										$"							                 ORI.CONTATO,\n" +
										$"							                 ORI.FATOPERACAO,\n" +
										$"							                 FMC.DTA_PROCESSAMENTO as DtaCanFatura\n" +
										$"							            from FAT_MOVIMENTO_CAPA ORI\n" +
										$"							            left join (select FMC.EMPRESA,\n" +
										$"							                              FMC.REVENDA,\n" +
										$"							                              FMC.FATOPERACAO_ORIGINAL,\n" +
										$"							                              FMC.DTA_PROCESSAMENTO\n" +
										$"							                         from FAT_MOVIMENTO_CAPA FMC\n" +
										$"						                            where FMC.STATUS = 'F'\n" +
										$"							                      ) FMC on (FMC.EMPRESA = ORI.EMPRESA and FMC.REVENDA = ORI.REVENDA and FMC.FATOPERACAO_ORIGINAL = ORI.FATOPERACAO)\n" +
										$"							           where ORI.STATUS = 'F'\n" +
										$"							     ) DEVVEI on (DEVVEI.EMPRESA = CF.EMPRESA and DEVVEI.REVENDA = CF.REVENDA and DEVVEI.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
										$"						   left join (select max(CA.DTA_ATIVIDADE) as DtaCanFatura,\n" +
										$"							                 CA.EMPRESA,\n" +
										$"							                 CA.REVENDA,\n" +
										$"							                 CA.FICHA\n" +
										$"							            from CAC_ATIVIDADE CA\n" +
										$"							           where CA.COD_ATIVIDADE = 'CBF'\n" +
										$"							             and STATUS = 'R'\n" +
										$"							           group by CA.EMPRESA,\n" +
										$"							                    CA.REVENDA,\n" +
										$"							                    CA.FICHA\n" +
										$"							         ) CANFAT on (CANFAT.EMPRESA = CF.EMPRESA and CANFAT.REVENDA = CF.REVENDA and CANFAT.FICHA = CF.FICHA)\n" +
										$"						   left join (select max(CA.DTA_ATIVIDADE) as DtaReaPesquisaISC,\n" +
										$"							                 CA.EMPRESA,\n" +
										$"							                 CA.REVENDA,\n" +
										$"							                 CA.FICHA\n" +
										$"							            from CAC_ATIVIDADE CA\n" +
										$"							           where CA.COD_ATIVIDADE = 'ISC'\n" +
										$"							             and STATUS = 'R'\n" +
										$"							           group by CA.EMPRESA,\n" +
										$"							                    CA.REVENDA,\n" +
										$"							                    CA.FICHA\n" +
										$"							         ) ISC on (ISC.EMPRESA = CF.EMPRESA and ISC.REVENDA = CF.REVENDA and ISC.FICHA = CF.FICHA)\n" +
										$"						   left join (select max(CA.DTA_ATIVIDADE) as DtaCanPesquisaISC,\n" +
										$"							                 CA.EMPRESA,\n" +
										$"							                 CA.REVENDA,\n" +
										$"							                 CA.FICHA\n" +
										$"							            from CAC_ATIVIDADE CA\n" +
										$"							           where CA.COD_ATIVIDADE = 'TCO'\n" +
										$"							             and CA.COD_TENTATIVA = 'ISC'\n" +
										$"							             and STATUS = 'R'\n" +
										$"							           group by CA.EMPRESA,\n" +
										$"							                    CA.REVENDA,\n" +
										$"							                    CA.FICHA\n" +
										$"							         ) ISCC on (ISCC.EMPRESA = CF.EMPRESA and ISCC.REVENDA = CF.REVENDA and ISCC.FICHA = CF.FICHA)\n" +
										$"		                       {montaClausulaFiltro.Clausula}\n" +
										$"                               order by CF.FICHA";

			// Any join that matches more than one row for a ficha, such as those keyed only by
			// company, branch and contact, repeats that ficha in this list. ShowRoomQtdPassagem
			// arrives as the constant 0 and is replaced in the loop below.
			dadosRetorno.Sintetico = DbContext.ObterLista<SinteticoAtendimentoClienteModel>(SelectSinteticoResult, montaClausulaFiltro.Parameter);

			// Buscando Qtd de Realizações fora da Janela de 04hrs
			for (int iSintetico = 0; iSintetico < dadosRetorno.Sintetico.Count; iSintetico++)
			{
				// Each row's Empresa, Revenda and Ficha are written into the query text as
				// numbers, and one round trip is made per summary row.
				var SintetivoItem = dadosRetorno.Sintetico[iSintetico];

				// The inner query lists the ficha's realized activities whose contact form has
				// TIPO_CONTATO 'SHOW', the same set behind the first and last passage dates. LAG
				// over DTA_ATIVIDADE pairs each with the one before it. The first activity has no
				// predecessor and gets DTA_ATIVIDADE - 1, one day earlier in Oracle date
				// arithmetic, so it counts. Passages at 09:00, 11:00 and 16:00 on one day have
				// gaps of one day, 2 hours and 5 hours, so the count is 2.
				SelectSinteticoResult = $"select count(0) as QtdRealizacao\n" +
										$"						  from (select CA.DTA_ATIVIDADE,\n" +
										$"							           LAG(CA.DTA_ATIVIDADE, 1,CA.DTA_ATIVIDADE - 1) OVER (ORDER BY CA.DTA_ATIVIDADE) AS DTA_ATIVIDADE_ANTERIOR\n" +
										$"							      from CAC_ATIVIDADE CA\n" +
										$"							     inner join (select CP.EMPRESA,\n" +
										$"							                        CP.REVENDA,\n" +
										$"							                        CP.CONTATO,\n" +
										$"							                        CP.PROVIDENCIA,\n" +
										$"							                        CP.FORMA_CONTATO\n" +
										$"								               from CAC_PROVIDENCIA CP\n" +
										$"								            ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)\n" +
										$"								 inner join (select CFC.EMPRESA,\n" +
										$"								                    CFC.FORMA_CONTATO\n" +
										$"								               from CAC_FORMA_CONTATO CFC\n" +
										$"								              where CFC.TIPO_CONTATO = 'SHOW'\n" +
										$"								            ) CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)\n" +
										$"						         where CA.STATUS = 'R'\n" +
										$"							       and CA.EMPRESA = {SintetivoItem.Empresa}\n" +
										$"							       and CA.REVENDA = {SintetivoItem.Revenda}\n" +
										$"							       and CA.FICHA = {SintetivoItem.Ficha}\n" +
										$"							   ) A\n" +
										$"						       where {clausulaWhereDiferencaTempo}";

				// The scalar is a count, so a ficha with no qualifying activity gets 0.
				SintetivoItem.ShowRoomQtdPassagem = DbContext.ObterScalar<int>(SelectSinteticoResult);
			}

			return dadosRetorno;
		}

		/// <summary>
		/// Builds the analytic structure: one entry per ficha from ObterFichas, each with its
		/// activities, appraisals and payments loaded by separate queries. A selection of N fichas
		/// therefore costs 1 + 3N queries. It applies the same MontaFiltrosSql clause as the
		/// summary but has no empty-result check.
		/// </summary>
		public AtendimentoAoClienteModel AnaliticoCarregarDados(AtendimentoAoClienteRequest Filtros)
		{
			// Analitico starts as an empty list, so when no ficha matches the method returns an
			// empty list.
			var dadosRetorno = new AtendimentoAoClienteModel
			{
				Analitico = new List<AnaliticoAtendimentoClienteModel>()
			};

			var fichas = ObterFichas(Filtros);

			foreach (var item in fichas)
			{
				var analitico = new AnaliticoAtendimentoClienteModel { Ficha = new FichaAtendimentoClienteModel() };

				analitico.Ficha = item;
				// Each call issues its own query keyed by the ficha's company, branch and number
				// taken from the header row.
				analitico.Atividades = ObterAtividadesFicha(item.Empresa, item.Revenda, item.Ficha);
				analitico.Avaliacoes = ObterAvaliacoesFicha(item.Empresa, item.Revenda, item.Ficha);
				analitico.Pagamentos = ObterPagamentosFicha(item.Empresa, item.Revenda, item.Ficha);

				dadosRetorno.Analitico.Add(analitico);
			}

			return dadosRetorno;
		}

		/// <summary>
		/// Header rows for the analytic report. The joins for contact, model,
		/// VEI_FORMACAO_SIMPLIFICADA (VFS), VEI_PROPOSTA (VPR) and the invoiced-movement pair
		/// (DEVVEI) follow the summary query, and both queries are ordered by CF.FICHA. Here
		/// temperature 'K' is labelled 'DESISTÊNCIA', and the movement date is exposed as
		/// DtaDevolucao instead of being merged into a cancellation date.
		/// </summary>
		private List<FichaAtendimentoClienteModel> ObterFichas(AtendimentoAoClienteRequest Filtros)
		{
			var montaClausulaFiltro = MontaFiltrosSql(Filtros);

			var SelectFichaResult = $"select CF.EMPRESA as Empresa,\n" +
									$"                                CF.REVENDA as Revenda,\n" +
									$"                                CF.FICHA as Ficha,\n" +
									$"                                CF.DTA_ABERTURA as DtaAbertura,\n" +
									$"                                CAC.NomeCliente,\n" +
									$"                                CAC.DES_FORMA_CONTATO as TipoAberturaFicha,\n" +
									$"                                CAC.TIPO_MIDIA as TipoMidia,\n" +
									$"                                CAC.SUFIXO_MIDIA as SufixoMidia,\n" +
									$"                                CAC.DES_ORIGEM_TRAFEGO as DesMidia,\n" +
									$"                                CAC.NomeVendedor,\n" +
									$"                                MODELO.DES_FAMILIA as DesFamilia,\n" +
									$"                                MODELO.DES_MODELO as DesModelo,\n" +
									$"                                case CF.TEMPERATURA\n" +
									$"                                    when 'A' then 'HOT'\n" +
									$"                                    when 'B' then 'PROSPECT'\n" +
									$"                                    when 'S' then 'INICIADO ATENDIMENTO'\n" +
									$"                                    when 'D' then 'BUSCA E RESGATE'\n" +
									$"                                    when 'E' then 'ENTREGUE'\n" +
									$"                                    when 'F' then 'FATURADO'\n" +
									$"                                    when 'I' then 'INATIVA'\n" +
									$"                                    when 'K' then 'DESISTÊNCIA'\n" +
									$"                                    when 'P' then 'NEGÓCIO FECHADO'\n" +
									$"                                    when 'U' then 'FIRM ORDER'\n" +
									$"                                    when 'X' then 'VENDA PERDIDA'\n" +
									$"                                end SituacaoAtual,\n" +
									$"                        VFS.VAL_RECURSO_PROPRIO as NegValRecursoProprio,\n" +
									$"								VFS.VAL_FINANCIAMENTO as NegValFinanciamento,\n" +
									$"								VFS.VAL_LEASING as NegValLeasing,\n" +
									$"								VFS.VAL_CONSORSIO as NegValConsorcio,\n" +
									$"								VFS.VAL_USADO_TROCA as NegValUsadoNaTroca,\n" +
									$"                                VPR.PROPOSTA,\n" +
									$"                                VPR.DTA_EMISSAO as DataProposta,\n" +
									$"                                MODELO.DTA_ENTRADA_ESTOQUE as DtaEstoque,\n" +
									$"	                              DEVVEI.DtaDevolucao,\n" +
									$"	                              MODELO.CHASSI,\n" +
									$"                                case when CAC.DDD_TELEFONE > 99\n" +
									$"                                        then CAST(CAC.DDD_TELEFONE AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(CAC.TELEFONE AS VARCHAR(10))\n" +
									$"                                        else CAST(CAC.DDD_TELEFONE AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(CAC.TELEFONE AS VARCHAR(10))\n" +
									$"                                end Telefone,\n" +
									$"                                case when CAC.DDD_CELULAR > 99\n" +
									$"                                        then CAST(CAC.DDD_CELULAR AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(CAC.CELULAR AS VARCHAR(10))\n" +
									$"                                        else CAST(CAC.DDD_CELULAR AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(CAC.CELULAR AS VARCHAR(10))\n" +
									$"                                end Celular,\n" +
									$"                                CAC.E_MAIL_CASA as Email,\n" +
									$"								CASE CAC.NOVO_USADO\n" +
									$"								   WHEN 'N' THEN 'NOVO'\n" +
									$"								   WHEN 'U' THEN 'USADO'\n" +
									$"								   ELSE 'VENDA DIRETA'\n" +
									$"								END Interesse\n" +
									$"                           from CAC_FICHA CF\n" +
									$"                          inner join (select CAC.EMPRESA,\n" +
									$"								         CAC.REVENDA,\n" +
									$"								         CAC.CONTATO,\n" +
									$"								         CAC.USUARIO_ENCAMINHADO,\n" +
									$"								         CAC.CLIENTE,\n" +
									$"								         CAC.NOVO_USADO,\n" +
									$"								         CAC.FORMA_CONTATO,\n" +
									$"								         CAC.ORIGEM_TRAFEGO,\n" +
									$"								         CFC.DES_FORMA_CONTATO,\n" +
									$"								         COT.TIPO_MIDIA,\n" +
									$"								         COT.SUFIXO_MIDIA,\n" +
									$"								         COT.DES_ORIGEM_TRAFEGO,\n" +
									$"								         GUR.NOME as NomeVendedor,\n" +
									$"								         CLI.NOME as NomeCliente,\n" +
									$"								         CLI.DDD_TELEFONE,\n" +
									$"								         CLI.TELEFONE,\n" +
									$"								         CLI.DDD_CELULAR,\n" +
									$"								         CLI.CELULAR,\n" +
									$"								         CLI.E_MAIL_PREFERENCIAL,\n" +
									$"								         CLI.E_MAIL_TRABALHO,\n" +
									$"								         CLI.E_MAIL_CASA\n" +
									$"								    from CAC_CONTATO CAC\n" +
									$"								    left join (select CFC.EMPRESA,\n" +
									$"								                      CFC.FORMA_CONTATO,\n" +
									$"								                      CFC.DES_FORMA_CONTATO\n" +
									$"								                 from CAC_FORMA_CONTATO CFC) CFC on (CFC.EMPRESA = CAC.EMPRESA and CFC.FORMA_CONTATO = CAC.FORMA_CONTATO)\n" +
									$"								    left join (select COT.EMPRESA,\n" +
									$"								                      COT.ORIGEM_TRAFEGO,\n" +
									$"								                      COT.TIPO_MIDIA,\n" +
									$"								                      COT.SUFIXO_MIDIA,\n" +
									$"								                      COT.DES_ORIGEM_TRAFEGO\n" +
									$"								                 from CAC_ORIGEM_TRAFEGO COT) COT on (COT.EMPRESA = CAC.EMPRESA and COT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO)\n" +
									$"								    left join (select GUR.USUARIO,\n" +
									$"								                      GUR.NOME\n" +
									$"								                 from GER_USUARIO GUR) GUR on (GUR.USUARIO = CAC.USUARIO_ENCAMINHADO)\n" +
									$"								    left join (select CLI.CLIENTE,\n" +
									$"								                      CLI.NOME,\n" +
									$"								                      CLI.DDD_TELEFONE,\n" +
									$"								                      CLI.TELEFONE,\n" +
									$"								                      CLI.DDD_CELULAR,\n" +
									$"								                      CLI.CELULAR,\n" +
									$"								                      CLI.E_MAIL_PREFERENCIAL,\n" +
									$"								                      CLI.E_MAIL_TRABALHO,\n" +
									$"								                      CLI.E_MAIL_CASA\n" +
									$"								                 from FAT_CLIENTE CLI) CLI on (CLI.CLIENTE = CAC.CLIENTE)\n" +
									$"								 ) CAC on (CAC.EMPRESA = CF.EMPRESA and CAC.REVENDA = CF.REVENDA and CAC.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
									$"	                       left join (select COALESCE(VM.DES_MODELO, VF.DES_FAMILIA) DES_MODELO,\n" +
									$"								         VF.FAMILIA,\n" +
									$"								         VF.DES_FAMILIA,\n" +
									$"								         CF.EMPRESA,\n" +
									$"								         CF.REVENDA,\n" +
									$"								         CF.FICHA,\n" +
									$"								         VV.DTA_ENTRADA_ESTOQUE,\n" +
									$"								         VV.CHASSI\n" +
									$"								    from CAC_FICHA CF\n" +
									$"                                   inner join (select EMPRESA,\n" +
									$"                                                      REVENDA,\n" +
									$"								                      CONTATO,\n" +
									$"								                      FAMILIA,\n" +
									$"								                      MODELO\n" +
									$"								                 from CAC_INTERESSE) CI on(CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
									$"								    left join (select EMPRESA,\n" +
									$"								                      REVENDA,\n" +
									$"								                      PROPOSTA,\n" +
									$"								                      CONTATO,\n" +
									$"								                      VEICULO,\n" +
									$"								                      PEDIDO\n" +
									$"								                 from VEI_PROPOSTA) VPR on(VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
									$"									 left join (select EMPRESA,\n" +
									$"								                       VEICULO,\n" +
									$"								                       MODELO,\n" +
									$"								                       DTA_ENTRADA_ESTOQUE,\n" +
									$"								                       CHASSI\n" +
									$"								                  from VEI_VEICULO) VV on(VV.EMPRESA = VPR.EMPRESA and VV.VEICULO = VPR.VEICULO)\n" +
									$"									 left join (select EMPRESA,\n" +
									$"								                       PEDIDO,\n" +
									$"								                       MODELO\n" +
									$"								                  from VEI_PEDIDO) VPE on(VPE.EMPRESA = VPR.EMPRESA and VPE.PEDIDO = VPR.PEDIDO)\n" +
									$"									 left join (select EMPRESA,\n" +
									$"								                       FAMILIA,\n" +
									$"								                       MODELO,\n" +
									$"								                       DES_MODELO\n" +
									$"								                  from VEI_MODELO) VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, VPE.MODELO, CI.MODELO))\n" +
									$"								    inner join (select EMPRESA,\n" +
									$"								                       FAMILIA,\n" +
									$"								                       DES_FAMILIA\n" +
									$"								                  from VEI_FAMILIA) VF on(VF.EMPRESA = CF.EMPRESA and VF.FAMILIA = COALESCE(VM.FAMILIA, CI.FAMILIA))\n" +
									$"								 ) MODELO on (MODELO.EMPRESA = CF.EMPRESA and MODELO.REVENDA = CF.REVENDA and MODELO.FICHA = CF.FICHA)\n" +
									$"						   left join (select VFS.EMPRESA,\n" +
									$"								         VFS.REVENDA,\n" +
									$"								         VFS.CONTATO,\n" +
									$"								         VFS.VAL_RECURSO_PROPRIO,\n" +
									$"								         VFS.VAL_FINANCIAMENTO,\n" +
									$"								         VFS.VAL_LEASING,\n" +
									$"								         VFS.VAL_CONSORSIO,\n" +
									$"								         VFS.VAL_USADO_TROCA\n" +
									$"								    from VEI_FORMACAO_SIMPLIFICADA VFS\n" +
									$"							     ) VFS on (VFS.EMPRESA = CF.EMPRESA and VFS.REVENDA = CF.REVENDA and VFS.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
									$"						   left join (select VP.EMPRESA,\n" +
									$"								         VP.REVENDA,\n" +
									$"								         VP.CONTATO,\n" +
									$"								         VP.PROPOSTA,\n" +
									$"								         coalesce(VP.NEGOCIACAO_FINAL,1) as NEGOCIACAO_FINAL,\n" +
									$"								         VP.DTA_EMISSAO,\n" +
									$"								         VP.SITUACAO,\n" +
									$"    								     VP.TIPO_VENDA\n" +
									$"								    from VEI_PROPOSTA VP\n" +
									$"							     ) VPR on (VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
									$"						   left join (select ORI.EMPRESA,\n" +
									$"							                 ORI.REVENDA,\n" +
									$"							                 ORI.CONTATO,\n" +
									$"							                 ORI.FATOPERACAO,\n" +
									$"							                 FMC.DTA_PROCESSAMENTO as DtaDevolucao\n" +
									$"							            from FAT_MOVIMENTO_CAPA ORI\n" +
									$"							            left join (select FMC.EMPRESA,\n" +
									$"							                              FMC.REVENDA,\n" +
									$"							                              FMC.FATOPERACAO_ORIGINAL,\n" +
									$"							                              FMC.DTA_PROCESSAMENTO\n" +
									$"							                         from FAT_MOVIMENTO_CAPA FMC\n" +
									$"						                            where FMC.STATUS = 'F'\n" +
									$"							                      ) FMC on (FMC.EMPRESA = ORI.EMPRESA and FMC.REVENDA = ORI.REVENDA and FMC.FATOPERACAO_ORIGINAL = ORI.FATOPERACAO)\n" +
									$"							           where ORI.STATUS = 'F'\n" +
									$"							     ) DEVVEI on (DEVVEI.EMPRESA = CF.EMPRESA and DEVVEI.REVENDA = CF.REVENDA and DEVVEI.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
									$"		                       {montaClausulaFiltro.Clausula}\n" +
									$"                               order by CF.FICHA";

			// The parameter object built with the clause is passed along with the query text.
			return DbContext.ObterLista<FichaAtendimentoClienteModel>(SelectFichaResult, montaClausulaFiltro.Parameter);
		}

		/// <summary>
		/// Lists every activity of one ficha in ID_ATIVIDADE order with a readable status. The
		/// providence and contact-form joins are left joins, so an activity with no matching
		/// CAC_PROVIDENCIA or CAC_FORMA_CONTATO row still appears, with a null DesFormaContato. A
		/// status outside R, P, N, C and A gives a null DesStatus.
		/// </summary>
		private List<AtividadesAtendimentoClienteModel> ObterAtividadesFicha(int Empresa, int Revenda, long Ficha)
		{
			// Empresa, Revenda and Ficha are numeric arguments written into the text, so
			// ObterLista below receives no parameter object; the appraisal and payment loaders are
			// built the same way.
			var SelectFichaResult = $" select CA.FICHA,\n" +
									$"						            CA.ID_ATIVIDADE as IdAtividade,\n" +
									$"						            CA.COD_ATIVIDADE as CodAtividade,\n" +
									$"						            CA.STATUS,\n" +
									$"			                    case CA.STATUS\n" +
									$"			                    when 'R' then 'Realizado'\n" +
									$"			                    when 'P' then 'Pendente'\n" +
									$"			                    when 'N' then 'Não Realizado'\n" +
									$"			                    when 'C' then 'Cancelado'\n" +
									$"			                    when 'A' then 'Reagendado'\n" +
									$"			                    end DesStatus,\n" +
									$"						            CA.DTA_ATIVIDADE as DtaAtividade,\n" +
									$"						            CA.DTA_CONTATO_REALIZADO as DtaRealizacao,\n" +
									$"						            CA.DTA_CONTATO_AGENDADO as DtaAgendamento,\n" +
									$"						            CFC.DES_FORMA_CONTATO as DesFormaContato\n" +
									$"						       from CAC_ATIVIDADE CA\n" +
									$"						       left join (select CP.EMPRESA,\n" +
									$"								 	                 CP.REVENDA,\n" +
									$"											         CP.CONTATO,\n" +
									$"											         CP.PROVIDENCIA,\n" +
									$"											         CP.FORMA_CONTATO\n" +
									$"										    from CAC_PROVIDENCIA CP\n" +
									$"									 ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)\n" +
									$"							   left join (select CFC.EMPRESA,\n" +
									$"								 	                 CFC.FORMA_CONTATO,\n" +
									$"											         CFC.TIPO_CONTATO,\n" +
									$"											         CFC.DES_FORMA_CONTATO\n" +
									$"										    from CAC_FORMA_CONTATO CFC\n" +
									$"									 ) CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)\n" +
									$"						      where CA.EMPRESA = {Empresa}\n" +
									$"                                and CA.REVENDA = {Revenda}\n" +
									$"                                and CA.FICHA = {Ficha}\n" +
									$"                              order by CA.ID_ATIVIDADE";

			return DbContext.ObterLista<AtividadesAtendimentoClienteModel>(SelectFichaResult);
		}

		/// <summary>
		/// Lists the appraisals linked to one ficha through VEI_AVALIACAO_FICHA rows of TIPO 'A' or
		/// 'R', the same link the summary's JsonAvaliacaoFicha uses. DesModelo comes only from the
		/// automaker tables, matched on COD_FIPE_SELROZO or else COD_FIPE, so an appraisal without
		/// that match has a null model name here. The query has no ORDER BY.
		/// </summary>
		private List<AvaliacaoAtendimentoClienteModel> ObterAvaliacoesFicha(int Empresa, int Revenda, long Ficha)
		{
			var SelectFichaResult = $" select VAF.FICHA,\n" +
									$"								    VA.AVALIACAO,\n" +
									$"								    VA.AVALIACAO_SELROZO as AvaliacaoSelrozo,\n" +
									$"								    VA.DTA_AVALIACAO as DtaAvaliacao,\n" +
									$"								    VA.DTA_VALIDADE as DtaValidade,\n" +
									$"								    TAM.NOME_MODELO as DesModelo,\n" +
									$"								    VA.ANO_FABRICACAO as AnoFabricacao,\n" +
									$"								    VA.ANO_MODELO as AnoModelo,\n" +
									$"								    VA.KILOMETRAGEM as Km,\n" +
									$"								    VA.VAL_AVALIACAO as ValAvaliacao\n" +
									$"								from VEI_AVALIACAO VA\n" +
									$"								inner join (select VAF.EMPRESA,\n" +
									$"								                   VAF.AVALIACAO,\n" +
									$"								                   VAF.REVENDA,\n" +
									$"								                   VAF.FICHA\n" +
									$"								            from VEI_AVALIACAO_FICHA VAF\n" +
									$"								            where VAF.TIPO in ('A', 'R')\n" +
									$"								        ) VAF on (VAF.EMPRESA = VA.EMPRESA and VAF.AVALIACAO = VA.AVALIACAO)\n" +
									$"								left join (select TAV.EMPRESA,\n" +
									$"								                TAV.REVENDA,\n" +
									$"								                TAV.CODIGO_FIPE_VERSAO,\n" +
									$"								                TAV.CODIGO_MARCA,\n" +
									$"								                TAV.CODIGO_MODELO\n" +
									$"								            from TOY_AUTOMAKER_VERSOES TAV\n" +
									$"								        ) TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.REVENDA = VAF.REVENDA and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))\n" +
									$"								left join (select TAM.EMPRESA,\n" +
									$"								                TAM.REVENDA,\n" +
									$"								                TAM.CODIGO_MARCA,\n" +
									$"								                TAM.CODIGO_MODELO,\n" +
									$"								                TAM.NOME_MODELO\n" +
									$"								            from TOY_AUTOMAKER_MODELOS TAM\n" +
									$"								        ) TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)\n" +
									$"						    where VAF.EMPRESA = {Empresa}\n" +
									$"                              and VAF.REVENDA = {Revenda}\n" +
									$"                              and VAF.FICHA = {Ficha} ";

			return DbContext.ObterLista<AvaliacaoAtendimentoClienteModel>(SelectFichaResult);
		}

		/// <summary>
		/// Lists the payment lines of the proposals reached through the ficha's main contact. The
		/// inner joins mean that a ficha with no proposal, no negotiation or no payment returns an
		/// empty list. Appraisal columns come from left joins and are filled only when a payment
		/// references an appraisal.
		/// </summary>
		private List<PagamentoAtendimentoClienteModel> ObterPagamentosFicha(int Empresa, int Revenda, long Ficha)
		{
			// VN.NEGOCIACAO = coalesce(VP.NEGOCIACAO_FINAL, 1) picks one negotiation per proposal,
			// the same choice the summary's VNEG join makes for the order values. Installment
			// count, installment value and ALIENACAO are filled only on lines described exactly as
			// 'FINANCIAMENTO'.
			var SelectFichaResult = $"select CF.FICHA,\n" +
									$"								   VP.PROPOSTA,\n" +
									$"								   VN.NEGOCIACAO,\n" +
									$"								   VPG.NUMERO_PAGAMENTO as NumeroPagamento,\n" +
									$"								   VPG.DES_PAGAMENTO as DesPagamento,\n" +
									$"								   VPG.VAL_PAGAMENTO as ValPagamento,\n" +
									$"								   case when VPG.DES_PAGAMENTO = 'FINANCIAMENTO' then VN.QTD_PARCELAS else null end QtdParcelas,\n" +
									$"								   case when VPG.DES_PAGAMENTO = 'FINANCIAMENTO' then VN.VAL_PARCELAS else null end ValParcelas,\n" +
									$"                                   case when VPG.DES_PAGAMENTO = 'FINANCIAMENTO' then VN.ALIENACAO else null end Alienacao,\n" +
									$"								   VA.AVALIACAO,\n" +
									$"								   VA.AVALIACAO_SELROZO as AvaliacaoSelrozo,\n" +
									$"								   VA.DTA_AVALIACAO as DtaAvaliacao,\n" +
									$"								   VA.DTA_VALIDADE as DtaValidadeAvaliacao,\n" +
									$"								   TAM.NOME_MODELO as DesModeloAvaliacao,\n" +
									$"								   VA.ANO_FABRICACAO as AnoFabricacaoAvaliacao,\n" +
									$"								   VA.ANO_MODELO as AnoModeloAvaliacao,\n" +
									$"								   VA.KILOMETRAGEM as KmAvaliacao,\n" +
									$"								   VA.VAL_AVALIACAO as ValAvaliacao\n" +
									$"							  from CAC_FICHA CF\n" +
									$"							 inner join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)\n" +
									$"							 inner join VEI_NEGOCIACAO VN on (VN.EMPRESA = VP.EMPRESA and VN.REVENDA = VP.REVENDA and VN.PROPOSTA = VP.PROPOSTA and VN.NEGOCIACAO = coalesce(VP.NEGOCIACAO_FINAL,1))\n" +
									$"							 inner join VEI_PAGAMENTO VPG on (VPG.EMPRESA = VN.EMPRESA and VPG.REVENDA = VN.REVENDA and VPG.PROPOSTA = VN.PROPOSTA and VPG.NEGOCIACAO = VN.NEGOCIACAO)\n" +
									$"							  left join VEI_AVALIACAO VA on (VA.EMPRESA = VPG.EMPRESA and VA.AVALIACAO = VPG.AVALIACAO)\n" +
									$"							  left join TOY_AUTOMAKER_VERSOES TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.REVENDA = VPG.REVENDA and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))\n" +
									$"							  left join TOY_AUTOMAKER_MODELOS TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)\n" +
									$"                             where CF.EMPRESA = {Empresa}\n" +
									$"                               and CF.REVENDA = {Revenda}\n" +
									$"                               and CF.FICHA = {Ficha}\n" +
									$"                              order by VPG.NUMERO_PAGAMENTO";

			return DbContext.ObterLista<PagamentoAtendimentoClienteModel>(SelectFichaResult);
		}

		/// <summary>
		/// Builds the WHERE text shared by the summary and analytic queries and returns it with the
		/// parameter object to bind. Conditions are appended in a fixed order: branches, family,
		/// interest, occurrence. A value of Familia, Interesse or Ocorrencia without a matching
		/// test adds nothing, which widens the result.
		/// </summary>
		private (string Clausula, ExpandoObject Parameter) MontaFiltrosSql(AtendimentoAoClienteRequest Filtros)
		{
			// The branch condition is the only one written without a leading 'and'. ValidarFiltros
			// rejects an empty EmpresaRevenda, so on the validated path that condition is always
			// there to follow "Where ".
			var selectFiltro = "Where ";
			// Starts from the request's own values as an expandable object; when a branch filter
			// exists, the object returned by GetSqlInClauseEmpresaRevenda replaces it.
			var parameter = Filtros.GetExpandibleObject();

			if (!string.IsNullOrEmpty(Filtros.EmpresaRevenda))
			{
				// The helper receives the current parameter object and the column names CF.EMPRESA
				// and CF.REVENDA. It returns the condition text and the parameter object to use
				// from here on.
				SqlEmpresaRevendaResult sqlEmpRev = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.EmpresaRevenda, "CF.EMPRESA", "CF.REVENDA", parameter);
				selectFiltro += $" ({sqlEmpRev.Command}) ";

				// The later conditions write their values directly into the text, so this is the
				// only step that changes the parameter object.
				parameter = sqlEmpRev.Parameter;
			};

			// Filtro do Campo Familia
			if (Filtros.Familia > 0)
				selectFiltro += $" and MODELO.FAMILIA = {Filtros.Familia} ";

			// Filtro do Campo Interesse
			switch (Filtros.Interesse)
			{
				// Codes 0, 1 and 2 become NOVO_USADO 'N', 'U' and 'C' on the contact alias CAC; -1
				// from ObterInteresses matches no case and adds no condition.
				case 0:
					selectFiltro += $" and CAC.NOVO_USADO = 'N' ";
					break;
				case 1:
					selectFiltro += $" and CAC.NOVO_USADO = 'U' ";
					break;
				case 2:
					selectFiltro += $" and CAC.NOVO_USADO = 'C' ";
					break;
			}

			// Filtro do Campo Ocorrencia
			switch (Filtros.Ocorrencia)
			{
				// Occurrence 0 filters on the ficha's own opening date over the whole days of the
				// period, both ends included.
				case 0: // Abertura da Ficha
					selectFiltro += $" and CF.DTA_ABERTURA between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)} " +
									$"                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)} ";
					break;
				// Occurrence 1 keeps fichas with at least one realized activity dated within the
				// period through a contact form of TIPO_CONTATO 'SHOW'. EXISTS only tests for
				// presence, so DISTINCT there leaves the result unchanged. The SHOW columns of the
				// summary still span the ficha's whole history.
				case 1: // Fluxo e Passagem
					selectFiltro += $"and exists (select distinct CA.FICHA\n" +
									$"                                                 from CAC_ATIVIDADE CA\n" +
									$"                                                inner join CAC_PROVIDENCIA CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)\n" +
									$"                                                inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO and CFC.TIPO_CONTATO = 'SHOW')\n" +
									$"                                                where CA.EMPRESA = CF.EMPRESA\n" +
									$"                                                  and CA.REVENDA = CF.REVENDA\n" +
									$"                                                  and CA.FICHA = CF.FICHA\n" +
									$"                                                  and CA.STATUS = 'R'\n" +
									$"                                                  and CA.DTA_ATIVIDADE between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)} \n" +
									$"                                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)} \n" +
									$"                                              )";
					break;
				// Occurrence 2 requires the ficha to be at temperature 'K' now and to have a 'DES'
				// or 'RVN' activity of any status in the period. The summary's DtaVendaPerdida
				// uses the same codes but only status 'R', limited to the period through
				// ClausulaAnd.
				case 2: // Venda Perdida
					selectFiltro += $" and CF.TEMPERATURA = 'K'\n" +
									$"                                    and exists (select distinct CA.FICHA\n" +
									$"                                                  from CAC_ATIVIDADE CA\n" +
									$"                                                 where CA.EMPRESA = CF.EMPRESA\n" +
									$"                                                   and CA.REVENDA = CF.REVENDA\n" +
									$"                                                   and CA.FICHA = CF.FICHA\n" +
									$"                                                   and CA.COD_ATIVIDADE in ('DES', 'RVN')\n" +
									$"                                                   and CA.DTA_ATIVIDADE between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)} \n" +
									$"                                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)} \n" +
									$"                                               )";
					break;
				// Occurrence 3 requires temperature 'F' or 'E' and a 'BFT' activity of any status
				// in the period. DtaFatura in the summary has no ClausulaAnd, so it shows the
				// latest realized 'BFT' regardless of the period.
				case 3: // Venda Realizada
					selectFiltro += $" and CF.TEMPERATURA in ('F', 'E')\n" +
									$"                                    and exists (select distinct CA.FICHA\n" +
									$"                                                  from CAC_ATIVIDADE CA\n" +
									$"                                                 where CA.EMPRESA = CF.EMPRESA\n" +
									$"                                                   and CA.REVENDA = CF.REVENDA\n" +
									$"                                                   and CA.FICHA = CF.FICHA\n" +
									$"                                                   and CA.COD_ATIVIDADE in ('BFT')\n" +
									$"                                                   and CA.DTA_ATIVIDADE between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)} \n" +
									$"                                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)} \n" +
									$"                                               )";
					break;
				// Occurrence 4 filters on temperature alone with no date condition, which is why
				// ValidarFiltros and Cabecalho skip the period for it. The temperature CASE in the
				// queries has no label for 'T', so those rows come back with a null SituacaoAtual.
				case 4: // Fichas em Aberto
					selectFiltro += $" and CF.TEMPERATURA in ('A','B','D','S','T')";
					break;
			}

			return (selectFiltro, parameter);
		}

		/// <summary>
		/// Writes the title block in column 1 from row 1 down: title, branches, period (left out
		/// for occurrence 4), family, user, occurrence and interest. With a period the block ends
		/// on row 7, without one on row 6. The column titles on row 9 therefore always have at
		/// least one empty row above them.
		/// </summary>
		private void Cabecalho(ref List<InformacaoPlanilha> Celulas, AtendimentoAoClienteRequest Filtros)
		{
			// Cabecalho
			string DescEmpresaRevenda;
			string vSeparador = "";
			// A comma means several branches. Each "company.branch" pair is split on '.' and its
			// NOME_FANTASIA looked up. For "1.1,1.2" the text becomes "Filiais: 1.1 - <name>, 1.2
			// - <name>": vSeparador is empty before the first pair and ", " before each later one.
			if (Filtros.EmpresaRevenda.Contains(','))
			{
				DescEmpresaRevenda = "Filiais: ";
				foreach (var item in Filtros.EmpresaRevenda.Split(','))
				{
					var dados = item.Split('.');
					// One lookup runs per listed branch, so the header makes as many calls to
					// GerRevendaModulo as there are pairs.
					DescEmpresaRevenda += vSeparador + item + " - " + GerRevendaModulo.BuscaGerRevenda(dados[0].ToInt(), dados[1].ToInt(), "NOME_FANTASIA");
					vSeparador = ", ";
				}
			}
			else
			{
				// A single pair prints as "Filial: 1.1 - <name>"; vSeparador is still empty here,
				// so nothing is inserted before the pair.
				DescEmpresaRevenda = "Filial: ";
				var dados = Filtros.EmpresaRevenda.Split('.');
				DescEmpresaRevenda += vSeparador + Filtros.EmpresaRevenda + " - " + GerRevendaModulo.BuscaGerRevenda(dados[0].ToInt(), dados[1].ToInt(), "NOME_FANTASIA");
			}

			// linha advances after each line, so the row of every later line depends on whether
			// the period line was written.
			int linha = 1, coluna = 1;
			Celulas.Add(new InformacaoPlanilha(linha, coluna, "RELATÓRIO DE ATENDIMENTO AO CLIENTE", null));
			linha++;
			Celulas.Add(new InformacaoPlanilha(linha, coluna, DescEmpresaRevenda, null));
			linha++;
			if (Filtros.Ocorrencia != 4)
			{
				// This line is written only when the occurrence is not 4, the cases in which
				// ValidarFiltros requires both dates, so GetValueOrDefault sees the dates the user
				// entered. Both print as dd/MM/yyyy.
				Celulas.Add(new InformacaoPlanilha(linha, coluna, "Período: " + Filtros.DataIni.GetValueOrDefault().ToString("dd/MM/yyyy") + " até " + Filtros.DataFim.GetValueOrDefault().ToString("dd/MM/yyyy"), null));
				linha++;
			}
			// A Familia of 0 or less prints "TODAS", matching MontaFiltrosSql, which filters only
			// when Familia > 0. Otherwise the description is looked up with the request's Empresa
			// and Familia.
			Celulas.Add(new InformacaoPlanilha(linha, coluna, "Família: " + (Filtros.Familia <= 0 ? "TODAS" : new VeiFamiliaModulo().ObterDescricao(Filtros.Empresa, Filtros.Familia)), null));
			linha++;
			// The "Gerado por" line shows the name GerUsuario.BuscaNome returns for the requesting
			// user.
			Celulas.Add(new InformacaoPlanilha(linha, coluna, "Gerado por: " + GerUsuario.BuscaNome(Filtros.Usuario), null));
			linha++;
			// Uses the same code-to-text mapping as ObterOcorrencias, so the header repeats the
			// option the user picked.
			Celulas.Add(new InformacaoPlanilha(linha, coluna, "Ocorrência: " + Ocorrencia(Filtros.Ocorrencia), null));
			linha++;
			Celulas.Add(new InformacaoPlanilha(linha, coluna, "Interesse: " + Interesse(Filtros.Interesse), null));
		}

		/// <summary>
		/// Writes the 99 column titles on row 9 in the title style. The column numbers here and in
		/// SinteticoLinhas must match one to one, so inserting a column means shifting every later
		/// number in both methods.
		/// </summary>
		private void SinteticoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
		{
			int linha = 9;
			// Columns 1–11 identify the ficha: number, opening date, client, how it was opened,
			// three media fields, seller, family, model and the current temperature label.
			Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Titulo, "Nro. Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Titulo, "Data Abert. Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Titulo, "Cliente", true));
			Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Titulo, "Tipo Abertura Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Titulo, "Mídia", true));
			Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Titulo, "Seq. Mídia", true));
			Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Titulo, "Descrição Mídia", true));
			Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Titulo, "Vendedor", true));
			Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Titulo, "Familia", true));
			Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Titulo, "Modelo", true));
			Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Titulo, "Situação Atual", true));
			// Columns 12–14 are showroom passages (first, last, count). Columns 15–19, 20–24,
			// 25–29 and 30–34 each repeat the pattern planned first, done first, planned last,
			// done last, count for one activity family.
			Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Titulo, "1a. Passag.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Titulo, "Ult. Passagem", true));
			Celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Titulo, "Quant. Passagem", true));
			Celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Titulo, "1a. Qualificação Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Titulo, "1a. Qualificação", true));
			Celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Titulo, "Ult. Qualificação Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Titulo, "Ult. Qualificação", true));
			Celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Titulo, "Quant. Qualificação", true));
			Celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Titulo, "1a. Apresentação Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Titulo, "1a.  Apresentação", true));
			Celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Titulo, "Ult. Apresentação Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Titulo, "Ult. Apresentação", true));
			Celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Titulo, "Quant. Apresentações", true));
			Celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Titulo, "1o. Test-Drive Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Titulo, "1o. Test-Drive", true));
			Celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Titulo, "Ult. Test-Drive Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Titulo, "Ult. Test-Drive", true));
			Celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Titulo, "Quant. Test-Drive", true));
			Celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Titulo, "1a. Negociação Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Titulo, "1a. Negociação", true));
			Celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.Titulo, "Ult. Negociação Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.Titulo, "Ult. Negociação", true));
			Celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.Titulo, "Quant. Negociações", true));
			// Column 35 is the earliest realized 'NEG' date. Columns 36–44 and 45–53 each show two
			// used vehicles plus a count: the first block from the ficha's appraisals, the second
			// from the proposal's payments.
			Celulas.Add(new InformacaoPlanilha(linha, 35, ExcelStyle.Titulo, "Data Ficha HOT", true));
			Celulas.Add(new InformacaoPlanilha(linha, 36, ExcelStyle.Titulo, "1o. Veículo Semi-Novo Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 37, ExcelStyle.Titulo, "Ano Fabr/Mod Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 38, ExcelStyle.Titulo, "Km Semi-Novo Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 39, ExcelStyle.Titulo, "Valor Semi-Novo Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 40, ExcelStyle.Titulo, "2o. Veículo Semi-Novo Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 41, ExcelStyle.Titulo, "Ano Fabr/Mod Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 42, ExcelStyle.Titulo, "Km Semi-Novo Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 43, ExcelStyle.Titulo, "Valor Semi-Novo Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 44, ExcelStyle.Titulo, "Quant. Semi-Novo Ficha", true));
			Celulas.Add(new InformacaoPlanilha(linha, 45, ExcelStyle.Titulo, "1o. Veículo Semi-Novo Ped", true));
			Celulas.Add(new InformacaoPlanilha(linha, 46, ExcelStyle.Titulo, "Ano Fabr/Mod Ped", true));
			Celulas.Add(new InformacaoPlanilha(linha, 47, ExcelStyle.Titulo, "Km Semi-Novo Ped", true));
			Celulas.Add(new InformacaoPlanilha(linha, 48, ExcelStyle.Titulo, "Valor Semi-Novo Ped", true));
			Celulas.Add(new InformacaoPlanilha(linha, 49, ExcelStyle.Titulo, "2o. Veículo Semi-Novo Ped", true));
			Celulas.Add(new InformacaoPlanilha(linha, 50, ExcelStyle.Titulo, "Ano Fabr/Mod Ped", true));
			Celulas.Add(new InformacaoPlanilha(linha, 51, ExcelStyle.Titulo, "Km Semi-Novo Ped", true));
			Celulas.Add(new InformacaoPlanilha(linha, 52, ExcelStyle.Titulo, "Valor Semi-Novo Ped", true));
			Celulas.Add(new InformacaoPlanilha(linha, 53, ExcelStyle.Titulo, "Quant. Semi-Novo Ped", true));
			// Columns 54–58 show the payment split stored in VEI_FORMACAO_SIMPLIFICADA. Columns
			// 59–67 are the 'ACO' activity block, with status and contact form added.
			Celulas.Add(new InformacaoPlanilha(linha, 54, ExcelStyle.Titulo, "Cond. Pagto. Ficha - Recursos Próprios", true));
			Celulas.Add(new InformacaoPlanilha(linha, 55, ExcelStyle.Titulo, "Cond. Pagto. Ficha - Financiamento", true));
			Celulas.Add(new InformacaoPlanilha(linha, 56, ExcelStyle.Titulo, "Cond. Pagto. Ficha - Leasing", true));
			Celulas.Add(new InformacaoPlanilha(linha, 57, ExcelStyle.Titulo, "Cond. Pagto. Ficha - Consorcio", true));
			Celulas.Add(new InformacaoPlanilha(linha, 58, ExcelStyle.Titulo, "Cond. Pagto. Ficha - Usado na Troca", true));
			Celulas.Add(new InformacaoPlanilha(linha, 59, ExcelStyle.Titulo, "1o. Acompanhamento Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 60, ExcelStyle.Titulo, "1o. Acompanhamento", true));
			Celulas.Add(new InformacaoPlanilha(linha, 61, ExcelStyle.Titulo, "Status 1o. Acompanhamento", true));
			Celulas.Add(new InformacaoPlanilha(linha, 62, ExcelStyle.Titulo, "Tipo Acompanhamento", true));
			Celulas.Add(new InformacaoPlanilha(linha, 63, ExcelStyle.Titulo, "Ult. Acompanhamento Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 64, ExcelStyle.Titulo, "Ult. Acompanhamento", true));
			Celulas.Add(new InformacaoPlanilha(linha, 65, ExcelStyle.Titulo, "Status Ult. Acompanhamento", true));
			Celulas.Add(new InformacaoPlanilha(linha, 66, ExcelStyle.Titulo, "Tipo Acompanhamento", true));
			Celulas.Add(new InformacaoPlanilha(linha, 67, ExcelStyle.Titulo, "Quant. Acompanhamentos", true));
			// Columns 68–82 cover the proposal and the sale: number, date, net value, milestone
			// dates, chassis and the payment split computed from the chosen negotiation.
			Celulas.Add(new InformacaoPlanilha(linha, 68, ExcelStyle.Titulo, "Nro. Pedido", true));
			Celulas.Add(new InformacaoPlanilha(linha, 69, ExcelStyle.Titulo, "Data Pedido", true));
			Celulas.Add(new InformacaoPlanilha(linha, 70, ExcelStyle.Titulo, "Valor Pedido", true));
			Celulas.Add(new InformacaoPlanilha(linha, 71, ExcelStyle.Titulo, "Alocação Gerente", true));
			Celulas.Add(new InformacaoPlanilha(linha, 72, ExcelStyle.Titulo, "Neg.Fech.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 73, ExcelStyle.Titulo, "Estoque", true));
			Celulas.Add(new InformacaoPlanilha(linha, 74, ExcelStyle.Titulo, "Fatur.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 75, ExcelStyle.Titulo, "Entrega", true));
			Celulas.Add(new InformacaoPlanilha(linha, 76, ExcelStyle.Titulo, "Cancel.Fatur.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 77, ExcelStyle.Titulo, "Chassi", true));
			Celulas.Add(new InformacaoPlanilha(linha, 78, ExcelStyle.Titulo, "Cond. Pagto. Pedido - Recursos Próprios", true));
			Celulas.Add(new InformacaoPlanilha(linha, 79, ExcelStyle.Titulo, "Cond. Pagto. Pedido - Financiamento", true));
			Celulas.Add(new InformacaoPlanilha(linha, 80, ExcelStyle.Titulo, "Cond. Pagto. Pedido - Leasing", true));
			Celulas.Add(new InformacaoPlanilha(linha, 81, ExcelStyle.Titulo, "Cond. Pagto. Pedido - Consorcio", true));
			Celulas.Add(new InformacaoPlanilha(linha, 82, ExcelStyle.Titulo, "Cond. Pagto. Pedido - Usado na Troca", true));
			// Columns 83–87 are the 'TCO' activities with attempt code 'EBR'. Columns 88–92 hold
			// further milestone dates, and 93–99 the contact data, interest and the last three
			// fields.
			Celulas.Add(new InformacaoPlanilha(linha, 83, ExcelStyle.Titulo, "Busca e Resgate - Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 84, ExcelStyle.Titulo, "Busca e Resgate - 1a.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 85, ExcelStyle.Titulo, "Busca e Resgate - Ult. Planej.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 86, ExcelStyle.Titulo, "Busca e Resgate - Ult.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 87, ExcelStyle.Titulo, "Busca e Resgate - Quant.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 88, ExcelStyle.Titulo, "Desativado", true));
			Celulas.Add(new InformacaoPlanilha(linha, 89, ExcelStyle.Titulo, "Venda Perdida", true));
			Celulas.Add(new InformacaoPlanilha(linha, 90, ExcelStyle.Titulo, "Pesq. 7 dias", true));
			Celulas.Add(new InformacaoPlanilha(linha, 91, ExcelStyle.Titulo, "FollowUp 90 dias - Data", true));
			Celulas.Add(new InformacaoPlanilha(linha, 92, ExcelStyle.Titulo, "FollowUp 90 dias - Km", true));
			Celulas.Add(new InformacaoPlanilha(linha, 93, ExcelStyle.Titulo, "Telefone", true));
			Celulas.Add(new InformacaoPlanilha(linha, 94, ExcelStyle.Titulo, "Celular", true));
			Celulas.Add(new InformacaoPlanilha(linha, 95, ExcelStyle.Titulo, "E-mail", true));
			Celulas.Add(new InformacaoPlanilha(linha, 96, ExcelStyle.Titulo, "Interesse", true));
			Celulas.Add(new InformacaoPlanilha(linha, 97, ExcelStyle.Titulo, "Pedido VD", true));
			Celulas.Add(new InformacaoPlanilha(linha, 98, ExcelStyle.Titulo, "Data Ped.", true));
			Celulas.Add(new InformacaoPlanilha(linha, 99, ExcelStyle.Titulo, "Data Cancel.", true));
		}

		/// <summary>
		/// Writes one row per summary item from row 10, in the order the query returned them (by
		/// CF.FICHA). Date cells use the overload that takes the "dd/MM/yyyy" format. Each Add sets
		/// a column number that must match the title SinteticoCabecalhoColunas wrote at the same
		/// position.
		/// </summary>
		private void SinteticoLinhas(ref List<InformacaoPlanilha> Celulas, AtendimentoAoClienteModel Dados)
		{
			int linha = 10;
			foreach (var item in Dados.Sintetico)
			{
				// Both start as empty objects, so a ficha without appraisals still writes its
				// appraisal columns. Their default values make FormataAnoFabMod return null for
				// the year cells.
				var avaliacaoFicha = new AvaliacaoFichaAtendimentoAoCliente();
				var avaliacaoPedido = new AvaliacaoFichaAtendimentoAoCliente();

				var settings = new JsonSerializerSettings();
				settings.FloatParseHandling = FloatParseHandling.Decimal;

				// JsonAvaliacaoFicha is text built in SQL by concatenation. It holds the first
				// appraisal's model, years, km and value, then the same fields of the next
				// appraisal by DTA_AVALIACAO via LEAD (defaults '' and 0), then QtdTotal, the
				// count of the ficha's 'A'/'R' links. The subquery is limited to one row (ROWNUM =
				// 1 or top 1). A null or empty string keeps the empty object.
				if (!string.IsNullOrEmpty(item.JsonAvaliacaoFicha))
					avaliacaoFicha = Newtonsoft.Json.JsonConvert.DeserializeObject<AvaliacaoFichaAtendimentoAoCliente>(item.JsonAvaliacaoFicha);

				// JsonAvaliacaoPedido has the same shape but starts from VEI_PAGAMENTO lines of
				// proposals of the ficha's main contact. Its QtdTotal counts that proposal's
				// payment lines with AVALIACAO > 0. Both strings deserialize into the same type,
				// so the two column blocks read the same property names.
				if (!string.IsNullOrEmpty(item.JsonAvaliacaoPedido))
					avaliacaoPedido = Newtonsoft.Json.JsonConvert.DeserializeObject<AvaliacaoFichaAtendimentoAoCliente>(item.JsonAvaliacaoPedido);

				// Columns 1–11 copy the identification fields straight from the query row.
				Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Descricao, item.Ficha, true));
				Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Descricao, item.DtaAbertura, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Descricao, item.NomeCliente, true));
				Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Descricao, item.TipoAberturaFicha, true));
				Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Descricao, item.TipoMidia, true));
				Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Descricao, item.SufixoMidia, true));
				Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Descricao, item.DesMidia, true));
				Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Descricao, item.NomeVendedor, true));
				Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Descricao, item.DesFamilia, true));
				Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Descricao, item.DesModelo, true));
				// SituacaoAtual is the CASE over CF.TEMPERATURA; a letter outside the listed ones
				// gives null.
				Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Descricao, item.SituacaoAtual, true));
				// The passage dates come from the SHOW block: the min and max of
				// DTA_CONTATO_REALIZADO (else DTA_ATIVIDADE) over realized activities whose
				// contact form has TIPO_CONTATO 'SHOW'. The count in column 14 is the windowed
				// count computed per row in SinteticoCarregarDados, so it can be lower than the
				// number of passages.
				Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Descricao, item.ShowRoomDtaPrimeiraPassagem, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Descricao, item.ShowRoomDtaUltimaPassagem, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Descricao, item.ShowRoomQtdPassagem, false));
				// For 'QUA' activities the planned dates come from the rows with the lowest and
				// highest ID_ATIVIDADE of any status, and the realized dates and count from status
				// 'R' rows only. A ficha whose only 'QUA' activity is still pending shows planned
				// dates with no realized values.
				Celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Descricao, item.QuaDtaPrimeiroAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Descricao, item.QuaDtaPrimeiraRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Descricao, item.QuaDtaUltimoAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Descricao, item.QuaDtaUltimaRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Descricao, item.QuaQtdRealizada, false));
				// Same pattern for 'APR' activities.
				Celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Descricao, item.AprDtaPrimeiroAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Descricao, item.AprDtaPrimeiraRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Descricao, item.AprDtaUltimoAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Descricao, item.AprDtaUltimaRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Descricao, item.AprQtdRealizada, false));
				// For these columns the planned dates consider codes 'TDR' and 'RTD', while the
				// realized dates and the count consider 'TDR' only.
				Celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Descricao, item.TdrDtaPrimeiroAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Descricao, item.TdrDtaPrimeiraRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Descricao, item.TdrDtaUltimoAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Descricao, item.TdrDtaUltimaRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Descricao, item.TdrQtdRealizada, false));
				// Same pattern for 'NEG' activities.
				Celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Descricao, item.NegDtaPrimeiroAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Descricao, item.NegDtaPrimeiraRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.Descricao, item.NegDtaUltimoAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.Descricao, item.NegDtaUltimaRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.Descricao, item.NegQtdRealizada, false));
				// DtaHot is the earliest realized 'NEG' activity. For occurrences 2 and 3
				// ClausulaAnd limits it to the period, so a ficha whose first one came earlier
				// shows its first one inside the period, or null.
				Celulas.Add(new InformacaoPlanilha(linha, 35, ExcelStyle.Descricao, item.DtaHot, "dd/MM/yyyy"));
				// Column 36 takes the model name from the appraisal the one-row limit kept; the
				// summary query takes it from TOY_AUTOMAKER_MODELOS and falls back to VEI_MODELO.
				Celulas.Add(new InformacaoPlanilha(linha, 36, ExcelStyle.Descricao, avaliacaoFicha.DesModelo1, false));
				// FormataAnoFabMod returns null unless both years are above 999, so a missing
				// appraisal or a LEAD default of 0 gives a null year pair.
				Celulas.Add(new InformacaoPlanilha(linha, 37, ExcelStyle.Descricao, FormataAnoFabMod(avaliacaoFicha.AnoFab1, avaliacaoFicha.AnoMod1), true));
				Celulas.Add(new InformacaoPlanilha(linha, 38, ExcelStyle.Descricao, avaliacaoFicha.Km1, false));
				Celulas.Add(new InformacaoPlanilha(linha, 39, ExcelStyle.Descricao, avaliacaoFicha.ValAvaliacao1, false));
				// The second appraisal's fields. When the ficha has only one, LEAD supplies '' for
				// the model and 0 for the numbers.
				Celulas.Add(new InformacaoPlanilha(linha, 40, ExcelStyle.Descricao, avaliacaoFicha.DesModelo2, false));
				Celulas.Add(new InformacaoPlanilha(linha, 41, ExcelStyle.Descricao, FormataAnoFabMod(avaliacaoFicha.AnoFab2, avaliacaoFicha.AnoMod2), true));
				Celulas.Add(new InformacaoPlanilha(linha, 42, ExcelStyle.Descricao, avaliacaoFicha.Km2, false));
				Celulas.Add(new InformacaoPlanilha(linha, 43, ExcelStyle.Descricao, avaliacaoFicha.ValAvaliacao2, false));
				// QtdTotal counts every 'A'/'R' link of the ficha, so it can exceed the two
				// appraisals shown.
				Celulas.Add(new InformacaoPlanilha(linha, 44, ExcelStyle.Descricao, avaliacaoFicha.QtdTotal, false));
				// Columns 45–53 repeat the same layout for the appraisals reached through proposal
				// payments.
				Celulas.Add(new InformacaoPlanilha(linha, 45, ExcelStyle.Descricao, avaliacaoPedido.DesModelo1, false));
				Celulas.Add(new InformacaoPlanilha(linha, 46, ExcelStyle.Descricao, FormataAnoFabMod(avaliacaoPedido.AnoFab1, avaliacaoPedido.AnoMod1), true));
				Celulas.Add(new InformacaoPlanilha(linha, 47, ExcelStyle.Descricao, avaliacaoPedido.Km1, false));
				Celulas.Add(new InformacaoPlanilha(linha, 48, ExcelStyle.Descricao, avaliacaoPedido.ValAvaliacao1, false));
				Celulas.Add(new InformacaoPlanilha(linha, 49, ExcelStyle.Descricao, avaliacaoPedido.DesModelo2, false));
				Celulas.Add(new InformacaoPlanilha(linha, 50, ExcelStyle.Descricao, FormataAnoFabMod(avaliacaoPedido.AnoFab2, avaliacaoPedido.AnoMod2), true));
				Celulas.Add(new InformacaoPlanilha(linha, 51, ExcelStyle.Descricao, avaliacaoPedido.Km2, false));
				Celulas.Add(new InformacaoPlanilha(linha, 52, ExcelStyle.Descricao, avaliacaoPedido.ValAvaliacao2, false));
				Celulas.Add(new InformacaoPlanilha(linha, 53, ExcelStyle.Descricao, avaliacaoPedido.QtdTotal, false));
				// Values stored in VEI_FORMACAO_SIMPLIFICADA, joined by the ficha's main contact;
				// they are read as stored, not computed.
				Celulas.Add(new InformacaoPlanilha(linha, 54, ExcelStyle.Descricao, item.NegValRecursoProprio, false));
				Celulas.Add(new InformacaoPlanilha(linha, 55, ExcelStyle.Descricao, item.NegValFinanciamento, false));
				Celulas.Add(new InformacaoPlanilha(linha, 56, ExcelStyle.Descricao, item.NegValLeasing, false));
				Celulas.Add(new InformacaoPlanilha(linha, 57, ExcelStyle.Descricao, item.NegValConsorcio, false));
				Celulas.Add(new InformacaoPlanilha(linha, 58, ExcelStyle.Descricao, item.NegValUsadoNaTroca, false));
				// For 'ACO' activities the planned first and last come from the lowest and highest
				// ID of any status, with their status text. The realized first uses the lowest ID
				// among status 'R', and the realized last the highest ID among 'R', 'C' or 'A',
				// each with its contact form description. The count includes status 'R' only.
				Celulas.Add(new InformacaoPlanilha(linha, 59, ExcelStyle.Descricao, item.AcoDtaPrimeiroAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 60, ExcelStyle.Descricao, item.AcoDtaPrimeiraRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 61, ExcelStyle.Descricao, item.AcoStatusPrimeiroAgendamento, true));
				Celulas.Add(new InformacaoPlanilha(linha, 62, ExcelStyle.Descricao, item.AcoTipoPrimeiraRealizacao, true));
				Celulas.Add(new InformacaoPlanilha(linha, 63, ExcelStyle.Descricao, item.AcoDtaUltimoAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 64, ExcelStyle.Descricao, item.AcoDtaUltimaRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 65, ExcelStyle.Descricao, item.AcoStatusUltimoAgendamento, true));
				Celulas.Add(new InformacaoPlanilha(linha, 66, ExcelStyle.Descricao, item.AcoTipoUltimaRealizacao, true));
				Celulas.Add(new InformacaoPlanilha(linha, 67, ExcelStyle.Descricao, item.AcoQtdRealizada, false));
				// Number and emission date of the proposal linked to the ficha's main contact.
				Celulas.Add(new InformacaoPlanilha(linha, 68, ExcelStyle.Descricao, item.Proposta, false));
				Celulas.Add(new InformacaoPlanilha(linha, 69, ExcelStyle.Descricao, item.DtaProposta, "dd/MM/yyyy"));
				// PedValLiquido is computed on the negotiation chosen by NEGOCIACAO_FINAL (1 when
				// null) as vehicle + freight + insurance - bonus - discount. For 100000 + 1500 +
				// 2000 - 3000 - 500 the value is 100000.
				Celulas.Add(new InformacaoPlanilha(linha, 70, ExcelStyle.Descricao, item.PedValLiquido, false));
				Celulas.Add(new InformacaoPlanilha(linha, 71, ExcelStyle.Descricao, item.DtaAlocacaoGerente, "dd/MM/yyyy"));
				// DtaNegocioFechado is the latest 'FSP' or 'PNF' activity of any status, limited
				// to the period by ClausulaAnd for occurrences 2 and 3.
				Celulas.Add(new InformacaoPlanilha(linha, 72, ExcelStyle.Descricao, item.DtaNegocioFechado, "dd/MM/yyyy"));
				// DtaEstoque and Chassi come from the vehicle attached to the contact's proposal
				// inside the MODELO block, so they stay null until a vehicle is linked.
				Celulas.Add(new InformacaoPlanilha(linha, 73, ExcelStyle.Descricao, item.DtaEstoque, "dd/MM/yyyy"));
				// DtaFatura is the latest realized 'BFT' activity and DtaEntrega the latest
				// realized 'ENT' one, both over the whole history.
				Celulas.Add(new InformacaoPlanilha(linha, 74, ExcelStyle.Descricao, item.DtaFatura, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 75, ExcelStyle.Descricao, item.DtaEntrega, "dd/MM/yyyy"));
				// DtaCanFatura is the later of two dates: the latest realized 'CBF' activity, and
				// the processing date of an invoiced FAT_MOVIMENTO_CAPA row whose
				// FATOPERACAO_ORIGINAL points to an invoiced movement of the contact. When only
				// one exists it is used; when both are equal no CASE branch matches and the value
				// is null.
				Celulas.Add(new InformacaoPlanilha(linha, 76, ExcelStyle.Descricao, item.DtaCanFatura, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 77, ExcelStyle.Descricao, item.Chassi, true));
				// PedValRecursoProprio subtracts the financed amount and the trade-in total from
				// the net value, counting null as 0: net 100000, financed 60000 and trade-ins
				// 20000 give 20000. The trade-in total sums payments with AVALIACAO > 0 or a
				// description starting 'AVALIAÇÃO '.
				Celulas.Add(new InformacaoPlanilha(linha, 78, ExcelStyle.Descricao, item.PedValRecursoProprio, false));
				// The financed amount goes to Financiamento when ALIENACAO is not 'S' and to
				// Leasing when it is, and the other column gets 0. A null ALIENACAO passes neither
				// test, so both get 0.
				Celulas.Add(new InformacaoPlanilha(linha, 79, ExcelStyle.Descricao, item.PedValFinanciamento, false));
				Celulas.Add(new InformacaoPlanilha(linha, 80, ExcelStyle.Descricao, item.PedValLeasing, false));
				Celulas.Add(new InformacaoPlanilha(linha, 81, ExcelStyle.Descricao, item.PedValConsorcio, false));
				Celulas.Add(new InformacaoPlanilha(linha, 82, ExcelStyle.Descricao, item.PedValUsadoNaTroca, false));
				// 'TCO' activities with attempt code 'EBR' follow the same planned and realized
				// pattern as the other activity blocks.
				Celulas.Add(new InformacaoPlanilha(linha, 83, ExcelStyle.Descricao, item.PbrDtaPrimeiroAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 84, ExcelStyle.Descricao, item.PbrDtaPrimeiraRealizacao, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 85, ExcelStyle.Descricao, item.PbrDtaUltimoAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 86, ExcelStyle.Descricao, item.PbrDtaUltimoAgendamento, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 87, ExcelStyle.Descricao, item.PbrQtdRealizada, false));
				Celulas.Add(new InformacaoPlanilha(linha, 88, ExcelStyle.Descricao, item.DtaDesativacao, "dd/MM/yyyy"));
				// DtaVendaPerdida is filled only while CF.TEMPERATURA is 'K': it is the latest
				// realized 'DES' or 'RVN' activity, limited to the period for occurrences 2 and 3.
				Celulas.Add(new InformacaoPlanilha(linha, 89, ExcelStyle.Descricao, item.DtaVendaPerdida, "dd/MM/yyyy"));
				// DtaPesquisaISC is the later of the latest realized 'ISC' activity and the latest
				// realized 'TCO' attempt coded 'ISC', or whichever of the two exists. Equal dates
				// give null, as with DtaCanFatura.
				Celulas.Add(new InformacaoPlanilha(linha, 90, ExcelStyle.Descricao, item.DtaPesquisaISC, "dd/MM/yyyy"));
				// DtaFollowUp is the latest 'FWP' activity with status 'R' or 'C'.
				Celulas.Add(new InformacaoPlanilha(linha, 91, ExcelStyle.Descricao, item.DtaFollowUp, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 92, ExcelStyle.Descricao, item.KmFollowUp));
				// The query returns phones as area code, '-' and number, casting the area code to
				// three characters above 99 and to two otherwise. FormatarTelefone then puts a dot
				// before the last four characters.
				Celulas.Add(new InformacaoPlanilha(linha, 93, ExcelStyle.Descricao, FormatarTelefone(item.Telefone), true));
				Celulas.Add(new InformacaoPlanilha(linha, 94, ExcelStyle.Descricao, FormatarTelefone(item.Celular), true));
				Celulas.Add(new InformacaoPlanilha(linha, 95, ExcelStyle.Descricao, item.Email, true));
				// Interesse is NOVO for 'N', USADO for 'U' and VENDA DIRETA for any other stored
				// value, including null.
				Celulas.Add(new InformacaoPlanilha(linha, 96, ExcelStyle.Descricao, item.Interesse, true));
				Celulas.Add(new InformacaoPlanilha(linha, 97, ExcelStyle.Descricao, item.NumeroPedVenDireta, false));
				Celulas.Add(new InformacaoPlanilha(linha, 98, ExcelStyle.Descricao, item.DtaPedVenDireta, "dd/MM/yyyy"));
				Celulas.Add(new InformacaoPlanilha(linha, 99, ExcelStyle.Descricao, item.DtaCanPedVenDireta, "dd/MM/yyyy"));
				linha++;
			}
		}

		/// <summary>
		/// Writes build and model years as two-digit pairs: 2019 and 2020 give "19/20". Both years
		/// must be above 999; otherwise, including the 0 defaults from missing JSON or LEAD, the
		/// result is null.
		/// </summary>
		private string FormataAnoFabMod(int AnoFab, int AnoMod)
		{
			string Retorno = null;

			if (AnoFab > 999 && AnoMod > 999)
			{
				// Substring(2, 2) takes the third and fourth characters, which for a four-digit
				// year are its last two digits.
				Retorno = AnoFab.ToString().Substring(2, 2) + "/" + AnoMod.ToString().Substring(2, 2);
			}

			return Retorno;
		}

		/// <summary>
		/// Puts a dot before the last four characters of a phone string longer than five
		/// characters, so "12-34567890" becomes "12-3456.7890". Null or shorter input returns null.
		/// </summary>
		private string FormatarTelefone(string Telefone)
		{
			string Retorno = null;
			if (Telefone != null && Telefone.Length > 5)
			{
				Retorno = $"{Telefone.Substring(0, Telefone.Length - 4)}." +
						  $"{Telefone.Substring(Telefone.Length - 4, 4)}";
			}

			return Retorno;
		}

		#endregion
	}
}
