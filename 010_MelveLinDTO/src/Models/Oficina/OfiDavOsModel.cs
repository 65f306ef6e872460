/*
 * Links a work order and its type string to a DavOs number for a company, dealership and contact.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDavOsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOs { get; set; }
        public string TipoOs { get; set; }
        public int DavOs { get; set; }
    }
}
