/*
 * Builds a schedule record from a GerAgendamentoModel: the constructor copies its scheduling
 * properties and deserializes its configuration JSON into a ScaFiltroAgendaRelBiFluxoOficinaModel.
 * When that parse throws, the filter is null and the copied schedule data is kept.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRelBiFluxoOficinaModel : GerAgendamentoBaseModel
{
    public ScaAgendaRelBiFluxoOficinaModel() { }
    /// <summary>
    /// The agenda argument must be non-null. Only the configuration parse inside is protected by
    /// try.
    /// </summary>
    public ScaAgendaRelBiFluxoOficinaModel(GerAgendamentoModel agenda)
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
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRelBiFluxoOficinaModel>(); }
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
    public ScaFiltroAgendaRelBiFluxoOficinaModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaRelBiFluxoOficinaModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    /// <summary>
    /// These dates are plain DateTime, so Required cannot catch an omitted value. It arrives as
    /// DateTime.MinValue and any range check must happen elsewhere.
    /// </summary>
    [Required] public DateTime DtaInicio { get; set; }
    [Required] public DateTime DtaFim { get; set; }
    [Required] public bool EnviarFtp { get; set; }
}
