namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Key of a VEI_BONUS_USUARIO row: every column of the link is part of it.
    /// </summary>
    public class VeiBonusUsuarioBaseModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public int Usuario { get; set; }
    }
}
