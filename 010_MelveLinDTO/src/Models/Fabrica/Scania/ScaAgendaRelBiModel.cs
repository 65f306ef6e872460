/*
 * Converts a GerAgendamentoModel into a schedule paired with a ScaFiltroAgendaRelBiModel parsed
 * from its configuration JSON, copying every shared scheduling field directly. DataProcessamento
 * is cleared on construction, and ParametrosFiltro is null when parsing fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRelBiModel : GerAgendamentoBaseModel
{
    public ScaAgendaRelBiModel() { }
    /// <summary>
    /// A null agenda throws immediately. Other errors are caught only around the filter parse.
    /// </summary>
    public ScaAgendaRelBiModel(GerAgendamentoModel agenda)
    {
        this.Contador = agenda.Contador;
        this.CorpoNoAssunto = agenda.CorpoNoAssunto;
        this.DiaGeracao = agenda.DiaGeracao;
        this.EmailDestino = agenda.EmailDestino;
        this.Empresa = agenda.Empresa;
        this.Frequencia = agenda.Frequencia;
        this.HoraGeracao = agenda.HoraGeracao;
        this.Menu = agenda.Menu;
        this.NomeConfiguracao = agenda.NomeConfiguracao;
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRelBiModel>(); }
        catch (Exception) { this.ParametrosFiltro = null; }
        this.Periodo = agenda.Periodo;
        this.Revenda = agenda.Revenda;
        this.Situacao = agenda.Situacao;
        this.TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
        this.UltimaGeracao = agenda.UltimaGeracao;
        this.Usuario = agenda.Usuario;
        this.DataProcessamento = null;
        this.Botao = agenda.Botao;
        this.Programa = agenda.Programa;
    }
    public string TextoParaCorpoDaMensagem { get; set; }
    public ScaFiltroAgendaRelBiModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaRelBiModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    /// <summary>
    /// Required never fails on these non-nullable dates. An omitted date arrives as
    /// DateTime.MinValue.
    /// </summary>
    [Required] public DateTime DtaInicio { get; set; }
    [Required] public DateTime DtaFim { get; set; }
    [Required] public bool EnviarFtp { get; set; }
}
