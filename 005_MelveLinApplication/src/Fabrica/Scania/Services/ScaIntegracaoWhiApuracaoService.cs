/*
 * Exports pending service orders as XML files for WHI. ExecutaIntegracaoWhiApuracao takes the
 * company and dealer from the first schedule entry and loads their WHI parameters into a field. It
 * then lists transit records with status 0 for the current database time, ordered by movement. For
 * each record with order, company and dealer set and a usable output directory, it writes one XML
 * file from the order header and jobs and saves the record with status 1. The parameters field
 * must be loaded before the directory check or the file writer runs.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using System;
using System.Xml;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    class ScaIntegracaoWhiApuracaoService
    {
        private readonly FuncoesGerais funcoesGerais;
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        private readonly ScaOsTransitoWhiModulo scaOsTransitoBDWhiModulo;
        private ScaIntegracaoWhiApuracaoModulo scaWhiApuracaoBdModulo;
        private ScaParametroService scaParametroModulo;
        /// <summary>
        /// Loaded at the start of each run and read by both the directory check and the file
        /// writer.
        /// </summary>
        private ScaParametroWhiModel scaParametroWhiModel;
        private GerRevendaModulo gerRevenda;

        public ScaIntegracaoWhiApuracaoService()
        {
            funcoesGerais = new FuncoesGerais();
            agendamentoModulo = new GerAgendamentoBaseModulo();
            scaOsTransitoBDWhiModulo = new ScaOsTransitoWhiModulo();
            scaParametroModulo = new ScaParametroService();
            scaWhiApuracaoBdModulo = new ScaIntegracaoWhiApuracaoModulo();
            gerRevenda = new GerRevendaModulo();
        }

        /// <summary>
        /// Nothing is written when the output directory is unset or missing, and the caller then
        /// leaves the record unprocessed.
        /// </summary>
        private void GeraXmlApuracaoWhiPorOS(int NumeroOS, int Empresa, int Revenda, string NomeArquivo)
        {
            if (ValidaDiretorioScaParametroWhi())
            {
                // The path joins directory and name with a backslash; an existing file of the same
                // name is overwritten.
                XmlTextWriter xml = new XmlTextWriter(scaParametroWhiModel.DirSaidaSftpWhi + "\\" + NomeArquivo, System.Text.Encoding.UTF8);
                xml.Formatting = Formatting.Indented;
                // Header and jobs are read from the database for the same order, company and
                // dealer; Username is sent empty.
                ScaWhiAddMaintenanceOrderRequest obj = new ScaWhiAddMaintenanceOrderRequest()
                {
                    MaintenanceOrders = new ScaWhiMaintenanceOrders()
                    {
                        MaintenanceOrder = new ScaWhiMaintenanceOrder()
                        {
                            MaintenanceOrderHeader = scaWhiApuracaoBdModulo.ObterMaintenanceOrderHeader(NumeroOS, Empresa, Revenda),
                            MaintenanceOrderJobs = scaWhiApuracaoBdModulo.ObterMaintenanceOrderJobs(NumeroOS, Empresa, Revenda),
                            Username = ""
                        }
                    }
                };

                System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                s.Serialize(xml, obj);
                // Closing the writer flushes the document to disk.
                xml.Close();
            }
        }

        public bool ExecutaIntegracaoWhiApuracao(int menu, int contador)
        {
            // The first schedule entry's company and dealer drive the whole run; an empty list
            // throws here, outside the try, so that error is not wrapped.
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador, null);

            var dataHoraAtual = funcoesGerais.DataHoraBD();

            // Status 0 selects records not yet exported; start and end are both the current
            // database time.
            ScaServicoWHIFiltroTransitoOSRequest scaFiltroTransitoOsRequest = new ScaServicoWHIFiltroTransitoOSRequest()
            {
                Empresa = agendamento[0].Empresa,
                Revenda = agendamento[0].Revenda,
                Status = 0,
                DataInicio = dataHoraAtual,
                DataFinal = dataHoraAtual
            };

            var scaParametroBaseModel = new ScaParametroBaseModel()
            {
                Empresa = agendamento[0].Empresa,
                Revenda = agendamento[0].Revenda
            };

            scaParametroWhiModel = scaParametroModulo.ObterRegistroScaParametroWhi(scaParametroBaseModel);

            try
            {
                var apiVeiculosLista = scaOsTransitoBDWhiModulo.ObterListaFiltroTransitoOs(scaFiltroTransitoOsRequest);
                // Ascending movement order means files for earlier movements are written first.
                apiVeiculosLista.Sort((a, z) => a.Movimento.CompareTo(z.Movimento));
                foreach (var item in apiVeiculosLista)
                {
                    var NomeRevenda = gerRevenda.RetornaRazaoSocial(item.Empresa.Value, item.Revenda.Value);
                    // Sequencia 3, Movimento 12, company name Auto Pecas Ltda and order 501 give
                    // 312-WHI_AutoPecasLtda_501.xml.
                    var NomeArquivo = $"{item.Sequencia}{item.Movimento}-WHI_{NomeRevenda.Replace(" ", "")}_{item.NumeroOs}.xml";

                    // Records that fail this check keep status 0 and get no file.
                    if (item.NumeroOs.HasValue && item.Empresa.HasValue && item.Revenda.HasValue && ValidaDiretorioScaParametroWhi())
                    {
                        GeraXmlApuracaoWhiPorOS(item.NumeroOs.Value, item.Empresa.Value, item.Revenda.Value, NomeArquivo);

                        // The listed values are copied unchanged except Status, set to 1, and
                        // DataHoraAlteracao, set to the run time.
                        var registro = new ScaOsTransitoWhiModel()
                        {
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            Movimento = item.Movimento,
                            NumeroLote = item.NumeroLote,
                            NumeroOs = item.NumeroOs,
                            Sequencia = item.Sequencia,
                            Status = 1,
                            DataHora = item.DataHora,
                            DataHoraAlteracao = dataHoraAtual
                        };
                        // The same object is passed as both the new values and the record key.
                        scaOsTransitoBDWhiModulo.AlteraRegistroScaOsTransitoWhi(registro, registro);
                    }
                }
                // Returns true once the loop ends, even if no record was exported.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure while listing, naming, writing or saving is rethrown as a 412 with
                // the original message appended; records saved before the failure stay at status
                // 1.
                throw new BeltaroException("Ocorreu um erro ao executar Apuração WHI: " + ex.Message, null, 412);
            }
        }
        #region validações
        private bool ValidaDiretorioScaParametroWhi()
        {
            // True only when the path is non-empty and the directory exists.
            return (!string.IsNullOrEmpty(scaParametroWhiModel.DirSaidaSftpWhi)
                && System.IO.Directory.Exists(scaParametroWhiModel.DirSaidaSftpWhi));
        }
        #endregion
    }
}
