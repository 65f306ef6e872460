/*
 * One price-history entry for an item in a Promocao. It holds the historic, current and cost
 * prices and an optional public price, alongside the change date, the user and a TipoHistorico
 * code.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemPromocaoHistoricoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Promocao { get; set; }
    public int ItemEstoque { get; set; }
    public string ItemEstoquePub { get; set; }
    public DateTime DtaAlteracao { get; set; }
    public decimal PrecoHistorico { get; set; }
    public decimal PrecoAtual { get; set; }
    public decimal PrecoCusto { get; set; }
    public decimal? PrecoPublicoAtual { get; set; }
    public string NomeUsuario { get; set; }
    public string DesGrupo { get; set; }
    public string Locacao { get; set; }
    /// <summary>
    /// The validator matches the whole string form of the char, so only I, A or E pass, and the
    /// default '\0' fails.
    /// </summary>
    [RegularExpression("[IAE]", ErrorMessage = "Valores possíveis: I -> Inclusão / A -> Alteração / E -> Exclusão")]
    public char TipoHistorico { get; set; }
}
