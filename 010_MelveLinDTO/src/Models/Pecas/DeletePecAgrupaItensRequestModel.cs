namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Identifies one entry by Id within Empresa and Revenda. It also carries the
    /// PerguntaUsuarioNaoPossuiRevendaPadraoConfigurada char, which is '\0' when it is unset.
    /// </summary>
    public class DeletePecAgrupaItensRequestModel
    {
        public int Id { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char PerguntaUsuarioNaoPossuiRevendaPadraoConfigurada { get; set; }
    }
}
