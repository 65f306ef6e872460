/*
 * Describes one attendance record shown under a seller on the reception board. It links company,
 * branch, record, contact and client with descriptive texts.
 */
namespace MelveLin.DTO.Results.CRM.Compartilhado;

public class QuadroRecepcaoVendedorFichaResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Ficha { get; set; }
    public long Contato { get; set; }
    public int Cliente { get; set; }
    public string ClienteNome { get; set; }
    public string DesFamilia { get; set; }
    public string TipoContato { get; set; }
    public string DesFormaContato { get; set; }
    public string DesOrigemTrafego { get; set; }
}
