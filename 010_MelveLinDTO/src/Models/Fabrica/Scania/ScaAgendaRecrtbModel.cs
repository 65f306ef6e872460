/*
 * Creates a schedule record from a GerAgendamentoModel: the scheduling fields are copied one by
 * one, and the configuration JSON is parsed into a ScaFiltroAgendaRecrtbModel for
 * ParametrosFiltro. A failed parse leaves ParametrosFiltro null. The parameterless constructor
 * yields an empty record with defaults.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRecrtbModel : GerAgendamentoBaseModel
{
    public ScaAgendaRecrtbModel() { }
    /// <summary>
    /// A null agenda throws at the first assignment. The try below covers only the filter parse.
    /// </summary>
    public ScaAgendaRecrtbModel(GerAgendamentoModel agenda)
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
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRecrtbModel>(); }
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
    public ScaFiltroAgendaRecrtbModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaRecrtbModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    /// <summary>
    /// DtaInicial is nullable, so Required can reject a missing date. Grupo and SubGrupo have no
    /// attribute and may stay null.
    /// </summary>
    [Required] public DateTime? DtaInicial { get; set; }
    public string Grupo { get; set; }
    public string SubGrupo { get; set; }
}
