namespace MelveLin.DTO.Enumerations
{
    /// <summary>
    /// Key of a VEI_BONUS_OPCIONAL row: every column of the link is part of it.
    /// </summary>
    public class VeiBonusOpcionalBaseModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
    }
}
