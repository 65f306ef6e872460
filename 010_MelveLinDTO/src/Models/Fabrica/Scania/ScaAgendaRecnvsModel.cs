/*
 * Builds a schedule record from a GerAgendamentoModel. The constructor assigns each shared
 * scheduling property from the agenda and parses the agenda's JSON configuration into a
 * ScaFiltroAgendaRecnvsCoresModel held in ParametrosFiltro. The processing date stays null until
 * something later sets it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRecnvsModel : GerAgendamentoBaseModel
{
    public ScaAgendaRecnvsModel() { }
    /// <summary>
    /// agenda must not be null. Its first read throws before the guarded filter parse is reached.
    /// </summary>
    public ScaAgendaRecnvsModel(GerAgendamentoModel agenda)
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
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRecnvsCoresModel>(); }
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
    public ScaFiltroAgendaRecnvsCoresModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaRecnvsCoresModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    /// <summary>
    /// Categoria must be non-null to satisfy Required, though an empty array passes. Tipo fails
    /// when null or empty.
    /// </summary>
    [Required] public string[] Categoria { get; set; }
    [Required] public string Tipo { get; set; }
}
