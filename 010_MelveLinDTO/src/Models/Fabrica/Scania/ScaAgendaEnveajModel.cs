/*
 * Fills a ScaAgendaEnveajModel from a GerAgendamentoModel, copying the common schedule fields and
 * reading the stored configuration JSON into a ScaFiltroAgendaEnveajCoresModel. When that read
 * fails, the object is still built, with a null filter.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania
{

    public class ScaAgendaEnveajModel : GerAgendamentoBaseModel
    {
        public ScaAgendaEnveajModel()
        {
        }

        /// <summary>
        /// For example, an agenda with Empresa 1 whose configuration holds Empresa 2 yields Empresa
        /// 1 here and ParametrosFiltro.Empresa 2; the two values are not reconciled.
        /// </summary>
        public ScaAgendaEnveajModel(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // The catch takes every exception type, so any failure inside GetConfiguracaoJson
            // gives the same result: a null ParametrosFiltro.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnveajCoresModel>();
            }
            catch (Exception ex)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public ScaFiltroAgendaEnveajCoresModel ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
    }

    public class ScaFiltroAgendaEnveajCoresModel
    {
        /// <summary>
        /// Required on int and bool members passes even for 0 and false, while ArquivoNome fails
        /// when it is null, empty or whitespace.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }
        public string Caminho { get; set; }
        [Required]
        public bool Ftp { get; set; }
    }
}
