/*
 * Wraps a GerAgendamentoModel in a schedule type whose filter, ScaFiltroAgendaRecdsmCoresModel,
 * the constructor parses from the agenda's configuration JSON. Every other schedule field is
 * assigned straight from the agenda, with CorpoMensagemTexto landing in TextoParaCorpoDaMensagem
 * and DataProcessamento left null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRecdsmModel : GerAgendamentoBaseModel
{
    public ScaAgendaRecdsmModel() { }
    /// <summary>
    /// Throws on a null agenda. Only JSON parse errors are caught below.
    /// </summary>
    public ScaAgendaRecdsmModel(GerAgendamentoModel agenda)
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
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRecdsmCoresModel>(); }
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
    public ScaFiltroAgendaRecdsmCoresModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

/// <summary>
/// TipoTransacao is an array and, like TipoMovimento, carries no Required attribute. Either may be
/// null after parsing, and readers must allow for it.
/// </summary>
public class ScaFiltroAgendaRecdsmCoresModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    public string[] TipoTransacao { get; set; }
    public string TipoMovimento { get; set; }
}
