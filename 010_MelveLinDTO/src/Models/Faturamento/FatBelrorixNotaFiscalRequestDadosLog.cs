/*
 * Carries an invoice's identifying keys together with optional Empresa and Revenda numbers and the
 * Arquivo and DiretorioErro strings, as a plain data holder with no validation.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.Enums;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatBelrorixNotaFiscalRequestDadosLog
    {
        /// <summary>
        /// The four private fields are read and written only through plain accessors, so the
        /// matching properties behave exactly like auto-properties.
        /// </summary>
        private long _numeroNotaFiscal;
        private string _serieNotaFiscal;
        private string _tipoTransacao;
        private int _contador;

        public long NumeroNotaFiscal { get => _numeroNotaFiscal; set => _numeroNotaFiscal = value; }
        public string SerieNotaFiscal { get => _serieNotaFiscal; set => _serieNotaFiscal = value; }
        public string TipoTransacao { get => _tipoTransacao; set => _tipoTransacao = value; }
        public int Contador { get => _contador; set => _contador = value; }
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public string Arquivo { get; set; }
        public string DiretorioErro { get; set; }
    }
}
