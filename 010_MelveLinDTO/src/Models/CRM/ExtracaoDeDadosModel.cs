/*
 * Defines the shapes for a scheduled data extraction. ExtracaoDeDadosRequest holds the filters,
 * ExtracaoDeDadosWebServiceModel holds a target URL and key, and
 * FiltroAgendamentoExtracaoDeDadosModel bundles both with Empresa, Revenda and Usuario.
 * AgendamentoExtracaoDeDadosModel is built from a GerAgendamentoModel, copying its schedule fields
 * and reading that filter bundle from the schedule's JSON configuration. ExtracaoDeDadosModel is a
 * flat row of budget, seller and client data.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class ExtracaoDeDadosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Orcamento { get; set; }
        public DateTime EmissaoOrcamento { get; set; }
        public DateTime EmissaoNf { get; set; }
        public decimal ValorOrcamento { get; set; }
        public int Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public string Operador { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string TipoPessoa { get; set; }
        public DateTime PrimeiraCompra { get; set; }
        public string Fidelidade { get; set; }
        public string SaldoGb { get; set; }
        public string Telefone { get; set; }
        public string Telefone2 { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// Adds only a MultiplaEscolha flag to the inherited BuscaSelRegistro members.
    /// </summary>
    public class TipoAtendimentoSelRegistro : BuscaSelRegistro
    {
        public bool MultiplaEscolha { get; set; }
    }

    public class ExtracaoDeDadosRequest
    {
        [Required]
        public string Filiais { get; set; }
        public string Departamento { get; set; }
        /// <summary>
        /// On a non-nullable int, [Required] can never fail because the value is never null, so an
        /// absent DiasAnteriores arrives as 0.
        /// </summary>
        [Required]
        public int DiasAnteriores { get; set; }
        [Required]
        public string TipoAtendimento { get; set; }
        [Required]
        public string Situacao { get; set; }
    }

    public class ExtracaoDeDadosWebServiceModel
    {
        public string Url { get; set; }
        public string UserKey { get; set; }
    }

    public class FiltroAgendamentoExtracaoDeDadosModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public ExtracaoDeDadosRequest Filtros { get; set; }
        public ExtracaoDeDadosWebServiceModel WebService { get; set; }
    }

    public class AgendamentoExtracaoDeDadosModel : GerAgendamentoBaseModel
    {
        public AgendamentoExtracaoDeDadosModel()
        {

        }

        /// <summary>
        /// Copies each schedule field one by one, with CorpoMensagemTexto landing in
        /// TextoParaCorpoDaMensagem; agenda must be non-null, as its members are read directly.
        /// </summary>
        public AgendamentoExtracaoDeDadosModel(GerAgendamentoModel agenda)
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

            // Any exception while reading the configuration JSON is swallowed and leaves
            // ParametrosFiltro null, so code using Filtros or WebService must check for null
            // first.
            try { ParametrosFiltro = agenda.GetConfiguracaoJson<FiltroAgendamentoExtracaoDeDadosModel>(); }
            catch (Exception) { ParametrosFiltro = null; }

            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public string TextoParaCorpoDaMensagem { get; set; }
        public FiltroAgendamentoExtracaoDeDadosModel ParametrosFiltro { get; set; }

        /// <summary>
        /// Neither constructor sets DataProcessamento, so it stays null until assigned.
        /// </summary>
        public DateTime? DataProcessamento { get; set; }

    }
}
