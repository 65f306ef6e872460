namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Key of a VEI_BONUS_REVENDA row: every column of the link is part of it.
    /// </summary>
    public class VeiBonusRevendaBaseModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public int Revenda { get; set; }
    }
}
