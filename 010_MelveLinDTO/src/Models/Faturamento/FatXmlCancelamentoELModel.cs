/*
 * Holds the note's header fields (NumeroNota, SerieNota, ModeloNota, dates, CNPJs, TipoTransacao
 * and ChaveNfe) plus an nItem array of NItem entries, with no validation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatXmlCancelamentoELModel
    {
        public long NumeroNota { get; set; }
        public string SerieNota { get; set; }
        public string ModeloNota { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset value is DateTime.MinValue; the same applies to
        /// DtaEntradaSaida.
        /// </summary>
        public DateTime DataNota { get; set; }
        public string Cnpj { get; set; }
        public string CnpjEmitente { get; set; }
        public string InscricaoEmitente { get; set; }
        public string TipoTransacao { get; set; }
        public string ChaveNfe { get; set; }
        /// <summary>
        /// An array that stays null until assigned.
        /// </summary>
        public NItem[] nItem { get; set; }
        public DateTime DtaEntradaSaida { get; set; }

    }
}
