/*
 * Builds the Scania schedule object from a GerAgendamentoModel by copying the scheduling fields
 * and parsing the configuration JSON into ScaFiltroAgendaCoresModel. That filter adds a date range
 * and several string options to the Empresa, Revenda and file fields. The typed filter travels
 * with the schedule and is null when the JSON cannot be parsed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaModel : GerAgendamentoBaseModel
{
    public ScaAgendaModel() { }
    public ScaAgendaModel(GerAgendamentoModel agenda)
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
        // The catch keeps construction going on any parse error, so a bad configuration yields a
        // schedule with ParametrosFiltro null instead of an exception.
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaCoresModel>(); }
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
    public ScaFiltroAgendaCoresModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaCoresModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    /// <summary>
    /// Because the dates are nullable, Required rejects a null DtaInicial or dataFinal, so both
    /// must be present for validation to pass. The string members likewise fail on null or empty,
    /// while Empresa, Revenda and Arquivo always pass.
    /// </summary>
    [Required] public DateTime? DtaInicial { get; set; }
    [Required] public DateTime? dataFinal { get; set; }
    [Required] public string TipoTransacao { get; set; }
    [Required] public string VendaBalcao { get; set; }
    [Required] public string VendaOficina { get; set; }
    [Required] public string Televenda { get; set; }
}
