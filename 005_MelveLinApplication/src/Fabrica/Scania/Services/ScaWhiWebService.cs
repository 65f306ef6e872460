/*
 * Passes work on WHI service-order transit records straight to ScaOsTransitoWhiModulo, adding date
 * validation only before creating a record and before filtering by a date range. The optional
 * IDbTransaction is forwarded unchanged, except in CriaRegistroSelecaoOS and ReprocessarRegistros,
 * which take none.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaWhiWebService
    {
        /// <summary>
        /// Built with its parameterless constructor when the service is created, and shared by
        /// every method of this instance.
        /// </summary>
        private readonly ScaOsTransitoWhiModulo scaOsTransitoBDWhiModulo = new ScaOsTransitoWhiModulo();

        public List<ScaOsTransitoWhiModel> ObterListaScaOsTransitoWhi(IDbTransaction transaction = null)
        {
            return scaOsTransitoBDWhiModulo.ObterListaScaOsTransitoWhi(transaction);
        }

        public object ObterRegistroScaOsTransitoWhi(ScaOsTransitoWhiBaseModel identificador, IDbTransaction transaction = null)
        {
            return scaOsTransitoBDWhiModulo.ObterRegistroScaOsTransitoWhi(identificador, transaction);
        }

        public object CriaRegistroScaOsTransitoWhi(ScaOsTransitoWhiModel registro, IDbTransaction transaction = null)
        {
            // DataHora is validated before the insert is attempted.
            CNPUtils.ValidarDatas(registro.DataHora);
            return scaOsTransitoBDWhiModulo.CriaRegistroScaOsTransitoWhi(registro, transaction);
        }

        public List<ScaServicoWHIFiltroTransitoOSResult> ObterListaFiltroTransitoOs(ScaServicoWHIFiltroTransitoOSRequest filtroTransitoOS, IDbTransaction transaction = null)
        {
            // The start and end dates are validated as a range before the query runs.
            CNPUtils.ValidarIntervaloDatas(filtroTransitoOS.DataInicio, filtroTransitoOS.DataFinal);
            return scaOsTransitoBDWhiModulo.ObterListaFiltroTransitoOs(filtroTransitoOS, transaction);
        }

        /// <summary>
        /// Forwards the menu number, counter and selected day unchanged, with no transaction.
        /// </summary>
        public object CriaRegistroSelecaoOS(int menu, int contador, DateTime selDia)
        {
            return scaOsTransitoBDWhiModulo.CriaRegistroSelecaoOS(menu, contador, selDia);
        }

        public string ReprocessarRegistros(List<ScaOsTransitoWhiModel> registros)
        {
            return scaOsTransitoBDWhiModulo.ReprocessarRegistros(registros);
        }
    }
}
