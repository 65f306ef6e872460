/*
 * The detail row of a question: an int Ordem plus three description strings.
 */
namespace MelveLin.DTO.Models.Fabrica.VW;

public class RetornaDetalhesQuesitoResult
{
    public int Ordem { get; set; }
    public string DescricaoQuesito { get; set; }
    public string DescricaoProcesso { get; set; }
    public string DescricaoDicas { get; set; }
}
