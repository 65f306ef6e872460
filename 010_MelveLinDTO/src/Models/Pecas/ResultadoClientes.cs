/*
 * Describes one client search result: code, name, city, CNPJ/CPF, single-character client type and
 * FisJur, with an optional UF and address.
 */
namespace MelveLin.DTO.Models.Pecas;

public class ResultadoClientes
{
    public int Cliente { get; set; }
    public string Nome { get; set; }
    public string? UF { get; set; }
    public string? Endereco { get; set; }
    public char TipoCli { get; set; }
    public char FisJur { get; set; }
    public string Cidade { get; set; }
    public string CnpjCpf { get; set; }
}
