/*
 * A delivery-release record that combines dealer contact, customer, consultant and vehicle fields
 * with two release flags.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class LiberacaoDeEntregaModel
{
    public string Bairro { get; set; }
    public string CEP { get; set; }
    public string Cidade { get; set; }
    public string Complemento { get; set; }
    public string Concessionaria { get; set; }
    public string Email { get; set; }
    public string Endereco { get; set; }
    public string Telefone { get; set; }
    public string Fax { get; set; }
    public string Cliente { get; set; }
    public string Consultor { get; set; }
    public string Modelo { get; set; }
    public string CorExterna { get; set; }
    public string Chassi { get; set; }
    /// <summary>
    /// A plain bool, so an unset value reads as false.
    /// </summary>
    public bool LiberacaoFinanceiro { get; set; }
    /// <summary>
    /// A nullable bool, so null is a third state apart from true and false.
    /// </summary>
    public bool? DocumentacaoDoUsadoTroca { get; set; }
    public int? DDDFax { get; set; }
    public int? DDDTelefone { get; set; }
    public string Marca { get; set; }
}
