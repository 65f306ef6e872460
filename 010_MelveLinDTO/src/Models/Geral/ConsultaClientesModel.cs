/*
 * Flat customer lookup row with no nullable value types, so any absent number reads as 0 and an
 * absent BloqueioCredito reads as '\0'.
 */
namespace MelveLin.DTO.Models.Geral;

public class ConsultaClientesModel
{
    public int Cliente { get; set; }
    public string Nome { get; set; }
    public string LogradouroEntrega { get; set; }
    public char BloqueioCredito { get; set; }
    public string UfEntrega { get; set; }
    /// <summary>
    /// Area codes sit apart from their numbers, as DDDFax and DDDCelular do for Fax and Celular.
    /// </summary>
    public int DDDTelefone { get; set; }
    public long Telefone { get; set; }
    public long Cpf { get; set; }
    public string MunicipioEntrega { get; set; }
    public long Fax { get; set; }
    public int DDDFax { get; set; }
    public long Celular { get; set; }
    public int DDDCelular { get; set; }
    public string Cgc { get; set; }
    public string Dn { get; set; }
}
