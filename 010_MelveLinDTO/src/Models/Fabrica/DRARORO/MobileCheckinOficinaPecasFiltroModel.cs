/*
 * Filters parts by Empresa, Revenda, an optional Contato, Descricao and ItemEstoquePub; the
 * PrecoSiteVW flag defaults to false.
 */
namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class MobileCheckinOficinaPecasFiltroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Contato { get; set; }
        public string Descricao { get; set; }
        public string ItemEstoquePub { get; set; }
        public bool PrecoSiteVW { get; set; }
    }
}
