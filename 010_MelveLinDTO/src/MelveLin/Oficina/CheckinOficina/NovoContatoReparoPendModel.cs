/*
 * Flat data for opening a new contact record, with description, department, type and subtype,
 * customer, Empresa, Revenda, Chassi, status and origin fields.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class NovoContatoReparoPendModel
{
    public string DesSolicitacao { get; set; }
    public int Departamento { get; set; }
    public long TipoContato { get; set; }
    public long SubtipoContato { get; set; }
    public int UsuarioAbriu { get; set; }
    public int Cliente { get; set; }
    public int FormaContato { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string Chassi { get; set; }
    /// <summary>
    /// Up to three phones, each a DDD area code paired by index with a number; all six are
    /// nullable, so any pair can be left empty.
    /// </summary>
    public int? Ddd1 { get; set; }
    public int? Ddd2 { get; set; }
    public int? Ddd3 { get; set; }
    public long? Telefone1 { get; set; }
    public long? Telefone2 { get; set; }
    public long? Telefone3 { get; set; }
    public int? FormaContatoNovo { get; set; }
    public string Situacao { get; set; }
    public string DesContato { get; set; }
    public string AtivoPassivo { get; set; }
    public string Origem { get; set; }
    public int Usuario { get; set; }
}
