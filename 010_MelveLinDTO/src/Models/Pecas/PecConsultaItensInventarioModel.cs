namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Inventory check for one item, with up to four counts and their differences.
/// </summary>
public class PecConsultaItensInventarioModel
{
    /// <summary>
    /// Código ITEM ESTOQUE.
    /// </summary>
    public int ItemEstoque { get; set; }

    /// <summary>
    /// Descrição do Item.
    /// </summary>
    public string DescricaoItemEstoque { get; set; }

    /// <summary>
    /// Código Fabricante.
    /// </summary>
    public string ItemEstoquePub { get; set; }

    /// <summary>
    /// Sequência Contagem.
    /// </summary>
    public int SeqContagem { get; set; }

    /// <summary>
    /// Custo Médio.
    /// </summary>
    public decimal CustoMedio { get; set; }

    /// <summary>
    /// Contagem 01.
    /// </summary>
    public double Contagem1 { get; set; }

    /// <summary>
    /// Divergencia 01.
    /// </summary>
    public double Divergencia1 { get; set; }

    /// <summary>
    /// Contagem 02.
    /// </summary>
    public double Contagem2 { get; set; }

    /// <summary>
    /// Divergencia 02.
    /// </summary>
    public double Divergencia2 { get; set; }

    /// <summary>
    /// Contagem 03.
    /// </summary>
    public double Contagem3 { get; set; }

    /// <summary>
    /// Divergencia 03.
    /// </summary>
    public double Divergencia3 { get; set; }

    /// <summary>
    /// Contagem 04.
    /// </summary>
    public double Contagem4 { get; set; }

    /// <summary>
    /// Divergencia 04.
    /// </summary>
    public double Divergencia4 { get; set; }

    /// <summary>
    /// Quantidade de Ajuste.
    /// </summary>
    public double QtdeAjuste { get; set; }

    /// <summary>
    /// Contagem Boutique 01.
    /// </summary>
    public double? ContagemBoutique1 { get; set; }

    /// <summary>
    /// Divergencia Boutique 01.
    /// </summary>
    public double? DivergenciaBoutique1 { get; set; }

    /// <summary>
    /// Contagem Boutique 02.
    /// </summary>
    public double? ContagemBoutique2 { get; set; }

    /// <summary>
    /// Divergencia Boutique 02.
    /// </summary>
    public double? DivergenciaBoutique2 { get; set; }

    /// <summary>
    /// Contagem Boutique 03.
    /// </summary>
    public double? ContagemBoutique3 { get; set; }

    /// <summary>
    /// Divergencia Boutique 03.
    /// </summary>
    public double? DivergenciaBoutique3 { get; set; }

    /// <summary>
    /// Contagem Boutique 04.
    /// </summary>
    public double? ContagemBoutique4 { get; set; }

    /// <summary>
    /// Divergencia Boutique 04.
    /// </summary>
    public double? DivergenciaBoutique4 { get; set; }

    /// <summary>
    /// Quantidade de Ajuste da Boutique.
    /// </summary>
    public double? QtdeAjusteBoutique { get; set; }
}
