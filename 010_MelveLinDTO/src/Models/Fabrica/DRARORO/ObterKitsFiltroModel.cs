/*
 * Kit search filter in which Empresa and Revenda are plain ints that default to 0, while Cliente
 * and Contato are nullable and stay null when not given.
 */
namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class ObterKitsFiltroModel
    {
        public int? Cliente { get; set; }
        public long? Contato { get; set; }
        public int Revenda { get; set; }
        public int Empresa { get; set; }
        public string Descricao { get; set; }
        public string Modelo { get; set; }
        public string TipoServico { get; set; }
    }
}
