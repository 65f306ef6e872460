/*
 * Maps a GerAgendamentoModel onto this schedule type field by field and deserializes its
 * configuration JSON into a ScaFiltroAgendaEnvtmoCoresModel, so later steps read typed filter
 * values instead of raw JSON. CorpoMensagemTexto arrives as TextoParaCorpoDaMensagem, and
 * DataProcessamento starts null in both constructors.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaEnvtmoModel : GerAgendamentoBaseModel
{
    public ScaAgendaEnvtmoModel() { }
    /// <summary>
    /// Only the filter parse is wrapped in try. A null agenda, or any exception from another read,
    /// propagates out of the constructor.
    /// </summary>
    public ScaAgendaEnvtmoModel(GerAgendamentoModel agenda)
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
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvtmoCoresModel>(); }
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
    public ScaFiltroAgendaEnvtmoCoresModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

/// <summary>
/// Required only rejects null or empty strings. Empresa, Revenda, Arquivo and Ftp are int and bool,
/// so they pass validation even when the JSON omitted them and they hold 0 or false.
/// </summary>
public class ScaFiltroAgendaEnvtmoCoresModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    public string Caminho { get; set; }
    [Required] public bool Ftp { get; set; }
}
