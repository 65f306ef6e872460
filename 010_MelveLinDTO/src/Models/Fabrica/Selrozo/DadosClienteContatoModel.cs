/*
 * A flat contact record for one customer with no logic. It holds identity documents and two
 * parallel address sets, the *Entrega fields and the *Cobranca fields. Phone, fax and mobile are
 * each split into an int? area code and a number string.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosClienteContatoModel
{
    public int CodCliente { get; set; }
    public string Cliente { get; set; }
    /// <summary>
    /// Both CPF and CNPJ are present, and PessoaFisicaJuridica is a free string, so nothing here
    /// ties it to which of the two is filled.
    /// </summary>
    public string PessoaFisicaJuridica { get; set; }
    public string CPF { get; set; }
    public string CNPJ { get; set; }
    public string Identidade { get; set; }
    public string InscricaoEstadual { get; set; }
    public string EnderecoEntrega { get; set; }
    public string ComplementoEntrega { get; set; }
    public string BairroEntrega { get; set; }
    public string MunicipioEntrega { get; set; }
    public string UFEntrega { get; set; }
    public string CEPEntrega { get; set; }
    public int? DDDTelefone { get; set; }
    public int? DDDFax { get; set; }
    public int? DDDCelular { get; set; }
    public string Telefone { get; set; }
    public string Fax { get; set; }
    public string Celular { get; set; }
    public string EmailCasa { get; set; }
    public string ContatoPreferencial { get; set; }
    /// <summary>
    /// This date is nullable, so an unknown date is null rather than DateTime.MinValue.
    /// </summary>
    public DateTime? DtaNascFundacao { get; set; }
    public int? EnderecoMala { get; set; }
    public string EnderecoCobranca { get; set; }
    public string ComplementoCobranca { get; set; }
    public string BairroCobranca { get; set; }
    public string MunicipioCobranca { get; set; }
    public string UFCobranca { get; set; }
    public string CEPCobranca { get; set; }
}
