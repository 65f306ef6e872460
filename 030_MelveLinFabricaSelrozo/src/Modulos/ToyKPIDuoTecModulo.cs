/*
 * Builds the Duo Tec KPI spreadsheet for one company and dealer (Empresa/Revenda), covering
 * service orders whose closing date falls in a chosen range. Both public entry points run the same
 * chain. ValidaFiltros rejects bad filters first. BuscaDados then runs a main SQL query and, for
 * each order, further queries for request types, time entries and standard hours, turning each
 * order into one DadosPlanilha row with rates, a weekend/holiday count and a lead time.
 * GeraPlanilhaExcel writes those rows into the toy_kpi_duotec template. The only shared state is
 * the template module and the BancoDados value read at construction, which is used whenever a date
 * is written into SQL.
 */
using MelveLin.Geral.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Módulo para gerar relatórios de KPI para Duo Tec
    /// </summary>
    public class ToyKPIDuoTecModulo : BaseModulo
    {
        #region Variáveis Privadas

        /// <summary>
        /// Template module used in two places: ValidaFiltros checks that the toy_kpi_duotec
        /// template exists, and GeraPlanilhaExcel reads its bytes to build the output file.
        /// </summary>
        private readonly ToyArquivoTemplateModulo ArquivoTemplate = new ToyArquivoTemplateModulo();
        /// <summary>
        /// Database identifier taken from the base connection and passed to each
        /// CNPUtils.DataHoraPSql call that writes a date into SQL text.
        /// </summary>
        private string BancoDados { get; set; }

        #endregion Variáveis Privadas

        #region Construtor

        public ToyKPIDuoTecModulo()
        {
            BancoDados = this.ConexaoDat.BancoDados;
        }

        #endregion Construtor

        #region Métodos Públicos

        /// <summary>
        /// Método para gerar planilha em base64
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        public ToyKPIDuoTecModel.ToyKPIDuoTecArquivoBase64 GeraKPIDuoTecBase64(ToyKPIDuoTecModel.ToyKPIDuoTecFiltros filtros)
        {
            // Validation must run before any query: it raises on a missing Empresa/Revenda, a
            // reversed date range, a bad ApenasOSDuoTec option or a missing template.
            ValidaFiltros(filtros);

            List<DadosPlanilha> dados = BuscaDados(filtros);

            RetornaPlanilhaExcel arquivoExcel = GeraPlanilhaExcel(dados, filtros);

            // Same data and file as GeraKPIDuoTecPlanilha, with the spreadsheet bytes converted to
            // a Base64 string next to the file name.
            return new ToyKPIDuoTecModel.ToyKPIDuoTecArquivoBase64()
            {
                NomeArquivo = arquivoExcel.nomeArquivo,
                ArquivoExcelBase64 = Convert.ToBase64String(arquivoExcel.arquivoExcel)
            };
        }

        /// <summary>
        /// Método para gerar planilha
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        public RetornaPlanilhaExcel GeraKPIDuoTecPlanilha(ToyKPIDuoTecModel.ToyKPIDuoTecFiltros filtros)
        {
            // Same validate, query and build pipeline as the Base64 method, returning the file
            // name and raw bytes unchanged.
            ValidaFiltros(filtros);

            List<DadosPlanilha> dados = BuscaDados(filtros);

            return GeraPlanilhaExcel(dados, filtros);
        }

        /// <summary>
        /// Método para retornar parametros default
        /// </summary>
        /// <returns></returns>
        public ToyKPIDuoTecModel.ToyKPIDuoTecFiltros ObterParametrosDefault()
        {
            // The dates come from DateTime.Now through the PrimeiroDia and UltimaHora extensions.
            // Defaults list only Duo Tec orders and give no washing labour codes. Empresa and
            // Revenda are 0, which ValidaFiltros rejects, so a caller must fill them before
            // generating.
            return new ToyKPIDuoTecModel.ToyKPIDuoTecFiltros()
            {
                Empresa = 0,
                Revenda = 0,
                DataInicio = DateTime.Now.PrimeiroDia().UltimaHora(),
                DataFim = DateTime.Now.UltimaHora(),
                MaoDeObraLavagem = "",
                ApenasOSDuoTec = "S"
            };
        }

        #endregion Métodos Públicos

        #region Métodos Privados

        /// <summary>
        /// Método para validar filtros
        /// </summary>
        /// <param name="filtros"></param>
        private void ValidaFiltros(ToyKPIDuoTecModel.ToyKPIDuoTecFiltros filtros)
        {
            // Every check adds its own message instead of stopping at the first failure, so one
            // call can report several problems together.
            ExceptionList listaException = new ExceptionList();

            // Either value at 0 fails, because every query below filters by both.
            if (filtros.Empresa == 0 || filtros.Revenda == 0)
            {
                listaException.AddMessage("Empresa/Revenda deve ser informada");
            }

            // Equal start and end dates pass, giving a single-day closing range.
            if (filtros.DataInicio > filtros.DataFim)
            {
                listaException.AddMessage("Data Inicio não pode ser maior que a Data Fim.");
            }

            // Checked ignoring case through the Match extension with the pattern S|N.
            if (!filtros.ApenasOSDuoTec.Match("S|N", RegexOptions.IgnoreCase).Success)
            {
                listaException.AddMessage("Opção 'Listar apenas OS DuoTec' deve ser informada (S ou N).");
            }

            // Checked here so that a missing template is reported with the other filter errors
            // before any data query runs.
            if (!ArquivoTemplate.VerificarArquivo(ToyTemplate.toy_kpi_duotec.ToString()))
            {
                listaException.AddMessage("Não foi encontrado o template " + ToyTemplate.toy_kpi_duotec.ToString() + " (toy_arquivo_template).");
            }

            // Called once, after all checks, with HTTP 412 Precondition Failed.
            listaException.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Método para buscar os dados
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        private List<DadosPlanilha> BuscaDados(ToyKPIDuoTecModel.ToyKPIDuoTecFiltros filtros)
        {
            //Buscar Processo/Empresa do OFI_PARAMETRO_CDT
            OfiParametroCDTModel dadosCDT = new OfiParametroCDTModulo().GetParametroCDT(filtros.Empresa, filtros.Revenda);

            // One entry per order returned by the main query. The inner joins to contact,
            // attendance, follow-up sheet and vehicle model drop any order missing one of them.
            // The parts join is a left join whose missing values are turned into 0 by COALESCE.
            List<DadosPlanilha> dadosPlanilha = new List<DadosPlanilha>();
            DadosPlanilha dadosPlan;

            // Reference floor for dates: agenda, ready and promised dates at or before it are
            // treated as absent. For example, a ready date equal to this value gives a blank ready
            // column and no lead time.
            DateTime date = new DateTime(1899, 12, 30, 12, 0, 0);

            // Strips single quotes, then splits the washing labour codes on commas, so "'L1','L2'"
            // becomes L1 and L2. Spaces are not trimmed. An empty filter yields one empty entry,
            // which matches no non-empty labour code in the time-entry loop.
            List<string> maoDeObraLavagem = filtros.MaoDeObraLavagem.Replace("'", "").Split(',').ToList();

            // Main query, one row per order. It returns emission, promised and scheduling data,
            // plate and model through the attendance chassis, and the earliest invoiced (status F)
            // processing date. It also returns requested parts with their net value, pending parts
            // outside providence status 8 and 9, net labour value, the express-revision request
            // count, the earliest pre-delivery date, and the seller's shift from the Saturday
            // reception schedule. It keeps orders closed in the range that have at least one
            // service line and one invoiced movement for the contact.
            string cmdSQL = @$"select OOS.NRO_OS as NroOs,
                                   OOS.DTA_EMISSAO as DtaEmissao,
                                   OOS.DTA_PROMETIDA as DtaPrometida,
                                   OOS.CONTATO,
                                   OFS.PLACA, 
                                   OFA.DTA_AGENDAMENTO as DtaAgendamento,
                                   OFA.VENDEDOR,
                                   COALESCE(OFA.CLIENTE_AGUARDA,'N') as ClienteAguarda,
                                   VEM.DES_MODELO as DesModelo,
                                  (select min(FMC.DTA_PROCESSAMENTO)
                                     from FAT_MOVIMENTO_CAPA FMC
                                    where FMC.EMPRESA = CAC.EMPRESA
                                      and FMC.REVENDA = CAC.REVENDA
                                      and FMC.CONTATO = CAC.CONTATO
                                      and FMC.STATUS = 'F') as DtaProcessamento,
                                   COALESCE(OPO.ValorPecasSolicitadas, 0) as ValorPecasSolicitadas,
                                   COALESCE(OPO.QtdePecasSolicitadas, 0) as QtdePecasSolicitadas,
                                  (select COALESCE(SUM(OPP.QUANTIDADE),0)
                                     from OFI_PECA_PENDENTE opp
                                    where OPP.EMPRESA = OOS.empresa
                                      and OPP.REVENDA = OOS.revenda
                                      and OPP.NRO_OS = OOS.NRO_OS
                                      and OPP.STATUS_PROVIDENCIA NOT IN ('8','9')) as QtdePecasPendetes,
                                  (select COALESCE(SUM(OSO.VAL_SERVICO * OSO.QUANTIDADE - COALESCE(OSO.VAL_DESCONTO,0)),0)
                                     from OFI_SERVICO_OS OSO
                                    where OSO.EMPRESA = OOS.EMPRESA
                                      and OSO.REVENDA = OOS.REVENDA
                                      and OSO.NRO_OS  = OOS.NRO_OS) as ValorMo,
                                  (select count(*)
                                     from OFI_SOLICITACAO OFS
                                    where OFS.EMPRESA = OOS.EMPRESA
                                      and OFS.REVENDA = OOS.REVENDA
                                      and OFS.CONTATO = OOS.CONTATO
                                      and COALESCE(OFS.REVISAO_EXPRESSA,'N') = 'S') as QtdeDuoTec,
                                  (select min(TAO.PRE_ENTREGA_DATA_UM)
                                     from TOY_ACOMPANHAMENTO_OS TAO
                                    where TAO.EMPRESA = OOS.EMPRESA
                                      and TAO.REVENDA = OOS.REVENDA
                                      and TAO.NRO_OS = OOS.NRO_OS
                                      and TAO.CONTATO = OOS.CONTATO) as DtaHoraVeiculoPronto,
                                   TURNO.HoraInicio,
                                   TURNO.HoraFim,
                                   TURNO.Intervalo1Ini,
                                   TURNO.Intervalo1Fim,
                                   TURNO.Intervalo2Ini,
                                   TURNO.Intervalo2Fim,
                                   TURNO.Intervalo3Ini,
                                   TURNO.Intervalo3Fim
                              from OFI_ORDEM_SERVICO OOS
                             inner join (select CAC.EMPRESA,
                                                CAC.REVENDA,
                                                CAC.CONTATO
                                           from CAC_CONTATO CAC) CAC on (CAC.EMPRESA = OOS.EMPRESA and CAC.REVENDA = OOS.REVENDA and CAC.CONTATO = OOS.CONTATO)
                             inner join (select OFA.EMPRESA,
                                                OFA.REVENDA,
                                                OFA.CONTATO, 
                                                OFA.DTA_AGENDAMENTO,
                                                OFA.VENDEDOR,
                                                OFA.CLIENTE_AGUARDA,
                                                OFA.CHASSI
                                           from OFI_ATENDIMENTO OFA) OFA on (OFA.EMPRESA = OOS.EMPRESA and OFA.REVENDA = OOS.REVENDA and OFA.CONTATO = OOS.CONTATO)
                             inner join (select OFS.CHASSI,
                                                OFS.PLACA,
                                                OFS.EMPRESA,
                                                OFS.MODELO
                                           from OFI_FICHA_SEGUIMENTO OFS) OFS on (OFS.CHASSI = OFA.CHASSI)
                             inner join (select VEM.EMPRESA,
                                                VEM.MODELO,
                                                VEM.DES_MODELO
                                           from VEI_MODELO VEM) VEM on (VEM.EMPRESA = OFS.EMPRESA and VEM.MODELO = OFS.MODELO)
                              left join (select SUM(OPO.VAL_UNITARIO * OPO.QUANTIDADE - COALESCE(OPO.VAL_DESCONTO,0)) as ValorPecasSolicitadas,
                                                SUM(OPO.QUANTIDADE) as QtdePecasSolicitadas,
                                                OPO.EMPRESA,
                                                OPO.REVENDA,
                                                OPO.NRO_OS
                                           from OFI_PECA_OS OPO
                                       group by OPO.EMPRESA, 
                                                OPO.REVENDA,
                                                OPO.NRO_OS) OPO on (OPO.EMPRESA = OOS.EMPRESA and OPO.REVENDA = OOS.REVENDA and OPO.NRO_OS = OOS.NRO_OS)
                              left join (select OHR.HORA_INICIO as HoraInicio,
                                                OHR.HORA_FIM as HoraFim,
                                                OHR.INTERVALO1_INI as Intervalo1Ini,
                                                OHR.INTERVALO1_FIM as Intervalo1Fim,
                                                OHR.INTERVALO2_INI as Intervalo2Ini,
                                                OHR.INTERVALO2_FIM as Intervalo2Fim,
                                                OHR.INTERVALO3_INI as Intervalo3Ini,
                                                OHR.INTERVALO3_FIM as Intervalo3Fim,
                                                FAT.VENDEDOR,
                                                OHR.EMPRESA,
                                                OHR.REVENDA
                                           from FAT_VENDEDOR FAT, OFI_HORARIO_RECEPCAO OHR
                                          where OHR.EMPRESA = FAT.EMPRESA
                                            and OHR.REVENDA = FAT.REVENDA
                                            and OHR.HORARIO_RECEPCAO = FAT.HORARIO_RECEPCAO_SABADO) TURNO on (TURNO.EMPRESA = OOS.EMPRESA and TURNO.REVENDA = OOS.REVENDA and TURNO.VENDEDOR = OFA.VENDEDOR)
                             where OOS.EMPRESA = {filtros.Empresa}
                               and OOS.REVENDA = {filtros.Revenda}
                               and OOS.DTA_ENCERRAMENTO BETWEEN {CNPUtils.DataHoraPSql(filtros.DataInicio.PrimeiraHora(), BancoDados)}
                                                            and {CNPUtils.DataHoraPSql(filtros.DataFim.UltimaHora(), BancoDados)}
                               and OOS.DTA_ENCERRAMENTO is not null
                               and EXISTS (select DISTINCT OSO.NRO_OS
                                             from OFI_SERVICO_OS OSO
                                            where OSO.EMPRESA = OOS.EMPRESA
                                              and OSO.REVENDA = OOS.REVENDA
                                              and OSO.NRO_OS  = OOS.NRO_OS)
                               and EXISTS (select DISTINCT fmc.CONTATO
                                             from FAT_MOVIMENTO_CAPA FMC
                                            where FMC.EMPRESA = CAC.EMPRESA
                                              and FMC.REVENDA = CAC.REVENDA
                                              and FMC.CONTATO = CAC.CONTATO
                                              and FMC.STATUS = 'F')";

            // Only the exact value "S" adds this condition. With any other value, orders are
            // listed whether or not the contact has an express-revision request.
            if (filtros.ApenasOSDuoTec == "S")
            {
                cmdSQL += @" and EXISTS (select DISTINCT OFS.CONTATO
                                        from OFI_SOLICITACAO OFS
                                       where OFS.EMPRESA = OOS.EMPRESA
                                         and OFS.REVENDA = OOS.REVENDA
                                         and OFS.CONTATO = OOS.CONTATO
                                         and COALESCE(OFS.REVISAO_EXPRESSA,'N') = 'S')";
            }

            // Rows come back ordered by closing date, then order number, and the sheet keeps that
            // order.
            cmdSQL += @" order by OOS.DTA_ENCERRAMENTO, OOS.NRO_OS";

            // Each order triggers more queries inside this loop: a request query, one mileage
            // lookup per P or S request, two time-entry queries, and a holiday count when the
            // ready date is valid.
            foreach (var dado in DbContext.ObterLista<DadosConsulta>(cmdSQL))
            {
                dadosPlan = new DadosPlanilha();

                dadosPlan.NroOs = dado.NroOs;
                dadosPlan.Placa = dado.Placa;
                dadosPlan.DesModelo = dado.DesModelo;
                // An agenda date at or before the reference floor counts as unscheduled:
                // DataHoraAgenda stays null and ClienteAgendado is "N". Otherwise the date is kept
                // and the flag is "S".
                dadosPlan.DataHoraAgenda = dado.DtaAgendamento == null || dado.DtaAgendamento <= date ? null : dado.DtaAgendamento;
                dadosPlan.ClienteAgendado = dado.DtaAgendamento == null || dado.DtaAgendamento <= date ? "N" : "S";
                dadosPlan.ClienteAguardando = dado.ClienteAguarda;

                // Requests fill the primary type and then up to five extra slots, in Sequencia
                // order, keeping query order for equal values. A sixth or later extra request is
                // dropped.
                List<SeqSolicitacoes> seqSolicitacoes = RetornaSequenciaTipoServico(filtros, dado.Contato);
                var temValorPrimario = false;
                foreach (SeqSolicitacoes seqSoli in seqSolicitacoes.OrderBy(s => s.Sequencia))
                {
                    if (!temValorPrimario)
                    {
                        dadosPlan.TipoServico = seqSoli.TipoServico;
                        dadosPlan.DesTipoServico = seqSoli.DesTipoServico;
                        temValorPrimario = true;
                    }
                    else if (string.IsNullOrEmpty(dadosPlan.TipoServicoAdic1))
                    {
                        dadosPlan.TipoServicoAdic1 = seqSoli.TipoServico;
                    }
                    else if (string.IsNullOrEmpty(dadosPlan.TipoServicoAdic2))
                    {
                        dadosPlan.TipoServicoAdic2 = seqSoli.TipoServico;
                    }
                    else if (string.IsNullOrEmpty(dadosPlan.TipoServicoAdic3))
                    {
                        dadosPlan.TipoServicoAdic3 = seqSoli.TipoServico;
                    }
                    else if (string.IsNullOrEmpty(dadosPlan.TipoServicoAdic4))
                    {
                        dadosPlan.TipoServicoAdic4 = seqSoli.TipoServico;
                    }
                    else if (string.IsNullOrEmpty(dadosPlan.TipoServicoAdic5))
                    {
                        dadosPlan.TipoServicoAdic5 = seqSoli.TipoServico;
                    }
                }

                // Any express-revision request on the contact marks the order "S", whatever the
                // ApenasOSDuoTec filter.
                dadosPlan.ManutencaoExpressa = dado.QtdeDuoTec > 0 ? "S" : "N";
                dadosPlan.ValorTotalServico = dado.ValorMo;
                dadosPlan.ValorTotalPecas = dado.ValorPecasSolicitadas;
                dadosPlan.DataHoraAberturaOS = dado.DtaEmissao;
                dadosPlan.DataHoraPrazoPrometidoEntrega = dado.DtaPrometida;
                // The earliest processing date among the contact's invoiced movements fills the
                // invoice print column.
                dadosPlan.DataHoraImpressaoNF = dado.DtaProcessamento;

                // Closed time entries of this order, each joined with the labour code of its
                // service and the status of its service line, ordered by start time. That order is
                // what makes "first" and "last" meaningful in the loop below. Both joins are left
                // joins, so MaoDeObra and Situacao may be null.
                cmdSQL = $@"select OFC.DTA_INICIO as DtaInicio,
                                OFC.DTA_ENCERRAMENTO as DtaEncerramento,
                                OSE.MAODEOBRA,
                                OSO.SITUACAO
                           from OFI_CDT OFC
                           left join (select OSO.EMPRESA,
                                             OSO.REVENDA,
                                             OSO.NRO_OS,
                                             OSO.NRO_LANCAMENTO,
                                             OSO.DESCRICAO,
                                             OSO.SITUACAO,
                                             OSO.SERVICO
                                        from OFI_SERVICO_OS OSO) OSO on (OFC.EMPRESA = OSO.EMPRESA
                                                                    and  OFC.REVENDA = OSO.REVENDA
                                                                    and  OFC.NRO_OS = OSO.NRO_OS
                                                                    and  OFC.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO)
                           left join (select OSE.EMPRESA,
                                             OSE.SERVICO,
                                             OSE.MAODEOBRA
                                        from OFI_SERVICO OSE) OSE on (OSE.EMPRESA = OSO.EMPRESA
                                                                  and OSE.SERVICO = OSO.SERVICO)
                          where OFC.EMPRESA = {filtros.Empresa}
                            and OFC.REVENDA = {filtros.Revenda}
                            and OFC.NRO_OS = {dado.NroOs}
                            and OFC.DTA_ENCERRAMENTO is not NULL
                          order by OFC.DTA_INICIO";

                List<DadosApontamentos> dadosApontamentos = DbContext.ObterLista<DadosApontamentos>(cmdSQL);

                // temValorPrimario is reused from the request loop and must be reset here. The
                // three flags let only the first matching entry set the first-service start, the
                // washing start and the first-service end.
                temValorPrimario = false;
                var temValorSecundario = false;
                var temTiposSituacoesFN = false;
                foreach (DadosApontamentos cdt in dadosApontamentos)
                {
                    // An entry counts as washing when some filter entry contains its labour code
                    // as a substring, so filter entry "LAV01" matches labour code "LAV". Entries
                    // without a labour code are never washing.
                    var tiposMO = !string.IsNullOrEmpty(cdt.MaoDeObra) &&
                                       maoDeObraLavagem.Exists((str) =>
                                       {
                                           return str.Contains(cdt.MaoDeObra);
                                       });

                    // The first non-washing entry in start order gives the start of the first
                    // service.
                    if (!temValorPrimario && !tiposMO)
                    {
                        dadosPlan.DataHoraInicioPrimeiroServico = cdt.DtaInicio;
                        temValorPrimario = true;
                    }

                    // The first washing entry in start order gives the start of washing.
                    if (!temValorSecundario)
                    {
                        if (tiposMO)
                        {
                            dadosPlan.DataHoraInicioLavagem = cdt.DtaInicio;
                            temValorSecundario = true;
                        }
                    }

                    // End times are overwritten on every entry, so the last washing and the last
                    // non-washing entry in start order win. Example: non-washing entries started
                    // in order and ending 10:00 then 09:30 leave 09:30.
                    if (tiposMO)
                    {
                        dadosPlan.DataHoraFimLavagem = cdt.DtaEncerramento;
                    }
                    else
                    {
                        dadosPlan.DataHoraFimUltimoServico = cdt.DtaEncerramento;
                    }

                    // The first entry of any kind, washing included, whose status matches F or N
                    // ignoring case sets the end of the first service. Entries with no status are
                    // skipped.
                    if (!temTiposSituacoesFN && !string.IsNullOrEmpty(cdt.Situacao))
                    {
                        if (cdt.Situacao.Match("F|N", RegexOptions.IgnoreCase).Success)
                        {
                            dadosPlan.DataHoraFimPrimeiroServico = cdt.DtaEncerramento;
                            temTiposSituacoesFN = true;
                        }
                    }
                }

                // Hour totals for the technical efficiency rate, summed only over entries whose
                // service type has maintenance type P or S.
                decimal horaRealTotal = 0;
                decimal horaPadraoTotal = 0;
                string colunaHoraPadrao;

                // With MostrarTprPorLcto "S", each entry uses its own HORA_PADRAO when that is
                // positive, otherwise the service's UNIDADE_TEMPO. COALESCE turns a missing value
                // into 0.
                if (dadosCDT.MostrarTprPorLcto == "S")
                {
                    colunaHoraPadrao = @"  COALESCE(case when OFC.HORA_PADRAO > 0
                                           then OFC.HORA_PADRAO
                                           else (Select OFS.UNIDADE_TEMPO
                                                   from OFI_SERVICO OFS
                                                  where OFS.EMPRESA = OFC.EMPRESA
                                                    and OFS.SERVICO = OFC.SERVICO)
                                           end,0) as HoraPadrao";
                }
                else
                {
                    // Otherwise only the entry with the latest start for its mechanic and
                    // NRO_LANCAMENTO gets the service's UNIDADE_TEMPO, and all others get 0. A
                    // launch split over several entries therefore counts its standard time once.
                    colunaHoraPadrao = @"  COALESCE(case when OFC.DTA_INICIO = (Select max(OFC2.DTA_INICIO)
                                                                         from OFI_CDT OFC2
                                                                        where OFC2.NRO_OS = OFC.NRO_OS
                                                                          and OFC2.EMPRESA = OFC.EMPRESA
                                                                          and OFC2.REVENDA = OFC.REVENDA
                                                                          and OFC2.MECANICO = OFC.MECANICO
                                                                          and OFC2.NRO_LANCAMENTO = OFC.NRO_LANCAMENTO)
                                           then (Select OFS.UNIDADE_TEMPO
                                                   from OFI_SERVICO OFS
                                                  where OFS.EMPRESA = OFC.EMPRESA
                                                    and OFS.SERVICO = OFC.SERVICO)
                                           end,0) as HoraPadrao";
                }

                // DtaFinalServico holds the latest start among entries with the same mechanic and
                // NRO_LANCAMENTO, so an entry whose DtaInicio equals it is the last of its group.
                // Rows are ordered by mechanic, start and SEQUENCIA.
                cmdSQL = $@"select OFC.DTA_INICIO as DtaInicio,
                                (Select max(OFC1.DTA_INICIO)
                                   from OFI_CDT OFC1
                                  where OFC1.EMPRESA = OFC.EMPRESA
                                    and OFC1.REVENDA = OFC.REVENDA
                                    and OFC1.NRO_OS  = OFC.NRO_OS
                                    and OFC1.NRO_LANCAMENTO = OFC.NRO_LANCAMENTO
                                    and OFC1.MECANICO = OFC.MECANICO) as DtaFinalServico,
                                OFC.SEQUENCIA,
                                COALESCE(OFC.HORA_REAL,0) as HoraReal,
                                {colunaHoraPadrao}
                           from OFI_CDT OFC
                          inner join (select OTS.EMPRESA,
                                             OTS.REVENDA,
                                             OTS.TIPO_SERVICO,
                                             OTS.TIPO_MANUTENCAO
                                        from OFI_TIPO_SERVICO OTS) OTS on (OTS.EMPRESA = OFC.EMPRESA
                                                                       and OTS.REVENDA = OFC.REVENDA
                                                                       and OTS.TIPO_SERVICO = OFC.TIPO_SERVICO)
                          where OFC.EMPRESA = {filtros.Empresa}
                            and OFC.REVENDA = {filtros.Revenda}
                            and OFC.NRO_OS = {dado.NroOs}
                            and OTS.TIPO_MANUTENCAO in ('P', 'S')
                          order by OFC.MECANICO, OFC.DTA_INICIO, OFC.SEQUENCIA";

                foreach (DadosApontamentosTPR cdt in DbContext.ObterLista<DadosApontamentosTPR>(cmdSQL))
                {
                    // Real hours come only from entries with SEQUENCIA 1; entries with any other
                    // sequence add nothing to the real total.
                    if (cdt.Sequencia == 1)
                    {
                        horaRealTotal += cdt.HoraReal;
                    }

                    // With MostrarTprPorLcto "S" and SomarTprPorLcto 'N', standard hours are added
                    // only for the last entry of each mechanic/NRO_LANCAMENTO group. In every
                    // other combination each entry's standard hours are added; in the non-"S" mode
                    // the column is already 0 except on that last entry.
                    if (dadosCDT.MostrarTprPorLcto == "S" && dadosCDT.SomarTprPorLcto == 'N')
                    {
                        if (cdt.DtaInicio == cdt.DtaFinalServico)
                        {
                            horaPadraoTotal += cdt.HoraPadrao;
                        }
                    }
                    else
                    {
                        horaPadraoTotal += cdt.HoraPadrao;
                    }
                }

                // Standard hours over real hours as a percentage, rounded to two places; 3
                // standard and 4 real hours give 75.00. With no real hours the rate is 0, so no
                // division by zero occurs.
                dadosPlan.TaxaEficienciaTecnica = Math.Round(horaRealTotal > 0 ? (horaPadraoTotal * 100) / horaRealTotal : 0, 2);

                // Equal counts also cover the case where nothing was requested and nothing is
                // pending. Example: 5 requested with 5 pending gives 0.
                if (dado.QtdePecasSolicitadas == dado.QtdePecasPendetes)
                {
                    dadosPlan.TaxaAtendimentoOS = 0;
                }
                else
                {
                    // Divides the parts not pending by the parts requested, never below 0.
                    // Example: 10 requested with 2 pending gives 8 / 10 * 100 = 80. Both counts
                    // are decimal, so the division is not integer division.
                    dadosPlan.TaxaAtendimentoOS = Math.Round(dado.QtdePecasSolicitadas > 0 ? Math.Max(0, (dado.QtdePecasSolicitadas - dado.QtdePecasPendetes) / dado.QtdePecasSolicitadas) * 100 : 0, 2);
                }

                // The lead time stays "00:00:00" unless a valid ready date exists and is not
                // before the opening.
                dadosPlan.LeadTime = "00:00:00";
                dadosPlan.DataHoraVeiculoPronto = dado.DtaHoraVeiculoPronto;
                // The ready date must be after the reference floor. Otherwise the ready column is
                // blanked and the weekend/holiday count is set to 0.
                if (dadosPlan.DataHoraVeiculoPronto != null && dadosPlan.DataHoraVeiculoPronto > date)
                {
                    // Copies the shift start, end and three break pairs of the order's seller from
                    // the main query row.
                    DadosTurno dadosTurno = new DadosTurno()
                    {
                        HoraInicio = dado.HoraInicio,
                        HoraFim = dado.HoraFim,
                        Intervalo1Ini = dado.Intervalo1Ini,
                        Intervalo1Fim = dado.Intervalo1Fim,
                        Intervalo2Ini = dado.Intervalo2Ini,
                        Intervalo2Fim = dado.Intervalo2Fim,
                        Intervalo3Ini = dado.Intervalo3Ini,
                        Intervalo3Fim = dado.Intervalo3Fim
                    };

                    // Days to discount (for example 1.5), counted from the opening date to the
                    // ready date. The double result is cast to decimal for the sheet and for the
                    // lead time below.
                    dadosPlan.QtdeSabadoDomingoFeriado = (decimal)RetornaQtdeSabadoDomingoFeriado(dadosTurno, dadosPlan.DataHoraAberturaOS, dadosPlan.DataHoraVeiculoPronto.Value, filtros);

                    if (dadosPlan.DataHoraVeiculoPronto >= dadosPlan.DataHoraAberturaOS)
                    {
                        TimeSpan leadTime = dadosPlan.DataHoraVeiculoPronto.Value.Subtract(dadosPlan.DataHoraAberturaOS);

                        // Whole elapsed hours minus the discounted days in hours, truncated.
                        // Example: opening Fri 08:00 and ready Mon 10:30 gives 3 days 2 h 30 min =
                        // 74 h. One Saturday at factor 1 and no holiday subtracts 24, giving 50.
                        int tdHoras = (leadTime.Days * 24) + leadTime.Hours - (int)Math.Truncate(dadosPlan.QtdeSabadoDomingoFeriado * 24);
                        // Writes hours and minutes, so 50 h 30 min becomes "50:30:00". Minutes are
                        // not reduced by the discount. A negative hour total, when the discount
                        // exceeds the elapsed time, shows as "00:00:00".
                        dadosPlan.LeadTime = tdHoras >= 0 ? $"{tdHoras:00}:{leadTime.Minutes:00}:00" : "00:00:00";
                    }
                }
                else
                {
                    dadosPlan.DataHoraVeiculoPronto = null;
                    dadosPlan.QtdeSabadoDomingoFeriado = 0;
                }

                // "S" only when both the promised and ready dates are past the reference floor and
                // the promise is strictly later than the ready time. Equal times, or either date
                // missing, give "N".
                if (dadosPlan.DataHoraPrazoPrometidoEntrega != null && dadosPlan.DataHoraPrazoPrometidoEntrega > date)
                {
                    if (dadosPlan.DataHoraVeiculoPronto != null && dadosPlan.DataHoraVeiculoPronto > date)
                    {
                        dadosPlan.TaxaEntregaPrometidaPrazo = dadosPlan.DataHoraPrazoPrometidoEntrega > dadosPlan.DataHoraVeiculoPronto ? "S" : "N";
                    }
                    else
                    {
                        dadosPlan.TaxaEntregaPrometidaPrazo = "N";
                    }
                }
                else
                {
                    dadosPlan.TaxaEntregaPrometidaPrazo = "N";
                }

                dadosPlanilha.Add(dadosPlan);
            }

            // Returned in main-query order, which GeraPlanilhaExcel keeps row by row.
            return dadosPlanilha;
        }

        /// <summary>
        /// Método para retornar a sequencia de tipo de serviço
        /// </summary>
        /// <param name="filtros"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        private List<SeqSolicitacoes> RetornaSequenciaTipoServico(ToyKPIDuoTecModel.ToyKPIDuoTecFiltros filtros, int contato)
        {
            // Classifies each request of the contact into a rank and a label. BuscaDados puts rank
            // 1 in the primary columns and fills the extra columns by rising rank.
            List<SeqSolicitacoes> seqSolicitacoes = new List<SeqSolicitacoes>();
            SeqSolicitacoes seqSoli;

            // Reads all requests of the contact within the company and dealer. The left join
            // leaves TipoManutencao null when the service type has no match, which sends the
            // request on to the TipoServicoOs checks.
            string cmdSQL = $@"select OFS.TIPO_SERVICO as TipoServico,
                                   OFS.TIPO_SERVICO_OS as TipoServicoOs,
                                   OFS.NRO_SOLICITACAO as NroSolicitacao,
                                   OTS.TIPO_MANUTENCAO as TipoManutencao
                              from OFI_SOLICITACAO OFS
                              left join (select OTS.EMPRESA,
                                                OTS.REVENDA,
                                                OTS.TIPO_SERVICO,
                                                OTS.TIPO_MANUTENCAO
                                           from OFI_TIPO_SERVICO OTS) OTS on (OTS.EMPRESA = OFS.EMPRESA
                                                                          and OTS.REVENDA = OFS.REVENDA
                                                                          and OTS.TIPO_SERVICO = OFS.TIPO_SERVICO)
                             where OFS.EMPRESA = {filtros.Empresa}
                               and OFS.REVENDA = {filtros.Revenda}
                               and OFS.CONTATO = {contato}";

            foreach (DadosSolicitacoes soli in DbContext.ObterLista<DadosSolicitacoes>(cmdSQL))
            {
                seqSoli = new SeqSolicitacoes();

                // Branches are tried in order, so the maintenance type wins over TipoServicoOs: a
                // type "C" request with TipoServicoOs "G" is labelled "REP", not "GAR".
                if (soli.TipoManutencao == "P" || soli.TipoManutencao == "S")
                {
                    cmdSQL = $@"select COALESCE(PEK.KILOMETRAGEM,0) as KILOMETRAGEM
                               from OFI_SERVICO_OS OSO
                              inner join (select PEK.EMPRESA,
                                                 PEK.KIT,
                                                 PEK.KILOMETRAGEM
                                            from PEC_KIT PEK) PEK on (OSO.EMPRESA = PEK.EMPRESA and OSO.KIT = PEK.KIT)
                              where OSO.EMPRESA = {filtros.Empresa}
                                and OSO.REVENDA = {filtros.Revenda}
                                and OSO.CONTATO = {contato}
                                and OSO.NRO_SOLICITACAO = {soli.NroSolicitacao}
                              order by PEK.KILOMETRAGEM";

                    // Mileage of the kit on this request's service lines, with the query ordered
                    // by ascending mileage.
                    var kilometragem = DbContext.ObterScalar<int>(cmdSQL);
                    seqSoli.Sequencia = 1;
                    seqSoli.TipoServico = soli.TipoServico;
                    // A result of 0 turns the label into a single space instead of "0".
                    seqSoli.DesTipoServico = kilometragem == 0 ? " " : kilometragem.ToString();
                }
                else if (soli.TipoManutencao == "C")
                {
                    seqSoli.Sequencia = 2;
                    seqSoli.TipoServico = soli.TipoServico;
                    seqSoli.DesTipoServico = "REP";
                }
                else if (soli.TipoManutencao == "I" || soli.TipoManutencao == "O")
                {
                    seqSoli.Sequencia = 3;
                    seqSoli.TipoServico = soli.TipoServico;
                    seqSoli.DesTipoServico = "ACE";
                }
                else if (soli.TipoServicoOs == "G")
                {
                    seqSoli.Sequencia = 4;
                    seqSoli.TipoServico = soli.TipoServico;
                    seqSoli.DesTipoServico = "GAR";
                }
                else if (soli.TipoServicoOs == "I" && soli.TipoManutencao != "R")
                {
                    // TipoServicoOs "I" is labelled "INT" unless the maintenance type is "R"; that
                    // case falls through to "OUT".
                    seqSoli.Sequencia = 5;
                    seqSoli.TipoServico = soli.TipoServico;
                    seqSoli.DesTipoServico = "INT";
                }
                else
                {
                    seqSoli.Sequencia = 6;
                    seqSoli.TipoServico = soli.TipoServico;
                    seqSoli.DesTipoServico = "OUT";
                }

                // Added in query order. BuscaDados sorts by Sequencia, and requests with equal
                // rank keep this order.
                seqSolicitacoes.Add(seqSoli);
            }

            return seqSolicitacoes;
        }

        /// <summary>
        /// Método para retornar quantidade de sábado(pela metade se atende até meio dia), domingo(pela metade se atende até meio dia) e feriados
        /// </summary>
        /// <param name="dadosTurno"></param>
        /// <param name="dataInicio"></param>
        /// <param name="dataFim"></param>
        /// <param name="filtros"></param>
        private double RetornaQtdeSabadoDomingoFeriado(DadosTurno dadosTurno, DateTime dataInicio, DateTime dataFim, ToyKPIDuoTecModel.ToyKPIDuoTecFiltros filtros)
        {
            // Weight per Saturday: 0.5 for a short shift, 1 for a longer one, and 0 when no shift
            // is passed.
            double qtdeSabadoDomingo;
            TimeSpan horario;

            if (dadosTurno != null)
            {
                // Net shift length is end minus start, minus each break whose start and end are
                // both set. A break with one side missing is ignored.
                horario = dadosTurno.HoraFim.Subtract(dadosTurno.HoraInicio);

                if (dadosTurno.Intervalo1Ini != null)
                {
                    if (dadosTurno.Intervalo1Fim != null)
                    {
                        TimeSpan intervalo1 = dadosTurno.Intervalo1Fim.Value.Subtract(dadosTurno.Intervalo1Ini.Value);
                        horario -= intervalo1;
                    }
                }

                if (dadosTurno.Intervalo2Ini != null)
                {
                    if (dadosTurno.Intervalo2Fim != null)
                    {
                        TimeSpan intervalo2 = dadosTurno.Intervalo2Fim.Value.Subtract(dadosTurno.Intervalo2Ini.Value);
                        horario -= intervalo2;
                    }
                }

                if (dadosTurno.Intervalo3Ini != null)
                {
                    if (dadosTurno.Intervalo3Fim != null)
                    {
                        TimeSpan intervalo3 = dadosTurno.Intervalo3Fim.Value.Subtract(dadosTurno.Intervalo3Ini.Value);
                        horario -= intervalo3;
                    }
                }

                // Only the hours component is compared. A 08:00–18:00 shift with a 12:00–13:00
                // break gives 9 h and weight 1. A 08:00–12:00 shift gives 4 h and weight 0.5. A
                // net length of 6 h 59 min still counts as 6 and gets 0.5.
                qtdeSabadoDomingo = horario.Hours <= 6 ? 0.5 : 1;
            }
            else
            {
                qtdeSabadoDomingo = 0;
            }

            // Every calendar date from the opening day to the ready day, both ends included. The
            // list is empty when the ready day is before the opening day.
            List<DateTime> allDates = new List<DateTime>();

            // Steps over whole calendar days from the opening day to the ready day. Example:
            // opening Fri 15:00 and ready Sat 10:00 counts one Saturday.
            for (DateTime date = dataInicio.Date; date <= dataFim.Date; date = date.AddDays(1))
            {
                allDates.Add(date);
            }

            // Only Saturdays are taken from the date list.
            int qtdeSabado = allDates.Count(d => d.DayOfWeek == DayOfWeek.Saturday);

            // Holidays are GER_CALENDARIO rows typed 'F' for the company and dealer. The span is
            // the same one, with its ends passed through PrimeiraHora and UltimaHora.
            string cmdSQL = $@"Select count(GEC.DTA_CALENDARIO)
                              from GER_CALENDARIO GEC
                             where GEC.EMPRESA  = {filtros.Empresa}
                               and GEC.REVENDA  = {filtros.Revenda}
                               and GEC.DTA_CALENDARIO between {CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), BancoDados)}
                                                          and {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), BancoDados)}
                               and TIPO_DA_DATA = 'F'";

            // A null count becomes 0.
            double qtdeFeriado = DbContext.ObterScalar<double?>(cmdSQL) ?? 0;

            // Saturdays times the weight, plus holidays with no weight. Example: 2 Saturdays at
            // 0.5 and 1 holiday give 2.0. With weight 0 only the holidays remain.
            var qtdeSabadoDomingoFeriado = ( qtdeSabado > 0 && qtdeSabadoDomingo > 0 ? qtdeSabado * qtdeSabadoDomingo : 0) + qtdeFeriado;

            return qtdeSabadoDomingoFeriado;
        }

        /// <summary>
        /// Método para gerar planilha em excel
        /// </summary>
        /// <param name="dados"></param>
        /// <param name="filtros"></param>
        /// <returns></returns>
        private RetornaPlanilhaExcel GeraPlanilhaExcel(List<DadosPlanilha> dados, ToyKPIDuoTecModel.ToyKPIDuoTecFiltros filtros)
        {
            // Collects one cell value per column per order, then hands the list and the template
            // bytes to CarregaPlanilhaExcel to produce the file.
            CarregaPlanilhaExcel novaPlan = new CarregaPlanilhaExcel();
            List<InformacaoPlanilha> informacoesPlanilha = new List<InformacaoPlanilha>();
            RetornaPlanilhaExcel retornaPlanilha = new RetornaPlanilhaExcel();

            // Data starts on sheet row 16 and moves down one row per order. Columns 1 to 30 follow
            // the DadosPlanilha fields in sheet order.
            int linha = 16; //Linha inicial da planilha

            foreach (DadosPlanilha dado in dados)
            {
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 1, dado.NroOs));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 2, dado.Placa));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 3, dado.DesModelo));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 4, dado.ClienteAgendado));
                // Date cells carry the dd/MM/yy HH:mm format string alongside the value; null
                // dates are passed as they are.
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 5, dado.DataHoraAgenda, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 6, dado.ClienteAguardando));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 7, dado.TipoServico));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 8, dado.DesTipoServico));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 9, dado.ManutencaoExpressa));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 10, dado.TipoServicoAdic1));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 11, dado.TipoServicoAdic2));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 12, dado.TipoServicoAdic3));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 13, dado.TipoServicoAdic4));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 14, dado.TipoServicoAdic5));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 15, dado.ValorTotalServico));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 16, dado.ValorTotalPecas));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 17, dado.DataHoraAberturaOS, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 18, dado.DataHoraPrazoPrometidoEntrega, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 19, dado.DataHoraInicioPrimeiroServico, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 20, dado.DataHoraFimPrimeiroServico, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 21, dado.DataHoraFimUltimoServico, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 22, dado.DataHoraInicioLavagem, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 23, dado.DataHoraFimLavagem, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 24, dado.DataHoraVeiculoPronto, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 25, dado.DataHoraImpressaoNF, "dd/MM/yy HH:mm"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 26, dado.QtdeSabadoDomingoFeriado));
                // Rates are written as text with a percent sign, so 75.00 becomes "75.00%" plus
                // the sign. The decimal separator follows the current culture of ToString().
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 27, dado.TaxaEficienciaTecnica.ToString() + "%"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 28, dado.TaxaAtendimentoOS.ToString() + "%"));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 29, dado.TaxaEntregaPrometidaPrazo));
                informacoesPlanilha.Add(new InformacaoPlanilha(linha, 30, dado.LeadTime));

                linha++;
            }

            // The file name is the number from ToyParametroModulo.ObterNumeroDN for the company
            // and dealer, followed by a fixed suffix with the .xls extension.
            retornaPlanilha.nomeArquivo = $"{new ToyParametroModulo(filtros.Empresa, filtros.Revenda).ObterNumeroDN().ToString()}_Revisao_Expressa_OFIT_0100.xls";
            // The template is loaded again by name; ValidaFiltros has already checked that it
            // exists.
            retornaPlanilha.arquivoExcel = novaPlan.GerarArquivo(ArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.toy_kpi_duotec.ToString()), informacoesPlanilha);

            return retornaPlanilha;
        }

        #endregion Métodos Privados

        #region Classes Privadas

        /// <summary>
        /// One sheet row per order. Flags are "S"/"N" strings, rates are percentages rounded to two
        /// places, and LeadTime is hours:minutes:seconds text whose hours may exceed 24.
        /// </summary>
        private class DadosPlanilha
        {
            public int NroOs { get; set; }
            public string Placa { get; set; }
            public string DesModelo { get; set; }
            public string ClienteAgendado { get; set; }
            public DateTime? DataHoraAgenda { get; set; }
            public string ClienteAguardando { get; set; }
            public string TipoServico { get; set; }
            public string DesTipoServico { get; set; }
            public string ManutencaoExpressa { get; set; }
            public string TipoServicoAdic1 { get; set; }
            public string TipoServicoAdic2 { get; set; }
            public string TipoServicoAdic3 { get; set; }
            public string TipoServicoAdic4 { get; set; }
            public string TipoServicoAdic5 { get; set; }
            public decimal ValorTotalServico { get; set; }
            public decimal ValorTotalPecas { get; set; }
            public DateTime DataHoraAberturaOS { get; set; }
            public DateTime? DataHoraPrazoPrometidoEntrega { get; set; }
            public DateTime? DataHoraInicioPrimeiroServico { get; set; }
            public DateTime? DataHoraFimPrimeiroServico { get; set; }
            public DateTime? DataHoraFimUltimoServico { get; set; }
            public DateTime? DataHoraInicioLavagem { get; set; }
            public DateTime? DataHoraFimLavagem { get; set; }
            public DateTime? DataHoraVeiculoPronto { get; set; }
            public DateTime? DataHoraImpressaoNF { get; set; }
            public decimal QtdeSabadoDomingoFeriado { get; set; }
            public decimal TaxaEficienciaTecnica { get; set; }
            public decimal TaxaAtendimentoOS { get; set; }
            public string TaxaEntregaPrometidaPrazo { get; set; }
            public string LeadTime { get; set; }
        }

        /// <summary>
        /// One row of the main query. Its properties carry the column aliases, and its shift and
        /// break times are copied into DadosTurno.
        /// </summary>
        private class DadosConsulta
        {
            public int NroOs { get; set; }
            public DateTime DtaEmissao { get; set; }
            public DateTime? DtaPrometida { get; set; }
            public int Contato { get; set; }
            public string Placa { get; set; }
            public DateTime? DtaAgendamento { get; set; }
            public int Vendedor { get; set; }
            public string ClienteAguarda { get; set; }
            public string DesModelo { get; set; }
            public DateTime? DtaProcessamento { get; set; }
            public decimal ValorPecasSolicitadas { get; set; }
            public decimal QtdePecasSolicitadas { get; set; }
            public decimal QtdePecasPendetes { get; set; }
            public decimal ValorMo { get; set; }
            public int QtdeDuoTec { get; set; }
            public DateTime? DtaHoraVeiculoPronto { get; set; }
            public DateTime HoraInicio { get; set; }
            public DateTime HoraFim { get; set; }
            public DateTime? Intervalo1Ini { get; set; }
            public DateTime? Intervalo1Fim { get; set; }
            public DateTime? Intervalo2Ini { get; set; }
            public DateTime? Intervalo2Fim { get; set; }
            public DateTime? Intervalo3Ini { get; set; }
            public DateTime? Intervalo3Fim { get; set; }
        }

        /// <summary>
        /// Closed time entry, used for the first and last service times and the washing start and
        /// end.
        /// </summary>
        private class DadosApontamentos
        {
            public DateTime DtaInicio { get; set; }
            public DateTime DtaEncerramento { get; set; }
            public string MaoDeObra { get; set; }
            public string Situacao { get; set; }
        }

        /// <summary>
        /// Time entry for the efficiency rate. DtaFinalServico equal to DtaInicio marks the last
        /// entry of its mechanic/NRO_LANCAMENTO group.
        /// </summary>
        private class DadosApontamentosTPR
        {
            public DateTime DtaInicio { get; set; }
            public DateTime DtaFinalServico { get; set; }
            public int Sequencia { get; set; }
            public decimal HoraReal { get; set; }
            public decimal HoraPadrao { get; set; }
        }

        /// <summary>
        /// Request row read by RetornaSequenciaTipoServico; TipoManutencao may be null because of
        /// the left join.
        /// </summary>
        private class DadosSolicitacoes
        {
            public string TipoServico { get; set; }
            public string TipoServicoOs { get; set; }
            public int NroSolicitacao { get; set; }
            public string TipoManutencao { get; set; }
        }

        /// <summary>
        /// Shift start and end plus up to three breaks; a break counts only when both of its ends
        /// are set.
        /// </summary>
        private class DadosTurno
        {
            public DateTime HoraInicio { get; set; }
            public DateTime HoraFim { get; set; }
            public DateTime? Intervalo1Ini { get; set; }
            public DateTime? Intervalo1Fim { get; set; }
            public DateTime? Intervalo2Ini { get; set; }
            public DateTime? Intervalo2Fim { get; set; }
            public DateTime? Intervalo3Ini { get; set; }
            public DateTime? Intervalo3Fim { get; set; }
        }

        /// <summary>
        /// Ranked request: Sequencia 1 to 6 sets its column order, and DesTipoServico holds the
        /// mileage or a three-letter label.
        /// </summary>
        private class SeqSolicitacoes
        {
            public int Sequencia { get; set; }
            public string TipoServico { get; set; }
            public string DesTipoServico { get; set; }
        }

        #endregion Classes Privadas
    }
}
