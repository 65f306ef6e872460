/*
 * Describes one requested part line. The discount value and type are nullable, but the discount
 * percentage is a plain double.
 */
namespace MelveLin.DTO.Results.Oficina;

public class PecaSolicitadaDataResult
{
    public int Contato { get; set; }
    public int Kit { get; set; }
    public int NroSolicitacao { get; set; }
    public int NroLancamento { get; set; }
    public int ItemEstoque { get; set; }
    public double Quantidade { get; set; }
    public double? ValDesconto { get; set; }
    public double PerDesconto { get; set; }
    public char? TipoDesconto { get; set; }
    public string TipoServico { get; set; }
}
