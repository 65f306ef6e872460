namespace MelveLin.DTO.Enumerations
{
    /// <summary>
    /// Key of a VEI_BONUS_PACOTE row: every column of the link is part of it.
    /// </summary>
    public class VeiBonusPacoteBaseModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string Pacote { get; set; }
    }
}
