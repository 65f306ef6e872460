/*
 * Builds a service-scheduling report for one Empresa/Revenda pair and date range as an .xlsx file
 * and, when EnviarFtp is set, as a semicolon-separated CSV that is sent by FTP.
 * ExeGeraRelBiAgeServicos is the scheduled entry point: it reads a stored JSON configuration,
 * builds a ScaRelBiRequest and calls GeraRelBiAgeServicos. That method checks the period, loads
 * the FTP parameters, queries the records into the DadosAnexo field, writes the spreadsheet to the
 * send directory and, in the FTP case, writes, sends and moves the CSV. The CSV writers read
 * DadosAnexo, so GeraRelBiAgeServicos must fill it before they run, while the spreadsheet builder
 * runs its own query. Both formats carry the same 62 fields with matching blank and clamping
 * rules.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.ExceptionManager;
using Renci.SshNet;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using static MelveLin.Utils.BeltaroUtilsComponentes;
using MelveLin.Fabrica.VW;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulos;
using System.Collections.Concurrent;
using System.Text.Json;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// An instance keeps the result of the last query in DadosAnexo between GeraRelBiAgeServicos
    /// and the CSV writers, so one instance should not run two reports at the same time.
    /// </summary>
    public class ScaRelBiAgeServicosService : BaseModulo
    {
        /// <summary>
        /// Used only to fetch the FTP password; parameter records are loaded through new
        /// ScaParametroService instances in GeraRelBiAgeServicos and GeraArquivoCSV.
        /// </summary>
        private readonly ScaParametroService scaParametroService = new ScaParametroService();
        /// <summary>
        /// Supplies the scheduling entries that ExeGeraRelBiAgeServicos reads.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo();
        /// <summary>
        /// Null until GeraRelBiAgeServicos assigns it and replaced on every run; LinhasCSV iterates
        /// it.
        /// </summary>
        private List<ScaRelBiAgeServicosResult> DadosAnexo;

        /// <summary>
        /// Only the first entry that ObterAgendamentos returns for menu and contador is used.
        /// Returns false without generating anything when ValidaDiretorio rejects that entry's
        /// Empresa and Revenda. Returns true after a run without errors, including a run that finds
        /// no records, because GeraRelBiAgeServicos then returns a message instead of throwing.
        /// </summary>
        public bool ExeGeraRelBiAgeServicos(int menu, int contador)
        {
            var confAgenda = agendamentoModulo.ObterAgendamentos(menu, contador)[0];

            if (arquivoService.ValidaDiretorio(confAgenda.Empresa, confAgenda.Revenda))
            {
                // Configuracao holds UTF-8 JSON bytes, decoded into a nongeneric dictionary read
                // by key. This parsing and the conversions below sit outside the try, so a bad or
                // missing value raises its own exception rather than the 412 wrapper.
                var conf = JsonConvert.DeserializeObject<IDictionary>((Encoding.UTF8.GetString(confAgenda.Configuracao)));

                // Scheduled runs always set EnviarFtp, so they always take the CSV-and-FTP branch
                // of GeraRelBiAgeServicos.
                var filtro = new ScaRelBiRequest()
                {
                    Empresa = int.Parse(conf["Empresa"].ToString()),
                    Revenda = int.Parse(conf["Revenda"].ToString()),
                    DtaInicio = Convert.ToDateTime(conf["DtaInicio"] ?? ""),
                    DtaFim = Convert.ToDateTime(conf["DtaFim"] ?? ""),
                    EnviarFtp = true,
                };

                // Any failure during generation, including the 500-status exceptions
                // GeraRelBiAgeServicos throws, is rewrapped here with status 412 and another
                // message prefix.
                try
                {
                    GeraRelBiAgeServicos(filtro);
                }
                catch (Exception e)
                {
                    throw new BeltaroException("Ocorreu um erro ao executar a geração do relatório Agendamento Servicos: " + e.Message, statusCode: 412);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a message for the user. Throws BeltaroException with status 412 for an invalid
        /// period and with status 500 for any failure after the parameters are loaded. Writes the
        /// .xlsx in every run that finds records, and the CSV only when EnviarFtp is set.
        /// </summary>
        public string GeraRelBiAgeServicos(ScaRelBiRequest filtro)
        {
            // Only the date parts are compared, so a start and an end on the same day pass
            // whatever their times.
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
            {
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", statusCode: 412);
            }

            // Counted in whole days: an end exactly 365 days after the start passes and 366 days
            // is rejected, so a full calendar year that contains a 29 February is refused.
            var timeSpan = filtro.DtaFim.Date - filtro.DtaInicio.Date;
            
            if (timeSpan.TotalDays > 365)
            {
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", statusCode: 412);
            }
            

            // These checks sit before the try, so their exceptions reach the caller with status
            // 412 unchanged. The parameter record gives the send and files directories and is
            // handed to EnviarArquivoFTP.
            var pModel = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });

            // The stored password field is replaced by what DeCript returns for ObterSenhaFtpBi,
            // before pModel goes to EnviarArquivoFTP.
            pModel.BiFtpSenha = BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda));
            
            // The name comes from the current date as COV_Agendamento_dd-MM-yyyy.csv. Every run on
            // the same day uses the same name, and the CSV writer overwrites, so a later run
            // replaces the earlier file.
            var arquivoNome = "COV_Agendamento_" + DateTime.Now.ToString("dd-MM-yyyy") + ".csv";
            string mensagem;
            string caminhoArquivo;
            try
            {
                // Kept in the field because LinhasCSV reads the records from there rather than
                // from a parameter.
                DadosAnexo = new ScaRelBiAgeServicosModulo().ObterDadosRelBiAgeServicos(filtro);
                
                // With no records, no file is written and nothing is sent; the caller gets only
                // this message.
                if (DadosAnexo.Count == 0)
                {
                    mensagem = "Nenhum registro encontrado com este Filtro";
                    return mensagem;
                }
                
                // GeraPlanilhaExcel queries ObterDadosRelBiAgeServicos again, so the spreadsheet
                // comes from a second query and not from DadosAnexo.
                var gerarPlanilha = GeraPlanilhaExcel(filtro);

                // The spreadsheet is always written to the send directory, whether or not FTP is
                // used; WriteAllBytes replaces an existing file of that name.
                caminhoArquivo = pModel.BiFtpDiretorioEnvio + "\\" + gerarPlanilha.nomeArquivo;
                SalvarArquivo(gerarPlanilha.arquivoExcel, caminhoArquivo);

                if (filtro.EnviarFtp)
                {
                    try
                    {
                        // caminhoArquivo is reassigned to the CSV name in the send directory, so
                        // in this branch the xlsx path is no longer used.
                        string arquivoMover = pModel.BiFtpDiretorioArquivos + "\\" + arquivoNome;
                        caminhoArquivo = pModel.BiFtpDiretorioEnvio + "\\" + arquivoNome;
                        
                        // GeraArquivoCSV writes the CSV into BiFtpDiretorioArquivos.
                        // EnviarArquivoFTP receives only the bare file name together with pModel.
                        GeraArquivoCSV(filtro, arquivoNome);
                        arquivoService.EnviarArquivoFTP(arquivoNome, pModel);

                        // When a CSV of this name is present in the send directory, it replaces
                        // the copy in the files directory.
                        if (File.Exists(caminhoArquivo))
                        {
                            // The delete is needed because File.Move(string, string) throws
                            // IOException when the destination already exists.
                            if (File.Exists(arquivoMover))
                            {
                                File.Delete(arquivoMover);
                            }
                            File.Move(caminhoArquivo, arquivoMover);
                        }

                        // The line break and the run of spaces from the source line become part of
                        // the returned message.
                        mensagem = $"Arquivo {arquivoNome} enviado via FTP com sucesso. \n                                    Disponível em {arquivoMover}";
                    }
                    catch (Exception e)
                    {
                        // The outer catch wraps this exception again, so the caller sees both
                        // message prefixes, and status 500.
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + e.Message, statusCode: 500);
                    }
                }
                else
                {
                    // Here caminhoArquivo still holds the xlsx path in the send directory, set
                    // above.
                    mensagem = $"Arquivo {gerarPlanilha.nomeArquivo} gerado com sucesso. \n                                     Disponível em {caminhoArquivo}";
                }

                return mensagem;
            }
            catch (Exception e)
            {
                // Catches everything thrown inside the try, including the FTP wrapper, and adds
                // this prefix with status 500.
                throw new BeltaroException("Não foi Possivel gerar o arquivo: " + e.Message, statusCode: 500);
            }
        }

        /// <summary>
        /// The initializer runs at construction, so the instance exists for both public methods
        /// even though it is declared below them. It provides ValidaDiretorio and EnviarArquivoFTP.
        /// </summary>
        private ScaArquivoService arquivoService { get; set; } = new ScaArquivoService();

        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            // Creates the file or overwrites an existing one; the directory must already exist.
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        /// <summary>
        /// Precondition: DadosAnexo must already be filled, since LinhasCSV iterates it. Loads the
        /// parameter record again only to find BiFtpDiretorioArquivos, then writes the header line
        /// followed by one line per record.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiRequest filtros, string nomeArquivoCSV)
        {
            string separador = ";";
            var pModel = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtros.Empresa, Revenda = filtros.Revenda });
            // append false truncates an existing file of the same name.
            var criacao = new StreamWriter(pModel.BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV, false);

            CabecalhoCSV(criacao, separador);
            LinhasCSV(criacao, separador);

            // Flush pushes buffered text to disk; Close releases the file handle so the file can
            // be sent and moved afterwards.
            criacao.Flush();
            criacao.Close();
        }

        /// <summary>
        /// Pairs the spreadsheet bytes with a file name built the same way as the CSV name but
        /// ending in .xlsx.
        /// </summary>
        public MelveLin.Utils.Excel.RetornaPlanilhaExcel GeraPlanilhaExcel(ScaRelBiRequest filtros)
        {
            var nomeArquivo = "COV_Agendamento_" + DateTime.Now.ToString("dd-MM-yyyy") + ".xlsx";
            var carregarPlanilhaExcel = new MelveLin.Utils.Excel.CarregaPlanilhaExcel();

            return new MelveLin.Utils.Excel.RetornaPlanilhaExcel
            {
                nomeArquivo = nomeArquivo,
                arquivoExcel = carregarPlanilhaExcel.GerarArquivo(GerarPlanilha(filtros)),
            };
        }

        private PlanilhaExcel GerarPlanilha(ScaRelBiRequest filtros)
        {
            // This query is independent of DadosAnexo. A null result gives a sheet with only the
            // header row.
            var dadosRelatorio = new ScaRelBiAgeServicosModulo().ObterDadosRelBiAgeServicos(filtros);
            var celulas = new List<InformacaoPlanilha>();

            CabecalhoColunas(ref celulas);
            if (dadosRelatorio != null)
            {
                Linhas(ref celulas, dadosRelatorio);
            }

            // The sheet name uses ddMMyyyy without dashes, unlike the file names.
            return new PlanilhaExcel(ExcelFileExtension.xlsx, new PlanilhaModel("COV_Agendamento_" + DateTime.Now.ToString("ddMMyyyy"), celulas));
        }

        /// <summary>
        /// Writes 62 column names separated by the separator, with no separator after the last one
        /// and no line break, because each data line starts with its own break. A few names differ
        /// in case from the spreadsheet headers, such as Dealer_Id against Dealer_ID.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Dealer_Id");
            criacao.Write(separador);
            criacao.Write("Data_Base");
            criacao.Write(separador);
            criacao.Write("Data_agendamento");
            criacao.Write(separador);
            criacao.Write("Horario");
            criacao.Write(separador);
            criacao.Write("Data_Criacao_Agendamento");
            criacao.Write(separador);
            criacao.Write("Dif_Dias_Reg_Data_Agend");
            criacao.Write(separador);
            criacao.Write("Data_Chegada_Motorista");
            criacao.Write(separador);
            criacao.Write("Hora_Chegada_Motorista");
            criacao.Write(separador);
            criacao.Write("Hora_Abertura_OS");
            criacao.Write(separador);
            criacao.Write("Box");
            criacao.Write(separador);
            criacao.Write("Mecanico");
            criacao.Write(separador);
            criacao.Write("Consultor");
            criacao.Write(separador);
            criacao.Write("Placa");
            criacao.Write(separador);
            criacao.Write("Chassi");
            criacao.Write(separador);
            criacao.Write("Modelo");
            criacao.Write(separador);
            criacao.Write("Cliente");
            criacao.Write(separador);
            criacao.Write("Tipo_do_Cliente");
            criacao.Write(separador);
            criacao.Write("Servico");
            criacao.Write(separador);
            criacao.Write("Duracao");
            criacao.Write(separador);
            criacao.Write("Inicio_Servico");
            criacao.Write(separador);
            criacao.Write("Termino_Servico");
            criacao.Write(separador);
            criacao.Write("Orcamento");
            criacao.Write(separador);
            criacao.Write("OS");
            criacao.Write(separador);
            criacao.Write("Situacao_OS");
            criacao.Write(separador);
            criacao.Write("Tipo_OS");
            criacao.Write(separador);
            criacao.Write("Status_OS");
            criacao.Write(separador);
            criacao.Write("Data_Abertura_OS");
            criacao.Write(separador);
            criacao.Write("Data_Fechamento_OS");
            criacao.Write(separador);
            criacao.Write("Km");
            criacao.Write(separador);
            criacao.Write("Responsavel");
            criacao.Write(separador);
            criacao.Write("Motorista");
            criacao.Write(separador);
            criacao.Write("Faturamento_Pecas");
            criacao.Write(separador);
            criacao.Write("Faturamento_MO");
            criacao.Write(separador);
            criacao.Write("Motivo_Cancelamento");
            criacao.Write(separador);
            criacao.Write("Nao_Compareceu");
            criacao.Write(separador);
            criacao.Write("Nao_Autorizou_Servico");
            criacao.Write(separador);
            criacao.Write("Chegou_Antes_Horario");
            criacao.Write(separador);
            criacao.Write("Atraso_Ate_30_Minutos");
            criacao.Write(separador);
            criacao.Write("Atraso_Mais_30_Minutos");
            criacao.Write(separador);
            criacao.Write("Dif_Abertura_OS_H_Agendado");
            criacao.Write(separador);
            criacao.Write("Atraso_Medio_Agendamento");
            criacao.Write(separador);
            criacao.Write("Abertura_OS_Inicio_Servico");
            criacao.Write(separador);
            criacao.Write("Servico_Atraso_Mais_30_Minutos");
            criacao.Write(separador);
            criacao.Write("Reclamacoes");
            criacao.Write(separador);
            criacao.Write("Situacao_Credito");
            criacao.Write(separador);
            criacao.Write("Reserva_Pecas");
            criacao.Write(separador);
            criacao.Write("Planejamento");
            criacao.Write(separador);
            criacao.Write("ID_Agendamento");
            criacao.Write(separador);
            criacao.Write("Produto");
            criacao.Write(separador);
            criacao.Write("Locacao");
            criacao.Write(separador);
            criacao.Write("EP");
            criacao.Write(separador);
            criacao.Write("Estoque_Disponivel");
            criacao.Write(separador);
            criacao.Write("Orcado");
            criacao.Write(separador);
            criacao.Write("Reservado");
            criacao.Write(separador);
            criacao.Write("Solicitado");
            criacao.Write(separador);
            criacao.Write("Quantidade_Item");
            criacao.Write(separador);
            criacao.Write("Marca");
            criacao.Write(separador);
            criacao.Write("Agrupamento");
            criacao.Write(separador);
            criacao.Write("Descricao");
            criacao.Write(separador);
            criacao.Write("Linha");
            criacao.Write(separador);
            criacao.Write("Dif_criacao_agend_inicio_servico");
            criacao.Write(separador);
            criacao.Write("Usuario_Criacao_Agendamento");
        }

        /// <summary>
        /// Writes the fields in the same order as CabecalhoCSV. A null DadosAnexo makes the foreach
        /// throw; an empty list leaves only the header.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach (ScaRelBiAgeServicosResult item in DadosAnexo)
            {
                // The break goes before each record, so the file has no trailing line break.
                criacao.Write(criacao.NewLine);
                // Leading zeros are removed: "000123" becomes "123", and an all-zero id becomes
                // empty.
                criacao.Write(item.DealerId.TrimStart('0'));
                criacao.Write(separador);
                // "d" is the current culture's short date pattern, so the text depends on the
                // culture the process runs under.
                var DateBaseValor = item.DateBase.ToString("d");
                criacao.Write(DateBaseValor);
                criacao.Write(separador);
                // DtaAgendamento is nullable. Both null and DateTime.MinValue give an empty field,
                // because null?.ToString yields null, which Write prints as nothing.
                var DtaAgendemantoValor = item.DtaAgendamento != DateTime.MinValue ? item.DtaAgendamento?.ToString("d") : "";
                criacao.Write(DtaAgendemantoValor);
                criacao.Write(separador);
                // The escaped colon is literal, so 14:05 always prints with a colon, in 24-hour
                // form.
                var HorarioValor = item.Horario != DateTime.MinValue ? item.Horario.ToString("HH\\:mm") : "";
                criacao.Write(HorarioValor);
                criacao.Write(separador);
                // In this custom pattern the unescaped "/" and ":" are the culture's date and time
                // separators.
                var DataCriacaoAgendamento = item.DataCriacaoAgendamento != DateTime.MinValue ? item.DataCriacaoAgendamento.ToString("dd/MM/yyyy - HH:mm") : "";
                criacao.Write(DataCriacaoAgendamento);
                criacao.Write(separador);
                // The day difference is written only when a scheduling date exists.
                if (item.DtaAgendamento == null)
                {
                    criacao.Write("");
                }
                else
                {
                    criacao.Write(item.DifDias);
                }
                criacao.Write(separador);
                var DtaChegadaMotoristValor = item.DtaChegadaMotorista != DateTime.MinValue ? item.DtaChegadaMotorista.ToString("d") : "";
                criacao.Write(DtaChegadaMotoristValor);
                criacao.Write(separador);
                var HoraChegadaMotoristValor = item.HoraChegadaMotorista != DateTime.MinValue ? item.HoraChegadaMotorista.ToString("HH\\:mm") : "";
                criacao.Write(HoraChegadaMotoristValor);
                criacao.Write(separador);
                // A missing opening time writes a single space, where the other missing dates
                // write an empty field.
                var HoraAberturaOs = item.HoraAberturaOS != DateTime.MinValue ? item.HoraAberturaOS.ToString("HH\\:mm") : " ";
                criacao.Write(HoraAberturaOs);
                criacao.Write(separador);
                criacao.Write(item.Box);
                criacao.Write(separador);
                criacao.Write(item.Mecanico);
                criacao.Write(separador);
                criacao.Write(item.Consultor);
                criacao.Write(separador);
                criacao.Write(item.Placa);
                criacao.Write(separador);
                // Only the last 7 characters of the chassis are kept. A chassis shorter than 7
                // characters is written whole.
                criacao.Write(item.Chassi.Substring(Math.Max(0, item.Chassi.Length - 7)));
                criacao.Write(separador);
                criacao.Write(item.Modelo);
                criacao.Write(separador);
                criacao.Write(item.Cliente);
                criacao.Write(separador);
                criacao.Write(item.TipoDoCliente);
                criacao.Write(separador);
                criacao.Write(item.Servico);
                criacao.Write(separador);
                // One decimal with a comma, whatever the culture: 1.5 gives "1,5 H" and 2 gives
                // "2,0 H". The comma does not clash with the ";" separator.
                criacao.Write(item.Duracao.ToString("0.0").Replace('.', ',') + " H");
                criacao.Write(separador);
                var InicioServicoValor = item.InicioServico != DateTime.MinValue ? item.InicioServico.ToString("d") : "";
                criacao.Write(InicioServicoValor);
                criacao.Write(separador);
                var TerminoServicoValor = item.TerminoServico != DateTime.MinValue ? item.TerminoServico.ToString("d") : "";
                criacao.Write(TerminoServicoValor);
                criacao.Write(separador);
                criacao.Write(item.Orcamento);
                criacao.Write(separador);
                criacao.Write(item.NroOS);
                criacao.Write(separador);
                criacao.Write(item.StatusOS);
                criacao.Write(separador);
                criacao.Write(item.TipoOS);
                criacao.Write(separador);
                criacao.Write(item.StatusOSZ);
                criacao.Write(separador);
                var DtaEmissao = item.DtaEmissao != DateTime.MinValue ? item.DtaEmissao.ToString("d") : "";
                criacao.Write(DtaEmissao);
                criacao.Write(separador);
                // The closing date is written only for an exact, case-sensitive "Fechada"; any
                // other status leaves the field empty even when the date is set.
                if (item.StatusOS == "Fechada")
                {
                    var DtaEncerramento = item.DtaEncerramento != DateTime.MinValue ? item.DtaEncerramento.ToString("d") : "";
                    criacao.Write(DtaEncerramento);
                }
                else
                {
                    criacao.Write("");
                }
                criacao.Write(separador);
                criacao.Write(item.Km);
                criacao.Write(separador);
                criacao.Write(item.AVDD);
                criacao.Write(separador);
                criacao.Write(item.NomeMotorista);
                criacao.Write(separador);
                criacao.Write(item.FaturamentoPeca);
                criacao.Write(separador);
                criacao.Write(item.FaturamentoMO);
                criacao.Write(separador);
                criacao.Write(item.MotivoCancelamento);
                criacao.Write(separador);
                criacao.Write(item.NaoCompareceu);
                criacao.Write(separador);
                criacao.Write(item.NaoAutorizouServico);
                criacao.Write(separador);
                criacao.Write(item.ChegouAntesHorario);
                criacao.Write(separador);
                criacao.Write(item.AtrasoAteTrintaMinutos);
                criacao.Write(separador);
                criacao.Write(item.AtrasoMaisTrintaMinutos);
                criacao.Write(separador);
                // Equals(null) on a nullable DateTime is true when it has no value. Each branch
                // writes its own four separators, so fields 40 to 43 keep their positions either
                // way.
                if (item.DtaAgendamento.Equals(null))
                {
                    criacao.Write("");
                    criacao.Write(separador);
                    criacao.Write("");
                    criacao.Write(separador);
                    criacao.Write("");
                    criacao.Write(separador);
                    criacao.Write("");
                    criacao.Write(separador);
                }
                else
                {
                    // Negative hour differences are clamped: -2 is written as "0" and 3 as "3".
                    if (item.DifHorasAberturaOSEAgendado < 0)
                    {
                        criacao.Write("0");
                        criacao.Write(separador);
                    }
                    else
                    {
                        criacao.Write(item.DifHorasAberturaOSEAgendado);
                        criacao.Write(separador);
                    }
                    criacao.Write(item.AtrasoMedioAgendamento);
                    criacao.Write(separador);
                    criacao.Write(item.AberturaOSInicioServico);
                    criacao.Write(separador);
                    criacao.Write(item.ServicoAtrasoMaisTrintaMinutos);
                    criacao.Write(separador);
                }
                criacao.Write(item.Reclamacoes);
                criacao.Write(separador);
                criacao.Write(item.SituacaoCredito);
                criacao.Write(separador);
                // Math.Round rounds halves to even before the cast: 2.5 becomes 2 and 3.5 becomes
                // 4. The same applies to EstoqueDisponivel and QuantidadeItem below.
                criacao.Write((int)Math.Round(item.ReservaPecas));
                criacao.Write(separador);
                criacao.Write(item.Planejamento);
                criacao.Write(separador);
                // ContatoOA fills the ID_Agendamento column.
                criacao.Write(item.ContatoOA);
                criacao.Write(separador);
                criacao.Write(item.Produto.TrimStart('0'));
                criacao.Write(separador);
                criacao.Write(item.Locacao);
                criacao.Write(separador);
                criacao.Write(item.EP);
                criacao.Write(separador);
                criacao.Write((int)Math.Round(item.EstoqueDisponivel));
                criacao.Write(separador);
                criacao.Write(item.Orcado);
                criacao.Write(separador);
                criacao.Write(item.Reservado);
                criacao.Write(separador);
                criacao.Write(item.Solicitado);
                criacao.Write(separador);
                criacao.Write((int)Math.Round(item.QuantidadeItem));
                criacao.Write(separador);
                criacao.Write(item.Marca);
                criacao.Write(separador);
                criacao.Write(item.Agrupamento);
                criacao.Write(separador);
                criacao.Write(item.DescricaoItem);
                criacao.Write(separador);
                criacao.Write(item.Linha);
                criacao.Write(separador);
                criacao.Write(item.DifCriacaoAgendInicioServico);
                criacao.Write(separador);
                // The last field has no separator after it, matching the header.
                criacao.Write(item.UsuarioCriacaoAgendamento);
            }
        }

        /// <summary>
        /// Fills row 1 with columns counted from 1. Columns 52 and 53 get no cell, so two empty
        /// columns sit between EP and Estoque_Disponivel. From column 54 on, a spreadsheet column
        /// is the CSV field position plus two.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> celulas)
        {
            int indexLinha = 1;
            celulas.Add(new InformacaoPlanilha(indexLinha, 1, ExcelStyle.Border, "Dealer_ID", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 2, ExcelStyle.Border, "Data_Base", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 3, ExcelStyle.Border, "Data_Agendamento", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 4, ExcelStyle.Border, "Horario", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 5, ExcelStyle.Border, "Data_Criacao_Agendamento", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 6, ExcelStyle.Border, "Dif_Dias_Reg_Data_Agend", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 7, ExcelStyle.Border, "Data_Chegada_Motorista", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 8, ExcelStyle.Border, "Hora_Chegada_Motorista", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 9, ExcelStyle.Border, "Hora_Abertura_OS", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 10, ExcelStyle.Border, "Box", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 11, ExcelStyle.Border, "Mecanico", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 12, ExcelStyle.Border, "Consultor", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 13, ExcelStyle.Border, "Placa", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 14, ExcelStyle.Border, "Chassi", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 15, ExcelStyle.Border, "Modelo", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 16, ExcelStyle.Border, "Cliente", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 17, ExcelStyle.Border, "Tipo_do_Cliente", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 18, ExcelStyle.Border, "Servico", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 19, ExcelStyle.Border, "Duracao", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 20, ExcelStyle.Border, "Inicio_Servico", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 21, ExcelStyle.Border, "Termino_Servico", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 22, ExcelStyle.Border, "Orcamento", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 23, ExcelStyle.Border, "OS", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 24, ExcelStyle.Border, "Situacao_OS", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 25, ExcelStyle.Border, "Tipo_OS", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 26, ExcelStyle.Border, "Status_OS", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 27, ExcelStyle.Border, "Data_Abertura_OS", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 28, ExcelStyle.Border, "Data_Fechamento_OS", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 29, ExcelStyle.Border, "Km", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 30, ExcelStyle.Border, "Responsavel", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 31, ExcelStyle.Border, "Motorista", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 32, ExcelStyle.Border, "Faturamento_Pecas", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 33, ExcelStyle.Border, "Faturamento_MO", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 34, ExcelStyle.Border, "Motivo_Cancelamento", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 35, ExcelStyle.Border, "Nao_Compareceu", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 36, ExcelStyle.Border, "Nao_Autorizou_Servico", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 37, ExcelStyle.Border, "Chegou_Antes_Horario", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 38, ExcelStyle.Border, "Atraso_Ate_30_Minutos", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 39, ExcelStyle.Border, "Atraso_Mais_30_Minutos", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 40, ExcelStyle.Border, "Dif_Abertura_OS_H_Agendado", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 41, ExcelStyle.Border, "Atraso_Medio_Agendamento", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 42, ExcelStyle.Border, "Abertura_OS_Inicio_Servico", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 43, ExcelStyle.Border, "Servico_Atraso_Mais_30_Minutos", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 44, ExcelStyle.Border, "Reclamacoes", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 45, ExcelStyle.Border, "Situacao_Credito", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 46, ExcelStyle.Border, "Reserva_Pecas", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 47, ExcelStyle.Border, "Planejamento", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 48, ExcelStyle.Border, "ID_Agendamento", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 49, ExcelStyle.Border, "Produto", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 50, ExcelStyle.Border, "Locacao", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 51, ExcelStyle.Border, "EP", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 54, ExcelStyle.Border, "Estoque_Disponivel", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 55, ExcelStyle.Border, "Orcado", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 56, ExcelStyle.Border, "Reservado", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 57, ExcelStyle.Border, "Solicitado", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 58, ExcelStyle.Border, "Quantidade_Item", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 59, ExcelStyle.Border, "Marca", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 60, ExcelStyle.Border, "Agrupamento", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 61, ExcelStyle.Border, "Descricao", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 62, ExcelStyle.Border, "Linha", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 63, ExcelStyle.Border, "Dif_criacao_agend_inicio_servico", true));
            celulas.Add(new InformacaoPlanilha(indexLinha, 64, ExcelStyle.Border, "Usuario_Criacao_Agendamento", true));
        }

        /// <summary>
        /// Record n goes to row n + 1, below the header. Missing values are written as a single
        /// space here, where the CSV mostly leaves the field empty.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> celulas, List<ScaRelBiAgeServicosResult> linhas)
        {
            int indexLinha = 2;
            foreach (ScaRelBiAgeServicosResult dados in linhas)
            {
                // Leading zeros are stripped as in the CSV.
                celulas.Add(new InformacaoPlanilha(indexLinha, 1, ExcelStyle.Cursor, dados.DealerId.TrimStart('0'), true));
                // The DateTime itself is passed with a format string, rather than preformatted
                // text as in the CSV; Data_Abertura_OS and Data_Fechamento_OS are passed the same
                // way.
                celulas.Add(new InformacaoPlanilha(indexLinha, 2, ExcelStyle.Cursor, dados.DateBase, "dd/MM/yyyy"));
                // Unlike the CSV, null is tested explicitly as well as DateTime.MinValue, and a
                // missing date becomes a space.
                var DtaAgendemantoValor = dados.DtaAgendamento != DateTime.MinValue && dados.DtaAgendamento != null ? dados.DtaAgendamento?.ToString("d") : " ";
                celulas.Add(new InformacaoPlanilha(indexLinha, 3, ExcelStyle.Cursor, DtaAgendemantoValor, true));
                var HorarioVaor = dados.DtaAgendamento != DateTime.MinValue ? dados.Horario.ToString("HH\\:mm") : " ";
                celulas.Add(new InformacaoPlanilha(indexLinha, 4, ExcelStyle.Cursor, HorarioVaor, true));
                var DataCriacaoAgendamento = dados.DataCriacaoAgendamento != DateTime.MinValue ? dados.DataCriacaoAgendamento.ToString("dd/MM/yyyy - HH:mm") : "";
                celulas.Add(new InformacaoPlanilha(indexLinha, 5, ExcelStyle.Cursor, DataCriacaoAgendamento, true));
                // The char overload writes a space cell when the scheduling date is null.
                if (dados.DtaAgendamento.Equals(null))
                {
                    celulas.Add(new InformacaoPlanilha(indexLinha, 6, ExcelStyle.Cursor, ' '));
                }
                else
                {
                    celulas.Add(new InformacaoPlanilha(indexLinha, 6, ExcelStyle.Cursor, dados.DifDias, true));
                }
                var DtaChegadaMotoristValor = dados.DtaChegadaMotorista != DateTime.MinValue ? dados.DtaChegadaMotorista.ToString("d") : " ";
                celulas.Add(new InformacaoPlanilha(indexLinha, 7, ExcelStyle.Cursor, DtaChegadaMotoristValor, true));
                var HoraChegadaMotoristValor = dados.HoraChegadaMotorista != DateTime.MinValue ? dados.HoraChegadaMotorista.ToString("HH\\:mm") : " ";
                celulas.Add(new InformacaoPlanilha(indexLinha, 8, ExcelStyle.Cursor, HoraChegadaMotoristValor, true));
                var HoraAberturaOsValor = dados.HoraAberturaOS != DateTime.MinValue ? dados.HoraAberturaOS.ToString("HH\\:mm") : " ";
                celulas.Add(new InformacaoPlanilha(indexLinha, 9, ExcelStyle.Cursor, HoraAberturaOsValor, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 10, ExcelStyle.Cursor, dados.Box, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 11, ExcelStyle.Cursor, dados.Mecanico, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 12, ExcelStyle.Cursor, dados.Consultor, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 13, ExcelStyle.Cursor, dados.Placa, true));
                // Here too, a chassis shorter than 7 characters is written whole.
                celulas.Add(new InformacaoPlanilha(indexLinha, 14, ExcelStyle.Cursor, dados.Chassi.Substring(Math.Max(0, dados.Chassi.Length - 7)), true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 15, ExcelStyle.Cursor, dados.Modelo, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 16, ExcelStyle.Cursor, dados.Cliente, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 17, ExcelStyle.Cursor, dados.TipoDoCliente, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 18, ExcelStyle.Cursor, dados.Servico, true));
                // Same one-decimal, comma-separated "H" text as the CSV.
                celulas.Add(new InformacaoPlanilha(indexLinha, 19, ExcelStyle.Cursor, dados.Duracao.ToString("0.0").Replace('.', ',') + " H", true));
                var InicioServicoValor = dados.InicioServico != DateTime.MinValue ? dados.InicioServico.ToString("d") : " ";
                celulas.Add(new InformacaoPlanilha(indexLinha, 20, ExcelStyle.Cursor, InicioServicoValor, true));
                var TerminoServicoValor = dados.TerminoServico != DateTime.MinValue ? dados.TerminoServico.ToString("d") : " ";
                celulas.Add(new InformacaoPlanilha(indexLinha, 21, ExcelStyle.Cursor, TerminoServicoValor, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 22, ExcelStyle.Cursor, dados.Orcamento, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 23, ExcelStyle.Cursor, dados.NroOS, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 24, ExcelStyle.Cursor, dados.StatusOS, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 25, ExcelStyle.Cursor, dados.TipoOS, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 26, ExcelStyle.Cursor, dados.StatusOSZ, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 27, ExcelStyle.Cursor, dados.DtaEmissao, "dd/MM/yyyy"));
                // As in the CSV, the closing date appears only for status "Fechada".
                if (dados.StatusOS == "Fechada")
                {
                    celulas.Add(new InformacaoPlanilha(indexLinha, 28, ExcelStyle.Cursor, dados.DtaEncerramento, "dd/MM/yyyy"));
                }
                else
                {
                    celulas.Add(new InformacaoPlanilha(indexLinha, 28, ExcelStyle.Cursor, ' '));
                }
                celulas.Add(new InformacaoPlanilha(indexLinha, 29, ExcelStyle.Cursor, dados.Km, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 30, ExcelStyle.Cursor, dados.AVDD, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 31, ExcelStyle.Cursor, dados.NomeMotorista, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 32, ExcelStyle.Cursor, dados.FaturamentoPeca, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 33, ExcelStyle.Cursor, dados.FaturamentoMO, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 34, ExcelStyle.Cursor, dados.MotivoCancelamento, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 35, ExcelStyle.Cursor, dados.NaoCompareceu, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 36, ExcelStyle.Cursor, dados.NaoAutorizouServico, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 37, ExcelStyle.Cursor, dados.ChegouAntesHorario, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 38, ExcelStyle.Cursor, dados.AtrasoAteTrintaMinutos, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 39, ExcelStyle.Cursor, dados.AtrasoMaisTrintaMinutos, true));
                // Columns 40 to 43 are blank cells when there is no scheduling date, as in the
                // CSV.
                if (dados.DtaAgendamento.Equals(null))
                {
                    celulas.Add(new InformacaoPlanilha(indexLinha, 40, ExcelStyle.Cursor, ' '));
                    celulas.Add(new InformacaoPlanilha(indexLinha, 41, ExcelStyle.Cursor, ' '));
                    celulas.Add(new InformacaoPlanilha(indexLinha, 42, ExcelStyle.Cursor, ' '));
                    celulas.Add(new InformacaoPlanilha(indexLinha, 43, ExcelStyle.Cursor, ' '));
                }
                else
                {
                    // Negative hour differences are written as 0.
                    if (dados.DifHorasAberturaOSEAgendado < 0)
                    {
                        celulas.Add(new InformacaoPlanilha(indexLinha, 40, ExcelStyle.Cursor, 0, true));
                    }
                    else
                    {
                        celulas.Add(new InformacaoPlanilha(indexLinha, 40, ExcelStyle.Cursor, dados.DifHorasAberturaOSEAgendado, true));
                    }
                    celulas.Add(new InformacaoPlanilha(indexLinha, 41, ExcelStyle.Cursor, dados.AtrasoMedioAgendamento, true));
                    celulas.Add(new InformacaoPlanilha(indexLinha, 42, ExcelStyle.Cursor, dados.AberturaOSInicioServico, true));
                    celulas.Add(new InformacaoPlanilha(indexLinha, 43, ExcelStyle.Cursor, dados.ServicoAtrasoMaisTrintaMinutos, true));
                }
                celulas.Add(new InformacaoPlanilha(indexLinha, 44, ExcelStyle.Cursor, dados.Reclamacoes, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 45, ExcelStyle.Cursor, dados.SituacaoCredito, true));
                // Halves round to even before the cast, as in the CSV.
                celulas.Add(new InformacaoPlanilha(indexLinha, 46, ExcelStyle.Cursor, (int)Math.Round(dados.ReservaPecas), true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 47, ExcelStyle.Cursor, dados.Planejamento, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 48, ExcelStyle.Cursor, dados.ContatoOA, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 49, ExcelStyle.Cursor, dados.Produto.TrimStart('0'), true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 50, ExcelStyle.Cursor, dados.Locacao, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 51, ExcelStyle.Cursor, dados.EP, true));
                // Column 54, leaving 52 and 53 empty to match the header row.
                celulas.Add(new InformacaoPlanilha(indexLinha, 54, ExcelStyle.Cursor, (int)Math.Round(dados.EstoqueDisponivel), true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 55, ExcelStyle.Cursor, dados.Orcado, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 56, ExcelStyle.Cursor, dados.Reservado, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 57, ExcelStyle.Cursor, dados.Solicitado, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 58, ExcelStyle.Cursor, (int)Math.Round(dados.QuantidadeItem), true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 59, ExcelStyle.Cursor, dados.Marca, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 60, ExcelStyle.Cursor, dados.Agrupamento, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 61, ExcelStyle.Cursor, dados.DescricaoItem, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 62, ExcelStyle.Cursor, dados.Linha, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 63, ExcelStyle.Cursor, dados.DifCriacaoAgendInicioServico, true));
                celulas.Add(new InformacaoPlanilha(indexLinha, 64, ExcelStyle.Cursor, dados.UsuarioCriacaoAgendamento, true));
                // Advances to the next row only after all 62 cells of this record are added.
                indexLinha++;
            }
        }
    }
}
