/*
 * One follow-up row: Ficha as a long, the seller as both a user number and a name, the customer
 * name, a non-nullable activity date and two status strings.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosFollowUpModel
{
    public long Ficha  { get; set; }
    public int VendedorUsuario { get; set; }
    public string VendedorNome { get; set; }
    public string ClienteNome { get; set; }
    public DateTime DtaAtividade { get; set; }
    public string Status { get; set; }
    public string MotivoSvt { get; set; }
}
