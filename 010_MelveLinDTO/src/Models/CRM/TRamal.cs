namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The user's extension on the telephone exchange: its number and password (RAMAL and
    /// SENHA_RAMAL), its current status and the direction of the call in course.
    /// </summary>
    public class TRamal
    {
        public int Numero { get; set; }
        public string Senha { get; set; }
        public EnumStatus Status { get; set; }
        public TEntradaSaida DirecaoChamada { get; set; }
    }
}
