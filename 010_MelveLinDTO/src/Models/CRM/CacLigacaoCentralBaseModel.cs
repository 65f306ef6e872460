/*
 * Holds the int CentralTelefonica key; CacLigacaoCentralModel inherits it.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacLigacaoCentralBaseModel
    {
        public int CentralTelefonica { get; set; }
    }
}
