/*
 * Copies a GerAgendamentoModel into this derived schedule type and reads the schedule's JSON
 * configuration into an AgendamentoExportacaoFiltroModel holding Empresa, Revenda, Usuario and
 * TipoExportacao. The configuration is read once, in the copying constructor. If that read throws,
 * ParametrosFiltro is null, so code that uses the filter must check for null. The parameterless
 * constructor leaves every field at its default.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.BeltaroPromo.Agenda;

public class AgendamentoExportacaoCatalogoModel : GerAgendamentoBaseModel
{
    public AgendamentoExportacaoCatalogoModel()
    {

    }
    /// <summary>
    /// CorpoMensagemTexto is copied into TextoParaCorpoDaMensagem, and DataProcessamento is not
    /// copied, so it stays null. A null agenda throws NullReferenceException on the first
    /// assignment.
    /// </summary>
    public AgendamentoExportacaoCatalogoModel(GerAgendamentoModel agenda)
    {
        Contador = agenda.Contador;
        CorpoNoAssunto = agenda.CorpoNoAssunto;
        DiaGeracao = agenda.DiaGeracao;
        EmailDestino = agenda.EmailDestino;
        Empresa = agenda.Empresa;
        Frequencia = agenda.Frequencia;
        HoraGeracao = agenda.HoraGeracao;
        Menu = agenda.Menu;
        NomeConfiguracao = agenda.NomeConfiguracao;
        try
        {
            ParametrosFiltro = agenda.GetConfiguracaoJson<AgendamentoExportacaoFiltroModel>();
        }
        catch (Exception)
        {
            ParametrosFiltro = null;
        }
        Periodo = agenda.Periodo;
        Revenda = agenda.Revenda;
        Situacao = agenda.Situacao;
        TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
        UltimaGeracao = agenda.UltimaGeracao;
        Usuario = agenda.Usuario;
        Botao = agenda.Botao;  
        Programa = agenda.Programa;  
    }

    public string TextoParaCorpoDaMensagem { get; set; }
    public AgendamentoExportacaoFiltroModel ParametrosFiltro { get; set; }
    public DateTime? DataProcessamento { get; set; }
}

public class AgendamentoExportacaoFiltroModel
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public int Usuario { get; set; }
    public int[] TipoExportacao { get; set; }
}
