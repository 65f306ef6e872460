/*
 * Builds a caret-separated Service Pack report for one company and dealer over a date range,
 * writes it into the BI files directory and can then upload it by FTP. ExeGeraRelBiServicePack is
 * the scheduled entry point: it reads a schedule's JSON configuration into a request with
 * EnviarFtp set to true, then hands it to GeraRelBiServicePack. That method validates the request,
 * loads parameters with the FTP password decrypted, and fetches the rows into the DadosAnexo
 * field. GeraArquivoCSV then writes the header and rows from that field, so fetching must come
 * before writing, and concurrent reports on one instance would share the same list.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRelBiServicePackService : Infra.Modulos.BaseModulo
    {
        private readonly ScaParametroService scaParametroService;
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        private readonly ScaArquivoService scaArquivoService;
        private readonly ScaRelBiServicePackModulo scaRelBiServicePackModulo;
        /// <summary>
        /// Rows from the most recent fetch in GeraRelBiServicePack; LinhasCSV reads this field
        /// rather than taking the rows as an argument.
        /// </summary>
        private List<ScaRelBiServicePackResult> DadosAnexo;

        public ScaRelBiServicePackService()
        {
            scaParametroService = new ScaParametroService();
            agendamentoModulo = new GerAgendamentoBaseModulo(null);
            scaArquivoService = new ScaArquivoService();
            scaRelBiServicePackModulo = new ScaRelBiServicePackModulo();
        }

        /// <summary>
        /// Returns false when the directory check fails, without reading the configuration. Returns
        /// true whenever generation does not throw, including when no rows were found, because the
        /// message from GeraRelBiServicePack is discarded.
        /// </summary>
        public bool ExeGeraRelBiServicePack(int menu, int contador)
        {
            // Only the first schedule returned for this menu and counter is used.
            var agendamentos = agendamentoModulo.ObterAgendamentos(menu, contador, null)[0];

            var validouDiretorio = scaArquivoService.ValidaDiretorio(agendamentos.Empresa, agendamentos.Revenda);

            if (validouDiretorio)
            {
                // The schedule configuration is UTF-8 bytes of a JSON object that must carry the
                // keys Empresa, Revenda, DtaInicio and DtaFim.
                IDictionary config = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(agendamentos.Configuracao));

                // A missing key gives null from the non-generic indexer, which becomes an empty
                // string that int.Parse rejects with a FormatException. This happens outside the
                // try below, so the exception is not wrapped. For example, "Empresa": 3 becomes
                // "3" and then 3.
                var Empresa = int.Parse(Convert.ToString(config["Empresa"] ?? ""));
                var Revenda = int.Parse(Convert.ToString(config["Revenda"] ?? ""));
                // Json.NET may already have turned an ISO date string into a DateTime, which
                // Convert.ToDateTime returns as it is. Other strings are parsed with the current
                // culture.
                var DtaInicio = Convert.ToDateTime(config["DtaInicio"] ?? "");
                var DtaFim = Convert.ToDateTime(config["DtaFim"] ?? "");
                // Scheduled runs always request the FTP upload.
                var EnviarFtp = true;

                var filtro = new ScaRelBiRequest()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    DtaInicio = DtaInicio,
                    DtaFim = DtaFim,
                    EnviarFtp = EnviarFtp,
                };

                // Every failure from generation is rewrapped with status 412, even a
                // BeltaroException raised with 500 inside, and its message is appended to this
                // text.
                try
                {
                    GeraRelBiServicePack(filtro);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException($"Ocorreu um erro ao executar a geração do relatório Service Pack: {ex.Message}", null, 412);
                }

                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a message for the caller rather than the file: a no-records notice, the FTP
        /// location, or the local location.
        /// </summary>
        public string GeraRelBiServicePack(ScaRelBiRequest filtro)
        {
            // Validation runs before the parameter lookup, so a rejected filter never reaches the
            // database.
            ValidaFiltro(filtro);

            string dirSistemaViewByte = "";
            ScaParametroModel parametros = PreparaParametros(filtro);
            // The name carries only the day, month and four-digit year, so a second run on the
            // same day reuses the name and the writer overwrites the earlier file.
            string nomeCsv = $"COV_ServicePack_{DateTime.Now.ToString("dd_MM_yyyy")}.txt";
            // Both paths join with a backslash. diretorioFtp appears only in the returned message,
            // while the upload itself receives just the file name and the parameters.
            string diretorio = $"{parametros.BiFtpDiretorioArquivos}\\{nomeCsv}";
            string diretorioFtp = $"{parametros.BiFtpDiretorioEnvio}\\{nomeCsv}";

            // This catch also wraps the FTP BeltaroException, so an upload failure reaches the
            // caller as "Erro ao gerar o arquivo: Erro ao enviar o arquivo via FTP: ..." with
            // status 500.
            try
            {
                var dados = scaRelBiServicePackModulo.ObterDadosRelBiServicePack(filtro, null);
                DadosAnexo = dados;

                if (DadosAnexo.Count == 0)
                {
                    dirSistemaViewByte = "Nenhum registro encontrado com este Filtro";
                    return dirSistemaViewByte;
                }

                // The file is written locally before the upload, so it stays in the files
                // directory even when the upload fails.
                GeraArquivoCSV(parametros, nomeCsv);
                if (filtro.EnviarFtp)
                {
                    try
                    {
                        scaArquivoService.EnviarArquivoFTP(nomeCsv, parametros);
                        // The newline in this message is followed by the literal run of spaces
                        // inside the string.
                        dirSistemaViewByte = $"Arquivo {nomeCsv} enviado via FTP com sucesso. \n                                    Disponível em {diretorioFtp}";
                    }
                    catch (Exception ex)
                    {
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + ex.Message, null, 500);
                    }

                }
                else
                {
                    dirSistemaViewByte = $"Arquivo {nomeCsv} gerado com sucesso. \n                                     Disponível em {diretorio}";
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao gerar o arquivo: " + ex.Message, null, 500);
            }
            return dirSistemaViewByte;
        }

        /// <summary>
        /// Writes the header line and then one line per row with "^" between fields, despite the
        /// .txt extension. The target path comes from SegurancaArquivos built from the BI files
        /// directory and the name, and append false truncates any existing file.
        /// </summary>
        private void GeraArquivoCSV(ScaParametroModel parametros, string nomeArquivoCSV)
        {
            string sep = "^";

            SegurancaArquivos segurancaArquivos = new SegurancaArquivos(parametros.BiFtpDiretorioArquivos, nomeArquivoCSV);
            StreamWriter criacao = new StreamWriter(segurancaArquivos.CaminhoSeguro, false);

            CabecalhoCSV(criacao, sep);

            LinhasCSV(criacao, sep);

            criacao.Flush();
            criacao.Close();
        }

        /// <summary>
        /// Two header literals contain an embedded caret ("Tipo de OS^Nome Motorista" and "Tempo
        /// Previsto^Tempo Aplicado"). Each of them yields two columns, so the 32 literals give 34
        /// columns, matching the 34 fields that LinhasCSV writes per row. Like every row, the
        /// header ends with a trailing separator and no newline of its own.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Concessionaria");
            criacao.Write(separador);
            criacao.Write("Identificacao do Veiculo");
            criacao.Write(separador);
            criacao.Write("Descricao do Modelo do Veiculo");
            criacao.Write(separador);
            criacao.Write("Ano de Fabricacao");
            criacao.Write(separador);
            criacao.Write("Cliente (Nome)");
            criacao.Write(separador);
            criacao.Write("Cliente (Codigo)");
            criacao.Write(separador);
            criacao.Write("Numero da Ordem de Servico");
            criacao.Write(separador);
            criacao.Write("Tipo de OS^Nome Motorista");
            criacao.Write(separador);
            criacao.Write("Telefone Motorista");
            criacao.Write(separador);
            criacao.Write("Total de Mercadorias");
            criacao.Write(separador);
            criacao.Write("Combustiveis e Lubrificantes");
            criacao.Write(separador);
            criacao.Write("Servicos de Terceiros");
            criacao.Write(separador);
            criacao.Write("Servicos Proprios");
            criacao.Write(separador);
            criacao.Write("Total Geral");
            criacao.Write(separador);
            criacao.Write("Descricao de Servicos Proprios");
            criacao.Write(separador);
            criacao.Write("Tempo Previsto^Tempo Aplicado");
            criacao.Write(separador);
            criacao.Write("Sigla Mec");
            criacao.Write(separador);
            criacao.Write("Valor Cobrado");
            criacao.Write(separador);
            criacao.Write("Linha");
            criacao.Write(separador);
            criacao.Write("Produto");
            criacao.Write(separador);
            criacao.Write("Quantidade Item");
            criacao.Write(separador);
            criacao.Write("Data Abertura");
            criacao.Write(separador);
            criacao.Write("Km");
            criacao.Write(separador);
            criacao.Write("Cidade");
            criacao.Write(separador);
            criacao.Write("Placa do Veiculo");
            criacao.Write(separador);
            criacao.Write("Agrupamento");
            criacao.Write(separador);
            criacao.Write("Filial Deb.");
            criacao.Write(separador);
            criacao.Write("Depto Deb.");
            criacao.Write(separador);
            criacao.Write("Depto Cred.");
            criacao.Write(separador);
            criacao.Write("Data Fecham OS");
            criacao.Write(separador);
            criacao.Write("Skill Code");
            criacao.Write(separador);
            criacao.Write("Local Skill Code");
            criacao.Write(separador);
        }

        /// <summary>
        /// Each row starts with NewLine instead of ending with one, so the file ends without a
        /// final line break. Numbers and dates go through the StreamWriter Write overloads and take
        /// the writer's culture formatting.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach (var item in DadosAnexo)
            {
                criacao.Write(criacao.NewLine);
                criacao.Write(item.Concessionaria);
                criacao.Write(separador);
                criacao.Write(item.IdentificacaoVeiculo);
                criacao.Write(separador);
                criacao.Write(item.DescricaoModelo);
                criacao.Write(separador);
                criacao.Write(item.AnoFabricacao);
                criacao.Write(separador);
                criacao.Write(item.ClienteNome);
                criacao.Write(separador);
                criacao.Write(item.ClienteCodigo);
                criacao.Write(separador);
                criacao.Write(item.NroOs);
                criacao.Write(separador);
                criacao.Write(item.TipoOs);
                criacao.Write(separador);
                criacao.Write(item.NomeMotorista);
                criacao.Write(separador);
                criacao.Write(item.CelularMotorista);
                criacao.Write(separador);
                criacao.Write(item.TotalMercadorias);
                criacao.Write(separador);
                criacao.Write(item.TotalCombustiveisLubrificantes);
                criacao.Write(separador);
                criacao.Write(item.TotalServicosTerceiros);
                criacao.Write(separador);
                criacao.Write(item.TotalServicosProprios);
                criacao.Write(separador);
                criacao.Write(item.TotalGeral);
                criacao.Write(separador);
                criacao.Write(item.DescricaoServicosProprios);
                criacao.Write(separador);
                criacao.Write(item.TempoPrevisto);
                criacao.Write(separador);
                criacao.Write(item.TempoAplicado);
                criacao.Write(separador);
                criacao.Write(item.SiglaMecanico);
                criacao.Write(separador);
                criacao.Write(item.ValorCobrado);
                criacao.Write(separador);
                criacao.Write(item.Linha);
                criacao.Write(separador);
                criacao.Write(item.Produto);
                criacao.Write(separador);
                criacao.Write(item.QuantidadeItem);
                criacao.Write(separador);
                criacao.Write(item.DataAbertura);
                criacao.Write(separador);
                criacao.Write(item.Km);
                criacao.Write(separador);
                criacao.Write(item.Cidade);
                criacao.Write(separador);
                criacao.Write(item.Placa);
                criacao.Write(separador);
                criacao.Write(item.Agrupamento);
                criacao.Write(separador);
                criacao.Write(item.FilialDeb);
                criacao.Write(separador);
                criacao.Write(item.DeptoDeb);
                criacao.Write(separador);
                criacao.Write(item.DeptoCred);
                criacao.Write(separador);
                criacao.Write(item.DataFechamento);
                criacao.Write(separador);
                criacao.Write(item.SkillCode);
                criacao.Write(separador);
                criacao.Write(item.LocalSkillCode);
                criacao.Write(separador);
            }
        }

        /// <summary>
        /// Rejects a zero company or dealer, an end before the start, and spans over 365 days.
        /// Times of day are dropped through .Date first. An end 365 days after the start passes,
        /// while 366 days is rejected. Negative codes are not caught here.
        /// </summary>
        private void ValidaFiltro(ScaRelBiRequest filtro)
        {
            if (filtro.Empresa == 0 || filtro.Revenda == 0)
                throw new BeltaroException("Empresa/Revenda devem ser informadas.", null, 412);

            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412);

            // Subtracting two midnight values gives whole days, so TotalDays has no fractional
            // part here.
            TimeSpan totalDias = filtro.DtaFim.Date - filtro.DtaInicio.Date;

            if (totalDias.TotalDays > 365)
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412);
        }

        /// <summary>
        /// Loads the parameter record for the company and dealer, which supplies the file and FTP
        /// directories. It then replaces BiFtpSenha with the decrypted password fetched by a
        /// separate call.
        /// </summary>
        private ScaParametroModel PreparaParametros(ScaRelBiRequest filtro)
        {
            var parametros = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            }, null);

            parametros.BiFtpSenha = BeltaroUtilsComponentes
                                 .DeCript(scaParametroService
                                 .ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda, null));

            return parametros;
        }
    }
}
