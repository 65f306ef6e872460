/*
 * Item row keyed by Empresa, Revenda, Chassi, NroOs and Lcto, with three text fields;
 * Identificador is the only nullable value type, so it may be absent.
 */
namespace MelveLin.DTO.Models.Oficina.FichaConversaoAcompItemModel;
public class OfiFichaConversaoAcompItemModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string Chassi { get; set; }
    public int NroOs { get; set; }
    public int Lcto { get; set; }
    public string Codigo { get; set; }
    public string CodigoComplemento { get; set; }
    public string Descricao { get; set; }
    public char? Identificador { get; set; }
}
