/*
 * Holds the four-part key Empresa, Revenda, Ramal and Sequencia; only Sequencia is long.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacLigacaoHistoricoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Ramal { get; set; }
        public long Sequencia { get; set; }
    }
}
