/*
 * Holds the key Empresa with the long CodTipoAtendimento.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoAtendimentoBaseModel
    {
        public int Empresa { get; set; }
        public long CodTipoAtendimento { get; set; }
    }
}
