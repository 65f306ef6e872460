/*
 * Describes a numbering range from NroInicial to NroFinal for a given Empresa, Revenda, Ano,
 * Modelo and Serie, with its justification, request and processing timestamps, protocol and
 * status. The two subclasses inherit all of that and differ only in XmlNota: one holds it as text,
 * the other as raw bytes, which Newtonsoft.Json writes as a base64 string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatInutilizaNumerosNfeBaseModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Ano { get; set; }

        public int Modelo { get; set; }

        public string Serie { get; set; }

        public long NroInicial { get; set; }

        public long NroFinal { get; set; }

        public string Justificativa { get; set; }

        public DateTime? DataHoraSolicitado { get; set; }

        public DateTime? DataHoraProcessado { get; set; }

        public string Protocolo { get; set; }

        public char? StatusEnvioDome { get; set; }
    }

    public class FatInutilizaNumerosNfeModel : FatInutilizaNumerosNfeBaseModel
    {
        public string XmlNota { get; set; }
    }

    public class FatInutilizaNumerosNfeBelrorixModel : FatInutilizaNumerosNfeBaseModel
    {
        public byte[] XmlNota { get; set; }
    }

}
