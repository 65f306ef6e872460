/*
 * Carries the Empresa, Revenda, Ferramenta and DtaMovimento of one movement together with the
 * acting Usuario.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMovimentoFerramentaUpdateModel
    {
        public int Usuario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Ferramenta { get; set; }
        public DateTime DtaMovimento { get; set; }
    }
}
