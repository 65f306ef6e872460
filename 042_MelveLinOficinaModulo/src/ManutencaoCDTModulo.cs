/*
 * Serves the CDT time-entry maintenance screen. It sets screen flags from the revenda's brand and
 * parameters, and lists entries either for one O.S. or for one mecanico on one day. It also totals
 * hours and validates, inserts, edits and deletes entries. Each public write (IncluirCdt,
 * AlterarCdt, ExcluirCdt) first runs its own Valida/Verifica methods, which stop the write by
 * throwing BeltaroException. It then changes the entry, the O.S. service line and the mecanico
 * through OfiCdtModulo, OfiServicoOSModulo and OfiMecanicoModulo, and logs the change through
 * FuncoesGerais. Inclusion on an O.S. also fills unmarked gaps in the mecanico's day by re-running
 * Pesquisar after the insert, so the new entry is already among the rows it walks.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.CDT;
using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
	/// <summary>
	/// Derives from BaseModulo, whose DbContext runs the search queries and is handed to
	/// FuncoesGeraisOficinaModulo; the other helper modules here are built with their parameterless
	/// constructors.
	/// </summary>
	public class ManutencaoCDTModulo : BaseModulo
	{
		/// <summary>
		/// Used for the OFI_CDT reads and writes: insert, update, delete, overlap and sequence
		/// checks, earliest-start lookups and the three totals.
		/// </summary>
		private readonly OfiCdtModulo ofiCdtModulo = new OfiCdtModulo();
		/// <summary>
		/// Used for the O.S. service line: reading it, updating its situation and start date, and
		/// changing its productive count.
		/// </summary>
		private readonly OfiServicoOSModulo servicoOsModulo = new OfiServicoOSModulo();
		/// <summary>
		/// Supplies the change log, the function-permission check and the code splitting used by
		/// MostraSoma.
		/// </summary>
		private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();

		/// <summary>
		/// Passes a null context on to BaseModulo; the second constructor is the one that lets a
		/// caller supply the context.
		/// </summary>
		public ManutencaoCDTModulo() : this(null) { }
		public ManutencaoCDTModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Inicializa Tela da Manutenção de CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para pesquisa do ManutencaoCDTModel. </param>
		public InicializaModel InicializaTela(FiltroInicializaModel Filtro)
		{
			// The brand feeds all three flags; the two parameter reads below are compared only
			// together with a brand check.
			var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
			var AlteraParam = GerRevendaModulo.BuscaGerRevenda(Filtro.Empresa, Filtro.Revenda, "TIPO_MARCA");
			var ParamTpr = new OfiParametroModulo().ObterParametroOficina(Filtro.Empresa, Filtro.Revenda, "RENNOTIA_CDT");
			// ValidaEngAdc follows one brand check alone. ValidaSeq and ValidaTpr default to true
			// and turn false only when a second brand check holds together with its parameter:
			// TIPO_MARCA equal to "C" for ValidaSeq, RENNOTIA_CDT equal to "S" for ValidaTpr.
			// Since && binds before ?:, a matching brand with TIPO_MARCA "A" still gives ValidaSeq
			// true.
			var ret = new InicializaModel()
			{
				ValidaEngAdc = CNPMarcas.VerificaMarca(Marca, "GM"),
				ValidaSeq = CNPMarcas.VerificaMarca(Marca, "RENNOTIA") && AlteraParam == "C" ? false : true,
				ValidaTpr = CNPMarcas.VerificaMarca(Marca, "RENNOTIA") && ParamTpr == "S" ? false : true
			};
			return ret;
		}

		/// <summary>
		/// Método para pesquisa de CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para pesquisa do ManutencaoCDTModel. </param>
		public List<ManutencaoCdtModel> Pesquisar(FiltroTotalizadoresModel Filtro)
		{
			// Search has two shapes: by O.S. number, listing every service line of that O.S. with
			// its entries joined, or by mecanico and day, listing that mecanico's entries that
			// start within the day.
			try
			{
				// Accepts either NroOs, or both Data and Mecanico; with neither way complete the
				// search stops with a message.
				if (Filtro.Data == null || Filtro.Mecanico == null)
				{
					if (Filtro.NroOs == null)
						throw new BeltaroException("Informe o Número da O.S. ou a Data e o Mecânico para a pesquisa");
				}

				var sql = "";

				// A missing or zero Mecanico is replaced by the first mecanico of the revenda's
				// list, so the day query has a value to bind; the O.S. query does not filter on
				// it.
				if (Filtro.Mecanico == null || Filtro.Mecanico == 0)
				{
					var mecanico = new OfiMecanicoModulo().ObterListaOfiMecanico(Filtro.Empresa, Filtro.Revenda);
					Filtro.Mecanico = mecanico[0].Mecanico;
				}

				// MostrarTprPorLcto in these parameters picks between two sets of UnidadeTempo
				// columns in both branches.
				var ParametroCDT = new OfiParametroCDTModulo().GetParametroCDT(Filtro.Empresa, Filtro.Revenda);
				// A null NroOs compares as false here and takes the day branch, which the check
				// above lets through only with Data and Mecanico set.
				if (Filtro.NroOs > 0)
				{
					// With MostrarTprPorLcto "S", every row gets a standard time (the entry's
					// HORA_PADRAO when positive, else the service's UNIDADE_TEMPO) plus
					// DtaFinalServico, the latest start for the same lançamento. Otherwise only
					// the row holding the latest start for its mecanico and lançamento, among
					// entries with HORA_PADRAO above zero, gets HORA_PADRAO; the other rows get
					// null, so the time is shown once per lançamento.
					var UnidadeTempo = ParametroCDT.MostrarTprPorLcto == "S" ? @" max(CASE
                                    WHEN CDT.HORA_PADRAO > 0 THEN CDT.HORA_PADRAO
                                    ELSE SRV.UNIDADE_TEMPO
                               END) UnidadeTempo,
                            (SELECT max(DTA_INICIO)
                             FROM OFI_CDT
                             WHERE EMPRESA = CDT.EMPRESA
                               AND REVENDA = CDT.REVENDA
                               AND NRO_OS = CDT.NRO_OS
                               AND NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) DtaFinalServico, " :
						@" CASE
                               WHEN CDT.DTA_INICIO =
                                      (SELECT max(DTA_INICIO)
                                       FROM OFI_CDT
                                       WHERE NRO_OS = CDT.NRO_OS
                                         AND EMPRESA = CDT.EMPRESA
                                         AND REVENDA = CDT.REVENDA
                                         AND HORA_PADRAO > 0
                                         AND MECANICO = CDT.MECANICO
                                         AND NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) THEN CDT.HORA_PADRAO
                           END UnidadeTempo,";
					// Starts from OFI_SERVICO_OS with left joins, so service lines with no entries
					// still appear with null CDT columns. Rows are grouped to sum HORA_REAL, and
					// Quantidade is filled only on the row with the latest start for its mecanico
					// and lançamento. Cor is Green for a sequence above 1, Blue for no start and
					// no end or service situation P/O, Red for started but not ended or situation
					// E, and Black otherwise.
					sql =
						@" SELECT SOS.EMPRESA Empresa,
                                    SOS.REVENDA Revenda,
                                    SRV.MODELO_SERVICO ModeloServico,
                                    SRV.MAODEOBRA MaoDeObra,
                                    SRV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                    SRV.ADICIONAL_SERVICO AdicionalServico,
                                    SOS.TIPO_SERVICO TipoServico,
                                    CDT.TIPO_SERVICO TipoServicoCdt,
                                    TS.DES_TIPO_SERVICO DesTipoServico,
                                    CDT.SITUACAO Situacao,
                                    CDT.DTA_INICIO DtaInicio,
                                    CDT.DTA_ENCERRAMENTO DtaEncerramento,
                                    SOS.NRO_OS NroOs,
                                    CDT.SEQUENCIA Sequencia,
                                    CDT.NRO_LANCAMENTO NroLancamento,
                                    CDT.SECAO_OFICINA SecaoOficina,
                                    CDT.EXECUTADO_SECAO ExecutadoSecao,
                                    CDT.HORA_PADRAO UnidadeTempoCdt,
                                    SUM(CDT.HORA_REAL) HoraReal,
                                    " + UnidadeTempo +
						@"
                              CASE
                                   WHEN CDT.DTA_INICIO = (SELECT max(OCD.DTA_INICIO)
                                                           FROM OFI_CDT OCD
                                                           LEFT OUTER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OCD.EMPRESA
                                                                                                  AND OSO.REVENDA = OCD.REVENDA
                                                                                                  AND OSO.NRO_OS = OCD.NRO_OS
                                                                                                  AND OSO.NRO_LANCAMENTO = OCD.NRO_LANCAMENTO
                                                                                                  AND OSO.MECANICO = OCD.MECANICO)
                                                           WHERE OCD.NRO_OS = CDT.NRO_OS
                                                             AND OCD.EMPRESA = CDT.EMPRESA
                                                             AND OCD.REVENDA = CDT.REVENDA
                                                             AND OCD.MECANICO = CDT.MECANICO
                                                             AND OCD.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) THEN SOS.QUANTIDADE
                               END Quantidade,
                               MEC.MECANICO Mecanico,
                               MEC.NOME Nome,
                               OS.SITUACAO_LANCAMENTO SituacaoLancamento,
                               TS.PRODUTIVO Produtivo,
                               SOS.NRO_SOLICITACAO NroSolicitacao,
                               SOS.CONTATO Contato,
                               CDT.TIPO_HORA TipoHora,
                               CASE 
	                               WHEN CDT.SEQUENCIA > 1 THEN 'Green'
	                               WHEN (SOS.SITUACAO IS NULL AND CDT.DTA_INICIO IS NULL AND CDT.DTA_ENCERRAMENTO IS NULL) OR 
		                                (SOS.SITUACAO IN ('P','O')) THEN 'Blue'
	                               WHEN (SOS.SITUACAO IS NULL AND CDT.DTA_INICIO IS NOT NULL AND CDT.DTA_ENCERRAMENTO IS NULL) OR 
		                                (SOS.SITUACAO = 'E') THEN 'Red'
	                               ELSE 'Black'
                               END Cor 
                        FROM OFI_SERVICO_OS SOS
                        LEFT OUTER JOIN OFI_CDT CDT ON CDT.EMPRESA = SOS.EMPRESA
                                                    AND CDT.REVENDA = SOS.REVENDA
                                                    AND CDT.NRO_OS = SOS.NRO_OS
                                                    AND CDT.NRO_LANCAMENTO = SOS.NRO_LANCAMENTO
                        LEFT OUTER JOIN OFI_SERVICO SRV ON SRV.EMPRESA = SOS.EMPRESA
                                                        AND SRV.SERVICO = SOS.SERVICO
                        LEFT OUTER JOIN OFI_MECANICO MEC ON MEC.EMPRESA = CDT.EMPRESA
                                                        AND MEC.REVENDA = CDT.REVENDA
                                                        AND MEC.MECANICO = CDT.MECANICO
                        LEFT OUTER JOIN OFI_ORDEM_SERVICO OS ON OS.EMPRESA = SOS.EMPRESA
                                                            AND OS.REVENDA = SOS.REVENDA
                                                            AND OS.NRO_OS = SOS.NRO_OS, 
                        OFI_TIPO_SERVICO TS
                        WHERE SOS.EMPRESA = :Empresa
                          AND SOS.REVENDA = :Revenda
                          AND SOS.NRO_OS = :NroOs
                          AND TS.EMPRESA = SOS.EMPRESA
                          AND TS.REVENDA = SOS.REVENDA
                          AND TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                        GROUP BY SRV.MODELO_SERVICO, SRV.MAODEOBRA, SRV.DETALHAMENTO_ENGENHARIA, SRV.ADICIONAL_SERVICO,
                                 SOS.TIPO_SERVICO, TS.DES_TIPO_SERVICO, SOS.SITUACAO, CDT.DTA_INICIO, CDT.DTA_ENCERRAMENTO,
                                 SOS.NRO_OS, CDT.SEQUENCIA, SOS.QUANTIDADE,MEC.MECANICO, MEC.NOME, OS.SITUACAO_LANCAMENTO,
                                 TS.PRODUTIVO, CDT.HORA_PADRAO, CDT.NRO_OS, CDT.EMPRESA, CDT.REVENDA, CDT.MECANICO,
                                 CDT.NRO_LANCAMENTO, SOS.NRO_SOLICITACAO, SOS.CONTATO, SOS.EMPRESA, SOS.REVENDA, CDT.TIPO_HORA, 
                                 CDT.SITUACAO, CDT.SECAO_OFICINA, CDT.EXECUTADO_SECAO, CDT.TIPO_SERVICO
                        ORDER BY CDT.DTA_INICIO,
                                 SOS.NRO_OS  ";
				}
				else
				{
					// The day bounds are written into the SQL text as literals rather than bound,
					// so their format has to follow the connected database type.
					var ConfiguracaoBanco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
					var DataInicial = Filtro.Data.Value.Date;
					// Covers the whole calendar day of Data, from midnight to one second before
					// the next midnight: a Data at 14:20 gives 00:00:00 through 23:59:59 of that
					// day. BETWEEN includes both ends.
					var DataFinal = Filtro.Data.Value.Date.AddDays(1).AddSeconds(-1);

					// Offers the same two choices as the O.S. branch, but the service's values
					// come from subqueries on CDT.SERVICO, and the latest-start lookups count only
					// entries that start within the same day.
					var UnidadeTempo = ParametroCDT.MostrarTprPorLcto == "S" ?
						$@" case when CDT.HORA_PADRAO > 0 then CDT.HORA_PADRAO
                                 else (Select UNIDADE_TEMPO from OFI_SERVICO
			                           where EMPRESA = CDT.EMPRESA and SERVICO = CDT.SERVICO)
                            end UnidadeTempo,
                            (Select max(DTA_INICIO) from OFI_CDT 
                             where EMPRESA = CDT.EMPRESA
                               and REVENDA = CDT.REVENDA
                               and NRO_OS = CDT.NRO_OS
                               and NRO_LANCAMENTO = CDT.NRO_LANCAMENTO
                               and DTA_INICIO between {CNPUtils.DataHoraPSql(DataInicial, ConfiguracaoBanco)}
                                                  and {CNPUtils.DataHoraPSql(DataFinal, ConfiguracaoBanco)} ) DtaFinalServico, "
						: $@" case when CDT.DTA_INICIO = (Select max(DTA_INICIO) 
                                                        from OFI_CDT 
                                                        where NRO_OS  = CDT.NRO_OS 
                                                          and EMPRESA = CDT.EMPRESA 
                                                          and REVENDA = CDT.REVENDA 
                                                          and DTA_INICIO between {CNPUtils.DataHoraPSql(DataInicial, ConfiguracaoBanco)}
                                                                             and {CNPUtils.DataHoraPSql(DataFinal, ConfiguracaoBanco)} 
                                                          and MECANICO = CDT.MECANICO 
                                                          and NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) then (Select UNIDADE_TEMPO 
                                                                                                          from OFI_SERVICO
                                                                                                          where EMPRESA = CDT.EMPRESA 
                                                                                                            and SERVICO = CDT.SERVICO) end UnidadeTempo, ";
					// Starts from OFI_CDT, so only that mecanico's entries starting in the day are
					// listed. OFI_MECANICO and OFI_TIPO_SERVICO are joined in the WHERE clause, so
					// an entry without a matching mecanico or type row drops out. No grouping is
					// done, so HoraReal is per entry. Ordering by start and then sequence gives
					// VerificaTempoSemMarcacao its time order.
					sql =
						$@" Select CDT.EMPRESA Empresa,
                                     CDT.REVENDA Revenda,
                                     (Select MODELO_SERVICO 
                                      from OFI_SERVICO
                                      where EMPRESA = CDT.EMPRESA 
                                        and SERVICO = CDT.SERVICO) ModeloServico,
                                     (Select MAODEOBRA 
                                      from OFI_SERVICO
                                      where EMPRESA = CDT.EMPRESA 
                                        and SERVICO = CDT.SERVICO) MaoDeObra,
                                     (Select DETALHAMENTO_ENGENHARIA 
                                      from OFI_SERVICO
                                      where EMPRESA = CDT.EMPRESA 
                                        and SERVICO = CDT.SERVICO) DetalhamentoEngenharia,
                                     (Select ADICIONAL_SERVICO 
                                      from OFI_SERVICO
                                      where EMPRESA = CDT.EMPRESA 
                                        and SERVICO = CDT.SERVICO) AdicionalServico,
                                     CDT.TIPO_SERVICO TipoServico,
                                     TS.DES_TIPO_SERVICO DesTipoServico, 
                                     CDT.SITUACAO Situacao, 
                                     CDT.DTA_INICIO DtaInicio,
                                     CDT.DTA_ENCERRAMENTO DtaEncerramento, 
                                     CDT.NRO_OS NroOs, 
                                     CDT.SEQUENCIA Sequencia, 
                                     CDT.NRO_LANCAMENTO NroLancamento, 
                                     CDT.SECAO_OFICINA SecaoOficina,
                                     CDT.EXECUTADO_SECAO ExecutadoSecao,
                                     CDT.HORA_PADRAO UnidadeTempoCdt,
                                     CDT.HORA_REAL HoraReal,
                                     case when CDT.DTA_INICIO = (Select max(OCD.DTA_INICIO) 
                                                                 from OFI_CDT OCD 
                                                                 left outer join OFI_SERVICO_OS OSO on (OSO.EMPRESA = OCD.EMPRESA
                                                                                                    and OSO.REVENDA = OCD.REVENDA
                                                                                                    and OSO.NRO_OS  = OCD.NRO_OS
                                                                                                    and OSO.NRO_LANCAMENTO = OCD.NRO_LANCAMENTO
                                                                                                    and OSO.MECANICO = OCD.MECANICO)
                                                                 where OCD.NRO_OS = CDT.NRO_OS 
                                                                   and OCD.EMPRESA = CDT.EMPRESA 
                                                                   and OCD.REVENDA = CDT.REVENDA 
                                                                   and OCD.DTA_INICIO between {CNPUtils.DataHoraPSql(DataInicial, ConfiguracaoBanco)}
                                                                                          and {CNPUtils.DataHoraPSql(DataFinal, ConfiguracaoBanco)} 
                                                                   and OCD.MECANICO = CDT.MECANICO 
                                                                   and OCD.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO) then SOS.QUANTIDADE END Quantidade,
                                     MEC.MECANICO Mecanico, 
                                     MEC.NOME Nome, 
                                     OS.SITUACAO_LANCAMENTO SituacaoLancamento,
                                     TS.PRODUTIVO Produtivo,	
                                     {UnidadeTempo}
                                     SOS.NRO_SOLICITACAO NroSolicitacao, 
	                                 SOS.CONTATO Contato,
                                     CDT.TIPO_HORA TipoHora,
                                     CASE 
	                                     WHEN CDT.SEQUENCIA > 1 THEN 'Green'
	                                     WHEN (SOS.SITUACAO IS NULL AND CDT.DTA_INICIO IS NULL AND CDT.DTA_ENCERRAMENTO IS NULL) OR 
		                                      (SOS.SITUACAO IN ('P','O')) THEN 'Blue'
	                                     WHEN (SOS.SITUACAO IS NULL AND CDT.DTA_INICIO IS NOT NULL AND CDT.DTA_ENCERRAMENTO IS NULL) OR 
		                                      (SOS.SITUACAO = 'E') THEN 'Red'
	                                     ELSE 'Black'
                                     END Cor 
                                     from OFI_CDT CDT 
                                     left outer join OFI_SERVICO_OS SOS on SOS.EMPRESA = CDT.EMPRESA
                                                                        and SOS.REVENDA = CDT.REVENDA
                                                                        and SOS.NRO_OS = CDT.NRO_OS
                                                                        and SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO
                                     left outer join OFI_ORDEM_SERVICO OS on OS.EMPRESA  = CDT.EMPRESA
                                                                          and OS.REVENDA  = CDT.REVENDA
                                                                          and OS.NRO_OS   = CDT.NRO_OS, OFI_MECANICO MEC, OFI_TIPO_SERVICO TS
                                     where CDT.EMPRESA = :Empresa
                                       and CDT.REVENDA = :Revenda
                                       and CDT.MECANICO = :Mecanico
                                       and CDT.DTA_INICIO between {CNPUtils.DataHoraPSql(DataInicial, ConfiguracaoBanco)}
                                                              and {CNPUtils.DataHoraPSql(DataFinal, ConfiguracaoBanco)} 
                                       and MEC.EMPRESA = CDT.EMPRESA
                                       and MEC.REVENDA = CDT.REVENDA
                                       and MEC.MECANICO = CDT.MECANICO
                                       and TS.EMPRESA = CDT.EMPRESA
                                       and TS.REVENDA = CDT.REVENDA
                                       and TS.TIPO_SERVICO = CDT.TIPO_SERVICO
                                     order by CDT.DTA_INICIO, CDT.SEQUENCIA ";
				}
				// ObterLista runs the chosen SQL with Filtro passed as the parameter source for
				// :Empresa, :Revenda and :NroOs or :Mecanico.
				return DbContext.ObterLista<ManutencaoCdtModel>(sql, Filtro);
			}
			catch (BeltaroException ex)
			{
				// Each catch rethrows only the message and status code, dropping the original
				// stack trace. Exceptions other than BeltaroException pass through unchanged.
				throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
			}
		}

		/// <summary>
		/// Método para Exibir totalizador de Horas CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para pesquisa do ManutencaoCDTModel. </param>
		public TotalizadoresModel MostraSoma(FiltroTotalizadoresModel Filtro)
		{
			// Uses the same input rule as Pesquisar: NroOs alone, or Data together with Mecanico.
			if (Filtro.Data == null || Filtro.Mecanico == null)
			{
				if (Filtro.NroOs == null)
					throw new BeltaroException("Informe o Número da O.S. ou a Data e o Mecânico");
			}
			var item = new TotalizadoresModel();
			// Without Data both bounds are the current moment rather than a day; with Data they
			// span midnight to 23:59:59 of that day.
			var inicio = Filtro.Data != null ? Filtro.Data.Value.Date : System.DateTime.Now;
			var fim = Filtro.Data != null ? Filtro.Data.Value.Date.AddDays(1).AddSeconds(-1) : System.DateTime.Now;
			var paramUsaRateioMultServ = new OfiParametroCDTModulo().GetParametroCDT(Filtro.Empresa, Filtro.Revenda);
			// A non-empty TipoServico list goes through SeparaCodigos with "," as separator; null
			// or empty becomes an empty string.
			var tipoServico = Filtro.TipoServico != null && Filtro.TipoServico != "" ? new FuncoesGerais().SeparaCodigos("MARCAS", Filtro.TipoServico, ",") : "";
			// This one model is shared by all three totals; a missing Mecanico becomes 0.
			var dadosCdtModel = new DadosCdtModel()
			{
				Empresa = Filtro.Empresa,
				Revenda = Filtro.Revenda,
				NroOs = Filtro.NroOs,
				Mecanico = Filtro.Mecanico != null ? Filtro.Mecanico.Value : 0,
				DataInicio = inicio,
				DataEncerramento = fim,
				TipoServico = tipoServico,
			};

			// The flag passed to TempoHorasCdt is true only when UsaRateioMultServ is "S". The
			// flag passed to TotalTprCdt is true only when MostrarTprPorLcto is "S" and
			// SomarTprPorLcto is 'S'.
			item.TotalHoras = ofiCdtModulo.TempoHorasCdt(dadosCdtModel, paramUsaRateioMultServ.UsaRateioMultServ == "S");
			item.TotalTpr = ofiCdtModulo.TotalTprCdt(dadosCdtModel,
				paramUsaRateioMultServ.MostrarTprPorLcto == "S" && paramUsaRateioMultServ.SomarTprPorLcto == 'S');
			item.TotalVendido = ofiCdtModulo.TempoVendidoCdt(dadosCdtModel);
			return item;
		}

		/// <summary>
		///   	Valida inclusão de CDT.
		/// </summary>
		public ValidaIncluirCdtModel ValidaIncluir(FiltroIncluirCdtModel Filtro)
		{
			try
			{
				var item = new ValidaIncluirCdtModel();
				var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
				// A mecanico that isn't found stops with a message through ??. Otherwise its
				// SecaoOficina seeds the screen, and ValidaEngAdc follows the same brand check as
				// InicializaTela.
				var Mecanico = new OfiMecanicoModulo().ObterOfiMecanico(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico) ?? throw new BeltaroException("Nenhuma informação encontrada para o mecânico informado.");

				item.SecaoOficina = Mecanico.SecaoOficina;
				item.ValidaEngAdc = CNPMarcas.VerificaMarca(Marca, "GM");
				return item;
			}
			catch (BeltaroException e1)
			{
				throw new BeltaroException(e1.Message, "", null, e1.GetStatusCode());
			}
		}

		/// <summary>
		///   	Incluir registro de CDT.
		/// </summary>
		public string IncluirCdt(IncluirCdtModel Filtro)
		{
			try
			{
				// Order matters: ValidaDataIncluir may move the start one minute forward, and
				// VerificaIncluir then checks overlaps against that adjusted start.
				Filtro.DataInicial = ValidaDataIncluir(Filtro);
				VerificaIncluir(Filtro);

				var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
				// A new entry is always sequence 1 with situation 'F'. The O.S. fields are kept
				// only when NroOs is positive, and then NroLancamento, Servico and HoraPadrao must
				// have values. HoraReal is the span in minutes over 60, rounded to two places:
				// 08:00 to 09:40 gives 100 / 60 = 1.67.
				var Model = new InclusaoCdtModel()
				{
					Empresa = Filtro.Empresa,
					Revenda = Filtro.Revenda,
					Mecanico = Filtro.Mecanico,
					DataInicio = Filtro.DataInicial,
					Sequencia = 1,
					DataEncerramento = Filtro.DataFinal,
					NroOs = Filtro.NroOs != null && Filtro.NroOs > 0 ? Filtro.NroOs.Value : (int?)null,
					NroLancamento = Filtro.NroOs != null && Filtro.NroOs > 0 ? Filtro.NroLancamento.Value : (int?)null,
					Servico = Filtro.NroOs != null && Filtro.NroOs > 0 ? Filtro.Servico.Value : (long?)null,
					HoraPadrao = Filtro.NroOs != null && Filtro.NroOs > 0 ? Filtro.HoraPadrao.Value : (decimal?)null,
					ExecutadoSecao = Filtro.SecaoExecutado,
					SecaoOficina = Filtro.SecaoMecanico,
					TipoHora = Filtro.TipoHora,
					TipoServico = Filtro.TipoServico,
					HoraReal = Math.Round((decimal)CNPUtils.MinuteSpan(Filtro.DataFinal, Filtro.DataInicial) / 60, 2),
					Situacao = 'F',
				};

				ofiCdtModulo.InsereCdt(Model);

				// The log description is start-end followed by O.S.-lançamento; the same model is
				// passed as both log images.
				var paramDescricao = Filtro.DataInicial + "-" + Filtro.DataFinal + " " + Filtro.NroOs + "-" + Filtro.NroLancamento;

				funcoesGerais.GravaLogAlteracao(Filtro.Empresa, Filtro.Revenda, "I", "OFI_CDT", paramDescricao, Model, Model);

				// The follow-up updates run only for entries tied to an O.S.: service line
				// situation and start, the O.S. conclusion date, filling of unmarked gaps, then
				// the O.S. change date.
				if (Filtro.NroOs != null && Filtro.NroOs > 0)
				{
					AtualizaServicoAposInclusao(Filtro);
					// The conclusion date is moved only when this brand check fails and
					// VerificaServicoOs returns false for the O.S.
					if (!CNPMarcas.VerificaMarca(Marca, "GM"))
					{
						if (!servicoOsModulo.VerificaServicoOs(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs.Value))
							AtualizaDataAposInclusao(Filtro);
					}
					// Runs after the insert, so the new entry is already among the day's rows that
					// Pesquisar reads.
					VerificaTempoSemMarcacao(Filtro);
					var aux = new FuncoesGeraisOficinaModulo(DbContext);
					aux.AtualizaDataAlteracaoOS(Filtro.Empresa.ToString(), Filtro.Revenda.ToString(), Filtro.NroOs.ToString());
				}
				return "Inclusão realizada com sucesso.";
			}
			catch (BeltaroException ex)
			{
				throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
			}
		}

		/// <summary>
		///   	Verifica inclusão de CDT.
		/// </summary>
		public void VerificaIncluir(IncluirCdtModel Filtro)
		{
			try
			{
				// The service type's flags decide whether an O.S. is required. Having no O.S. is
				// refused when PermitirApontamento is "N" or Produtivo is "S", and having one is
				// refused when Produtivo is "N". A NroOs of 0 counts as none.
				var tipoServico = new OfiTipoServicoModulo().GetOfiTipoServico(Filtro.Empresa, Filtro.Revenda, Filtro.TipoServico);
				if (tipoServico.PermitirApontamento == "N" && (Filtro.NroOs == null || Filtro.NroOs == 0))
					throw new BeltaroException("Esse tipo de serviço não permite apontamento.");
				if (tipoServico.Produtivo == "S" && (Filtro.NroOs == null || Filtro.NroOs == 0))
					throw new BeltaroException("Tipo de Serviço Produtivo. Necessário Número Ordem de Serviço");
				if (tipoServico.Produtivo == "N" && (Filtro.NroOs != null && Filtro.NroOs > 0))
					throw new BeltaroException("Tipo de Serviço Improdutivo. Não pode ter Ordem de Serviço Vinculada");
				// Only entries with an O.S. get the per-O.S. type and warranty checks.
				if (Filtro.NroOs != null && Filtro.NroOs > 0)
					VerificaTipoServico(Filtro);
				// Overlap is probed at two instants, one minute after the start and one minute
				// before the end. An entry from 08:00 to 09:00 probes 08:01 and 08:59, so the
				// exact boundary times 08:00 and 09:00 are not probed.
				if (
					ofiCdtModulo.VerificaCdt(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico, Filtro.DataInicial.AddMinutes(1))
					|| ofiCdtModulo.VerificaCdt(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico, Filtro.DataFinal.AddMinutes(-1))
				)
					throw new BeltaroException("Existe serviço lançado neste horário. Selecione nova hora inicial.");
			}
			catch (BeltaroException ex)
			{
				throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
			}
		}

		/// <summary>
		///   	Valida data inclusão CDT.
		/// </summary>
		public DateTime ValidaDataIncluir(IncluirCdtModel Filtro)
		{
			try
			{
				var dataInicial = Filtro.DataInicial;
				// Looks up the mecanico's entry at the requested start.
				var cdt = ofiCdtModulo.ObterDadosCdt(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico, Filtro.DataInicial);
				if (cdt != null)
				{
					// An existing zero-length entry at that start pushes the new start one minute
					// later: an entry 10:00–10:00 turns a new 10:00 start into 10:01.
					if (cdt.DataInicio == cdt.DataEncerramento)
						dataInicial = dataInicial.AddMinutes(1);
				}

				// Checked after the shift, so a request of 10:00–10:00 over a zero-length entry
				// fails as 10:01 > 10:00.
				if (dataInicial > Filtro.DataFinal)
					throw new BeltaroException("Hora final menor que a hora inicial.");
				// Only the day is compared: a start on a day later than today is refused, and any
				// time today is accepted.
				if (DateTime.Now.Date < dataInicial.Date)
					throw new BeltaroException("A hora final do CDT não pode ser superior a data de processamento informada no login.");
				// IncluirCdt stores this possibly shifted value back into Filtro.DataInicial
				// before anything else reads it.
				return dataInicial;
			}
			catch (BeltaroException e1)
			{
				throw new BeltaroException(e1.Message, "", null, e1.GetStatusCode());
			}
		}

		/// <summary>
		///   	Verifica tipo de serviço inclusão CDT.
		/// </summary>
		public void VerificaTipoServico(IncluirCdtModel Filtro)
		{
			try
			{
				var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
				var paramCdt = new OfiParametroCDTModulo().GetParametroCDT(Filtro.Empresa, Filtro.Revenda);
				var tipoServico = new OfiTipoServicoModulo().GetOfiTipoServico(Filtro.Empresa, Filtro.Revenda, Filtro.TipoServico);

				// The O.S. must already hold a solicitation with the same service type; NroOs must
				// have a value here.
				if (new OfiOrdemServicoModulo().ListaTipoServico(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs.Value).Exists(x => x.TipoServico == Filtro.TipoServico) == false)
					throw new BeltaroException("Não foi encontrada uma solicitação na O.S. com o mesmo tipo de serviço informado.");
				// For the brand that passes this check, BloquearLctoCDTSemQuadro 'S' refuses
				// entries made on this screen.
				if (CNPMarcas.VerificaMarca(Marca, "TOYO"))
				{
					if (paramCdt.BloquearLctoCDTSemQuadro == 'S')
						throw new BeltaroException("Apontamento permitido apenas pelo Quadro Eletrônico");
				}
				// The warranty minimum applies at inclusion only when this entry closes the
				// service, and only to service type "G", or to type "C" under a further brand
				// check.
				if (Filtro.FecharServico)
				{
					if (paramCdt.PercMinTrabOsGar > 0)
					{
						if (tipoServico.TipoServicoOS == "G" || (tipoServico.TipoServicoOS == "C" && CNPMarcas.VerificaMarca(Marca, "SCA")))
						{
							if (paramCdt.PercMinTrabOsGar > 0 && Filtro.Tpr > 0)
							{
								// Percent done = (hours already logged on this service plus this
								// entry's hours) × 100 / Tpr. Example: 1.5 h logged plus 0.5 h new
								// with Tpr 4 gives 50. A service with no Tpr isn't held to the minimum.
								var MostraPercentual = (ofiCdtModulo.VerificaTempoCdt(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs.Value, Filtro.Servico.Value)
									+ Math.Round((decimal)CNPUtils.MinuteSpan(Filtro.DataInicial, Filtro.DataFinal) / 60, 2)) * 100 / Filtro.Tpr;
								// A result of -1 from CompareValue with tolerance 0.001 stops the
								// entry. The message shows the parameter and the percentage
								// rounded to two places.
								if (CNPUtils.CompareValue(MostraPercentual, (decimal)paramCdt.PercMinTrabOsGar.Value, 0.001) == -1)
									throw new BeltaroException(String.Format("Percentual mínimo de conclusão do serviço em garantia não foi atingido.\r\nParametrizado [{0}] - Concluído [{1}].\r\nApontamento não pode ser encerrado.", paramCdt.PercMinTrabOsGar, Math.Round(MostraPercentual, 2)));
							}
						}
					}
				}
			}
			catch (BeltaroException e1)
			{
				throw new BeltaroException(e1.Message, "", null, e1.GetStatusCode());
			}
		}

		/// <summary>
		/// Atualiza Serviço OS após inclusão de CDT.
		/// </summary>
		public void AtualizaServicoAposInclusao(IncluirCdtModel Filtro)
		{
			// The earliest entry start for this O.S. lançamento is read after the insert, so it
			// can include the new entry; it must have a value.
			var menorCdt = ofiCdtModulo.DataInicioCdt(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs.Value, Filtro.NroLancamento.Value);
			var servicoOs = servicoOsModulo.ObterOfiServicoOs(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs.Value, Filtro.NroLancamento.Value, -1);
			var paramCdt = new OfiParametroCDTModulo().GetParametroCDT(Filtro.Empresa, Filtro.Revenda);
			var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
			var tipoServico = new OfiTipoServicoModulo().GetOfiTipoServico(Filtro.Empresa, Filtro.Revenda, Filtro.TipoServico);
			// Total stays null unless the warranty condition below holds.
			decimal? Total = null;

			// Warranty case: service type "G", or "C" with a brand check; DiminuirTPRGar must be
			// 'S' and the service quantity must equal Tpr within 0.009 by CompareValue.
			if (tipoServico.TipoServicoOS == "G" || (tipoServico.TipoServicoOS == "C" && CNPMarcas.VerificaMarca(Marca, "SCA")))
			{
				if (paramCdt.DiminuirTPRGar == 'S' && CNPUtils.CompareValue(servicoOs.Quantidade, Filtro.Tpr, 0.009) == 0)
				{
					var totalCalc = servicoOs.Quantidade;
					var paramCalc = paramCdt.DiminuirTPRGar;

					var calculoCalc1 = paramCalc;
					var calculoCalc2 = totalCalc - calculoCalc1;

					Total = calculoCalc2;
				}
			}

			// The service line gets the earliest start and this mecanico. Its situation is 'F'
			// when the entry closes the service and 'P' otherwise, and Total goes into Quantidade.
			var AtualizaOsCdtModel = new AtualizaServicoOsCdtModel()
			{
				Empresa = Filtro.Empresa,
				Revenda = Filtro.Revenda,
				NroOs = Filtro.NroOs.Value,
				NroLancamento = Filtro.NroLancamento.Value,
				DataInicioServico = menorCdt.Value,
				Mecanico = Filtro.Mecanico,
				Situacao = Filtro.FecharServico ? 'F' : 'P',
				Quantidade = Total
			};

			servicoOsModulo.AtualizaSevicoOsCdt(AtualizaOsCdtModel);
		}

		/// <summary>
		/// Atualiza Data Conclusao após a inclusão do CDT.
		/// </summary>
		public void AtualizaDataAposInclusao(IncluirCdtModel Filtro)
		{
			var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
			var osModulo = new OfiOrdemServicoModulo();
			// Nothing happens when the O.S. isn't found.
			var os = osModulo.ObterOrdemServicoSimplificado(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs.Value);
			if (os != null)
			{
				// For these brands the candidate is the entry's day at the current time of day: an
				// entry on day D at 08:00 saved at 15:30 gives D 15:30. Other brands use the entry
				// start itself. Either way the conclusion date only moves later.
				if (CNPMarcas.VerificaMarca(Marca, "RALRETOR") || CNPMarcas.VerificaMarca(Marca, "CHRY") || CNPMarcas.VerificaMarca(Marca, "PEUG") || CNPMarcas.VerificaMarca(Marca, "CITR") || CNPMarcas.VerificaMarca(Marca, "JEEP"))
				{
					var data1 = Filtro.DataInicial.Date.Add(DateTime.Now.TimeOfDay);
					os.DtaConclusao = os.DtaConclusao < data1 ? data1 : os.DtaConclusao;
				}
				else
				{
					os.DtaConclusao = os.DtaConclusao < Filtro.DataInicial ? Filtro.DataInicial : os.DtaConclusao;
				}
				// A null conclusion date compares false in both branches above, so it stays null
				// and no update is made.
				if (os.DtaConclusao != null)
				{
					osModulo.AtualizaDataConclusao(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs.Value, os.DtaConclusao.Value);
				}
			}
		}

		/// <summary>
		/// Valida Alterar Manutenção de CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para alteração do ManutencaoCDTModel. </param>
		public bool ValidaAlterar(FiltroAlterarCdtModel Filtro)
		{
			try
			{
				// An O.S. whose lançamento situation is 'F' blocks any edit.
				if (Filtro.SituacaoLancamento != null && Filtro.SituacaoLancamento == 'F')
					throw new BeltaroException("Ordem de Serviço fechada para lançamentos.");

				var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
				var Param = new OfiParametroModulo().ObterParametroOficina(Filtro.Empresa, Filtro.Revenda, "ENCERRAR_OS_POR_SOLICITACAO");
				// Applies only under one brand with ENCERRAR_OS_POR_SOLICITACAO "S": an entry tied
				// to a solicitation (Contato and NroSolicitacao positive) can be edited only while
				// the solicitation's SituacaoNf is 'A'.
				if (CNPMarcas.VerificaMarca(Marca, "SCA") && Param == "S" && Filtro.Contato > 0 && Filtro.NroSolicitacao > 0)
				{
					var Solicitacao = new OfiSolicitacaoModulo().ObterOfiSolicitacao(Filtro.Empresa, Filtro.Revenda, Filtro.Contato, Filtro.NroSolicitacao);
					if (Solicitacao.SituacaoNf != 'A')
						throw new BeltaroException("Solicitação já está no Frente de Caixa ou Faturada, lançamento não pode ser alterado.");
				}
				// Returns true only when no check threw; a failure never comes back as false.
				return true;
			}
			catch (BeltaroException ex)
			{
				throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
			}
		}

		/// <summary>
		/// Alterar registro de CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para alteração do ManutencaoCDTModel. </param>
		public string AlterarCdt(AlterarCdtModel Filtro)
		{
			try
			{
				// Validation runs before anything is written, so a failed check leaves the stored
				// entry unchanged.
				VerificaAlterar(Filtro);

				// The local AtualizaCdt builds the model, with HoraReal net of breaks;
				// OfiCdtModulo.AtualizaCdt then writes it.
				var infosCdt = AtualizaCdt(Filtro);

				ofiCdtModulo.AtualizaCdt(infosCdt);
				var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
				// Selrozo: for an express-review box match, the same row is written again under the
				// box's Mecanico1, after being written under the original mecanico.
				if (VerificaToyRevisaoExpressa(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico, Filtro.NroOs)
					&& CNPMarcas.VerificaMarca(Marca, "TOYO"))
				{
					var box = new OfiBoxModulo().VerificaBoxCdt(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico);
					infosCdt.Mecanico = box.Mecanico1.Value;
					ofiCdtModulo.AtualizaCdt(infosCdt);
				}
				var paramDescricao = Filtro.DataInicial + "-" + Filtro.DataFinal + " " + Filtro.NroOs + "-" + Filtro.NroLancamento;
				// Logged with action "I" on OFI_CDT, with the new model passed as both images.
				funcoesGerais.GravaLogAlteracao(Filtro.Empresa, Filtro.Revenda, "I", "OFI_CDT", paramDescricao, infosCdt, infosCdt);
				var aux = new FuncoesGeraisOficinaModulo(DbContext);
				aux.AtualizaDataAlteracaoOS(Filtro.Empresa.ToString(), Filtro.Revenda.ToString(), Filtro.NroOs.ToString());
				return "Alteração realizada com sucesso.";
			}
			catch (BeltaroException ex)
			{
				throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
			}
		}

		/// <summary>
		/// Verifica Alterar Manutenção de CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para alteração do ManutencaoCDTModel. </param>
		public void VerificaAlterar(AlterarCdtModel Filtro)
		{
			try
			{
				// Uses the same two date rules as inclusion, but without the one-minute shift for
				// a zero-length neighbour.
				if (Filtro.DataInicial > Filtro.DataFinal)
					throw new BeltaroException("Hora final menor que a hora inicial.");
				if (DateTime.Now.Date < Filtro.DataInicial.Date)
					throw new BeltaroException("A hora final do CDT não pode ser superior a data de processamento informada no login.");
				var dadosCdt = new DadosCdtModel()
				{
					Empresa = Filtro.Empresa,
					Revenda = Filtro.Revenda,
					Mecanico = Filtro.Mecanico,
					DataInicio = Filtro.DataInicial,
					DataEncerramento = Filtro.DataFinal,
				};

				// Unlike inclusion, the overlap check receives the whole new span in one call.
				if (ofiCdtModulo.ValidaDataAlteracaoCdt(dadosCdt))
					throw new BeltaroException("Existe serviço lançado neste horário. Selecione nova hora final.");

				var Marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
				var paramCdt = new OfiParametroCDTModulo().GetParametroCDT(Filtro.Empresa, Filtro.Revenda);
				var tipoServico = new OfiTipoServicoModulo().GetOfiTipoServico(Filtro.Empresa, Filtro.Revenda, Filtro.TipoServico);

				// Same brand block as in VerificaTipoServico.
				if (CNPMarcas.VerificaMarca(Marca, "TOYO"))
				{
					if (paramCdt.BloquearLctoCDTSemQuadro == 'S')
						throw new BeltaroException("Apontamento permitido apenas pelo Quadro Eletrônico");
				}

				// For edits the warranty minimum is enforced whether or not the service is being
				// closed. Servico must have a value; a service with no Tpr isn't held to the minimum.
				if (tipoServico.TipoServicoOS == "G" || (tipoServico.TipoServicoOS == "C" && CNPMarcas.VerificaMarca(Marca, "SCA")))
				{
					// Percent done is (hours already logged on the service plus this span's hours)
					// × 100 / Tpr: 2 h logged plus 1 h with Tpr 5 gives 60.
					if (paramCdt.PercMinTrabOsGar > 0 && Filtro.Tpr > 0)
					{
						var MostraPercentual = (ofiCdtModulo.VerificaTempoCdt(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs, Filtro.Servico.Value)
							+ Math.Round((decimal)CNPUtils.MinuteSpan(Filtro.DataInicial, Filtro.DataFinal) / 60, 2)) * 100 / Filtro.Tpr;
						if (CNPUtils.CompareValue(MostraPercentual, (decimal)paramCdt.PercMinTrabOsGar.Value, 0.001) == -1)
							throw new BeltaroException(String.Format("Percentual mínimo de conclusão do serviço em garantia não foi atingido.\r\nParametrizado [{0}] - Concluído [{1}].\r\nApontamento não pode ser encerrado.", paramCdt.PercMinTrabOsGar, Math.Round(MostraPercentual, 2)));
					}
				}
			}
			catch (BeltaroException e1)
			{
				throw new BeltaroException(e1.Message, "", null, e1.GetStatusCode());
			}
		}

		/// <summary>
		///   	Atualiza CDT.
		/// </summary>
		public InclusaoCdtModel AtualizaCdt(AlterarCdtModel Filtro)
		{
			// Copies the editable fields; Sequencia comes from the caller, so the row keeps its
			// place in its sequence.
			var infosCdt = new InclusaoCdtModel()
			{
				Empresa = Filtro.Empresa,
				Revenda = Filtro.Revenda,
				Mecanico = Filtro.Mecanico,
				DataInicio = Filtro.DataInicial,
				Sequencia = Filtro.Sequencia,
				ExecutadoSecao = Filtro.SecaoExecutado,
				SecaoOficina = Filtro.SecaoOficina,
				TipoServico = Filtro.TipoServico,
				TipoHora = Filtro.TipoHora,
				Situacao = Filtro.Situacao,
				DataEncerramento = Filtro.DataFinal
			};

			// HoraReal is recomputed only when the caller's HoraReal is positive and the mecanico
			// has a schedule for that day; otherwise the model's HoraReal is left unset.
			if (Filtro.HoraReal > 0)
			{
				// Starts from the full span and subtracts each break window the entry fully spans.
				TimeSpan DataRealHora = Filtro.DataFinal - Filtro.DataInicial;
				var horariosMecanico = new OfiHorarioMecanicoModulo().HorariosMecanico(Filtro.Empresa, Filtro.Revenda, Filtro.DataInicial, Filtro.Mecanico);

				if (horariosMecanico != null)
				{
					// Three windows are removed when the entry starts before and ends after them:
					// interval 1, the gap from interval 1's end to interval 2's start, and
					// interval 2. The tests compare full DateTime values, while the amounts use
					// time of day. For 08:00–12:00 with interval 1 at 10:00–10:15 and interval 2
					// after 12:00, the result is 4.00 − 0.25 = 3.75 h.
					if (DateTime.Compare(Filtro.DataInicial, horariosMecanico.InicioIntervalo1) < 0 && DateTime.Compare(Filtro.DataFinal, horariosMecanico.FinalIntervalo1) > 0)
						DataRealHora -= horariosMecanico.FinalIntervalo1.TimeOfDay - horariosMecanico.InicioIntervalo1.TimeOfDay;
					if (DateTime.Compare(Filtro.DataInicial, horariosMecanico.FinalIntervalo1) < 0 && DateTime.Compare(Filtro.DataFinal, horariosMecanico.InicioIntervalo2) > 0)
						DataRealHora -= horariosMecanico.InicioIntervalo2.TimeOfDay - horariosMecanico.FinalIntervalo1.TimeOfDay;
					if (DateTime.Compare(Filtro.DataInicial, horariosMecanico.InicioIntervalo2) < 0 && DateTime.Compare(Filtro.DataFinal, horariosMecanico.FinalIntervalo2) > 0)
						DataRealHora -= horariosMecanico.FinalIntervalo2.TimeOfDay - horariosMecanico.InicioIntervalo2.TimeOfDay;

					// TotalHours is converted without rounding, unlike inclusion, which rounds to
					// two places.
					infosCdt.HoraReal = Convert.ToDecimal(DataRealHora.TotalHours);
				}
			}

			return infosCdt;
		}

		/// <summary>
		/// Excluir Manutenção de CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para alteração do ManutencaoCDTModel. </param>
		public string ExcluirCdt(ExcluirCdtModel Filtro)
		{
			try
			{
				// All checks run for the mecanico on screen before either deletion takes place.
				VerificaExcluir(Filtro);

				// Selrozo express-review match: deletes the entry for the mecanico and for the
				// box's Mecanico1. The index passed is 0 for the first and 1 for the second, so
				// only the partner's deletion updates the service start date.
				if (VerificaToyRevisaoExpressa(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico, Filtro.NroOs))
				{
					var mecanicosBox = new OfiBoxModulo().VerificaBoxCdt(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico);
					var itens = new[] { Filtro.Mecanico, mecanicosBox.Mecanico1.Value };
					for (var i = 0; i < itens.Length; i++)
					{
						ExclusaoCdt(Filtro, itens[i], i);
					}
				}
				else
				{
					ExclusaoCdt(Filtro, Filtro.Mecanico);
				}

				return "Exclusão realizada com sucesso.";
			}
			catch (BeltaroException ex)
			{
				throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
			}
		}

		/// <summary>
		/// Verifica Excluir Manutenção de CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para alteração do ManutencaoCDTModel. </param>
		public void VerificaExcluir(ExcluirCdtModel Filtro)
		{
			try
			{
				if (Filtro.SituacaoLancamento != null && Filtro.SituacaoLancamento == 'F')
					throw new BeltaroException("Ordem de Serviço fechada para lançamentos.");
				if (!funcoesGerais.PermissaoFuncao(Filtro.Usuario, 139))
					throw new BeltaroException("Usuário não possui permissão para excluir lançamentos do CDT. (Função: 139)");
				// The front-desk check runs only when the entry has both an O.S. and a lançamento.
				if (Filtro.NroOs > 0 && Filtro.NroLancamento > 0 && ofiCdtModulo.VerificaOsFrenteCaixaFaturada(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs, Filtro.NroLancamento))
					throw new BeltaroException("Tipo de serviço já enviado para o frente de caixa");

				var EncerrarOSPorSol = new OfiParametroModulo().ObterParametroOficina(Filtro.Empresa, Filtro.Revenda, "ENCERRAR_OS_POR_SOLICITACAO");
				// Same solicitation rule as ValidaAlterar, but here without the brand check.
				if (EncerrarOSPorSol == "S" && Filtro.Contato > 0 && Filtro.NroSolicitacao > 0)
				{
					var Solicitacao = new OfiSolicitacaoModulo().ObterOfiSolicitacao(Filtro.Empresa, Filtro.Revenda, Filtro.Contato, Filtro.NroSolicitacao);
					if (Solicitacao.SituacaoNf != 'A')
						throw new BeltaroException("Solicitação já está no Frente de Caixa ou Faturada, lançamento não pode ser excluido.");
				}
				// Refused when Sequencia is below the number VerificaSequenciaCdt returns for this
				// mecanico and start: Sequencia 1 against 2 is refused, and 2 against 2 passes.
				if (Filtro.Sequencia < ofiCdtModulo.VerificaSequenciaCdt(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico, Filtro.DataInicial))
					throw new BeltaroException("Existem lançamentos vinculados a este lançamento, não é possível realizar a exclusão.");
			}
			catch (BeltaroException ex)
			{
				throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
			}
		}

		/// <summary>
		/// Exclusão de Manutenção de CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para alteração do ManutencaoCDTModel. </param>
		public void ExclusaoCdt(ExcluirCdtModel Filtro, int Mecanico, int Index = 1)
		{
			// paramAntigo stays empty and dados stays an empty model when no entry matches; the
			// log at the end is written either way.
			string paramAntigo = "";
			var dados = new DadosCdtModel();
			// Finds the stored entry by mecanico, start and sequence.
			var dadosCdt = ofiCdtModulo.ObterDadosCdt(Filtro.Empresa, Filtro.Revenda, Mecanico, Filtro.DataInicial, null, Filtro.Sequencia);
			if (dadosCdt != null)
			{
				dados = dadosCdt;
				paramAntigo = dadosCdt.DataInicio + "-" + dadosCdt.DataEncerramento + " " + dadosCdt.NroOs + "-" + dadosCdt.NroLancamento;
				// The service line and mecanico updates run before the delete. ExclusaoServicoOs
				// treats a count of exactly one entry for the mecanico on the lançamento as this
				// entry, which requires it to still exist.
				var ossDelecao = ExclusaoServicoOs(dadosCdt, Mecanico);
				CdtPorMecanico(dadosCdt, Mecanico);

				// The delete key is taken from the stored row, not from the screen model.
				ofiCdtModulo.ExcluiCdt(new OfiCdtModel
				{
					Empresa = dadosCdt.Empresa,
					Revenda = dadosCdt.Revenda,
					Mecanico = dadosCdt.Mecanico,
					Sequencia = dadosCdt.Sequencia,
					DataInicio = dadosCdt.DataInicio,
				});

				// An entry without an O.S. yields an empty model that fails the NroOS test. Index
				// defaults to 1, so a single-mecanico delete always updates the service start.
				if (ossDelecao != null && ossDelecao.NroOS > 0 && Index == 1)
				{
					// The service start is re-read from DataInicioCdt after the delete, so the
					// removed entry no longer counts; the lookup uses the screen's NroOs and
					// NroLancamento.
					ossDelecao.DtaInicioServico = ofiCdtModulo.DataInicioCdt(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs, Filtro.NroLancamento);
					servicoOsModulo.AtualizaDataServico(ossDelecao.Empresa, ossDelecao.Revenda, ossDelecao.NroOS, ossDelecao.NroLancamento, ossDelecao.DtaInicioServico);
				}
				var aux = new FuncoesGeraisOficinaModulo(DbContext);
				aux.AtualizaDataAlteracaoOS(Filtro.Empresa.ToString(), Filtro.Revenda.ToString(), Filtro.NroOs.ToString());
			}
			funcoesGerais.GravaLogAlteracao(Filtro.Empresa, Filtro.Revenda, "E", "OFI_CDT", paramAntigo, dados, dados);
		}

		/// <summary>
		/// Exclusão de Ordem de Serviço do CDT.
		/// </summary>
		public OfiServicoOSModel ExclusaoServicoOs(DadosCdtModel DadosCdt, int Mecanico)
		{
			// Entries without both an O.S. and a lançamento return this empty model unchanged.
			OfiServicoOSModel ossDelecao = new OfiServicoOSModel();
			if (DadosCdt.NroOs > 0 && DadosCdt.NroLancamento > 0)
			{
				ossDelecao = servicoOsModulo.ObterOfiServicoOs(DadosCdt.Empresa, DadosCdt.Revenda, DadosCdt.NroOs.Value, DadosCdt.NroLancamento.Value, -1);
				// A found service line whose situation isn't "N" loses one productive, and only
				// when the count is above zero, so it never drops below zero.
				if (ossDelecao != null && ossDelecao.Situacao != "N")
				{
					if (ossDelecao.NroProdutivos > 0)
					{
						ossDelecao.NroProdutivos = ossDelecao.NroProdutivos - 1;
						servicoOsModulo.AtualizaProdutivo(DadosCdt.Empresa, DadosCdt.Revenda, DadosCdt.NroOs.Value, DadosCdt.NroLancamento.Value, ossDelecao.NroProdutivos.Value);
					}
				}
				// When the mecanico has exactly one entry on the lançamento, it is the one being
				// removed, so the mecanico's link to the service line is deleted too.
				var lstCdt = ofiCdtModulo.ObterListaCdt(DadosCdt.Empresa, DadosCdt.Revenda, Mecanico, DadosCdt.NroOs.Value, DadosCdt.NroLancamento.Value);
				if (lstCdt != null && lstCdt.Count == 1)
				{
					var mecanicoServicoOsModulo = new OfiMecanicoServicoOsModulo();
					mecanicoServicoOsModulo.ExcluirMecanicoServicoOs(DadosCdt.Empresa, DadosCdt.Revenda, DadosCdt.NroOs.Value, DadosCdt.NroLancamento.Value, Mecanico);
				}
			}
			// May be null when the service line isn't found; ExclusaoCdt tests for null before
			// using it.
			return ossDelecao;
		}

		/// <summary>
		/// Atualiza Mecânico CDT.
		/// </summary>
		public void CdtPorMecanico(DadosCdtModel DadosCdt, int Mecanico)
		{
			var mecanicos = new OfiMecanicoModulo();
			var mecanico = mecanicos.ObterOfiMecanico(DadosCdt.Empresa, DadosCdt.Revenda, Mecanico);
			if (mecanico != null)
			{
				// A closed entry matters only if its end equals the mecanico's UltimoCdtFechado;
				// that mark is then re-read from OfiCdtModulo and saved.
				if (DadosCdt.DataEncerramento != null)
				{
					if (DadosCdt.DataEncerramento == mecanico.UltimoCdtFechado)
					{
						mecanico.UltimoCdtFechado = ofiCdtModulo.UltCDTFecPorMecanico(DadosCdt.Empresa, DadosCdt.Revenda, Mecanico);
						// A false return from this update or the one below throws, so ExclusaoCdt
						// stops before ExcluiCdt and the entry stays.
						if (!mecanicos.AtualizaUltimoCdtFechado(DadosCdt.Empresa, DadosCdt.Revenda, Mecanico, mecanico.UltimoCdtFechado))
							throw new BeltaroException("Ocorreu um erro ao atualziar o mecânico.");
					}
				}
				else
				{
					// Deleting an entry that has no end sets the mecanico's CdtAberto to 'N'.
					mecanico.CdtAberto = 'N';
					if (!mecanicos.AtualizaCdtAberto(DadosCdt.Empresa, DadosCdt.Revenda, Mecanico, mecanico.CdtAberto.GetValueOrDefault('N')))
						throw new BeltaroException("Ocorreu um erro ao atualziar o mecânico.");
				}
			}
		}

		/// <summary>
		/// Busca Ordem de Serviço para CDT.
		/// </summary>
		/// <param name="Filtro"> Filtro para Busca do ServicoOsCdtModel. </param>
		public List<ServicoOsCdtModel> OrdemServicoCdt(FiltroOsCdtModel Filtro)
		{
			try
			{
				var ret = new OfiServicoOSModulo().ObterListaServicoOsCdt(Filtro.Empresa, Filtro.Revenda, Filtro.NroOs);
				// An empty result and a first row with SituacaoLancamento 'F' both stop with a
				// message; only the first row's situation is checked.
				if (ret.Count == 0)
					throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
				else if (ret[0].SituacaoLancamento == 'F')
					throw new BeltaroException("Ordem de Serviço fechada para lançamentos.");
				return ret;
			}
			catch (BeltaroException ex)
			{
				throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
			}
		}

		/// <summary> 
		///   	Verifica se o veículo é Selrozo e se é Revisão Expressa
		/// </summary>
		public bool VerificaToyRevisaoExpressa(Int32 Empresa, Int32 Revenda, Int32 Mecanico, Int32 NroOs)
		{
			bool ret = false;

			var Marca = new GerRevendaModulo().ObterMarca(Empresa, Revenda);
			if (CNPMarcas.VerificaMarca(Marca, "TOYO"))
			{
				// Box type and express-review flag are read only for the brand that passes the
				// check.
				var box = new OfiBoxModulo().VerificaBoxCdt(Empresa, Revenda, Mecanico);
				var revisaoExpressa = new OfiSolicitacaoModulo().VerificaRevisaoExpressa(Empresa, Revenda, NroOs);
				// True when both are express review with box type "5", or neither is. Non-Selrozo
				// brands always return false.
				ret = revisaoExpressa != "S" && box.TipoDeBox != "5" || revisaoExpressa == "S" && box.TipoDeBox == "5";
			}

			return ret;
		}

		/// <summary> 
		///   	Verifica se houve tempo sem marcação para mecânico
		/// </summary>
		public void VerificaTempoSemMarcacao(IncluirCdtModel Filtro)
		{
			var mecModulo = new OfiMecanicoModulo();
			var horarioModulo = new OfiHorarioMecanicoModulo();
			var paramCdtModulo = new OfiParametroCDTModulo();

			// The mecanico's HorarioOficina selects the schedule; its shift and interval times are
			// placed on the day of the new entry.
			var mecanico = mecModulo.ObterOfiMecanico(Filtro.Empresa, Filtro.Revenda, Filtro.Mecanico);
			var horario = horarioModulo.GetOfiHorarioMecanico(Filtro.Empresa, Filtro.Revenda, mecanico.HorarioOficina);
			var paramCdt = paramCdtModulo.GetParametroCDT(Filtro.Empresa, Filtro.Revenda);
			var inicioTurno = Filtro.DataInicial.Date + horario.inicioTurno1.TimeOfDay;
			var fimTurno = Filtro.DataInicial.Date + horario.finalTurno1.TimeOfDay;
			var inicioTurno2 = Filtro.DataInicial.Date + horario.inicioTurno2.TimeOfDay;
			// The interval times are nullable and must have values here.
			var inicioIntervalo = Filtro.DataInicial.Date + horario.inicioIntervalo1.Value.TimeOfDay;
			var finalIntervalo = Filtro.DataInicial.Date + horario.finalIntervalo1.Value.TimeOfDay;
			var inicioIntervalo2 = Filtro.DataInicial.Date + horario.inicioIntervalo1.Value.TimeOfDay;
			var finalIntervalo2 = Filtro.DataInicial.Date + horario.finalIntervalo2.Value.TimeOfDay;
			// dataFinal is the cursor: the end of the last entry seen, starting at the first
			// shift's start.
			var dataFinal = inicioTurno;
			// NroOs is left unset, so Pesquisar runs its mecanico-and-day query for the new
			// entry's day.
			var totalizadores = new FiltroTotalizadoresModel { Empresa = Filtro.Empresa, Revenda = Filtro.Revenda, Mecanico = Filtro.Mecanico, Data = Filtro.DataInicial };

			// Only sequence 1 entries are walked, in start order. Pesquisar returns a finished
			// list, so fillers inserted inside the loop aren't visited.
			foreach (var item in Pesquisar(totalizadores).Where(x => x.Sequencia == 1))
			{
				// A gap of more than one minute between the cursor and this entry's start is
				// filled with new entries.
				if (CNPUtils.MinuteSpan(item.DtaInicio.Value, dataFinal) > 1)
				{
					// dateAux marks where the next filler starts; each break block moves it past
					// its break.
					var dateAux = dataFinal;
					// A break block runs when the break starts after dateAux and before dataFinal.
					// It fills dateAux up to the break with the parameter's TipoServico and the
					// break itself as "LANCHE", then moves dateAux to the break's end. Every
					// filler has sequence 1, TipoHora 'N' and situation 'F'.
					if (inicioIntervalo > dateAux && dataFinal > inicioIntervalo)
					{
						var IncluirCDT = new InclusaoCdtModel
						{
							Empresa = Filtro.Empresa,
							Revenda = Filtro.Revenda,
							Mecanico = Filtro.Mecanico,
							DataInicio = dateAux,
							Sequencia = 1,
							DataEncerramento = inicioIntervalo,
							ExecutadoSecao = Filtro.SecaoExecutado,
							SecaoOficina = Filtro.SecaoMecanico,
							TipoHora = 'N',
							TipoServico = paramCdt.TipoServico,
							HoraReal = Math.Round((decimal)CNPUtils.MinuteSpan(inicioIntervalo, dateAux) / 60, 2),
							Situacao = 'F',
						};
						ofiCdtModulo.InsereCdt(IncluirCDT);
						var IncluirCDT2 = new InclusaoCdtModel
						{
							Empresa = Filtro.Empresa,
							Revenda = Filtro.Revenda,
							Mecanico = Filtro.Mecanico,
							DataInicio = inicioIntervalo,
							Sequencia = 1,
							DataEncerramento = finalIntervalo,
							ExecutadoSecao = Filtro.SecaoExecutado,
							SecaoOficina = Filtro.SecaoMecanico,
							TipoHora = 'N',
							TipoServico = "LANCHE",
							HoraReal = Math.Round((decimal)CNPUtils.MinuteSpan(finalIntervalo, inicioIntervalo) / 60, 2),
							Situacao = 'F',
						};
						ofiCdtModulo.InsereCdt(IncluirCDT2);
						dateAux = finalIntervalo;
					}
					// The span from the end of shift 1 to the start of shift 2 is handled the same
					// way, with that span logged as "LANCHE".
					if (fimTurno > dateAux && dataFinal > fimTurno)
					{
						var IncluirCDT = new InclusaoCdtModel
						{
							Empresa = Filtro.Empresa,
							Revenda = Filtro.Revenda,
							Mecanico = Filtro.Mecanico,
							DataInicio = dateAux,
							Sequencia = 1,
							DataEncerramento = fimTurno,
							ExecutadoSecao = Filtro.SecaoExecutado,
							SecaoOficina = Filtro.SecaoMecanico,
							TipoHora = 'N',
							TipoServico = paramCdt.TipoServico,
							HoraReal = Math.Round((decimal)CNPUtils.MinuteSpan(fimTurno, dateAux) / 60, 2),
							Situacao = 'F',
						};
						ofiCdtModulo.InsereCdt(IncluirCDT);
						var IncluirCDT2 = new InclusaoCdtModel
						{
							Empresa = Filtro.Empresa,
							Revenda = Filtro.Revenda,
							Mecanico = Filtro.Mecanico,
							DataInicio = fimTurno,
							Sequencia = 1,
							DataEncerramento = inicioTurno2,
							ExecutadoSecao = Filtro.SecaoExecutado,
							SecaoOficina = Filtro.SecaoMecanico,
							TipoHora = 'N',
							TipoServico = "LANCHE",
							HoraReal = Math.Round((decimal)CNPUtils.MinuteSpan(inicioTurno2, fimTurno) / 60, 2),
							Situacao = 'F',
						};
						ofiCdtModulo.InsereCdt(IncluirCDT2);
						dateAux = inicioTurno2;
					}
					// Third block, for interval 2, following the same pattern.
					if (inicioIntervalo2 > dateAux && dataFinal > inicioIntervalo2)
					{
						var IncluirCDT = new InclusaoCdtModel
						{
							Empresa = Filtro.Empresa,
							Revenda = Filtro.Revenda,
							Mecanico = Filtro.Mecanico,
							DataInicio = dateAux,
							Sequencia = 1,
							DataEncerramento = inicioIntervalo2,
							ExecutadoSecao = Filtro.SecaoExecutado,
							SecaoOficina = Filtro.SecaoMecanico,
							TipoHora = 'N',
							TipoServico = paramCdt.TipoServico,
							HoraReal = Math.Round((decimal)CNPUtils.MinuteSpan(inicioIntervalo2, dateAux) / 60, 2),
							Situacao = 'F',
						};
						ofiCdtModulo.InsereCdt(IncluirCDT);
						var IncluirCDT2 = new InclusaoCdtModel
						{
							Empresa = Filtro.Empresa,
							Revenda = Filtro.Revenda,
							Mecanico = Filtro.Mecanico,
							DataInicio = inicioIntervalo2,
							Sequencia = 1,
							DataEncerramento = finalIntervalo2,
							ExecutadoSecao = Filtro.SecaoExecutado,
							SecaoOficina = Filtro.SecaoMecanico,
							TipoHora = 'N',
							TipoServico = "LANCHE",
							HoraReal = Math.Round((decimal)CNPUtils.MinuteSpan(finalIntervalo2, inicioIntervalo2) / 60, 2),
							Situacao = 'F',
						};
						ofiCdtModulo.InsereCdt(IncluirCDT2);
						dateAux = finalIntervalo2;
					}
					// The last filler runs from dateAux to this entry's start: a cursor at 08:00
					// and an entry at 08:45 give HoraReal 45 / 60 = 0.75.
					var IncluirCDT1 = new InclusaoCdtModel
					{
						Empresa = Filtro.Empresa,
						Revenda = Filtro.Revenda,
						Mecanico = Filtro.Mecanico,
						DataInicio = dateAux,
						Sequencia = 1,
						DataEncerramento = item.DtaInicio.Value,
						ExecutadoSecao = Filtro.SecaoExecutado,
						SecaoOficina = Filtro.SecaoMecanico,
						TipoHora = 'N',
						TipoServico = paramCdt.TipoServico,
						HoraReal = Math.Round((decimal)CNPUtils.MinuteSpan(item.DtaInicio.Value, dateAux) / 60, 2),
						Situacao = 'F',
					};
					ofiCdtModulo.InsereCdt(IncluirCDT1);
				}
				// The cursor moves to this entry's end; DtaEncerramento must have a value.
				dataFinal = DataFinalServico(item.DtaInicio.Value, item.DtaEncerramento.Value);
			}
		}

		/// <summary>
		///   	Busca Data Final do Serviço.
		/// </summary>
		public DateTime DataFinalServico(DateTime DataInicio, DateTime DataEncerramento)
			=> DataInicio != DataEncerramento ? DataEncerramento : DataEncerramento.AddSeconds(1);
	}
}
