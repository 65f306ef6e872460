/*
 * Credential block written as the Cabecalho child of TBuscaRecall, each property becoming an
 * element of the same name.
 */
namespace MelveLin.DTO.Requests.Fabrica.DRARORO
{
    [System.SerializableAttribute()]
    public class TCabecalho
    {
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public string ChaveAcesso { get; set; }
    }
}
