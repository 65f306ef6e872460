
/*
 * Carries a PDF as a byte array together with a Senha string.
 */
namespace MelveLin.DTO.Requests.Financeiro {
    public class ProtegePdfComSenhaModel {
        public byte[] ArquivoPdf { get; set; }

        public string Senha { get; set; }
    }
}
