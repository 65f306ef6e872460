/*
 * Error result whose status code is text and defaults to "500".
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaErroResult
    {
        public string StatusCode { get; set; } = "500";
		public string Mensagem { get; set; }
    }
}
