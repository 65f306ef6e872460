/*
 * Groups account, agency, type and bank number as nullable strings.
 */
namespace MelveLin.DTO.Results.Financeiro;

public class DadosBancoModel
{
public string? Conta { get; set; }
public string? Agencia { get; set; }
public string? Tipo { get; set; }
public string? NumeroBanco { get; set; }
}
