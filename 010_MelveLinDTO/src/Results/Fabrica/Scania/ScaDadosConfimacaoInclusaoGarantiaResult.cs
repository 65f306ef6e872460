/*
 * Returns the warranty id, its NroRr value and a confirmation message.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosConfimacaoInclusaoGarantiaResult
    {
        public long IdGarantia { get; set; }
        public string NroRr { get; set; }
        public string MensagemConfirmacao { get; set; }
    }
}
