/*
 * Filter criteria for listing schedules, each property tagged with SQLPaginacaoFiltro and an
 * upper-case name. Every value type is nullable and every string may be null, so a criterion left
 * unset is null rather than zero or a default character. Unlike GerAgendamentoBaseModel,
 * Frequencia and Situacao are strings here and HoraGeracao is a nullable DateTime.
 */
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class FiltroAgendamentosAutoshopModel
    {
        [SQLPaginacaoFiltro("MENU")]
        public int? Menu { get; set; }

        [SQLPaginacaoFiltro("CONTADOR")]
        public int? Contador { get; set; }

        [SQLPaginacaoFiltro("FORMULARIO")]
        public string Formulario { get; set; }

        [SQLPaginacaoFiltro("PANEL")]
        public string Panel { get; set; }

        [SQLPaginacaoFiltro("BOTAO")]
        public string Botao { get; set; }

        [SQLPaginacaoFiltro("FREQUENCIA")]
        public string Frequencia { get; set; }

        [SQLPaginacaoFiltro("DIA_GERACAO")]
        public string DiaGeracao { get; set; }

        [SQLPaginacaoFiltro("HORA_GERACAO")]
        public DateTime? HoraGeracao { get; set; }

        [SQLPaginacaoFiltro("DIRETORIO")]
        public string Diretorio { get; set; }

        [SQLPaginacaoFiltro("ULTIMA_GERACAO")]
        public DateTime? UltimaGeracao { get; set; }

        [SQLPaginacaoFiltro("EMAIL_DESTINO")]
        public string EmailDestino { get; set; }

        [SQLPaginacaoFiltro("PERIODO")]
        public string Periodo { get; set; }

        [SQLPaginacaoFiltro("USUARIO")]
        public int? Usuario { get; set; }

        [SQLPaginacaoFiltro("EMPRESA")]
        public int? Empresa { get; set; }

        [SQLPaginacaoFiltro("REVENDA")]
        public int? Revenda { get; set; }

        [SQLPaginacaoFiltro("SITUACAO")]
        public string Situacao { get; set; }

        [SQLPaginacaoFiltro("OPCAO_CUSTOMIZAVEL")]
        public string OpcaoCustomizavel { get; set; }

        [SQLPaginacaoFiltro("PROGRAMA")]
        public string Programa { get; set; }

        /// <summary>
        /// The attribute name here is NOME_CONFIG; for the other properties it mirrors the property
        /// name word by word.
        /// </summary>
        [SQLPaginacaoFiltro("NOME_CONFIG")]
        public string NomeConfiguracao { get; set; }
    }
}
