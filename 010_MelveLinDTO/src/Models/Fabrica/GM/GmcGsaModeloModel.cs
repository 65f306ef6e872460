/*
 * Adds AnoModelo, IdModelo, DescModelo, LetraVin, Plataforma, TipoModelo and a non-nullable
 * DtaModificacao to the GmcGsaModelo key.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaModeloModel : GmcGsaModeloBaseModel
    {
        public int AnoModelo { get; set; }
        public string DescModelo { get; set; }
        public DateTime DtaModificacao { get; set; }
        public int IdModelo { get; set; }
        public string LetraVin { get; set; }
        public string Plataforma { get; set; }
        public string TipoModelo { get; set; }
    }
}
