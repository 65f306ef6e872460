/*
 * Turns a GerAgendamentoModel into a schedule carrying a ScaFiltroAgendaRelBiFatClientesModel
 * parsed from the agenda's configuration JSON, with all other scheduling fields copied across. The
 * filter holds a company, a Revenda, a start and end date, and the EnviarFtp flag. It is null if
 * the JSON could not be read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRelBiFatClientesModel : GerAgendamentoBaseModel
{
    public ScaAgendaRelBiFatClientesModel() { }
    public ScaAgendaRelBiFatClientesModel(GerAgendamentoModel agenda)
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
        // The broad catch turns every deserialization error into a null filter, so construction
        // itself never fails on bad configuration JSON.
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRelBiFatClientesModel>(); }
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
    public ScaFiltroAgendaRelBiFatClientesModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaRelBiFatClientesModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    /// <summary>
    /// DtaInicio and DtaFim are non-nullable, so Required never rejects them. A date missing from
    /// the JSON stays at DateTime.MinValue.
    /// </summary>
    [Required] public DateTime DtaInicio { get; set; }
    [Required] public DateTime DtaFim { get; set; }
    [Required] public bool EnviarFtp { get; set; }
}
