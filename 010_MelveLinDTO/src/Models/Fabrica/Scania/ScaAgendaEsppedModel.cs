/*
 * Converts a GerAgendamentoModel into a schedule whose ParametrosFiltro is typed as
 * ScaFiltroAgendaEnvnotCoresModel. The constructor copies the shared schedule fields from the
 * agenda and parses the agenda's configuration JSON into that type. A parse failure of any kind
 * leaves the filter null rather than aborting construction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaEsppedModel : GerAgendamentoBaseModel
{
    public ScaAgendaEsppedModel() { }
    public ScaAgendaEsppedModel(GerAgendamentoModel agenda)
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
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaEnvnotCoresModel>(); }
        catch (Exception) { this.ParametrosFiltro = null; }
        this.Periodo = agenda.Periodo;
        this.Revenda = agenda.Revenda;
        this.Situacao = agenda.Situacao;
        this.TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
        this.UltimaGeracao = agenda.UltimaGeracao;
        this.Usuario = agenda.Usuario;
        // No processing date is taken from agenda, so each new copy starts with none, whatever the
        // source record holds.
        this.DataProcessamento = null;
        this.Botao = agenda.Botao;
        this.Programa = agenda.Programa;
    }
    public string TextoParaCorpoDaMensagem { get; set; }
    public ScaFiltroAgendaEnvnotCoresModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

/// <summary>
/// Caminho is the only member without Required. ArquivoNome is the only member Required can reject,
/// because the int and bool members are never null.
/// </summary>
public class ScaFiltroAgendaEsppedCoresModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    public string Caminho { get; set; }
    [Required] public bool Ftp { get; set; }
}
