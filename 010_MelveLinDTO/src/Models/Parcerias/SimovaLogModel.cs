/*
 * Models for Simova exchange logs. SimovaLogModel records an entry with bools and exposes
 * one-letter codes for storage. RegistroLogSimovaModel reads an entry back with those codes as
 * strings and the date preformatted. FiltroLogSimovaModel turns day texts into a full-day range.
 * ParametroLogSimovaModel bundles the option lists and defaults used to build a filter.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SimovaLogModel
    {
        public int Id { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool Sucesso { get; set; }
        /// <summary>
        /// Maps true to "S" and false to "N" for the stored flag.
        /// </summary>
        public string SucessoSql
        {
            get
            {
                if (!this.Sucesso)
                {
                    return "N";
                }
                return "S";
            }
        }
        public DateTime DtaLog { get; set; }
        public string UrlRequest { get; set; }
        public string Token { get; set; }
        public int Entidade { get; set; }
        public bool RegistroEspecifico { get; set; }
        /// <summary>
        /// Same mapping: true gives "S", false gives "N".
        /// </summary>
        public string RegistroEspecificoSql { get {
                if (!this.RegistroEspecifico)
                {
                    return "N";
                }
                return "S";
            }
        }
        public bool Sincronizacao { get; set; }
        /// <summary>
        /// Unlike the two flags above, false maps to "I" and true to "S". The same column thus
        /// tells sync entries from integration entries.
        /// </summary>
        public string SincronizacaoSql
        {
            get
            {
                if (!this.Sincronizacao)
                {
                    return "I";
                }
                return "S";
            }
        }
        public string MensagemErro { get; set; }
        public string JsonRequest { get; set; }
        public string JsonResponse { get; set; }
        public string Chave { get; set; }
    }

    public class RegistroLogSimovaModel
    {
        public int Id { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Sucesso { get; set; }

        /// <summary>
        /// Excluded from JSON; clients receive only the formatted DtaLog text.
        /// </summary>
        [JsonIgnore]
        public DateTime DTA_LOG { get; set; }

        public string DtaLog
        {
            get
            {
                // Formats as day/month/year and 24-hour time. The '/' in a custom .NET format is
                // replaced by the current culture's date separator.
                return this.DTA_LOG.ToString("dd/MM/yyyy HH:mm:ss");
            }
        }
        public string UrlRequest { get; set; }
        public string Token { get; set; }
        public string Entidade { get; set; }
        public string RegistroEspecifico { get; set; }
        public string SincronizacaoIntegracao { get; set; }
        public string MensagemErro { get; set; }
        public string JsonRequest { get; set; }
        public string JsonResponse { get; set; }
    }

    public class FiltroLogSimovaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Sucesso { get; set; }
        public string DtaLogInicio { get; set; }
        /// <summary>
        /// Appends midnight to the day text before parsing. For example, "yyyy-MM-dd" text becomes
        /// that day at 00:00:00. Text that doesn't parse throws FormatException.
        /// </summary>
        public DateTime DataInicio
        {
            get
            {
                return DateTime.Parse(this.DtaLogInicio + " 00:00:00");
            }
        }
        public string DtaLogFim { get; set; }
        /// <summary>
        /// Appends 23:59:59, so the range covers the whole last day up to its final second.
        /// </summary>
        public DateTime DataFim
        {
            get
            {
                return DateTime.Parse(this.DtaLogFim + " 23:59:59");
            }
        }
        public string Entidade { get; set; }
        public string SincronizacaoIntegracao { get; set; }
        public string Chave { get; set; }
    }


    public class ParametroLogSimovaModel
    {
        public List<OpcaoLogSimovaModel> OpcaoSucesso { get; set; }
        public List<OpcaoLogSimovaModel> OpcaoEntidade { get; set; }
        public List<OpcaoLogSimovaModel> OpcaoTipo { get; set; }
        public OpcaoPadraoSimovaLogModel OpcaoPadrao { get; set; }

    }

    public class OpcaoLogSimovaModel
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string DescricaoChave { get; set; }
    }

    public class OpcaoPadraoSimovaLogModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Fixed at "T" for the default sucesso option; OpcaoEntidade below is fixed at "T" too.
        /// </summary>
        public string OpcaoSucesso { get
            {
                return "T";
            }
        }
        public string OpcaoEntidade { get
            {
                return "T";
            }
        }
        public string DtaLog { get
            {
                // Today's local date as yyyy-MM-dd. Appending a time to this text gives a string
                // DateTime.Parse accepts, so it can seed DtaLogInicio or DtaLogFim.
                return DateTime.Now.ToString("yyyy-MM-dd");
            }
        }
        /// <summary>
        /// Public fields, not properties; Newtonsoft still serializes them with the getters above.
        /// </summary>
        public string OpcaoTipo = "T";
        public string DescricaoChave = "Ordem de Serv.";
    }
}
