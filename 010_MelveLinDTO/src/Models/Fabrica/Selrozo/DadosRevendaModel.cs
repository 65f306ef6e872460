/*
 * A dealer record with address, contact and tax fields. The phone and fax area codes are int? and
 * kept apart from their number strings.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosRevendaModel
{
    public string Concessionaria { get; set; }
    public string CNPJ { get; set; }
    public string InscricaoEstadual { get; set; }
    public string Endereco { get; set; }
    public string Bairro { get; set; }
    public string Cidade { get; set; }
    public string Email { get; set; }
    public string Complemento { get; set; }
    public string CEP { get; set; }
    public int? DDDTelefone { get; set; }
    public int? DDDFax { get; set; }
    public string Telefone { get; set; }
    public string Fax { get; set; }
    /// <summary>
    /// Email and EmailTrabalho are separate properties, and no rule here links them.
    /// </summary>
    public string EmailTrabalho { get; set; }
    public string RazaoSocial { get; set; }
}
