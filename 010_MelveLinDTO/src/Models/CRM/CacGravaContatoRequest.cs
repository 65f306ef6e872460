/*
 * Input for saving a contact. AtivoPassivo and the other codes are ints here, whereas
 * CacContatoCampanhaModel holds AtivoPassivo as a string. ClienteIndicouVendedor and
 * FormataDescricao are bools that read false when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacGravaContatoRequest
    {
        public int Empresa { get; set; }
        public int AtivoPassivo { get; set; }
        public int FormaContato { get; set; }
        public int VendedoresIndex { get; set; }
        public int OrigemTrafego { get; set; }
        public int TipoTrafego { get; set; }
        public int SubTipoTrafego { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Descricao { get; set; }
        public bool ClienteIndicouVendedor { get; set; }
        public bool FormataDescricao { get; set; }
        public string InfoOferta { get; set; }
        public string ObsCliente { get; set; }
    }
}
