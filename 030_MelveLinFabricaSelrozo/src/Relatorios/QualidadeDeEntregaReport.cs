/*
 * Builds a delivery-quality Excel export from request filters. GeraPlanilhaExcel validates the
 * filters first, then Sintetico loads the summary data, rejects an empty result and assembles the
 * sheet rows. CarregaPlanilhaExcel turns those rows into the file, which is returned with a
 * timestamped name. ValidarFiltros gathers every filter problem before raising them together with
 * HTTP 412. Two private helpers map numeric codes for sheet type and interest to display labels.
 */
namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    using System;
    using System.Collections.Generic;
    using DTO.Requests.Fabrica.Selrozo.Relatorios;
    using DTO.Results.Fabrica.Selrozo.Relatorios;
    using ExceptionManager;
    using Infra.Modulos;
    using Newtonsoft.Json;
    using Utils.Excel;
    using System.Net;
    using Utils.Geral;
    using DTO.Models.Fabrica.Selrozo.Relatorios;

    public partial class QualidadeDeEntregaReport : BaseModulo
    {
        /// <summary>
        /// Database name taken from ConexaoDat once, when the report object is constructed.
        /// </summary>
        private string BancoDados { get; set; }

        public QualidadeDeEntregaReport() 
        {
            BancoDados = ConexaoDat.BancoDados;
        }

        public List<QualidadeDeEntregaTipoFichaResult> ObterTipoFicha()
        {
            // Codes 0 to 3 here match the labels in TipoFicha below, so the two must be changed
            // together.
            return new List<QualidadeDeEntregaTipoFichaResult>(){
                                                                        new QualidadeDeEntregaTipoFichaResult(0, "PEDIDO"),
                                                                        new QualidadeDeEntregaTipoFichaResult(1, "FATURADO"),
                                                                        new QualidadeDeEntregaTipoFichaResult(2, "ENTREGUE"),
                                                                        new QualidadeDeEntregaTipoFichaResult(3, "PESQUISADO")
                                                                        };
        }

        private string TipoFicha(int TipoFicha)
        {
            // Any code outside 0 to 3 falls through the switch and yields an empty string.
            string tpccFicha = "";

            switch (TipoFicha)
            {
                case 0: tpccFicha = "PEDIDO"; break;
                case 1: tpccFicha = "FATURADO"; break;
                case 2: tpccFicha = "ENTREGUE"; break;
                case 3: tpccFicha = "PESQUISADO"; break;
            }

            return tpccFicha;
        }

        private string Interesse(int TipoInteresse)
        {
            string tpcsInteresse = "";

            switch (TipoInteresse)
            {
                // -1 stands for all interests here; unmatched values return an empty string.
                case -1: tpcsInteresse = "TODOS"; break;
                case 0: tpcsInteresse = "NOVO"; break;
                case 1: tpcsInteresse = "USADO"; break;
                case 2: tpcsInteresse = "VENDA DIRETA"; break;
            }

            return tpcsInteresse;
        }

        public RetornaPlanilhaExcel GeraPlanilhaExcel(QualidadeDeEntregaRequest Filtros)
        {
            var relFatVendasExcel = new RetornaPlanilhaExcel();

            // Runs before any data is loaded, so bad filters stop the request before the query.
            ValidarFiltros(Filtros);

            // The timestamp has day, month, four-digit year, 24-hour hours, minutes and seconds
            // with no separators, so names change every second; .xls matches the Xls format passed
            // in Sintetico.
            relFatVendasExcel.nomeArquivo = "QualidadeDeEntrega_"
                                            + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".xls";

            var carregaPlanilhaExcel = new CarregaPlanilhaExcel();

            relFatVendasExcel.arquivoExcel = carregaPlanilhaExcel.GerarArquivo(
                                                Sintetico(Filtros), false);
            return relFatVendasExcel;
        }

        private PlanilhaExcel Sintetico(QualidadeDeEntregaRequest Filtros)
        {
            var retorno = SinteticoCarregarDados(Filtros);

            // A null or empty summary becomes a 412 error saying no records were found, so no
            // empty sheet is produced.
            if (retorno.Sintetico == null || retorno.Sintetico.Count <= 0)
            {
                throw new BeltaroException("Não foram encontrados registros para esta data!", null,
                (int)HttpStatusCode.PreconditionFailed);
            }

            var linhas = new List<InformacaoPlanilha>();

            // The same list is passed by ref to each step, in the order title header, column
            // headers, then data rows.
            Cabecalho(ref linhas, Filtros);
            SinteticoCabecalhoColunas(ref linhas);
            SinteticoLinhas(ref linhas, retorno);

            // The workbook holds one sheet, named Plan1.
            return new PlanilhaExcel(ExcelFileExtension.Xls, new PlanilhaModel("Plan1", linhas));
        }

        public void ValidarFiltros(QualidadeDeEntregaRequest Filtros)
        {
            var listaExcecaoResult = new ExceptionList();

            // Both bounds are required; either one missing adds this message.
            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
            {
                listaExcecaoResult.AddMessage("Período deve ser informado por completo.");
            }

            // GetValueOrDefault turns a missing date into DateTime.MinValue, so these date checks
            // pass and only the message above reports it.
            if (Filtros.DataIni.GetValueOrDefault().Date > DateTime.Now.Date)
            {
                listaExcecaoResult.AddMessage("Data de início não pode ser maior que a data atual.");
            }

            // Only the date parts are compared, so a range starting and ending on the same day is
            // accepted.
            if (Filtros.DataFim.GetValueOrDefault().Date < Filtros.DataIni.GetValueOrDefault().Date)
            {
                listaExcecaoResult.AddMessage("Data final não pode ser menor que a data de início.");
            }

            // The check below only requires a dot somewhere, so "1.1,1.2" passes and "11" is
            // rejected.
            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                listaExcecaoResult.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else if (!Filtros.EmpresaRevenda.Contains('.'))
            {
                listaExcecaoResult.AddMessage("Filtro de Empresa/Revenda informado [" + Filtros.EmpresaRevenda + "], formato esperado [1.1,1.2,1.3]");
            }

            // Collected messages are raised in one exception with status 412 Precondition Failed.
            listaExcecaoResult.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
    }
}
