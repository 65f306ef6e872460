/*
 * Returns the three weights as decimal, along with ContatoRefOs and NroOs. ClienteEmissaoNf is
 * nullable, so callers must handle its absence.
 */
namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo
{
    public class ObterDadosRomaneiosResponseModel
    {
        public decimal PesoBruto { get; set; }
        public decimal PesoEmbalagens { get; set; }
        public decimal PesoLiquido { get; set; }
        public long ContatoRefOs { get; set; }
        public int NroOs { get; set; }
        public int? ClienteEmissaoNf { get; set; }
    }
}
