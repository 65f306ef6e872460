/*
 * Builds the warranty defective-parts query and its report. OfiPecaDefeituosaModulo fetches rows
 * using the request's filters, and the rows are then filtered again in memory by warehouse,
 * outgoing invoice number and series, and date. Each kept row gets a warranty-type label and a
 * warehouse label, and its last-change date is reformatted. The kept rows fill the report data set
 * as one header row plus detail rows, and a report file is generated from that data set only when
 * the request asks for one. The list is returned either way, with a count message.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public partial class RelatorioConPecasGarantiaRennotiaModulo
    {
        /// <summary>
        /// The data set lives as long as this instance, so each search inserts its header and rows
        /// into these same tables.
        /// </summary>
        private readonly ConPecasGarantiaMBBDS dataSet = new ConPecasGarantiaMBBDS();
        private readonly RENNOTIAParametroModulo rennoTiaParametroModulo = new RENNOTIAParametroModulo();
        private readonly OfiPecaDefeituosaModulo ofiPecaDefeituosaModulo = new OfiPecaDefeituosaModulo();

        public BuscarConPecasGarantiaResponseModel BuscarConPecasGarantia(BuscarConPecasGarantiaRequestModel pFiltro)
        {
            var retorno = new BuscarConPecasGarantiaResponseModel();
            var listaFiltrada = new List<ResultConPecasGarantia>();

            var resultado = ofiPecaDefeituosaModulo.BuscaConPecasGarantia(new ()
            {
                Armazem = pFiltro.Armazem,
                DtaFinal = pFiltro.DtaFinal,
                DtaInicial = pFiltro.DtaInicial,
                EmpresaRevenda = pFiltro.EmpresaRevenda,
                NroOs = pFiltro.NroOs,
                TipoGarantia = pFiltro.TipoGarantia
            });
            // Flags for the warehouse codes chosen in the request: 0 is Juiz de Fora, 1 Campinas,
            // 2 São Bernardo and 3 Sucatear, and other codes are ignored. Example: Armazem [1, 3]
            // sets campinas and sucatear.
            var juizDeFora = false;
            var campinas = false;
            var saoBernardo = false;
            var sucatear = false;

            // Armazem is read without a null check, so the request must set it; a repeated code
            // just sets the same flag again.
            for (int i = 0; i < pFiltro.Armazem.Count; i++)
            {
                switch (pFiltro.Armazem[i])
                {
                    case 0:
                        juizDeFora = true;
                        break;
                    case 1:
                        campinas = true;
                        break;
                    case 2:
                        saoBernardo = true;
                        break;
                    case 3:
                        sucatear = true;
                        break;
                    default:
                        break;
                }
            }

            // When the query brings nothing, the list stays empty, the parameters are not read and
            // the data set still receives its header row.
            if (resultado != null && resultado.Resultado != null && resultado.Resultado.Count > 0)
            {
                // The supplier code of each warehouse is read once, before the loop, and compared
                // with each row's Cliente.
                var dadosParametro = rennoTiaParametroModulo.ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda
                }, null);

                foreach (var item in resultado.Resultado)
                {
                    //FILTRAR POR ARMAZEM
                    bool naoInclui = false;
                    // Each filter the row fails adds one to this counter, and the row is kept only
                    // if the counter ends at zero.
                    int contadorParaFiltros = 0;
                    // naoInclui ends true when Cliente matches a chosen warehouse (the revenda
                    // code stands for Sucatear) or when no warehouse was chosen, so only rows
                    // outside every chosen warehouse count a failure. Example: only Campinas
                    // chosen and a row from the Juiz de Fora supplier leaves naoInclui false, the
                    // counter goes to 1 and the row is dropped.
                    if (juizDeFora || campinas || saoBernardo || sucatear)
                    {
                        if (juizDeFora && item.Cliente == dadosParametro.FornecedorJuizDeFora)
                        {
                            naoInclui = true;
                        }
                        if (campinas && item.Cliente == dadosParametro.FornecedorCampinas)
                        {
                            naoInclui = true;
                        }
                        if (saoBernardo && item.Cliente == dadosParametro.FornecedorSaoBernardo)
                        {
                            naoInclui = true;
                        }
                        if (sucatear && item.Cliente == pFiltro.Revenda)
                        {
                            naoInclui = true;
                        }
                    }
                    else
                        naoInclui = true;

                    if (!naoInclui)
                    {
                        contadorParaFiltros++;
                    }

                    //FILTRAR POR NOTA FISCAL
                    if (pFiltro.NumeroNotaFiscal != null && pFiltro.NumeroNotaFiscal > 0)
                    {
                        // This filter applies only when the invoice number is positive, and it is
                        // compared with the row's outgoing invoice.
                        bool notaValida = item.NotaFiscalSaida == pFiltro.NumeroNotaFiscal;
                        if (!notaValida)
                        {
                            contadorParaFiltros++;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                    {
                        bool serieNotaValida = item.SerieNotaSaida == pFiltro.SerieNotaFiscal;
                        if (!serieNotaValida)
                        {
                            contadorParaFiltros++;
                        }
                    }

                    // Both ends must be given. Dates are compared without time and are inclusive
                    // at both ends; a row with no DtaEntradaSaida takes DateTime.MinValue and so
                    // falls outside the range.
                    if (pFiltro.DtaInicial != null && pFiltro.DtaFinal != null)
                    {
                        bool dataValida = (item.DtaEntradaSaida ?? DateTime.MinValue).Date >= pFiltro.DtaInicial?.Date && (item.DtaEntradaSaida ?? DateTime.MinValue).Date <= pFiltro.DtaFinal?.Date;
                        if (!dataValida)
                        {
                            contadorParaFiltros++;
                        }
                    }

                    if (contadorParaFiltros == 0)
                    {
                        // The labels are written to this value, which is what the list receives.
                        // Any Conjunto other than "S", null included, gives NORMAL. The warehouse
                        // label comes from the first supplier that matches Cliente, in the same
                        // order as the filter, and a Cliente matching none keeps the Armazem that
                        // came from the query.
                        var newResultConPecasGarantia = item;

                        //TIPO DE GARANTIA
                        if (item.Conjunto != "S")
                        {
                            newResultConPecasGarantia.TipoGarantia = "NORMAL";
                        }
                        else
                        {
                            newResultConPecasGarantia.TipoGarantia = "REMESSA ANTECIPADA";
                        }


                        //ARMAZEM
                        if (item.Cliente == dadosParametro.FornecedorJuizDeFora)
                        {
                            newResultConPecasGarantia.Armazem = "JUIZ DE FORA";
                        }
                        else if (item.Cliente == dadosParametro.FornecedorCampinas)
                        {
                            newResultConPecasGarantia.Armazem = "CAMPINAS";
                        }
                        else if (item.Cliente == dadosParametro.FornecedorSaoBernardo)
                        {
                            newResultConPecasGarantia.Armazem = "SÃO BERNARDO";
                        }
                        else if (item.Cliente == pFiltro.Revenda)
                        {
                            newResultConPecasGarantia.Armazem = "SUCATEAR";
                        }

                        var appCulture = new System.Globalization.CultureInfo("pt-PT");

                        // The stored text is read as pt-BR and rewritten as day/month/year with
                        // 24-hour time; text that does not parse makes DateTime.Parse throw out of
                        // the method.
                        if (!string.IsNullOrWhiteSpace(newResultConPecasGarantia.DtaUltAlteracao))
                        {
                            newResultConPecasGarantia.DtaUltAlteracao = DateTime.Parse(newResultConPecasGarantia.DtaUltAlteracao, new System.Globalization.CultureInfo("pt-BR")).ToString("dd/MM/yyyy HH:mm:ss", appCulture);
                        }

                        listaFiltrada.Add(newResultConPecasGarantia);
                    }
                }
            }

            // This runs even when nothing was kept, so the report still gets its header row.
            this.PopulaDataSet(pFiltro, listaFiltrada);

            if (pFiltro.HabilitaArquivoRelatorio)
            {
                retorno.DadosRelatorio = RelatoriosModulo.GeraRelatorio(
                                            "ConPecasGarantiaRENNOTIA",
                                            this.dataSet);
            }

            retorno.ResultadoDataSet = listaFiltrada;
            retorno.blnHabilitaImprimir = true;
            // listaFiltrada is never null here, so the message shows its Count, which is 0 when
            // the list is empty.
            retorno.strInformacaoRegistro = $"Foram encontrados {(listaFiltrada != null && listaFiltrada.Count > 0 ? listaFiltrada.Count : 0)} registros.";
            retorno.blnHabilitaImprimir = true;
            return retorno;
        }

        /// <summary>
        /// The header row carries the revenda's trade name; the detail rows are inserted as one
        /// array, and that insert is skipped when the list is null.
        /// </summary>
        private void PopulaDataSet(BuscarConPecasGarantiaRequestModel pFiltro, List<ResultConPecasGarantia> ListDataSet)
        {
            var cabecalho = new RelatorioConPecasGarantiaCabecalho
            {
                NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(pFiltro.Empresa, pFiltro.Revenda)
            };
            GerenciadorDataSet.Insere(this.dataSet.DadosCabecalho, cabecalho);

            if (ListDataSet != null)
                GerenciadorDataSet.Insere(this.dataSet.ConPecasGarantiaRENNOTIA, ListDataSet.ToArray());
        }
    }
}
