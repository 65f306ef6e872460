/*
 * Describes a checklist as a tree of property bags: a checklist holds sections, each section holds
 * numbered questions, and each question holds answer texts with a position. No constructor creates
 * the lists, so Sessoes, Perguntas and Respostas stay null until assigned, and walking the tree
 * needs null checks.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class CheckListEntregaTecnica
{
    public CheckListEntregaTecnica() { }
    public List<CheckListEntregaTecnicaSessao> Sessoes { get; set; }
}

public class CheckListEntregaTecnicaSessao
{
    public string SessaoId { get; set; }
    public string SessaoDescricao { get; set; }
    /// <summary>
    /// IsCheck is a string, not a bool, so callers compare its text instead of testing a flag.
    /// </summary>
    public string IsCheck { get; set; }
    public List<CheckListEntregaTecnicaPergunta> Perguntas { get; set; }
}

public class CheckListEntregaTecnicaPergunta
{
    public int Numero { get; set; }
    public string Pergunta { get; set; }
    public List<CheckListEntregaTecnicaResposta> Respostas { get; set; }
}

public class CheckListEntregaTecnicaResposta
{
    public int Posicao { get; set; }
    public string Texto { get; set; }
}
