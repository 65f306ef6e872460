/*
 * A flat set of settable properties with no logic: Concessionaria address and contact fields plus
 * Cliente, Consultor and the vehicle fields Modelo, Chassi and Familia.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class CheckListEntregaTecnicaModel
{
    public string? Concessionaria { get; set; }
    public string? Endereco { get; set; }
    public string? Complemento { get; set; }
    public string? Bairro { get; set; }
    public string? Cidade { get; set; }
    /// <summary>
    /// Area codes are int? and kept apart from the number strings, so a missing code is null and a
    /// leading zero is not kept.
    /// </summary>
    public int? DDDTelefone { get; set; }
    public string Telefone { get; set; }
    public int? DDDFax { get; set; }
    public string Fax { get; set; }
    public string? Email { get; set; }
    public string? Consultor { get; set; }
    public string? Cliente { get; set; }
    public string CEP { get; set; }
    public string Modelo { get; set; }
    public string Chassi { get; set; }
    public string Familia { get; set; }
}
