/*
 * Extends PecPecaBalcaoModel with stock item data: category, supplier, accounting quantity, an
 * optional stock value without retained ICMS, and optional IPI and factory flags.
 */
namespace MelveLin.DTO.Models.Pecas;

public class DadosItemEstoqueModel : PecPecaBalcaoModel
{
    public char? IpiVenda { get; set; }
    public int Categoria { get; set; }
    public string Fornecedor { get; set; }
    public decimal QuantidadeContabil { get; set; }
    public decimal? ValorEstoqueSemIcmsRet { get; set; }
    public char? ItemDeFabrica { get; set; }
}
