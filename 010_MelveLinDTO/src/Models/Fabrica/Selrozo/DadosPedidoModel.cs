/*
 * An order header with no logic. Money fields are decimal and each is stored on its own, so no
 * total is computed here.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosPedidoModel
{
    /// <summary>
    /// This is a non-nullable char, so an unset flag holds '\0' rather than null; FirmOrder behaves
    /// the same way.
    /// </summary>
    public char PropostaAprovada { get; set; }
    public string NumPedido { get; set; }
    public DateTime DataPedido { get; set; }
    public DateTime PrevisaoEntrega { get; set; }
    public string Vendedor { get; set; }
    public string TipoDeVenda { get; set; }
    public int Contato { get; set; }
    public decimal ValorVeiculo { get; set; }
    public decimal ValorFrete { get; set; }
    public decimal ValorSeguro { get; set; }
    public decimal ValorDesconto { get; set; }
    public decimal ValorBonus { get; set; }
    public decimal ValorOpcionais { get; set; }
    public decimal ValorAcessorios { get; set; }
    public string Observacoes { get; set; }
    public string Titulo { get; set; }
    public char FirmOrder { get; set; }
}
