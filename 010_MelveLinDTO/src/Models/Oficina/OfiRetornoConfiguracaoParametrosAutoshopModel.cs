/*
 * Wraps the saved Autoshop parameter configuration with a success message to return to the caller.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiRetornoConfiguracaoParametrosAutoshopModel
    {
        public OfiParametroConfiguradoAutoshopModel Parametros { get; set; }
        public string MensagemSucesso { get; set; }
    }
}
