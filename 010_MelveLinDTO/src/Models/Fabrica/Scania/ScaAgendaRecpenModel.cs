/*
 * Copies a GerAgendamentoModel's scheduling fields into a schedule type and parses the agenda's
 * configuration JSON into a ScaFiltroAgendaRecpenModel. The result pairs the schedule with a typed
 * filter. The message body text is exposed as TextoParaCorpoDaMensagem.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRecpenModel : GerAgendamentoBaseModel
{
    public ScaAgendaRecpenModel() { }
    public ScaAgendaRecpenModel(GerAgendamentoModel agenda)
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
        // When GetConfiguracaoJson throws for any reason, the catch sets ParametrosFiltro to null
        // and the remaining fields are still copied.
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRecpenModel>(); }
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
    public ScaFiltroAgendaRecpenModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaRecpenModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    /// <summary>
    /// Pedidos has no Required attribute, so a configuration without it parses and validates with
    /// Pedidos null.
    /// </summary>
    public string[] Pedidos { get; set; }
}
