/*
 * Turns a general GerAgendamentoModel into a schedule record that carries a typed filter. The
 * constructor copies the shared scheduling fields onto the GerAgendamentoBaseModel members and
 * parses the agenda's configuration JSON into a ScaFiltroAgendaEnvpedModel. The parameterless
 * constructor leaves every property at its default, ParametrosFiltro included.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaEnvpedModel : GerAgendamentoBaseModel
{
    public ScaAgendaEnvpedModel() { }
    /// <summary>
    /// agenda must be non-null. The first property read here throws otherwise, because only the
    /// filter parse is guarded.
    /// </summary>
    public ScaAgendaEnvpedModel(GerAgendamentoModel agenda)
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
        // Any exception from the JSON parse is swallowed and leaves ParametrosFiltro null, so the
        // schedule still builds and readers must test the filter for null.
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvpedModel>(); }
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
    public ScaFiltroAgendaEnvpedModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaEnvpedModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    public string Caminho { get; set; }
    [Required] public bool Ftp { get; set; }
}
