/*
 * Maps a GerAgendamentoModel onto a schedule whose ParametrosFiltro is a
 * ScaFiltroAgendaRelBiLinhaProdutoModel read from the agenda's configuration JSON. Every other
 * field is copied directly. The filter selects Revenda values through RevendaFiltro rather than a
 * date range.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRelBiLinhaProdutoModel : GerAgendamentoBaseModel
{
    public ScaAgendaRelBiLinhaProdutoModel() { }
    public ScaAgendaRelBiLinhaProdutoModel(GerAgendamentoModel agenda)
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
        // Any exception while reading the JSON is discarded and ParametrosFiltro becomes null, so
        // readers must handle that case.
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRelBiLinhaProdutoModel>(); }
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
    public ScaFiltroAgendaRelBiLinhaProdutoModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaRelBiLinhaProdutoModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    /// <summary>
    /// Required only rejects a null RevendaFiltro. An empty array passes and selects nothing
    /// through this list.
    /// </summary>
    [Required] public string[] RevendaFiltro { get; set; }
    [Required] public bool EnviarFtp { get; set; }
}
