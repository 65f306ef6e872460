/*
 * Packaging record of a company: id, description, type, weight as decimal and the three dimensions
 * as strings, which must be parsed before computing a volume.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecEmbalagemModel
    {
        public int IdEmbalagem { get; set; }
        public string DesEmbalagem { get; set; }
        public decimal PesoEmbalagem { get; set; }
        public string AlturaEmbalagem { get; set; }
        public string LarguraEmbalagem { get; set; }
        public string ComprimentoEmbalagem { get; set; }
        public string TipoEmbalagem { get; set; }
        public int Empresa { get; set; }
    }
}
