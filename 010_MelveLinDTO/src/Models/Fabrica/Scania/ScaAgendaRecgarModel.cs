/*
 * Produces a schedule record from a GerAgendamentoModel by copying its scheduling fields and
 * turning its configuration JSON into a ScaFiltroAgendaRecgarCoresModel. The typed filter sits
 * beside the copied schedule data. If parsing throws, the filter is null and the rest of the
 * object is still filled in.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

using MelveLin.DTO.Models.Geral;

using Newtonsoft.Json;

using static MelveLin.DTO.Models.Geral.GerAgendamentoBaseModel;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaAgendaRecgarModel : GerAgendamentoBaseModel
{
    public ScaAgendaRecgarModel() { }
    public ScaAgendaRecgarModel(GerAgendamentoModel agenda)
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
        // Swallowing the exception here means a malformed configuration is only noticed when
        // ParametrosFiltro is read and found null.
        try { this.ParametrosFiltro = agenda.GetConfiguracaoJson<ScaFiltroAgendaRecgarCoresModel>(); }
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
    public ScaFiltroAgendaRecgarCoresModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
    public int Menu { get; set; }
}

public class ScaFiltroAgendaRecgarCoresModel
{
    [Required] public int Empresa { get; set; }
    [Required] public int Revenda { get; set; }
    [Required] public int Arquivo { get; set; }
    [Required] public string ArquivoNome { get; set; }
    /// <summary>
    /// Required on a string array only rejects null, so an empty array passes. Ftp here is a
    /// string, unlike the bool Ftp in other filters, and fails validation when null or empty.
    /// </summary>
    [Required] public string[] TipoTransacaoGarantia { get; set; }
    [Required] public string Ftp { get; set; }
}
