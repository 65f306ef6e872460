/*
 * Describes a checklist request as a tree: the request carries header data and a list of
 * PerguntaModel questions, and each question has its own list of OpcoesModel options. No
 * validation attributes appear, so every string and list may arrive null.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

public class CheckListPropostaRequest : Model.InfoRevendaModel
{
    public int Proposta { get; set; }
    public string? Cliente { get; set; }
    public string? Veiculo { get; set; }
    public DateTime DataProposta { get; set; }
    public string? Marca { get; set; }
    public string? AnoModelo { get; set; }
    public string? Chassi { get; set; }
    public int? Depto { get; set; }
    public string? Modelo { get; set; }
    public string? Cor { get; set; }
    public string? Placa { get; set; }
    public string? Renavam { get; set; }
    public string? DesCheckList { get; set; }

    public IList<PerguntaModel>? ListaPerguntas { get; set; }
}

public class PerguntaModel
{
    public long IdPergunta { get; set; }
    public string? PerguntaDescricao { get; set; }
    public IList<OpcoesModel>? Opcoes { get; set; }
}

public class OpcoesModel
{
    /// <summary>
    /// bool? gives three states: true, false, or null when unset.
    /// </summary>
    public bool? CheckBox { get; set; }
    public bool? CheckBoxAtivo { get; set; }
    public string? Descricao { get; set; }
    public string? Resposta { get; set; }
}
