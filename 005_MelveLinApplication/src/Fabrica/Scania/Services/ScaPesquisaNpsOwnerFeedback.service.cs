/*
 * Builds three survey exports (sales owner feedback, service owner feedback and driver feedback).
 * Each export can be produced either as an in-memory XLSX workbook or as a semicolon-separated CSV
 * file that is written to a configured folder and then uploaded over SFTP. For each kind, the
 * request filters pass through ValidaFiltros and the module's list query, then into helpers that
 * map each result field to a numbered cell or a CSV field. The CSV path reads the dealer's
 * parameter record once, names the file, writes and closes it, and only then sends it. Scheduled
 * runs build the filters from the first schedule entry and compute the date range in MontaPeriodo
 * before calling the same CSV path.
 */
using MelveLin.Geral;
using MelveLin.DTO.Enums;
using System.Net;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using System;
using System.Diagnostics;
using MelveLin.Utils.Geral;
using MelveLin.Utils.CNPComponentes;
using System.Net.Http;
using MelveLin.Seguranca;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using System.Collections.Generic;
using System.IO;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// The three export kinds run through parallel sets of methods that share the date-format
    /// constants and the helper services created in the constructor. For each kind, the Excel
    /// header, the Excel rows, the CSV header and the CSV rows are laid out by the same column
    /// order, so adding or moving a column means changing all of them together.
    /// </summary>
    public class ScaPesquisaNpsService : BaseModulo
    {
        /// <summary>
        /// All collaborators are created by this class itself in the constructor and are held for
        /// the lifetime of the instance; nothing is injected from outside.
        /// </summary>
        private readonly ScaPesquisaNpsModulo scaPesquisaNpsModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly ScaParametroService scaParametroService;
        private readonly ScaArquivoService scaArquivoService;
        private readonly GerAgendamentoBaseModulo agendamentoModulo;

        /// <summary>
        /// Day-first format used for the date cells of both owner-feedback exports, in the workbook
        /// and in the CSV alike.
        /// </summary>
        private const string formatoDataDiaMesAno = "dd/MM/yyyy";
        /// <summary>
        /// Compact year-month-day format with no separators, used for the date suffix of every file
        /// name and for the closing-date columns of the driver-feedback export.
        /// </summary>
        private const string formatoDataAnoMesDia = "yyyyMMdd";

        /// <summary>
        /// Each new service instance gets fresh module and service objects, so two instances share
        /// no state through these fields. The schedule module is constructed with a null argument.
        /// </summary>
        public ScaPesquisaNpsService()
        {
            scaPesquisaNpsModulo = new ScaPesquisaNpsModulo();
            funcoesGerais = new FuncoesGerais();
            scaParametroService = new ScaParametroService();
            scaArquivoService = new ScaArquivoService();
            agendamentoModulo = new GerAgendamentoBaseModulo(null);
        }

        /// <summary>
        /// These three public XLSX entry points only return the file name and the generated
        /// workbook content; nothing is written to the configured folders and nothing is uploaded.
        /// </summary>
        public RetornaPlanilhaExcel GeraArquivoXlsOwnerFeedbackVendas(ScaPesquisaNpsRequest filtros)
        {
            return GeraPlanilhaExcelNpsOwnerFeedbackVendas(filtros);
        }
        public RetornaPlanilhaExcel GeraArquivoXlsOwnerFeedbackServicos(ScaPesquisaNpsRequest filtros)
        {
            return GeraPlanilhaExcelNpsOwnerFeedbackServicos(filtros);
        }
        public RetornaPlanilhaExcel GeraArquivoXlsDriverFeedback(ScaPesquisaNpsRequest filtros)
        {
            return GeraPlanilhaExcelNpsDriverFeedback(filtros);
        }
        /// <summary>
        /// The CSV path for sales owner feedback runs in four steps: load parameters, build the
        /// file name, write the file, then upload it. It returns a human-readable status message
        /// rather than throwing when no rows are found.
        /// </summary>
        public string GeraArquivoCsvOwnerFeedbackVendas(ScaPesquisaNpsRequest filtros)
        {
            // The parameter record is looked up by the logged-in company and dealer. That same
            // record later supplies both the local output folder and the SFTP connection settings,
            // so both steps always use one consistent configuration.
            var parametros = this.scaParametroService.ObterRegistroScaParametro(new DTO.Models.Fabrica.Scania.ScaParametroBaseModel
            {
                Empresa = filtros.EmpresaLogada,
                Revenda = filtros.RevendaLogada,
            });
            // The name is built before any data is queried. Its date part comes from the current
            // day, not from the filter period.
            string nomeArquivo = this.MontaNomeArquivo(ScaPesquisaNpsTipo.OwnerFeedbackVendas, ScaPesquisaNpsExtensao.Csv, filtros);
            // A false result means the query returned no rows. In that case no file was created,
            // because GeraArquivoCsvNpsOwnerFeedbackVendas returns before opening a writer.
            bool arquivoGerado = this.GeraArquivoCsvNpsOwnerFeedbackVendas(filtros, nomeArquivo, parametros);
            if (!arquivoGerado)
            {
                // The period shown here is the one held in the filters, formatted day-first, so a
                // scheduled run reports the range MontaPeriodo computed.
                return $"Nenhum registro encontrado para gerar o arquivo {((ScaPesquisaNpsTipo)ScaPesquisaNpsTipo.OwnerFeedbackVendas).ObterDescricao()}. Período {filtros.DataInicio:dd/MM/yyyy} - {filtros.DataFim:dd/MM/yyyy}.";
            }
            // The upload happens only after the CSV writer has been flushed and closed, so the
            // file on disk is complete. Any exception from the parameter service or EnviaSftp is
            // not caught here and reaches the caller.
            this.EnviaArquivoSftpOwnerFeedbackVendas(parametros, nomeArquivo);
            return $"Arquivo Gerado e Transmitido com sucesso: {nomeArquivo}.";
        }
        /// <summary>
        /// Follows the same four-step flow as the sales export. The difference is that the rows it
        /// writes have had brand and model joined by MontaDadosNpsOwnerFeedbackServicos.
        /// </summary>
        public string GeraArquivoCsvOwnerFeedbackServicos(ScaPesquisaNpsRequest filtros)
        {
            var parametros = this.scaParametroService.ObterRegistroScaParametro(new DTO.Models.Fabrica.Scania.ScaParametroBaseModel
            {
                Empresa = filtros.EmpresaLogada,
                Revenda = filtros.RevendaLogada,
            });
            string nomeArquivo = this.MontaNomeArquivo(ScaPesquisaNpsTipo.OwnerFeedbackServicos, ScaPesquisaNpsExtensao.Csv, filtros);
            // The file is written to the services output folder held in the parameter record.
            bool arquivoGerado = this.GeraArquivoCsvNpsOwnerFeedbackServicos(filtros, nomeArquivo, parametros);
            if (!arquivoGerado)
            {
                return $"Nenhum registro encontrado para gerar o arquivo {((ScaPesquisaNpsTipo)ScaPesquisaNpsTipo.OwnerFeedbackServicos).ObterDescricao()}. Período {filtros.DataInicio:dd/MM/yyyy} - {filtros.DataFim:dd/MM/yyyy}.";
            }
            this.EnviaArquivoSftpOwnerFeedbackServicos(parametros, nomeArquivo);
            return $"Arquivo Gerado e Transmitido com sucesso: {nomeArquivo}.";
        }
        /// <summary>
        /// Follows the same four-step flow as the other CSV entry points. Unlike the owner-feedback
        /// files, the driver-feedback CSV carries no header line.
        /// </summary>
        public string GeraArquivoCsvDriverFeedback(ScaPesquisaNpsRequest filtros)
        {
            var parametros = this.scaParametroService.ObterRegistroScaParametro(new DTO.Models.Fabrica.Scania.ScaParametroBaseModel
            {
                Empresa = filtros.EmpresaLogada,
                Revenda = filtros.RevendaLogada,
            });
            string nomeArquivo = this.MontaNomeArquivo(ScaPesquisaNpsTipo.DriverFeedback, ScaPesquisaNpsExtensao.Csv, filtros);
            bool arquivoGerado = this.GeraArquivoCsvNpsDriverFeedback(filtros, nomeArquivo, parametros);
            if (!arquivoGerado)
            {
                return $"Nenhum registro encontrado para gerar o arquivo {((ScaPesquisaNpsTipo)ScaPesquisaNpsTipo.DriverFeedback).ObterDescricao()}. Período {filtros.DataInicio:dd/MM/yyyy} - {filtros.DataFim:dd/MM/yyyy}.";
            }
            this.EnviaArquivoSftpDriverFeedback(parametros, nomeArquivo);
            return $"Arquivo Gerado e Transmitido com sucesso: {nomeArquivo}.";
        }
        /// <summary>
        /// This is the scheduled entry point for the sales CSV. The first schedule entry for this
        /// menu and counter provides the company and dealer. If the stored configuration lists
        /// dealers, that list replaces the default single "empresa.revenda" value. Any failure is
        /// rethrown as a BeltaroException with status 412 that carries only the inner message. The
        /// method returns true whenever it does not throw.
        /// </summary>
        public bool ExeGeraArquivoCsvOfVendas(int menu, int contador)
        {
            // Only the first entry returned for this menu and counter is used; any further entries
            // are ignored.
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            if (agendamento != null)
            {
                try
                {
                    // ObterConfiguracaoOwnerFeedbackVendas rejects any other menu with a status
                    // 500 BeltaroException. That exception is caught below and replaced by the 412
                    // one, keeping only its message text.
                    ScaPesquisaNpsModel config = ObterConfiguracaoOwnerFeedbackVendas(menu, contador);
                    var filtros = new ScaPesquisaNpsRequest
                    {
                        EmpresaLogada = agendamento.Empresa,
                        RevendaLogada = agendamento.Revenda,
                        Revendas = $"{agendamento.Empresa}.{agendamento.Revenda}",
                    };
                    if (config != null)
                    {
                        // The configured list replaces the default whenever it is non-null, even
                        // if it is an empty string. An empty string then fails the Revendas check
                        // in ValidaFiltros, and that failure surfaces through the catch below.
                        if (config.ParametrosFiltro?.Revendas != null)
                        {
                            filtros.Revendas = config.ParametrosFiltro.Revendas;
                        }
                    }
                    // The date range depends only on the schedule's period code and frequency, and
                    // on the current clock at the moment of the run.
                    this.MontaPeriodo(agendamento.Periodo, agendamento.Frequencia, ref filtros);
                    // The returned status message is discarded, so a run that finds no rows still
                    // ends normally and returns true.
                    this.GeraArquivoCsvOwnerFeedbackVendas(filtros);
                }
                catch (Exception ex)
                {
                    // Only ex.Message is folded into the new message text, so callers see a single
                    // 412 error whatever the original exception type or status was.
                    throw new BeltaroException($"Ocorreu um erro ao executar o arquivo CSV {ScaPesquisaNpsTipo.OwnerFeedbackVendas.ObterDescricao()}: {ex.Message}", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
            return true;
        }
        /// <summary>
        /// This is the scheduled counterpart for the services CSV and mirrors
        /// ExeGeraArquivoCsvOfVendas step for step. The one difference is the configuration check,
        /// which accepts a different menu code.
        /// </summary>
        public bool ExeGeraArquivoCsvOfServicos(int menu, int contador)
        {
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            if (agendamento != null)
            {
                try
                {
                    // A menu code other than the services one makes this call throw. The catch
                    // then rethrows that failure as a 412.
                    ScaPesquisaNpsModel config = ObterConfiguracaoOwnerFeedbackServicos(menu, contador);
                    var filtros = new ScaPesquisaNpsRequest
                    {
                        EmpresaLogada = agendamento.Empresa,
                        RevendaLogada = agendamento.Revenda,
                        Revendas = $"{agendamento.Empresa}.{agendamento.Revenda}",
                    };
                    if (config != null)
                    {
                        if (config.ParametrosFiltro?.Revendas != null)
                        {
                            filtros.Revendas = config.ParametrosFiltro.Revendas;
                        }
                    }
                    this.MontaPeriodo(agendamento.Periodo, agendamento.Frequencia, ref filtros);
                    this.GeraArquivoCsvOwnerFeedbackServicos(filtros);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException($"Ocorreu um erro ao executar o arquivo CSV {ScaPesquisaNpsTipo.OwnerFeedbackServicos.ObterDescricao()}: {ex.Message}", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
            return true;
        }
        /// <summary>
        /// This is the scheduled counterpart for the driver-feedback CSV and mirrors the other two
        /// scheduled methods. The configuration check here accepts only the driver-feedback menu
        /// code.
        /// </summary>
        public bool ExeGeraArquivoCsvDf(int menu, int contador)
        {
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            if (agendamento != null)
            {
                try
                {
                    // A menu code other than the driver-feedback one makes this call throw. The
                    // catch then rethrows that failure as a 412.
                    ScaPesquisaNpsModel config = ObterConfiguracaoDriverFeedback(menu, contador);
                    var filtros = new ScaPesquisaNpsRequest
                    {
                        EmpresaLogada = agendamento.Empresa,
                        RevendaLogada = agendamento.Revenda,
                        Revendas = $"{agendamento.Empresa}.{agendamento.Revenda}",
                    };
                    if (config != null)
                    {
                        if (config.ParametrosFiltro?.Revendas != null)
                        {
                            filtros.Revendas = config.ParametrosFiltro.Revendas;
                        }
                    }
                    this.MontaPeriodo(agendamento.Periodo, agendamento.Frequencia, ref filtros);
                    this.GeraArquivoCsvDriverFeedback(filtros);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException($"Ocorreu um erro ao executar o arquivo CSV {ScaPesquisaNpsTipo.DriverFeedback.ObterDescricao()}: {ex.Message}", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
            return true;
        }

        #region Regras que envolvem as Procedures

        /// <summary>
        /// Guards that the schedule belongs to the sales export before building its configuration.
        /// The schedule list is read again here, so the entry used matches the one the caller
        /// already fetched only as long as the list has not changed between the two reads.
        /// </summary>
        private ScaPesquisaNpsModel ObterConfiguracaoOwnerFeedbackVendas(int menu, int contador)
        {
            // -449031 is the only menu value accepted by this method.
            if (menu != -449031)
            {
                throw new BeltaroException($"Método disponível somente para NPS {ScaPesquisaNpsTipo.OwnerFeedbackVendas.ObterDescricao()}", $"Menu inválido: {menu}", new StackTrace(true), (int)HttpStatusCode.InternalServerError);
            }

            var agendamentos = agendamentoModulo.ObterAgendamentos(menu, contador);
            
            // A null list is reported as an unavailable counter, with the counter value placed in
            // the exception's detail text.
            if (agendamentos == null)
            {
                throw new BeltaroException($"Contador indisponível para Agendamento de NPS {ScaPesquisaNpsTipo.OwnerFeedbackVendas.ObterDescricao()}", $"Contador inválido: {contador}", new StackTrace(true), (int)HttpStatusCode.InternalServerError);
            }

            // The configuration model is built from the first schedule entry. Callers read its
            // ParametrosFiltro.Revendas to override the dealer list.
            return new ScaPesquisaNpsModel(agendamentos[0]);
        }
        /// <summary>
        /// Same guard as the sales version, but it accepts only menu -449032.
        /// </summary>
        private ScaPesquisaNpsModel ObterConfiguracaoOwnerFeedbackServicos(int menu, int contador)
        {
            if (menu != -449032)
            {
                throw new BeltaroException($"Método disponível somente para NPS {ScaPesquisaNpsTipo.OwnerFeedbackServicos.ObterDescricao()}", $"Menu inválido: {menu}", new StackTrace(true), (int)HttpStatusCode.InternalServerError);
            }

            var agendamentos = agendamentoModulo.ObterAgendamentos(menu, contador);

            if (agendamentos == null)
            {
                throw new BeltaroException($"Contador indisponível para Agendamento de NPS {ScaPesquisaNpsTipo.OwnerFeedbackServicos.ObterDescricao()}", $"Contador inválido: {contador}", new StackTrace(true), (int)HttpStatusCode.InternalServerError);
            }

            return new ScaPesquisaNpsModel(agendamentos[0]);
        }
        /// <summary>
        /// Same guard as the sales version, but it accepts only menu -449033.
        /// </summary>
        private ScaPesquisaNpsModel ObterConfiguracaoDriverFeedback(int menu, int contador)
        {
            if (menu != -449033)
            {
                throw new BeltaroException($"Método disponível somente para NPS {ScaPesquisaNpsTipo.DriverFeedback.ObterDescricao()}", $"Menu inválido: {menu}", new StackTrace(true), (int)HttpStatusCode.InternalServerError);
            }

            var agendamentos = agendamentoModulo.ObterAgendamentos(menu, contador);

            if (agendamentos == null)
            {
                throw new BeltaroException($"Contador indisponível para Agendamento de NPS {ScaPesquisaNpsTipo.DriverFeedback.ObterDescricao()}", $"Contador inválido: {contador}", new StackTrace(true), (int)HttpStatusCode.InternalServerError);
            }

            return new ScaPesquisaNpsModel(agendamentos[0]);
        }
        /// <summary>
        /// Validates the filters, queries the sales rows, then splits each address into street and
        /// number in place. Because the same list is returned, both the workbook and the CSV see
        /// the split values.
        /// </summary>
        private List<ScaPesquisaNpsOwnerFeedbackVendasResult> MontaDadosNpsOwnerFeedbackVendas(ScaPesquisaNpsRequest filtros)
        {
            this.ValidaFiltros(filtros);

            var resultado = this.scaPesquisaNpsModulo.RetornaListaNpsOwnerFeedbackVendas(filtros);
            resultado.ForEach((item) =>
            {
                string endereco = item.Endereco;
                string numero = "";

                // The address and an empty number are passed by reference to BuscaNroVia. Whatever
                // that call leaves in the two variables is written back, and that value becomes
                // the Endereço and Número columns.
                this.funcoesGerais.BuscaNroVia(ref endereco, ref numero);

                item.Endereco = endereco;
                item.Numero = numero;
            });

            return resultado;
        }
        private List<ScaPesquisaNpsOwnerFeedbackServicosResult> MontaDadosNpsOwnerFeedbackServicos(ScaPesquisaNpsRequest filtros)
        {
            this.ValidaFiltros(filtros);

            var resultado = this.scaPesquisaNpsModulo.RetornaListaNpsOwnerFeedbackServicos(filtros);
            resultado.ForEach((item) =>
            {
                // Brand and model are joined with a double pipe into the model field. For example,
                // brand "M1" and model "R1" become "M1||R1" in both the workbook and the CSV
                // column "Modelo do Veículo".
                item.ModeloVeiculo = item.MarcaVeiculo + "||" + item.ModeloVeiculo;
            });

            return resultado;
        }
        private List<ScaPesquisaNpsDriverFeedbackResult> MontaDadosNpsDriverFeedback(ScaPesquisaNpsRequest filtros)
        {
            this.ValidaFiltros(filtros);
            // Driver-feedback rows are returned exactly as the module produced them, with no
            // post-processing.
            return this.scaPesquisaNpsModulo.RetornaListaNpsDriverFeedback(filtros);
        }
        /// <summary>
        /// All three checks run before anything is raised, so one call can report several problems
        /// together. For example, a zero company with DataInicio after DataFim yields two messages.
        /// </summary>
        private void ValidaFiltros(ScaPesquisaNpsRequest filtros)
        {
            ExceptionList exceptions = new ExceptionList();
            // A zero in either the logged-in company or the logged-in dealer counts as not
            // informed.
            if (filtros.EmpresaLogada == 0 || filtros.RevendaLogada == 0)
            {
                exceptions.AddMessage("Empresa/Revenda Logada deve ser informada");
            }
            if (string.IsNullOrEmpty(filtros.Revendas))
            {
                exceptions.AddMessage("Empresa/Revenda devem ser informadas");
            }
            // Equal start and end dates pass; only a start strictly later than the end is
            // rejected.
            if (filtros.DataInicio > filtros.DataFim)
            {
                exceptions.AddMessage("Data Inicio não pode ser maior que a Data Fim");
            }
            // The collected messages are handed over with status 412, the same status the
            // scheduled entry points use for their own failures.
            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, null);
        }

        #endregion

        #region Regras PLAINILHAS EXCEL

        /// <summary>
        /// The prefix is chosen by export type. The dealer number is then left-padded with zeros to
        /// at least three characters, followed by today's date and the extension's description.
        /// </summary>
        private string MontaNomeArquivo(ScaPesquisaNpsTipo tipo, ScaPesquisaNpsExtensao extensao, ScaPesquisaNpsRequest filtros)
        {
            // The DN number comes from the parameter service for the logged-in company and dealer,
            // not from the filtered dealer list.
            var dadosParametro = this.scaParametroService.ObterNumeroDn(filtros.EmpresaLogada, filtros.RevendaLogada);
            string numeroDn = dadosParametro;
            string descricao = "";

            switch (tipo)
            {
                case ScaPesquisaNpsTipo.OwnerFeedbackVendas:
                    // For example, DN "7" produces "Pesquisa_Satisfacao_Cliente_007" followed by
                    // the eight-digit date and the extension. A DN of "1234" is kept whole,
                    // because PadLeft never shortens a string.
                    descricao = $"Pesquisa_Satisfacao_Cliente_{numeroDn.PadLeft(3, '0')}{DateTime.Now.ToString(formatoDataAnoMesDia)}.{extensao.ObterDescricao()}";
                    break;
                case ScaPesquisaNpsTipo.OwnerFeedbackServicos:
                    descricao = $"YourRoute_Brazil_{numeroDn.PadLeft(3, '0')}{DateTime.Now.ToString(formatoDataAnoMesDia)}.{extensao.ObterDescricao()}";
                    break;
                case ScaPesquisaNpsTipo.DriverFeedback:
                    descricao = $"Brazil_{numeroDn.PadLeft(3, '0')}{DateTime.Now.ToString(formatoDataAnoMesDia)}.{extensao.ObterDescricao()}";
                    // Since the date has day resolution, two runs of the same type and extension
                    // on the same day produce the same name.
                    break;
            }
            // A tipo not matched by any case returns an empty name.
            return descricao;
        }
        /// <summary>
        /// The name is computed once and serves both as the returned file name and as the sheet
        /// model's name. It therefore carries the xlsx extension description.
        /// </summary>
        private RetornaPlanilhaExcel GeraPlanilhaExcelNpsOwnerFeedbackVendas(ScaPesquisaNpsRequest filtros)
        {
            string nome = MontaNomeArquivo(ScaPesquisaNpsTipo.OwnerFeedbackVendas, ScaPesquisaNpsExtensao.Xlsx, filtros);
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = nome,
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(this.GerarPlanilhaNpsOwnerFeedbackVendas(filtros, nome), true),
            };
        }
        private RetornaPlanilhaExcel GeraPlanilhaExcelNpsOwnerFeedbackServicos(ScaPesquisaNpsRequest filtros)
        {
            string nome = MontaNomeArquivo(ScaPesquisaNpsTipo.OwnerFeedbackServicos, ScaPesquisaNpsExtensao.Xlsx, filtros);
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = nome,
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(this.GerarPlanilhaNpsOwnerFeedbackServicos(filtros, nome), true),
            };
        }
        private RetornaPlanilhaExcel GeraPlanilhaExcelNpsDriverFeedback(ScaPesquisaNpsRequest filtros)
        {
            string nome = MontaNomeArquivo(ScaPesquisaNpsTipo.DriverFeedback, ScaPesquisaNpsExtensao.Xlsx, filtros);
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = nome,
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(this.GerarPlanilhaNpsDriverFeedback(filtros, nome), true),
            };
        }
        /// <summary>
        /// The data is queried and validated before any cell is created. The header row is always
        /// added, so a null result still yields a workbook that holds only the header.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaNpsOwnerFeedbackVendas(ScaPesquisaNpsRequest filtros, string nomeArquivo)
        {
            List<ScaPesquisaNpsOwnerFeedbackVendasResult> dados = this.MontaDadosNpsOwnerFeedbackVendas(filtros);
            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();

            CabecalhoColunasNpsOwnerFeedbackVendas(ref Celulas);

            if (dados != null)
            {
                LinhasNpsOwnerFeedbackVendas(ref Celulas, dados);
            }
            // Every sheet is built as a single PlanilhaModel from the flat list of positioned
            // cells.
            return new PlanilhaExcel(ExcelFileExtension.Xlsx, new PlanilhaModel(nomeArquivo, Celulas));
        }
        private PlanilhaExcel GerarPlanilhaNpsOwnerFeedbackServicos(ScaPesquisaNpsRequest filtros, string nomeArquivo)
        {
            List<ScaPesquisaNpsOwnerFeedbackServicosResult> dados = this.MontaDadosNpsOwnerFeedbackServicos(filtros);
            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();

            CabecalhoColunasNpsOwnerFeedbackServicos(ref Celulas);

            if (dados != null)
            {
                LinhasNpsOwnerFeedbackServicos(ref Celulas, dados);
            }
            return new PlanilhaExcel(ExcelFileExtension.Xlsx, new PlanilhaModel(nomeArquivo, Celulas));
        }
        private PlanilhaExcel GerarPlanilhaNpsDriverFeedback(ScaPesquisaNpsRequest filtros, string nomeArquivo)
        {
            List<ScaPesquisaNpsDriverFeedbackResult> dados = this.MontaDadosNpsDriverFeedback(filtros);
            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();

            CabecalhoColunasNpsDriverFeedback(ref Celulas);

            if (dados != null)
            {
                LinhasNpsDriverFeedback(ref Celulas, dados);
            }
            return new PlanilhaExcel(ExcelFileExtension.Xlsx, new PlanilhaModel(nomeArquivo, Celulas));
        }
        /// <summary>
        /// Writes row 1 with 22 bold title cells. Their column numbers must match those used by
        /// LinhasNpsOwnerFeedbackVendas, and their order must match
        /// CabecalhoCsvOwnerFeedbackVendas.
        /// </summary>
        private void CabecalhoColunasNpsOwnerFeedbackVendas(ref List<InformacaoPlanilha> Celulas)
        {
            int L;
            L = 1;

            Celulas.Add(new InformacaoPlanilha(L, 1, ExcelStyle.TituloNegrito, "Cliente"));
            Celulas.Add(new InformacaoPlanilha(L, 2, ExcelStyle.TituloNegrito, "CPF/CNPJ (Cliente)"));
            Celulas.Add(new InformacaoPlanilha(L, 3, ExcelStyle.TituloNegrito, "Telefone Principal (Cliente)"));
            Celulas.Add(new InformacaoPlanilha(L, 4, ExcelStyle.TituloNegrito, "Estado (Cliente)"));
            Celulas.Add(new InformacaoPlanilha(L, 5, ExcelStyle.TituloNegrito, "Cidade (Cliente)"));
            Celulas.Add(new InformacaoPlanilha(L, 6, ExcelStyle.TituloNegrito, "Endereço (Cliente)"));
            Celulas.Add(new InformacaoPlanilha(L, 7, ExcelStyle.TituloNegrito, "Número (Cliente)"));
            Celulas.Add(new InformacaoPlanilha(L, 8, ExcelStyle.TituloNegrito, "Bairro (Cliente)"));
            Celulas.Add(new InformacaoPlanilha(L, 9, ExcelStyle.TituloNegrito, "CEP (Cliente)"));
            Celulas.Add(new InformacaoPlanilha(L, 10, ExcelStyle.TituloNegrito, "Código da Concessionáia"));
            Celulas.Add(new InformacaoPlanilha(L, 11, ExcelStyle.TituloNegrito, "Filial"));
            Celulas.Add(new InformacaoPlanilha(L, 12, ExcelStyle.TituloNegrito, "Grupo"));
            Celulas.Add(new InformacaoPlanilha(L, 13, ExcelStyle.TituloNegrito, "Emissão da NF"));
            Celulas.Add(new InformacaoPlanilha(L, 14, ExcelStyle.TituloNegrito, "Número da fatura"));
            Celulas.Add(new InformacaoPlanilha(L, 15, ExcelStyle.TituloNegrito, "Número do Chassis"));
            Celulas.Add(new InformacaoPlanilha(L, 16, ExcelStyle.TituloNegrito, "Tipo do Módulo de Venda"));
            Celulas.Add(new InformacaoPlanilha(L, 17, ExcelStyle.TituloNegrito, "Tipo de Venda"));
            Celulas.Add(new InformacaoPlanilha(L, 18, ExcelStyle.TituloNegrito, "Modelo"));
            Celulas.Add(new InformacaoPlanilha(L, 19, ExcelStyle.TituloNegrito, "Ano de Fabricação"));
            Celulas.Add(new InformacaoPlanilha(L, 20, ExcelStyle.TituloNegrito, "Tipo da Fatura Veículos"));
            Celulas.Add(new InformacaoPlanilha(L, 21, ExcelStyle.TituloNegrito, "Tipo de Produto (Veículo)"));
            Celulas.Add(new InformacaoPlanilha(L, 22, ExcelStyle.TituloNegrito, "Email (Cliente)"));
        }
        /// <summary>
        /// Writes row 1 with 20 title cells, aligned column by column with
        /// LinhasNpsOwnerFeedbackServicos.
        /// </summary>
        private void CabecalhoColunasNpsOwnerFeedbackServicos(ref List<InformacaoPlanilha> Celulas)
        {
            int L;
            L = 1;

            Celulas.Add(new InformacaoPlanilha(L, 1, ExcelStyle.TituloNegrito, "CNPJ/CPF"));
            Celulas.Add(new InformacaoPlanilha(L, 2, ExcelStyle.TituloNegrito, "Razão Social"));
            Celulas.Add(new InformacaoPlanilha(L, 3, ExcelStyle.TituloNegrito, "Contato para Oficina"));
            Celulas.Add(new InformacaoPlanilha(L, 4, ExcelStyle.TituloNegrito, "Celular do Contato"));
            Celulas.Add(new InformacaoPlanilha(L, 5, ExcelStyle.TituloNegrito, "E-mail do Contato"));
            Celulas.Add(new InformacaoPlanilha(L, 6, ExcelStyle.TituloNegrito, "Número da OS"));
            Celulas.Add(new InformacaoPlanilha(L, 7, ExcelStyle.TituloNegrito, "Data do Serviço"));
            Celulas.Add(new InformacaoPlanilha(L, 8, ExcelStyle.TituloNegrito, "Data do fechamento da OS"));
            Celulas.Add(new InformacaoPlanilha(L, 9, ExcelStyle.TituloNegrito, "Data da emissão da NF"));
            Celulas.Add(new InformacaoPlanilha(L, 10, ExcelStyle.TituloNegrito, "Placa do veículo"));
            Celulas.Add(new InformacaoPlanilha(L, 11, ExcelStyle.TituloNegrito, "Chassi do Veículo"));
            Celulas.Add(new InformacaoPlanilha(L, 12, ExcelStyle.TituloNegrito, "Tipo de OS"));
            Celulas.Add(new InformacaoPlanilha(L, 13, ExcelStyle.TituloNegrito, "Tipo de Veiculo"));
            Celulas.Add(new InformacaoPlanilha(L, 14, ExcelStyle.TituloNegrito, "Modelo do Veículo"));
            Celulas.Add(new InformacaoPlanilha(L, 15, ExcelStyle.TituloNegrito, "Tipo de Cliente(Local/Passagem)"));
            Celulas.Add(new InformacaoPlanilha(L, 16, ExcelStyle.TituloNegrito, "Código da concessionária"));
            Celulas.Add(new InformacaoPlanilha(L, 17, ExcelStyle.TituloNegrito, "Filial(Concessonária)"));
            Celulas.Add(new InformacaoPlanilha(L, 18, ExcelStyle.TituloNegrito, "Grupo(Concessionária)"));
            Celulas.Add(new InformacaoPlanilha(L, 19, ExcelStyle.TituloNegrito, "Nome do Consultor"));
            Celulas.Add(new InformacaoPlanilha(L, 20, ExcelStyle.TituloNegrito, "CPF do Consultor"));
        }
        /// <summary>
        /// Writes row 1 with 21 title cells. Columns 10 and 15 carry the same caption, and the row
        /// writer fills both from the same closing date.
        /// </summary>
        private void CabecalhoColunasNpsDriverFeedback(ref List<InformacaoPlanilha> Celulas)
        {
            int L;
            L = 1;

            Celulas.Add(new InformacaoPlanilha(L, 1, ExcelStyle.TituloNegrito, "Sigla Brasil"));
            Celulas.Add(new InformacaoPlanilha(L, 2, ExcelStyle.TituloNegrito, "Concessão Scania"));
            Celulas.Add(new InformacaoPlanilha(L, 3, ExcelStyle.TituloNegrito, "Contato"));
            Celulas.Add(new InformacaoPlanilha(L, 4, ExcelStyle.TituloNegrito, "E-mail"));
            Celulas.Add(new InformacaoPlanilha(L, 5, ExcelStyle.TituloNegrito, "Nome Motorista"));
            Celulas.Add(new InformacaoPlanilha(L, 6, ExcelStyle.TituloNegrito, "CNPJ"));
            Celulas.Add(new InformacaoPlanilha(L, 7, ExcelStyle.TituloNegrito, "Nome Cliente"));
            Celulas.Add(new InformacaoPlanilha(L, 8, ExcelStyle.TituloNegrito, "Código Classificação do Veículo (Modelo do Veículo)"));
            Celulas.Add(new InformacaoPlanilha(L, 9, ExcelStyle.TituloNegrito, "Placa do veículo"));
            Celulas.Add(new InformacaoPlanilha(L, 10, ExcelStyle.TituloNegrito, "Data do Fechamento da OS"));
            Celulas.Add(new InformacaoPlanilha(L, 11, ExcelStyle.TituloNegrito, "PT-BR"));
            Celulas.Add(new InformacaoPlanilha(L, 12, ExcelStyle.TituloNegrito, "Filial"));
            Celulas.Add(new InformacaoPlanilha(L, 13, ExcelStyle.TituloNegrito, "Empresa"));
            Celulas.Add(new InformacaoPlanilha(L, 14, ExcelStyle.TituloNegrito, "CPF"));
            Celulas.Add(new InformacaoPlanilha(L, 15, ExcelStyle.TituloNegrito, "Data do Fechamento da OS"));
            Celulas.Add(new InformacaoPlanilha(L, 16, ExcelStyle.TituloNegrito, "Cliente Local e Passagem"));
            Celulas.Add(new InformacaoPlanilha(L, 17, ExcelStyle.TituloNegrito, "Tipo de OS"));
            Celulas.Add(new InformacaoPlanilha(L, 18, ExcelStyle.TituloNegrito, "Tipo de produto"));
            Celulas.Add(new InformacaoPlanilha(L, 19, ExcelStyle.TituloNegrito, "Nº Documento do consultor"));
            Celulas.Add(new InformacaoPlanilha(L, 20, ExcelStyle.TituloNegrito, "Nome do Consultor"));
            Celulas.Add(new InformacaoPlanilha(L, 21, ExcelStyle.TituloNegrito, "Motivo da ausência"));
        }

        /// <summary>
        /// Data starts at row 2, directly under the header, and each result adds one row. For
        /// example, the third record lands on row 4.
        /// </summary>
        private void LinhasNpsOwnerFeedbackVendas(ref List<InformacaoPlanilha> Celulas, List<ScaPesquisaNpsOwnerFeedbackVendasResult> linhas)
        {
            int L;
            L = 2;
            foreach (ScaPesquisaNpsOwnerFeedbackVendasResult linha in linhas)
            {
                Celulas.Add(new InformacaoPlanilha(L, 1, ExcelStyle.BorderTitulo, linha.NomeCliente, false));
                Celulas.Add(new InformacaoPlanilha(L, 2, ExcelStyle.BorderTitulo, linha.CpfCnpj, false));
                // DDD and number are joined with no separator. For example, "11" and "12345678"
                // become "1112345678".
                Celulas.Add(new InformacaoPlanilha(L, 3, ExcelStyle.BorderTitulo, $"{linha.DddTelefone}{linha.Telefone}", false));
                Celulas.Add(new InformacaoPlanilha(L, 4, ExcelStyle.BorderTitulo, linha.UfCliente, false));
                Celulas.Add(new InformacaoPlanilha(L, 5, ExcelStyle.BorderTitulo, linha.CidadeCliente, false));
                Celulas.Add(new InformacaoPlanilha(L, 6, ExcelStyle.BorderTitulo, linha.Endereco, false));
                Celulas.Add(new InformacaoPlanilha(L, 7, ExcelStyle.BorderTitulo, linha.Numero, false));
                Celulas.Add(new InformacaoPlanilha(L, 8, ExcelStyle.BorderTitulo, linha.Bairro, false));
                Celulas.Add(new InformacaoPlanilha(L, 9, ExcelStyle.BorderTitulo, linha.Cep, false));
                Celulas.Add(new InformacaoPlanilha(L, 10, ExcelStyle.BorderTitulo, linha.NumeroDn, false));
                Celulas.Add(new InformacaoPlanilha(L, 11, ExcelStyle.BorderTitulo, linha.NomeRevenda, false));
                Celulas.Add(new InformacaoPlanilha(L, 12, ExcelStyle.BorderTitulo, linha.NomeEmpresa, false));
                // The invoice date is written as day-first text, not as a date cell.
                Celulas.Add(new InformacaoPlanilha(L, 13, ExcelStyle.BorderTitulo, linha.DataNotaFiscal.ToString(formatoDataDiaMesAno), false));
                Celulas.Add(new InformacaoPlanilha(L, 14, ExcelStyle.BorderTitulo, linha.NumeroTitulo, false));
                Celulas.Add(new InformacaoPlanilha(L, 15, ExcelStyle.BorderTitulo, linha.Chassis, false));
                Celulas.Add(new InformacaoPlanilha(L, 16, ExcelStyle.BorderTitulo, linha.TipoModuloVenda, false));
                Celulas.Add(new InformacaoPlanilha(L, 17, ExcelStyle.BorderTitulo, linha.TipoVenda, false));
                Celulas.Add(new InformacaoPlanilha(L, 18, ExcelStyle.BorderTitulo, linha.ModeloVeiculo, false));
                Celulas.Add(new InformacaoPlanilha(L, 19, ExcelStyle.BorderTitulo, linha.AnoFabricacao, false));
                Celulas.Add(new InformacaoPlanilha(L, 20, ExcelStyle.BorderTitulo, linha.TipoFaturaVeiculos, false));
                Celulas.Add(new InformacaoPlanilha(L, 21, ExcelStyle.BorderTitulo, linha.TipoProdutoVeiculo, false));
                Celulas.Add(new InformacaoPlanilha(L, 22, ExcelStyle.BorderTitulo, linha.EmailCliente, false));

                L += 1;
            }
        }
        private void LinhasNpsOwnerFeedbackServicos(ref List<InformacaoPlanilha> Celulas, List<ScaPesquisaNpsOwnerFeedbackServicosResult> linhas)
        {
            int L;
            L = 2;
            foreach (ScaPesquisaNpsOwnerFeedbackServicosResult linha in linhas)
            {
                Celulas.Add(new InformacaoPlanilha(L, 1, ExcelStyle.BorderTitulo, linha.CpfCnpj, false));
                Celulas.Add(new InformacaoPlanilha(L, 2, ExcelStyle.BorderTitulo, linha.NomeCliente, false));
                Celulas.Add(new InformacaoPlanilha(L, 3, ExcelStyle.BorderTitulo, linha.ContatoOficina, false));
                Celulas.Add(new InformacaoPlanilha(L, 4, ExcelStyle.BorderTitulo, linha.CelularContato, false));
                Celulas.Add(new InformacaoPlanilha(L, 5, ExcelStyle.BorderTitulo, linha.EmailContato, false));
                Celulas.Add(new InformacaoPlanilha(L, 6, ExcelStyle.BorderTitulo, linha.NumeroOs, false));
                // The three dates are all written as day-first text.
                Celulas.Add(new InformacaoPlanilha(L, 7, ExcelStyle.BorderTitulo, linha.DataServico.ToString(formatoDataDiaMesAno), false));
                Celulas.Add(new InformacaoPlanilha(L, 8, ExcelStyle.BorderTitulo, linha.DataFechamento.ToString(formatoDataDiaMesAno), false));
                Celulas.Add(new InformacaoPlanilha(L, 9, ExcelStyle.BorderTitulo, linha.DataNotaFiscal.ToString(formatoDataDiaMesAno), false));
                Celulas.Add(new InformacaoPlanilha(L, 10, ExcelStyle.BorderTitulo, linha.Placa, false));
                Celulas.Add(new InformacaoPlanilha(L, 11, ExcelStyle.BorderTitulo, linha.Chassis, false));
                Celulas.Add(new InformacaoPlanilha(L, 12, ExcelStyle.BorderTitulo, linha.TipoOs, false));
                Celulas.Add(new InformacaoPlanilha(L, 13, ExcelStyle.BorderTitulo, linha.TipoVeiculo, false));
                Celulas.Add(new InformacaoPlanilha(L, 14, ExcelStyle.BorderTitulo, linha.ModeloVeiculo, false));
                Celulas.Add(new InformacaoPlanilha(L, 15, ExcelStyle.BorderTitulo, linha.TipoCliente, false));
                Celulas.Add(new InformacaoPlanilha(L, 16, ExcelStyle.BorderTitulo, linha.CodigoConcessionaria, false));
                Celulas.Add(new InformacaoPlanilha(L, 17, ExcelStyle.BorderTitulo, linha.FilialConcessionaria, false));
                Celulas.Add(new InformacaoPlanilha(L, 18, ExcelStyle.BorderTitulo, linha.GrupoConcessionaria, false));
                Celulas.Add(new InformacaoPlanilha(L, 19, ExcelStyle.BorderTitulo, linha.NomeConsultor, false));
                Celulas.Add(new InformacaoPlanilha(L, 20, ExcelStyle.BorderTitulo, linha.CpfConsultor, false));

                L += 1;
            }
        }
        private void LinhasNpsDriverFeedback(ref List<InformacaoPlanilha> Celulas, List<ScaPesquisaNpsDriverFeedbackResult> linhas)
        {
            int L;
            L = 2;
            foreach (ScaPesquisaNpsDriverFeedbackResult linha in linhas)
            {
                Celulas.Add(new InformacaoPlanilha(L, 1, ExcelStyle.BorderTitulo, linha.SiglaBrasil, false));
                // The DN is left-padded to three digits here, the same way as in the file name.
                // For example, "7" becomes "007".
                Celulas.Add(new InformacaoPlanilha(L, 2, ExcelStyle.BorderTitulo, linha.NumeroDn.PadLeft(3, '0'), false));
                Celulas.Add(new InformacaoPlanilha(L, 3, ExcelStyle.BorderTitulo, linha.Contato, false));
                Celulas.Add(new InformacaoPlanilha(L, 4, ExcelStyle.BorderTitulo, linha.Email, false));
                Celulas.Add(new InformacaoPlanilha(L, 5, ExcelStyle.BorderTitulo, linha.NomeMotorista, false));
                Celulas.Add(new InformacaoPlanilha(L, 6, ExcelStyle.BorderTitulo, linha.Cnpj, false));
                Celulas.Add(new InformacaoPlanilha(L, 7, ExcelStyle.BorderTitulo, linha.NomeCliente, false));
                Celulas.Add(new InformacaoPlanilha(L, 8, ExcelStyle.BorderTitulo, linha.ModeloVeiculo, false));
                Celulas.Add(new InformacaoPlanilha(L, 9, ExcelStyle.BorderTitulo, linha.Placa, false));
                // The closing date is written in the compact yyyyMMdd form. The same value is
                // written again in column 15.
                Celulas.Add(new InformacaoPlanilha(L, 10, ExcelStyle.BorderTitulo, linha.DataFechamento.ToString(formatoDataAnoMesDia), false));
                Celulas.Add(new InformacaoPlanilha(L, 11, ExcelStyle.BorderTitulo, linha.Idioma, false));
                Celulas.Add(new InformacaoPlanilha(L, 12, ExcelStyle.BorderTitulo, linha.NomeRevenda, false));
                Celulas.Add(new InformacaoPlanilha(L, 13, ExcelStyle.BorderTitulo, linha.NomeEmpresa, false));
                Celulas.Add(new InformacaoPlanilha(L, 14, ExcelStyle.BorderTitulo, linha.Cpf, false));
                Celulas.Add(new InformacaoPlanilha(L, 15, ExcelStyle.BorderTitulo, linha.DataFechamento.ToString(formatoDataAnoMesDia), false));
                Celulas.Add(new InformacaoPlanilha(L, 16, ExcelStyle.BorderTitulo, linha.TipoCliente, false));
                Celulas.Add(new InformacaoPlanilha(L, 17, ExcelStyle.BorderTitulo, linha.TipoOs, false));
                Celulas.Add(new InformacaoPlanilha(L, 18, ExcelStyle.BorderTitulo, linha.TipoProdutoVeiculo, false));
                Celulas.Add(new InformacaoPlanilha(L, 19, ExcelStyle.BorderTitulo, linha.DocumentoConsultor, false));
                Celulas.Add(new InformacaoPlanilha(L, 20, ExcelStyle.BorderTitulo, linha.NomeConsultor, false));
                Celulas.Add(new InformacaoPlanilha(L, 21, ExcelStyle.BorderTitulo, linha.MotivoAusencia, false));

                L += 1;
            }
        }

        #endregion

        #region Regras EXPORTAÇÃO .CSV 

        /// <summary>
        /// Writes the sales CSV with a semicolon separator into the sales output folder from the
        /// parameter record. It returns false before touching the file system when there are no
        /// rows.
        /// </summary>
        public bool GeraArquivoCsvNpsOwnerFeedbackVendas(ScaPesquisaNpsRequest filtros, string nomeArquivo, ScaParametroModel parametros)
        {
            string separador = ";";
            var dadosNps = this.MontaDadosNpsOwnerFeedbackVendas(filtros);
            if (dadosNps == null || dadosNps.Count == 0)
            {
                return false;
            }
            // The final path is built by SegurancaArquivos from the configured folder and the file
            // name.
            var segurancaArquivos = new SegurancaArquivos(parametros.NpsOfVendasDiretorio, nomeArquivo);
            // Append is false, so an existing file with the same name is overwritten. Given the
            // day-level name, this means a second run on the same day replaces the earlier file.
            StreamWriter criacao = new StreamWriter(segurancaArquivos.CaminhoSeguro, false);
            CabecalhoCsvOwnerFeedbackVendas(criacao, separador);
            LinhasCsvOwnerFeedbackVendas(criacao, separador, dadosNps);
            // The writer is flushed and closed before returning, which is required because the
            // caller uploads the file from disk next.
            criacao.Flush();
            criacao.Close();
            return true;
        }
        /// <summary>
        /// Writes the services CSV into the services output folder. The model column holds the
        /// brand-and-model value joined earlier.
        /// </summary>
        public bool GeraArquivoCsvNpsOwnerFeedbackServicos(ScaPesquisaNpsRequest filtros, string nomeArquivo, ScaParametroModel parametros)
        {
            string separador = ";";
            var dadosNps = this.MontaDadosNpsOwnerFeedbackServicos(filtros);
            if (dadosNps == null || dadosNps.Count == 0)
            {
                return false;
            }
            var segurancaArquivos = new SegurancaArquivos(parametros.NpsOfServicosDiretorio, nomeArquivo);
            StreamWriter criacao = new StreamWriter(segurancaArquivos.CaminhoSeguro, false);
            CabecalhoCsvOwnerFeedbackServicos(criacao, separador);
            LinhasCsvOwnerFeedbackServicos(criacao, separador, dadosNps);
            criacao.Flush();
            criacao.Close();
            return true;
        }
        /// <summary>
        /// Writes the driver-feedback CSV into its own folder. Unlike the other two exports, no
        /// header line is written, so the first line of the file is the first data row.
        /// </summary>
        public bool GeraArquivoCsvNpsDriverFeedback(ScaPesquisaNpsRequest filtros, string nomeArquivo, ScaParametroModel parametros)
        {
            string separador = ";";
            var dadosNps = this.MontaDadosNpsDriverFeedback(filtros);
            if (dadosNps == null || dadosNps.Count == 0)
            {
                return false;
            }
            var segurancaArquivos = new SegurancaArquivos(parametros.NpsDfDiretorio, nomeArquivo);
            StreamWriter criacao = new StreamWriter(segurancaArquivos.CaminhoSeguro, false);
            LinhasCsvDriverFeedback(criacao, separador, dadosNps);
            criacao.Flush();
            criacao.Close();
            return true;
        }

        /// <summary>
        /// Writes the header as a single line with no trailing newline. Each data row then starts
        /// with its own newline, which keeps the header as the first line and leaves no blank line
        /// at the end.
        /// </summary>
        private void CabecalhoCsvOwnerFeedbackVendas(StreamWriter criacao, string separador)
        {
            criacao.Write("Cliente" + separador);
            criacao.Write("CPF/CNPJ (Cliente)" + separador);
            criacao.Write("Telefone Principal (Cliente)" + separador);
            criacao.Write("Estado (Cliente)" + separador);
            criacao.Write("Cidade (Cliente)" + separador);
            criacao.Write("Endereço (Cliente)" + separador);
            criacao.Write("Número (Cliente)" + separador);
            criacao.Write("Bairro (Cliente)" + separador);
            criacao.Write("CEP (Cliente)" + separador);
            criacao.Write("Código da Concessionáia" + separador);
            criacao.Write("Filial" + separador);
            criacao.Write("Grupo" + separador);
            criacao.Write("Emissão da NF" + separador);
            criacao.Write("Número da fatura" + separador);
            criacao.Write("Número do Chassis" + separador);
            criacao.Write("Tipo do Módulo de Venda" + separador);
            criacao.Write("Tipo de Venda" + separador);
            criacao.Write("Modelo" + separador);
            criacao.Write("Ano de Fabricação" + separador);
            criacao.Write("Tipo da Fatura Veículos" + separador);
            criacao.Write("Tipo de Produto (Veículo)" + separador);
            // The last caption has no separator after it, matching the row layout, where the final
            // field is also not followed by one.
            criacao.Write("Email (Cliente)");
        }
        /// <summary>
        /// Writes the services header on one line without a newline; the rows supply the line break
        /// before each record.
        /// </summary>
        private void CabecalhoCsvOwnerFeedbackServicos(StreamWriter criacao, string separador)
        {
            criacao.Write("CNPJ/CPF" + separador);
            criacao.Write("Razão Social" + separador);
            criacao.Write("Contato para Oficina" + separador);
            criacao.Write("Celular do Contato" + separador);
            criacao.Write("E-mail do Contato" + separador);
            criacao.Write("Número da OS" + separador);
            criacao.Write("Data do Serviço" + separador);
            criacao.Write("Data do fechamento da OS" + separador);
            criacao.Write("Data da emissão da NF" + separador);
            criacao.Write("Placa do veículo" + separador);
            criacao.Write("Chassi do Veículo" + separador);
            criacao.Write("Tipo de OS" + separador);
            criacao.Write("Tipo de Veiculo" + separador);
            criacao.Write("Modelo do Veículo" + separador);
            criacao.Write("Tipo de Cliente(Local/Passagem)" + separador);
            criacao.Write("Código da concessionária" + separador);
            criacao.Write("Filial(Concessonária)" + separador);
            criacao.Write("Grupo(Concessionária)" + separador);
            criacao.Write("Nome do Consultor" + separador);
            criacao.Write("CPF do Consultor" + separador);
        }

        /// <summary>
        /// Each record is preceded by a newline, so the file ends right after the last field of the
        /// last row, with no trailing line break.
        /// </summary>
        private void LinhasCsvOwnerFeedbackVendas(StreamWriter criacao, string separador, List<ScaPesquisaNpsOwnerFeedbackVendasResult> linhas)
        {
            foreach (ScaPesquisaNpsOwnerFeedbackVendasResult linha in linhas)
            {
                criacao.Write(criacao.NewLine);
                criacao.Write(linha.NomeCliente);
                criacao.Write(separador);
                criacao.Write(linha.CpfCnpj);
                criacao.Write(separador);
                // Phone area code and number are concatenated with nothing between them, the same
                // as in the workbook.
                criacao.Write($"{linha.DddTelefone}{linha.Telefone}");
                criacao.Write(separador);
                criacao.Write(linha.UfCliente);
                criacao.Write(separador);
                criacao.Write(linha.CidadeCliente);
                criacao.Write(separador);
                criacao.Write(linha.Endereco);
                criacao.Write(separador);
                criacao.Write(linha.Numero);
                criacao.Write(separador);
                criacao.Write(linha.Bairro);
                criacao.Write(separador);
                // The object cast gives both branches of the conditional a common type. A zero CEP
                // is written as an empty field; any other value is written through its default
                // text form.
                criacao.Write(linha.Cep == 0 ? "" : (object)linha.Cep);
                criacao.Write(separador);
                criacao.Write(linha.NumeroDn);
                criacao.Write(separador);
                criacao.Write(linha.NomeRevenda);
                criacao.Write(separador);
                criacao.Write(linha.NomeEmpresa);
                criacao.Write(separador);
                criacao.Write(linha.DataNotaFiscal.ToString(formatoDataDiaMesAno));
                criacao.Write(separador);
                // A zero invoice number is written as an empty field, following the same pattern
                // as the CEP.
                criacao.Write(linha.NumeroTitulo == 0 ? "" : (object)linha.NumeroTitulo);
                criacao.Write(separador);
                criacao.Write(linha.Chassis);
                criacao.Write(separador);
                criacao.Write(linha.TipoModuloVenda);
                criacao.Write(separador);
                criacao.Write(linha.TipoVenda);
                criacao.Write(separador);
                criacao.Write(linha.ModeloVeiculo);
                criacao.Write(separador);
                // A zero manufacturing year is written as an empty field.
                criacao.Write(linha.AnoFabricacao == 0 ? "" : (object)linha.AnoFabricacao);
                criacao.Write(separador);
                criacao.Write(linha.TipoFaturaVeiculos);
                criacao.Write(separador);
                criacao.Write(linha.TipoProdutoVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.EmailCliente);
            }
        }
        /// <summary>
        /// Every record is preceded by a newline, mirroring the sales writer, so the header written
        /// just before stays on line one.
        /// </summary>
        private void LinhasCsvOwnerFeedbackServicos(StreamWriter criacao, string separador, List<ScaPesquisaNpsOwnerFeedbackServicosResult> linhas)
        {
            foreach (ScaPesquisaNpsOwnerFeedbackServicosResult linha in linhas)
            {
                criacao.Write(criacao.NewLine);
                criacao.Write(linha.CpfCnpj);
                criacao.Write(separador);
                criacao.Write(linha.NomeCliente);
                criacao.Write(separador);
                criacao.Write(linha.ContatoOficina);
                criacao.Write(separador);
                criacao.Write(linha.CelularContato);
                criacao.Write(separador);
                criacao.Write(linha.EmailContato);
                criacao.Write(separador);
                criacao.Write(linha.NumeroOs);
                criacao.Write(separador);
                criacao.Write(linha.DataServico.ToString(formatoDataDiaMesAno));
                criacao.Write(separador);
                criacao.Write(linha.DataFechamento.ToString(formatoDataDiaMesAno));
                criacao.Write(separador);
                criacao.Write(linha.DataNotaFiscal.ToString(formatoDataDiaMesAno));
                criacao.Write(separador);
                criacao.Write(linha.Placa);
                criacao.Write(separador);
                criacao.Write(linha.Chassis);
                criacao.Write(separador);
                criacao.Write(linha.TipoOs);
                criacao.Write(separador);
                criacao.Write(linha.TipoVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.ModeloVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.TipoCliente);
                criacao.Write(separador);
                criacao.Write(linha.CodigoConcessionaria);
                criacao.Write(separador);
                criacao.Write(linha.FilialConcessionaria);
                criacao.Write(separador);
                criacao.Write(linha.GrupoConcessionaria);
                criacao.Write(separador);
                criacao.Write(linha.NomeConsultor);
                criacao.Write(separador);
                criacao.Write(linha.CpfConsultor);
            }
        }
        /// <summary>
        /// L counts the rows already written. A newline goes only before the second and later rows,
        /// so the header-less file has no blank first line and no trailing line break.
        /// </summary>
        private void LinhasCsvDriverFeedback(StreamWriter criacao, string separador, List<ScaPesquisaNpsDriverFeedbackResult> linhas)
        {
            int L = 0;
            foreach (ScaPesquisaNpsDriverFeedbackResult linha in linhas)
            {
                if (L > 0)
                {
                    criacao.Write(criacao.NewLine);
                }
                criacao.Write(linha.SiglaBrasil);
                criacao.Write(separador);
                // The DN is padded to three digits here, the same as in the workbook column.
                criacao.Write(linha.NumeroDn.PadLeft(3, '0'));
                criacao.Write(separador);
                criacao.Write(linha.Contato);
                criacao.Write(separador);
                criacao.Write(linha.Email);
                criacao.Write(separador);
                criacao.Write(linha.NomeMotorista);
                criacao.Write(separador);
                criacao.Write(linha.Cnpj);
                criacao.Write(separador);
                criacao.Write(linha.NomeCliente);
                criacao.Write(separador);
                criacao.Write(linha.ModeloVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.Placa);
                criacao.Write(separador);
                // The closing date is written in yyyyMMdd form here and again a few fields later,
                // matching the two identical columns of the workbook.
                criacao.Write(linha.DataFechamento.ToString(formatoDataAnoMesDia));
                criacao.Write(separador);
                criacao.Write(linha.Idioma);
                criacao.Write(separador);
                criacao.Write(linha.NomeRevenda);
                criacao.Write(separador);
                criacao.Write(linha.NomeEmpresa);
                criacao.Write(separador);
                criacao.Write(linha.Cpf);
                criacao.Write(separador);
                criacao.Write(linha.DataFechamento.ToString(formatoDataAnoMesDia));
                criacao.Write(separador);
                criacao.Write(linha.TipoCliente);
                criacao.Write(separador);
                criacao.Write(linha.TipoOs);
                criacao.Write(separador);
                criacao.Write(linha.TipoProdutoVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.DocumentoConsultor);
                criacao.Write(separador);
                criacao.Write(linha.NomeConsultor);
                criacao.Write(separador);
                criacao.Write(linha.MotivoAusencia);
                L += 1;
            }
        }
        #endregion

        #region Regras transferência SFTP

        /// <summary>
        /// Builds the upload request from the sales settings of the parameter record. The password
        /// is fetched by a separate call for the record's company and dealer. DiretorioArquivo is
        /// the same folder the CSV was written to, so both settings must point to one place.
        /// </summary>
        private void EnviaArquivoSftpOwnerFeedbackVendas(ScaParametroModel parametros, string nomeArquivo)
        {
            var dadosParametrosSFTP = new ScaArquivoSftpRequest
            {
                Host = parametros.NpsOfVendasHost,
                Porta = parametros.NpsOfVendasPorta.Value,
                Usuario = parametros.NpsOfVendasUsuario,
                Senha = this.scaParametroService.ObterSenhaSftpNpsOfVendas(parametros.Empresa, parametros.Revenda),
                DiretorioNoSftp = parametros.NpsOfVendasDiretorioSftp,
                DiretorioArquivo = parametros.NpsOfVendasDiretorio,
                NomeArquivo = nomeArquivo,
            };
            this.scaArquivoService.EnviaSftp(dadosParametrosSFTP);
        }
        /// <summary>
        /// Same upload flow as the sales version, but it uses the services host, user, folders and
        /// password lookup.
        /// </summary>
        private void EnviaArquivoSftpOwnerFeedbackServicos(ScaParametroModel parametros, string nomeArquivo)
        {
            var dadosParametrosSFTP = new ScaArquivoSftpRequest
            {
                Host = parametros.NpsOfServicosHost,
                Porta = parametros.NpsOfServicosPorta.Value,
                Usuario = parametros.NpsOfServicosUsuario,
                Senha = this.scaParametroService.ObterSenhaSftpNpsOfServicos(parametros.Empresa, parametros.Revenda),
                DiretorioNoSftp = parametros.NpsOfServicosDiretorioSftp,
                DiretorioArquivo = parametros.NpsOfServicosDiretorio,
                NomeArquivo = nomeArquivo,
            };
            this.scaArquivoService.EnviaSftp(dadosParametrosSFTP);
        }
        /// <summary>
        /// Same upload flow as the sales version, but it uses the driver-feedback host, user,
        /// folders and password lookup.
        /// </summary>
        private void EnviaArquivoSftpDriverFeedback(ScaParametroModel parametros, string nomeArquivo)
        {
            var dadosParametrosSFTP = new ScaArquivoSftpRequest
            {
                Host = parametros.NpsDfHost,
                Porta = parametros.NpsDfPorta.Value,
                Usuario = parametros.NpsDfUsuario,
                Senha = this.scaParametroService.ObterSenhaSftpNpsDf(parametros.Empresa, parametros.Revenda),
                DiretorioNoSftp = parametros.NpsDfDiretorioSftp,
                DiretorioArquivo = parametros.NpsDfDiretorio,
                NomeArquivo = nomeArquivo,
            };
            this.scaArquivoService.EnviaSftp(dadosParametrosSFTP);
        }
        /// <summary>
        /// Sets the filter dates from the schedule's period code and frequency. It always ends by
        /// moving the start to its first hour and the end to its last hour through the PrimeiraHora
        /// and UltimaHora extensions.
        /// </summary>
        private void MontaPeriodo(string periodoAgenda, char frequencia, ref ScaPesquisaNpsRequest filtros)
        {
            var dataAtual = DateTime.Now;
            var dataFim = DateTime.Now;
            // The end date defaults to now, and only the branches below replace it.
            filtros.DataFim = dataFim;
            if (periodoAgenda == "AC" || periodoAgenda == "AD")
            {
                // For the AC and AD codes, the start comes from PrimeiroDiaMesAno applied to
                // today, and the end stays at now.
                filtros.DataInicio = dataAtual.PrimeiroDiaMesAno();
            }
            else if (periodoAgenda == "AM")
            {
                filtros.DataInicio = dataAtual.PrimeiroDiaMesAno();
                // The AM code uses the same start as AC and AD, but its end is taken from
                // UltimoDia applied to today.
                filtros.DataFim = dataFim.UltimoDia();
            }
            else if (periodoAgenda == "AU")
            {
                if (frequencia == 'S')
                {
                    // DayOfWeek counts Sunday as 0 through Saturday as 6, so subtracting it lands
                    // on the most recent Sunday, or today if today is Sunday. The start is six
                    // days before that Sunday. For example, on a Wednesday (3) the range runs from
                    // Monday of the previous week through the Sunday three days ago.
                    filtros.DataFim = dataFim.AddDays(-(int)dataAtual.DayOfWeek);
                    filtros.DataInicio = filtros.DataFim.AddDays(-6);
                }
                else
                {
                    // For AU with any other frequency, the range runs from now to now. After
                    // normalisation it covers the whole current day.
                    filtros.DataInicio = dataAtual;
                }
            }
            else if (periodoAgenda == "MD" || periodoAgenda == "ME")
            {
                // For the MD and ME codes, the start comes from PrimeiroDia and the end from
                // UltimoDia, both applied to today.
                filtros.DataInicio = dataAtual.PrimeiroDia();
                filtros.DataFim = dataFim.UltimoDia();
            }
            
            // Any unrecognised period code leaves DataInicio as the request already held it. Only
            // the hour normalisation is then applied.
            filtros.DataInicio = filtros.DataInicio.PrimeiraHora();
            filtros.DataFim = filtros.DataFim.UltimaHora();
        }

        #endregion
    }
}
