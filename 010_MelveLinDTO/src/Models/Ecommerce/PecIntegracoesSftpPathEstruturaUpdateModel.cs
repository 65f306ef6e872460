/*
 * Pairs the new SFTP path values with the key of the row to update.
 */
namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpPathEstruturaUpdateModel
    {
        public PecIntegracoesSftpPathModel NovosDadosRegistro { get; set; }
        public PecIntegracoesSftpPathBaseModel IdentificadorRegistro { get; set; }
    }
}
