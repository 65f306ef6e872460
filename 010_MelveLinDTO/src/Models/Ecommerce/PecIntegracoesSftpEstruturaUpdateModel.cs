/*
 * Pairs the new SFTP integration values with the key of the row to update.
 */
namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesSftpEstruturaUpdateModel
    {
        public PecIntegracoesSftpModel NovosDadosRegistro { get; set; }
        public PecIntegracoesSftpBaseModel IdentificadorRegistro { get; set; }
    }
}
