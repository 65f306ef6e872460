namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Carries the key of one OS line, the Usuario and a char Situacao that reads '\0' when it is
    /// unset.
    /// </summary>
    public class BloquearDesbloquearPecasRequest
    {
        public char Situacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Usuario { get; set; }
        public long Contato { get; set; }
        public int NroLancamento { get; set; }
    }
}
