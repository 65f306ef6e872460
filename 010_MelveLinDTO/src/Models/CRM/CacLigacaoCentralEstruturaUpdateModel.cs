/*
 * Pairs a full CacLigacaoCentralModel of new values with the CentralTelefonica key of the stored
 * record.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacLigacaoCentralEstruturaUpdateModel
    {
        public CacLigacaoCentralModel NovosDadosRegistro { get; set; }
        public CacLigacaoCentralBaseModel IdentificadorRegistro { get; set; }
    }
}
