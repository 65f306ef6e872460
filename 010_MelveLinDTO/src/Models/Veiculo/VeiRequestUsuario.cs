namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Filter of the user selection of a vehicle bonus: the users already tied to the bonus
    /// (VEI_BONUS_USUARIO of Empresa and Bonus) come marked as selected.
    /// </summary>
    public class VeiRequestUsuario
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
    }
}
